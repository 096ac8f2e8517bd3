/*
 * Manages products and their stock: kitsets and their components, stocktakes, quantity build-ups,
 * stock records and serial numbers, stock transactions and their posting, pricing levels, methods,
 * rules and promotions, and the coded lookups, locations and bins. Most public methods check the
 * item through a Validate or CanDelete method, then save or delete it through the BRBase helpers,
 * often inside Run with a session. Within the class, every stock posting goes through PostAs,
 * which sets the type, saves the transaction and its lines, and then calls PostTransaction in the
 * same session; kitset builds and stocktake close-offs reach it the same way. PostTransaction
 * changes OnHand per location, keeps serial records and audit rows, updates average cost on
 * receipts and hands the value to BRFinancial for journals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Interfaces;
using Mellelix.DataObjects.Products;
using Mellelix.DataObjects.Reporting;
using NHibernate;

namespace Mellelix.BRGeneral
{
    /// <summary>
    /// Has no instance fields; its only fields are the static posting tables, and data access goes
    /// through the BRBase helpers.
    /// </summary>
    public class BRProducts : BRBase
    {
        #region Kitsets

        /// <summary>
        /// A new component link starts with a quantity of one.
        /// </summary>
        public DOProductComponent CreateProductComponent(int productID, int componentID) => New<DOProductComponent>(c => { c.ProductID = productID; c.ComponentID = componentID; c.Quantity = 1; });

        /// <summary>
        /// Inactive rows are returned only when includeInactive is true; the rows are cast to the
        /// interface, the same type GetProductComponentsCustomByProductID returns.
        /// </summary>
        public List<IDOProductComponent> GetProductComponentsByProductID(bool includeInactive, int productID) =>
            List<DOProductComponent>(c => c.ProductID == productID && (c.IsActive || includeInactive)).Cast<IDOProductComponent>().ToList();

        public DOProductComponent SaveProductComponent(DOProductComponent component)
        {
            // Validation runs with exceptions not suppressed, before any session work starts.
            ValidateProductComponent(component, false);
            Run(null, s =>
            {
                Save(component, s);
                // Saving a component marks its parent product as a kitset in the same session;
                // RecostAndCalculateKitsets and the Kitsets lookup select products on that flag.
                s.Get<DOProduct>(component.ProductID).IsKitset = true;
            });
            return component;
        }

        public bool ValidateProductComponent(IDOProductComponent component, bool suppressExceptions)
        {
            // The quantity must be above zero and the component product must exist; a quantity of
            // 0 or -1 fails here, before the circular check runs.
            if (component.Quantity <= 0 || Get<DOProduct>(component.ComponentID) == null)
                return Fail(suppressExceptions, "A component needs a product and a quantity above zero.");
            // The walk starts at the component and looks for the parent beneath it: if A already
            // contains B, adding A under B calls CheckKitsetCircularReferences(A, B), finds B
            // among A's components and fails. Inactive links are walked too.
            return !CheckKitsetCircularReferences(component.ComponentID, component.ProductID) || Fail(suppressExceptions, "A kitset may not contain itself.");
        }

        // Refused while the kitset has stock that was assembled from the components.
        public bool CanDeleteProductComponent(DOProductComponent component, bool suppressExceptions) =>
            !Exists<DOProductStock>(s => s.ProductID == component.ProductID && s.OnHand > 0) || Fail(suppressExceptions, "The kitset has stock on hand.");

        public void DeleteProductComponent(DOProductComponent component)
        {
            // The stock check looks at the parent kitset at every location, so no component can be
            // removed while the kitset has OnHand above zero anywhere.
            CanDeleteProductComponent(component, false);
            Delete<DOProductComponent>(component.ProductComponentID);
        }

        // True when the component is the product or holds it at any depth.
        public bool CheckKitsetCircularReferences(int componentID, int productID) =>
            componentID == productID || GetProductComponentsByProductID(true, componentID).Any(c => CheckKitsetCircularReferences(c.ComponentID, productID));

        /// <summary>
        /// Changes are made to the instance loaded in the session; the passed product only supplies
        /// the ID.
        /// </summary>
        public void RecostAndCalculateKitset(bool recost, bool recalculate, DOProduct product)
        {
            Run(null, s =>
            {
                var kitset = s.Get<DOProduct>(product.ProductID);
                // Cost is the sum of each active component's CostPrice times its quantity:
                // components at 4.00 × 2 and 1.50 × 3 give 12.50. Inactive components and
                // AverageCost play no part.
                if (recost)
                    kitset.CostPrice = GetProductComponentsByProductID(false, kitset.ProductID).Sum(c => s.Get<DOProduct>(c.ComponentID).CostPrice * (decimal)c.Quantity);
                // Each product-level pricing level is resaved through SavePricingLevel with
                // recalculation, which reprices it from its method's matching rule.
                if (recalculate)
                    GetProductPricingLevels(ProductPricingLevelType.EntityProduct, kitset.ProductID).ForEach(l => SavePricingLevel(l, true, false));
            });
        }

        /// <summary>
        /// Each product flagged IsKitset is handled by its own call to RecostAndCalculateKitset.
        /// </summary>
        public void RecostAndCalculateKitsets(bool recost, bool recalculate) => List<DOProduct>(p => p.IsKitset).ForEach(p => RecostAndCalculateKitset(recost, recalculate, p));

        /// <summary>
        /// A custom component belongs to one transaction line; TransactionLineID is left for the
        /// caller to set.
        /// </summary>
        public DOProductComponentCustom CreateProductComponentCustom(int productID, int componentID) =>
            New<DOProductComponentCustom>(c => { c.ProductID = productID; c.ComponentID = componentID; c.Quantity = 1; });

        public DOProductComponentCustom SaveProductComponentCustom(DOProductComponentCustom customComponent)
        {
            // Custom components pass the same quantity, existence and circularity checks as
            // standard ones; the circular check walks the standard component tree.
            ValidateProductComponent(customComponent, false);
            return Save(customComponent);
        }

        /// <summary>
        /// Filters on both the parent product and the transaction line, so the same kitset on two
        /// lines keeps separate custom lists.
        /// </summary>
        public List<IDOProductComponent> GetProductComponentsCustomByProductID(bool includeInactive, int productID, int transactionLineID) =>
            List<DOProductComponentCustom>(c => c.ProductID == productID && c.TransactionLineID == transactionLineID && (c.IsActive || includeInactive)).Cast<IDOProductComponent>().ToList();

        /// <summary>
        /// Removes every custom component of the line, under any parent.
        /// </summary>
        public void DeleteProductComponentCustomAll(int transactionLineID) => Run(null, s => List<DOProductComponentCustom>(c => c.TransactionLineID == transactionLineID).ForEach(s.Delete));

        /// <summary>
        /// Removes only the custom components directly under one parent on the line; the levels
        /// beneath them stay.
        /// </summary>
        public void DeleteProductComponentCustomByParentProductID(int parentProductID, int transactionLineID) =>
            Run(null, s => List<DOProductComponentCustom>(c => c.TransactionLineID == transactionLineID && c.ProductID == parentProductID).ForEach(s.Delete));

        // Deletes the component under the parent and, at every depth, the line's custom components under it; returns what the line has left.
        public List<DOProductComponentCustom> DeleteProductComponentCustomRecursive(int transactionLineID, int parentID, int componentID)
        {
            Run(null, s =>
            {
                List<DOProductComponentCustom>(c => c.TransactionLineID == transactionLineID && c.ProductID == parentID && c.ComponentID == componentID).ForEach(s.Delete);
                // Each custom component whose parent is the removed component is removed in turn,
                // with its own children: for A→B→C on a line, removing B under A also removes C
                // under B and anything under C.
                foreach (var child in List<DOProductComponentCustom>(c => c.TransactionLineID == transactionLineID && c.ProductID == componentID))
                    DeleteProductComponentCustomRecursive(transactionLineID, componentID, child.ComponentID);
            });
            return List<DOProductComponentCustom>(c => c.TransactionLineID == transactionLineID);
        }

        // Components out of and the kitset into the location (or the reverse), in one adjustment; refused when stock is short.
        private void Build(DOProduct kitset, int locationID, double quantity, List<DOProductStockSerial> stockSerials, DateTime transactionDate, ProductTransactionType type)
        {
            // Assemble takes the sign +1, so components go out and the kitset comes in;
            // Disassemble takes -1 and reverses both.
            var sign = type == ProductTransactionType.Assemble ? 1 : -1;
            var tran = CreateProductTransaction(type);
            tran.TransactionDate = transactionDate;
            // Both locations are the same place, because the adjustment types change stock only at
            // LocationToID.
            tran.LocationFromID = tran.LocationToID = locationID;
            // Each component line is the component quantity times the build quantity, and the
            // kitset line carries the serials. For A ×2 and B ×1 assembled 3 times the lines are A
            // -6, B -3 and kitset +3. Sorting by quantity puts the outgoing lines first, so
            // PostTransaction checks and reduces stock before it adds any.
            tran.Lines = GetProductComponentsByProductID(false, kitset.ProductID).Select(c => New<DOProductTransactionLine>(l => { l.ProductID = c.ComponentID; l.Quantity = -sign * c.Quantity * quantity; }))
                .Concat(new[] { New<DOProductTransactionLine>(l => { l.ProductID = kitset.ProductID; l.Quantity = sign * quantity; l.Serials = stockSerials; }) }).OrderBy(l => l.Quantity).ToList();
            // PostAs changes only the type, so the date and locations set above are kept for the
            // save and the posting.
            PostAs(tran, type);
        }

        public void AssembleKitset(DOProduct kitset, int locationID, double quantity, List<DOProductStockSerial> stockSerials, DateTime transactionDate) =>
            Build(kitset, locationID, quantity, stockSerials, transactionDate, ProductTransactionType.Assemble);

        public void DisassembleKitset(DOProduct kitset, int locationID, double quantity, List<DOProductStockSerial> stockSerials, DateTime transactionDate) =>
            Build(kitset, locationID, quantity, stockSerials, transactionDate, ProductTransactionType.Disassemble);

        #endregion

        #region Stocktakes

        public DOProductStocktake CreateProductStocktake() => New<DOProductStocktake>();

        /// <summary>
        /// A stocktake is listed only when it passes both flags: inactive ones need includeInactive
        /// and closed-off ones need includeClosedOff.
        /// </summary>
        public List<DOProductStocktake> GetProductStocktakes(bool includeInactive, bool includeClosedOff) => List<DOProductStocktake>(t => (t.IsActive || includeInactive) && (!t.IsClosedOff || includeClosedOff));

        /// <summary>
        /// The argument is used as the stocktake's own key.
        /// </summary>
        public DOProductStocktake GetProductStocktakeByStocktakeID(int stocktakeLocID) => Get<DOProductStocktake>(stocktakeLocID);

        /// <summary>
        /// Returns the open stocktake of the location; SaveProductStocktake refuses a second open
        /// one.
        /// </summary>
        public DOProductStocktake GetProductStocktakeByProductLocationID(int productLocationID) => First<DOProductStocktake>(t => t.ProductLocationID == productLocationID && !t.IsClosedOff);

        // Closing a stocktake off posts the difference between each counted product and its stock on hand.
        public DOProductStocktake SaveProductStocktake(DOProductStocktake stocktake)
        {
            // The stored row decides whether the stocktake was already closed, not the caller's
            // copy. When nothing is stored, stored?.IsClosedOff is null and the check passes.
            var stored = Get<DOProductStocktake>(stocktake.ProductStocktakeID);
            Require(stored?.IsClosedOff != true, "A closed-off stocktake cannot be changed.");
            // The stocktake itself is excluded by ID, so resaving an open stocktake does not clash
            // with itself.
            Require(!Exists<DOProductStocktake>(t => t.ProductLocationID == stocktake.ProductLocationID && !t.IsClosedOff && t.ProductStocktakeID != stocktake.ProductStocktakeID), "The location already has an open stocktake.");
            Run(null, s =>
            {
                Save(stocktake, s);
                // Saving while the stocktake is open stores only the header. The adjustment is
                // posted by the save that sets IsClosedOff, and the check above refuses any save
                // after that.
                if (!stocktake.IsClosedOff)
                    return;
                // Counts are gathered from every batch of the stocktake.
                var batches = GetProductStocktakeBatchesByStocktakeLocationID(stocktake.ProductStocktakeID).Select(b => b.ProductStocktakeBatchID).ToList();
                var tran = CreateProductTransaction(ProductTransactionType.Stocktake);
                // The adjustment lands on LocationToID, because Stocktake is one of the adjustment
                // types in PostTransaction.
                tran.LocationToID = stocktake.ProductLocationID;
                // Counts of one product are added across batches, and the line is that total minus
                // OnHand at the location: counts of 4 and 3 against 9 on hand give -2. Stock
                // creates a record for a counted product never stocked there. Zero differences are
                // dropped and shortages sort first.
                tran.Lines = List<DOProductStocktakeProduct>(p => batches.Contains(p.ProductStocktakeBatchID)).GroupBy(p => p.ProductID)
                    .Select(g => New<DOProductTransactionLine>(l => { l.ProductID = g.Key; l.Quantity = g.Sum(p => p.CountedQuantity) - Stock(g.Key, stocktake.ProductLocationID, s).OnHand; }))
                    .Where(l => l.Quantity != 0).OrderBy(l => l.Quantity).ToList();
                // A stocktake whose counts all match posts nothing; a product with no count rows
                // gets no line and is not adjusted.
                if (tran.Lines.Any())
                    PostAs(tran, ProductTransactionType.Stocktake);
            });
            return stocktake;
        }

        public void DeleteProductStocktake(DOProductStocktake stocktake)
        {
            // The stored row is checked, so a caller's copy cannot get past the closed-off rule.
            Require(!Get<DOProductStocktake>(stocktake.ProductStocktakeID).IsClosedOff, "A closed-off stocktake cannot be deleted.");
            Run(null, s =>
            {
                // Each batch is removed, with its counted products, before the stocktake itself.
                GetProductStocktakeBatchesByStocktakeLocationID(stocktake.ProductStocktakeID).ForEach(DeleteProductStocktakeBatch);
                Delete<DOProductStocktake>(stocktake.ProductStocktakeID, s);
            });
        }

        /// <summary>
        /// The argument becomes the batch's ProductStocktakeID, linking it to its stocktake.
        /// </summary>
        public DOProductStocktakeBatch CreateProductStocktakeBatch(int stocktakeLocationID) => New<DOProductStocktakeBatch>(b => b.ProductStocktakeID = stocktakeLocationID);

        public List<DOProductStocktakeBatch> GetProductStocktakeBatchesByStocktakeLocationID(int stocktakeLocationID) => List<DOProductStocktakeBatch>(b => b.ProductStocktakeID == stocktakeLocationID);

        public DOProductStocktakeBatch GetProductStocktakeBatchByID(int batchID) => Get<DOProductStocktakeBatch>(batchID);

        public DOProductStocktakeBatch SaveProductStocktakeBatch(DOProductStocktakeBatch stocktakeBatch) => Save(stocktakeBatch);

        public void DeleteProductStocktakeBatch(DOProductStocktakeBatch stocktakeBatch) => Run(null, s =>
        {
            // Counted products are removed first, so no product row is left pointing at a removed
            // batch.
            GetProductStocktakeProductsBatchID(stocktakeBatch.ProductStocktakeBatchID).ForEach(s.Delete);
            Delete<DOProductStocktakeBatch>(stocktakeBatch.ProductStocktakeBatchID, s);
        });

        public List<DOProductStocktakeProduct> GetProductStocktakeProductsBatchID(int batchID) => List<DOProductStocktakeProduct>(p => p.ProductStocktakeBatchID == batchID);

        // The active products of the code range and group, expected at their stock on hand at the stocktake's location.
        public List<DOProductStocktakeProduct> CreateAndSaveProductStocktakeProducts(DOProductStocktakeBatchPrefs prefs)
        {
            // The location is reached from the batch through its stocktake, so the batch and its
            // stocktake must already be stored.
            var location = Get<DOProductStocktake>(Get<DOProductStocktakeBatch>(prefs.ProductStocktakeBatchID).ProductStocktakeID).ProductLocationID;
            // Product codes are matched against the From/To range through InRange, and a
            // ProductGroupID of zero or less takes every group.
            return Run(null, s => FindProducts(true, false, null).Where(p => InRange(p.ProductCode, prefs.ProductCodeFrom, prefs.ProductCodeTo) && (prefs.ProductGroupID <= 0 || p.ProductGroupID == prefs.ProductGroupID))
                .Select(p => Save(New<DOProductStocktakeProduct>(c =>
                {
                    c.ProductStocktakeBatchID = prefs.ProductStocktakeBatchID;
                    c.ProductID = p.ProductID;
                    // The expected quantity comes from GetProductBalanceByProductAndLocation,
                    // which falls back to an unsaved stock record when the product has none at the
                    // location.
                    c.ExpectedQuantity = GetProductBalanceByProductAndLocation(p.ProductID, location).OnHand;
                }), s)).ToList());
        }

        /// <summary>
        /// All rows are saved with the one session of the Run.
        /// </summary>
        public void SaveProductStocktakeProducts(List<DOProductStocktakeProduct> stocktakeProducts) => Run(null, s => stocktakeProducts.ForEach(p => Save(p, s)));

        public DOProductStocktakeSerial CreateProductStocktakeSerial(int productID, int productStocktakeBatchID) =>
            New<DOProductStocktakeSerial>(x => { x.ProductID = productID; x.ProductStocktakeBatchID = productStocktakeBatchID; });

        #endregion

        #region Quantity build-ups

        public DOProductQuantityBuildup CreateQuantityBuildup() => New<DOProductQuantityBuildup>();

        public List<DOProductQuantityBuildup> GetQuantityBuildups(int productTransactionLineID) => List<DOProductQuantityBuildup>(b => b.ProductTransactionLineID == productTransactionLineID);

        // The line's quantity is the sum of its build-ups.
        private void SumBuildups(int lineID, ISession s) => s.Get<DOProductTransactionLine>(lineID).Quantity = GetQuantityBuildups(lineID).Sum(b => b.Quantity);

        public DOProductQuantityBuildup SaveQuantityBuildup(DOProductQuantityBuildup quantityBuildup)
        {
            // A build-up must point at an existing line, because that line's quantity is rewritten
            // from its build-ups.
            Require(Get<DOProductTransactionLine>(quantityBuildup.ProductTransactionLineID) != null, "A build-up needs a transaction line.");
            Run(null, s =>
            {
                Save(quantityBuildup, s);
                // Flush sends the saved build-up to the database before SumBuildups queries the
                // build-ups.
                s.Flush();
                // The line's quantity becomes the total: build-ups of 2.5 and 4 give 6.5,
                // replacing the quantity held before.
                SumBuildups(quantityBuildup.ProductTransactionLineID, s);
            });
            return quantityBuildup;
        }

        public void DeleteQuantityBuildup(DOProductQuantityBuildup quantityBuildup) => Run(null, s =>
        {
            Delete<DOProductQuantityBuildup>(quantityBuildup.ProductQuantityBuildupID, s);
            // Flushed for the same reason as on save, so the removed build-up is gone before the
            // line is re-summed; removing the last one sets the quantity to zero.
            s.Flush();
            SumBuildups(quantityBuildup.ProductTransactionLineID, s);
        });

        /// <summary>
        /// Looks the product up by its fixed code and creates it on first use, so later calls
        /// return the same product.
        /// </summary>
        public DOProduct GetSystemBuildupProduct() =>
            First<DOProduct>(p => p.ProductCode == "SYS-BUILDUP") ?? Save(New<DOProduct>(p => { p.ProductCode = "SYS-BUILDUP"; p.Description = "Quantity build-up"; }));

        #endregion

        #region Stock and serial numbers

        public DOProductStock CreateProductStock() => New<DOProductStock>();

        public List<DOProductStock> GetProductStockByLocationID(int locationID, bool includeInactive) => List<DOProductStock>(s => s.ProductLocationID == locationID && (s.IsActive || includeInactive));

        public DOProductStock GetProductStockByStockID(int stockID) => Get<DOProductStock>(stockID);

        public DOProductStock SaveProductStock(DOProductStock stock)
        {
            // A stock record must be a unique product and location pair before it is saved.
            ValidateProductStock(stock, false);
            return Save(stock);
        }

        public bool ValidateProductStock(DOProductStock stock, bool suppressExceptions)
        {
            // Both the product and the location must exist.
            if (Get<DOProduct>(stock.ProductID) == null || Get<DOProductLocation>(stock.ProductLocationID) == null)
                return Fail(suppressExceptions, "A stock record needs a product and a location.");
            // The record itself is excluded by ID, so resaving it passes, while a second record
            // for the same pair fails.
            return !Exists<DOProductStock>(s => s.ProductID == stock.ProductID && s.ProductLocationID == stock.ProductLocationID && s.ProductStockID != stock.ProductStockID)
                || Fail(suppressExceptions, "The product already has stock at the location.");
        }

        /// <summary>
        /// Copies the three quantities into a new balance object; the stock record is left
        /// untouched.
        /// </summary>
        private static DOProductBalance Balance(DOProductStock s) =>
            new DOProductBalance { ProductID = s.ProductID, ProductLocationID = s.ProductLocationID, OnHand = s.OnHand, OnOrder = s.OnOrder, Allocated = s.Allocated };

        /// <summary>
        /// One balance per location where the product has a stock record; locations without a
        /// record are missing from the list.
        /// </summary>
        public List<DOProductBalance> GetProductBalances(DOProduct product) => List<DOProductStock>(s => s.ProductID == product.ProductID).Select(Balance).ToList();

        /// <summary>
        /// A pair without a stock record gets a balance built from an unsaved record, so the caller
        /// always gets an object back.
        /// </summary>
        public DOProductBalance GetProductBalanceByProductAndLocation(int productID, int productLocationID) =>
            Balance(First<DOProductStock>(s => s.ProductID == productID && s.ProductLocationID == productLocationID) ?? new DOProductStock { ProductID = productID, ProductLocationID = productLocationID });

        /// <summary>
        /// True when any location holds a positive Allocated quantity for the product.
        /// </summary>
        public bool IsProductAllocated(int productID) => Exists<DOProductStock>(s => s.ProductID == productID && s.Allocated > 0);

        /// <summary>
        /// The product comes from the stock record; when no record is found it is 0.
        /// </summary>
        public DOProductStockSerial CreateProductStockSerial(int stockID) => New<DOProductStockSerial>(s => { s.ProductStockID = stockID; s.ProductID = Get<DOProductStock>(stockID)?.ProductID ?? 0; });

        public DOProductStockSerial SaveProductStockSerial(DOProductStockSerial stockSerial)
        {
            // Serial numbers must be unique within a product only; the same number may exist under
            // two products.
            ValidateProductStockSerial(stockSerial, false, null);
            return Save(stockSerial);
        }

        public bool ValidateProductStockSerial(DOProductStockSerial stockSerial, bool suppressExceptions, ISession session) =>
            ValidateUnique(stockSerial, "SerialNumber", suppressExceptions, s => s.ProductID == stockSerial.ProductID);

        /// <summary>
        /// The same rule as ValidateProductStockSerial, as a plain check run in the given session.
        /// </summary>
        public bool IsProductStockSerialUnique(string serialNumber, int productID, ISession session) => !Exists<DOProductStockSerial>(s => s.SerialNumber == serialNumber && s.ProductID == productID, session);

        /// <summary>
        /// Matches across all products and returns the first row found, so a number held by two
        /// products gives only one of them.
        /// </summary>
        public DOProductStockSerial GetProductStockSerialBySerialNumber(string serialNumber) => First<DOProductStockSerial>(s => s.SerialNumber == serialNumber);

        public DOProductStockSerial GetProductStockSerialBySerialNumberAndProductID(string serialNumber, int productID) => First<DOProductStockSerial>(s => s.SerialNumber == serialNumber && s.ProductID == productID);

        public List<DOProductStockSerial> GetProductStockSerialsByStockID(int stockID, bool includeInactive) => List<DOProductStockSerial>(s => s.ProductStockID == stockID && (s.IsActive || includeInactive));

        public List<DOProductStockSerial> GetProductStockSerialByLocationAndProductID(int productLocationID, int productID)
        {
            // With no stock record at the location the list is empty; otherwise only active
            // serials are returned.
            var stock = First<DOProductStock>(s => s.ProductID == productID && s.ProductLocationID == productLocationID);
            return stock == null ? new List<DOProductStockSerial>() : GetProductStockSerialsByStockID(stock.ProductStockID, false);
        }

        public IList<DOProductStockSerialResult> SearchProductSerialsPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount)
        {
            // Product codes are loaded once, keyed by ID, so each serial row can carry its
            // product's code.
            var codes = List<DOProduct>().ToDictionary(p => p.ProductID, p => p.ProductCode);
            // Serials are filtered by active state and by a substring of the number, ordered by
            // number, and then cut to the requested page.
            return Page(List<DOProductStockSerial>().Where(s => IsShown(s.IsActive, includeActive, includeInactive) && (string.IsNullOrEmpty(filter) || s.SerialNumber.Contains(filter))).OrderBy(s => s.SerialNumber)
                .Select(s => new DOProductStockSerialResult { ProductStockSerialID = s.ProductStockSerialID, ProductID = s.ProductID, ProductCode = codes[s.ProductID], SerialNumber = s.SerialNumber, IsActive = s.IsActive }),
                pageIndex, pageSize, out totalPageCount);
        }

        public List<DOProductSerialHistory> GetProductSerialHistoryList(int productStockSerialID, DateTime minDate, DateTime maxDate)
        {
            var serial = Get<DOProductStockSerial>(productStockSerialID);
            // History comes from the audit rows PostTransaction writes, matched on product and
            // serial, with both date bounds included, in audit ID order.
            return List<DOProductAudit>(a => a.ProductID == serial.ProductID && a.SerialNumber == serial.SerialNumber && a.TransactionDate >= minDate && a.TransactionDate <= maxDate)
                .OrderBy(a => a.ProductAuditID).Select(a => new DOProductSerialHistory { ProductTransactionID = a.ProductTransactionID, TransactionDate = a.TransactionDate, Type = a.Type, ProductLocationID = a.ProductLocationID }).ToList();
        }

        #endregion

        #region Transactions

        /// <summary>
        /// A new transaction is dated today and starts with an empty line list, which
        /// PostTransaction refuses to post until lines are added.
        /// </summary>
        public DOProductTransaction CreateProductTransaction(ProductTransactionType type) => New<DOProductTransaction>(t => { t.Type = type; t.TransactionDate = DateTime.Today; t.Lines = new List<DOProductTransactionLine>(); });

        public DOProductTransactionLine CreateProductTransactionLine(int transactionID, int productID)
        {
            var product = Get<DOProduct>(productID);
            // The unit cost defaults to the cost PostTransaction uses for types other than
            // Receive: AverageCost when above zero, else CostPrice.
            return New<DOProductTransactionLine>(l => { l.ProductTransactionID = transactionID; l.ProductID = productID; l.UnitCost = product.AverageCost > 0 ? product.AverageCost : product.CostPrice; l.Serials = new List<DOProductStockSerial>(); });
        }

        public DOProductTransactionLine SaveProductTransactionLine(DOProductTransactionLine tranLine)
        {
            Require(Get<DOProduct>(tranLine.ProductID) != null, "A transaction line needs a product.");
            return Save(tranLine);
        }

        public bool SaveProductTransactionLinesBatch(List<DOProductTransactionLine> lines)
        {
            // Each line goes through SaveProductTransactionLine's product check; the method
            // returns true whenever it returns.
            Run(null, s => lines.ForEach(l => SaveProductTransactionLine(l)));
            return true;
        }

        public DOProductTransaction SaveProductTransaction(DOProductTransaction tran)
        {
            // The stored row is checked, so a posted transaction cannot be resaved even if the
            // caller's copy says IsPosted is false.
            Require(!Exists<DOProductTransaction>(t => t.ProductTransactionID == tran.ProductTransactionID && t.IsPosted), "A posted transaction cannot be changed.");
            return Save(tran);
        }

        // The transaction and its lines; lines no longer in the list are deleted.
        public DOProductTransaction SaveProductTransactionAndLinesAtomic(DOProductTransaction tran)
        {
            // A null line list is treated as empty, which deletes every stored line of the
            // transaction.
            tran.Lines = tran.Lines ?? new List<DOProductTransactionLine>();
            Run(null, s =>
            {
                // The header is saved first, so its ID is there for the line query and the links
                // below.
                SaveProductTransaction(tran);
                // Stored lines whose IDs are not in the list are deleted; the listed lines are
                // then saved with the header's ID.
                var kept = tran.Lines.Select(l => l.ProductTransactionLineID).ToList();
                s.Query<DOProductTransactionLine>().Where(l => l.ProductTransactionID == tran.ProductTransactionID && !kept.Contains(l.ProductTransactionLineID)).ToList().ForEach(s.Delete);
                foreach (var line in tran.Lines)
                {
                    line.ProductTransactionID = tran.ProductTransactionID;
                    SaveProductTransactionLine(line);
                }
            });
            return tran;
        }

        /// <summary>
        /// IsActive picks which flag applies: active rows need isActive and inactive ones need
        /// isDeleted. A locationID of zero or less matches any location; otherwise isLocationFrom
        /// chooses whether LocationFromID or LocationToID is compared.
        /// </summary>
        private List<DOProductTransaction> GetTransactions(bool posted, bool isActive, bool isDeleted, int locationID, bool isLocationFrom) =>
            List<DOProductTransaction>(t => t.IsPosted == posted && (t.IsActive ? isActive : isDeleted) && (locationID <= 0 || (isLocationFrom ? t.LocationFromID : t.LocationToID) == locationID));

        public List<DOProductTransaction> GetProductSavedTransactions(bool isActive, bool isDeleted, int locationID, bool isLocationFrom) => GetTransactions(false, isActive, isDeleted, locationID, isLocationFrom);

        public List<DOProductTransaction> GetProductPostedTransactions(bool isActive, bool isDeleted, int locationID, bool isLocationFrom) => GetTransactions(true, isActive, isDeleted, locationID, isLocationFrom);

        /// <summary>
        /// Loads the header and then fills in its lines; when Get finds nothing, null is returned
        /// without lines.
        /// </summary>
        public DOProductTransaction GetProductTransactionByID(int productTransactionID)
        {
            var tran = Get<DOProductTransaction>(productTransactionID);
            if (tran != null)
                tran.Lines = GetProductTransactionLinesByTransactionID(productTransactionID);
            return tran;
        }

        public List<DOProductTransactionLine> GetProductTransactionLinesByTransactionID(int productTransactionID) => List<DOProductTransactionLine>(l => l.ProductTransactionID == productTransactionID);

        public DOProductTransactionLine GetProductTransactionLineByLineID(int lineID) => Get<DOProductTransactionLine>(lineID);

        /// <summary>
        /// Both dates are inclusive, and a locationID of zero or less takes every location.
        /// </summary>
        public List<DOProductAudit> GetProductAuditsByProductIDTransactionDateLocation(int productID, DateTime dateFrom, DateTime dateTo, int locationID, bool includeInactive) =>
            List<DOProductAudit>(a => a.ProductID == productID && a.TransactionDate >= dateFrom && a.TransactionDate <= dateTo && (locationID <= 0 || a.ProductLocationID == locationID) && (a.IsActive || includeInactive));

        #endregion

        #region Posting

        /// <summary>
        /// Types that take stock out of LocationFromID; Transfer is also in _inTypes, so it moves
        /// stock both ways.
        /// </summary>
        private static readonly ProductTransactionType[] _outTypes = { ProductTransactionType.Transfer, ProductTransactionType.ManualSale, ProductTransactionType.WriteOff, ProductTransactionType.Invoice };
        /// <summary>
        /// Types that bring stock into LocationToID.
        /// </summary>
        private static readonly ProductTransactionType[] _inTypes = { ProductTransactionType.Receive, ProductTransactionType.Transfer, ProductTransactionType.CreditNote };
        /// <summary>
        /// Types whose signed quantity is applied at LocationToID: a negative line removes stock
        /// and a positive one adds it.
        /// </summary>
        private static readonly ProductTransactionType[] _adjustTypes = { ProductTransactionType.Assemble, ProductTransactionType.Disassemble, ProductTransactionType.Stocktake };

        // The control accounts debited and credited with the value each type moves.
        private static readonly Dictionary<ProductTransactionType, string[]> _valueAccounts = new Dictionary<ProductTransactionType, string[]>
        {
            { ProductTransactionType.Receive, new[] { "Stock", "Creditors" } }, { ProductTransactionType.ManualSale, new[] { "CostOfSales", "Stock" } },
            { ProductTransactionType.Invoice, new[] { "CostOfSales", "Stock" } }, { ProductTransactionType.WriteOff, new[] { "StockWriteOff", "Stock" } },
            { ProductTransactionType.CreditNote, new[] { "Stock", "CostOfSales" } }, { ProductTransactionType.Stocktake, new[] { "Stock", "StockWriteOff" } }
        };

        /// <summary>
        /// Finds the product's stock record at the location in the session, creating and saving one
        /// when there is none, so callers always get a record.
        /// </summary>
        private static DOProductStock Stock(int productID, int locationID, ISession s)
        {
            var stock = s.Query<DOProductStock>().FirstOrDefault(x => x.ProductID == productID && x.ProductLocationID == locationID);
            if (stock == null)
                s.Save(stock = New<DOProductStock>(x => { x.ProductID = productID; x.ProductLocationID = locationID; }));
            return stock;
        }

        // Moves the lines' stock as the type says (out of LocationFromID, into LocationToID, or for an adjustment by the
        // quantity's sign at LocationToID), writes the audit rows (one a serial) and posts the value through BRFinancial,
        // all in one transaction.
        internal int PostTransaction(DOProductTransaction tran, ISession session = null) => Run(session, s =>
        {
            // Posting needs at least one line; a null list and an empty list are both refused.
            Require(tran.Lines != null && tran.Lines.Any(), "The transaction has no lines to post.");
            decimal value = 0;
            var audits = new List<DOProductAudit>();
            foreach (var line in tran.Lines)
            {
                var product = s.Get<DOProduct>(line.ProductID);
                // A line without serials is posted as unserialised.
                var serials = (line.Serials ?? new List<DOProductStockSerial>()).Select(x => x.SerialNumber).ToList();
                // Receipts value stock at the line's unit cost; every other type uses AverageCost
                // when it is above zero, else CostPrice.
                var cost = tran.Type == ProductTransactionType.Receive ? line.UnitCost : product.AverageCost > 0 ? product.AverageCost : product.CostPrice;
                // Each move is a location and a signed quantity: a transfer of 5 from location 1
                // to location 2 gives (1, -5) and (2, +5), while an Order gives no move at all.
                var moves = new List<Tuple<int, double>>();
                if (_outTypes.Contains(tran.Type))
                    moves.Add(Tuple.Create(tran.LocationFromID, -line.Quantity));
                if (_inTypes.Contains(tran.Type) || _adjustTypes.Contains(tran.Type))
                    moves.Add(Tuple.Create(tran.LocationToID, line.Quantity));
                foreach (var move in moves)
                {
                    var stock = Stock(product.ProductID, move.Item1, s);
                    // An outgoing move must fit in OnHand at that location, and each serial must
                    // be active on that very stock record; each serial is then made inactive.
                    if (move.Item2 < 0)
                    {
                        Require(stock.OnHand >= -move.Item2, "There is not enough stock of " + product.ProductCode + ".");
                        foreach (var serial in serials)
                        {
                            var inStock = s.Query<DOProductStockSerial>().FirstOrDefault(x => x.ProductStockID == stock.ProductStockID && x.SerialNumber == serial && x.IsActive);
                            Require(inStock != null, "The serial number " + serial + " is not in stock.");
                            inStock.IsActive = false;
                        }
                    }
                    else
                    {
                        // Receipts update the weighted average over the OnHand of all locations,
                        // read before this move is added: 10 on hand at 5.00 plus 30 received at
                        // 7.00 give (50 + 210) / 40 = 6.5000. When OnHand plus quantity is zero or
                        // less, the unit cost is used as is. CostPrice becomes the latest unit
                        // cost.
                        if (tran.Type == ProductTransactionType.Receive)
                        {
                            var onHand = (decimal)s.Query<DOProductStock>().Where(x => x.ProductID == product.ProductID).ToList().Sum(x => x.OnHand);
                            var quantity = (decimal)line.Quantity;
                            product.AverageCost = onHand + quantity > 0 ? Math.Round((onHand * product.AverageCost + quantity * line.UnitCost) / (onHand + quantity), 4) : line.UnitCost;
                            product.CostPrice = line.UnitCost;
                        }
                        foreach (var serial in serials)
                        {
                            // An incoming serial reuses the product's existing record for that
                            // number, wherever it was, or gets a new one, and is moved onto this
                            // stock record.
                            var record = s.Query<DOProductStockSerial>().FirstOrDefault(x => x.ProductID == product.ProductID && x.SerialNumber == serial)
                                ?? New<DOProductStockSerial>(x => { x.ProductID = product.ProductID; x.SerialNumber = serial; });
                            // A serial that is still active is refused as already in stock; the
                            // check passes when the record is inactive or its ID is below zero.
                            Require(!record.IsActive || record.ProductStockSerialID < 0, "The serial number " + serial + " is already in stock.");
                            record.ProductStockID = stock.ProductStockID;
                            record.IsActive = true;
                            Save(record, s);
                        }
                    }
                    // OnHand changes only after this move's checks have passed.
                    stock.OnHand += move.Item2;
                    // Serialised moves write one audit row per serial with quantity +1 or -1, and
                    // other moves write one row with the whole signed quantity: three serials
                    // going out give three rows of -1.
                    audits.AddRange((serials.Any() ? serials : new List<string> { null }).Select(serial => New<DOProductAudit>(a =>
                    {
                        a.ProductID = product.ProductID;
                        a.ProductLocationID = move.Item1;
                        a.ProductTransactionID = tran.ProductTransactionID;
                        a.TransactionDate = tran.TransactionDate;
                        a.Type = tran.Type;
                        a.Quantity = serial == null ? move.Item2 : Math.Sign(move.Item2);
                        a.Cost = cost;
                        a.SerialNumber = serial;
                    })));
                }
                // Orders move no stock; they add the line quantity to OnOrder at LocationToID.
                if (tran.Type == ProductTransactionType.Order)
                    Stock(product.ProductID, tran.LocationToID, s).OnOrder += line.Quantity;
                // The value is each line's quantity times cost, rounded to cents and summed, using
                // the line's own sign rather than the move's.
                value += Math.Round((decimal)line.Quantity * cost, 2);
            }
            string[] accounts;
            var financial = new BRFinancial();
            // Types with accounts post two journals, the first account taking +value and the
            // second -value: a receipt worth 210 gives Stock +210 and Creditors -210, and a
            // stocktake shortage gives Stock a negative amount. Types without accounts, or a value
            // of zero, take the next product audit number instead.
            tran.AuditNumber = _valueAccounts.TryGetValue(tran.Type, out accounts) && value != 0
                ? financial.PostJournals(accounts.Select((a, i) => financial.Journal(financial.GetControlAccount(a), i == 0 ? value : -value, tran.TransactionDate, FinJournalSource.Product, tran.Reference)).ToList(), AuditNumType.Product, s)
                : NextAuditNum(AuditNumType.Product, s);
            // The audit rows are saved only now, because they carry the audit number produced by
            // the journal or numbering step.
            audits.ForEach(a => { a.AuditNumber = tran.AuditNumber; s.Save(a); });
            // The transaction is marked posted last; SaveProductTransaction then refuses further
            // changes to it.
            tran.IsPosted = true;
            Save(tran, s);
            return tran.AuditNumber;
        });

        private bool PostAs(DOProductTransaction tran, ProductTransactionType type)
        {
            // The type is set before the save, so the stored transaction carries the type it is
            // posted as.
            tran.Type = type;
            Run(null, s =>
            {
                // The line list is held before the save and put back before posting, so
                // PostTransaction works on the same list object, with the Serials set on its
                // lines.
                var lines = tran.Lines;
                SaveProductTransactionAndLinesAtomic(tran);
                tran.Lines = lines;
                // The Run's session is passed on, so the posting shares it with the save.
                PostTransaction(tran, s);
            });
            return true;
        }

        /// <summary>
        /// Each of these wrappers differs only in the type it hands to PostAs, which overwrites any
        /// type already on the transaction.
        /// </summary>
        public bool PostReceiveProductAtomic(DOProductTransaction tran) => PostAs(tran, ProductTransactionType.Receive);

        public bool PostTransferProductAtomic(DOProductTransaction tran) => PostAs(tran, ProductTransactionType.Transfer);

        public bool PostManualSaleProductAtomic(DOProductTransaction tran) => PostAs(tran, ProductTransactionType.ManualSale);

        public bool PostOrderProductAtomic(DOProductTransaction tran) => PostAs(tran, ProductTransactionType.Order);

        public bool PostWriteOffProductAtomic(DOProductTransaction tran) => PostAs(tran, ProductTransactionType.WriteOff);

        #endregion

        // A location and the system pricing methods of a new company.
        internal void CreateCompanyData(ISession s)
        {
            // Every new company gets a location described as Main.
            s.Save(New<DOProductLocation>(l => l.Description = "Main"));
            foreach (var markup in new[] { true, false })
            {
                // Two system pricing methods, one markup and one margin, each get a single rule
                // whose band ends at 1e12.
                var method = New<DOProductPricingMethod>(m => { m.Description = markup ? "Markup 50% on cost" : "Margin 30% on price"; m.IsSystem = true; m.IsMarkup = markup; });
                s.Save(method);
                // The method is saved first so its ID exists for the rule that points at it.
                s.Save(New<DOProductPricingRule>(r => { r.ProductPricingMethodID = method.ProductPricingMethodID; r.ValueTo = 1e12; r.Percentage = markup ? 50 : 30; }));
            }
        }

        #region Pricing levels

        // The product's own levels, with those of its sub-group, group and type (in that order) for the levels it lacks.
        public List<DOProductPricingLevel> GetProductPricingLevelDefaults(List<DOProductPricingLevel> productPricingLevels, int typeID, int groupID, int subGroupID)
        {
            // Works on a copy of the list, so the caller's list is not changed, though the levels
            // in it are the same objects.
            var levels = productPricingLevels.ToList();
            // The order of concatenation sets precedence: sub-group, then group, then type.
            var defaults = GetProductPricingLevels(ProductPricingLevelType.EntityProductSubGroup, subGroupID)
                .Concat(GetProductPricingLevels(ProductPricingLevelType.EntityProductGroup, groupID)).Concat(GetProductPricingLevels(ProductPricingLevelType.EntityProductType, typeID));
            // Where runs lazily against the growing list, so once a level is copied, a later
            // default with the same PricingLevelID is skipped. With the product holding level 1,
            // the sub-group 2, the group 2 and 3, and the type 3 and 4, the product gains 2 from
            // the sub-group, 3 from the group and 4 from the type.
            foreach (var level in defaults.Where(d => levels.All(l => l.PricingLevelID != d.PricingLevelID)))
            {
                // Copies become product levels with EntityID 0, so they are linked to the product
                // when SaveProduct passes them to SaveChildren.
                var copy = Duplicate(level);
                copy.EntityType = ProductPricingLevelType.EntityProduct;
                copy.EntityID = 0;
                levels.Add(copy);
            }
            return levels;
        }

        /// <summary>
        /// With recalculate set, the level is repriced from its method's rule before it is saved.
        /// </summary>
        public DOProductPricingLevel SavePricingLevel(DOProductPricingLevel pricingLevel, bool recalculate, bool suppressValidation) => Save(recalculate ? RecalculatePricingLevel(pricingLevel) : pricingLevel);

        public List<DOProductPricingLevel> GetProductPricingLevels(ProductPricingLevelType entityType, int entityID) => List<DOProductPricingLevel>(l => l.EntityType == entityType && l.EntityID == entityID);

        // The selling price from the product's cost by the rule of the level's method whose band holds the cost.
        public DOProductPricingLevel RecalculatePricingLevel(DOProductPricingLevel pricingLevel)
        {
            // EntityID is read as a product ID. The price changes only for product levels with a
            // matching rule; otherwise the level comes back unchanged.
            var product = Get<DOProduct>(pricingLevel.EntityID);
            var method = GetProductPricingMethodByID(pricingLevel.ProductPricingMethodID);
            // Rules come ordered by ValueFrom and both band ends count, so a cost of exactly 100
            // with bands 0–100 and 100–200 takes the first band.
            var rule = method?.Rules.FirstOrDefault(r => (double)product.CostPrice >= r.ValueFrom && (double)product.CostPrice <= r.ValueTo);
            // A cost of 20.00 gives 30.00 under a 50% markup and 28.57 under a 30% margin.
            if (pricingLevel.EntityType == ProductPricingLevelType.EntityProduct && rule != null)
                pricingLevel.SellingPrice = method.IsMarkup ? CalculateSellingPriceExclusiveFromMarkup((decimal)rule.Percentage, product.CostPrice)
                    : CalculateSellingPriceExclusiveFromMargin((decimal)rule.Percentage, product.CostPrice);
            return pricingLevel;
        }

        /// <summary>
        /// Each product's product-level pricing levels are recalculated and saved; only the
        /// products' IDs are used.
        /// </summary>
        public void UpdateStaticProductPrices(List<DOProduct> products, DOApplicationSettingContext appContext) =>
            Run(null, s => products.ForEach(p => GetProductPricingLevels(ProductPricingLevelType.EntityProduct, p.ProductID).ForEach(l => SavePricingLevel(l, true, false))));

        #endregion

        #region Pricing methods and rules

        /// <summary>
        /// Starts with an empty rule list, so validation and SaveChildren have a list to walk.
        /// </summary>
        public DOProductPricingMethod CreateProductPricingMethod() => New<DOProductPricingMethod>(m => m.Rules = new List<DOProductPricingRule>());

        private List<DOProductPricingMethod> GetMethods(bool includeInactive, bool full, Func<DOProductPricingMethod, bool> where)
        {
            // Active state is filtered first and the where test then runs in memory; when full is
            // set, each method's rules are loaded in ValueFrom order.
            var methods = List<DOProductPricingMethod>(m => m.IsActive || includeInactive).Where(where).ToList();
            if (full)
                methods.ForEach(m => m.Rules = GetProductPriceRulesByPricingMethodID(m.ProductPricingMethodID));
            return methods;
        }

        public List<DOProductPricingMethod> GetProductPricingMethodsAllLite(bool includeInactive) => GetMethods(includeInactive, false, m => true);

        public List<DOProductPricingMethod> GetProductPricingMethodsAllFull(bool includeInactive) => GetMethods(includeInactive, true, m => true);

        public List<DOProductPricingMethod> GetProductPricingMethodsSystem(bool includeInactive) => GetMethods(includeInactive, true, m => m.IsSystem);

        public List<DOProductPricingMethod> GetProductPricingMethodsCustomLite(bool includeInactive) => GetMethods(includeInactive, false, m => !m.IsSystem);

        public List<DOProductPricingMethod> GetProductPricingMethodsCustomFull(bool includeInactive) => GetMethods(includeInactive, true, m => !m.IsSystem);

        public DOProductPricingMethod GetProductPricingMethodByDescription(string description) => GetMethods(true, true, m => m.Description == description).FirstOrDefault();

        /// <summary>
        /// Inactive methods are included and their rules are loaded; the first match is returned,
        /// or null when none matches.
        /// </summary>
        public DOProductPricingMethod GetProductPricingMethodByID(int methodID) => GetMethods(true, true, m => m.ProductPricingMethodID == methodID).FirstOrDefault();

        public DOProductPricingMethod SaveProductPricingMethod(DOProductPricingMethod method)
        {
            // The description and every rule are validated before anything is saved.
            ValidateProductPricingMethod(method, false);
            Run(null, s =>
            {
                Save(method, s);
                // The rules are saved as children keyed by the method's ID, and the method is then
                // reloaded so the result holds the stored rules.
                SaveChildren(method.Rules, "ProductPricingMethodID", method.ProductPricingMethodID, s, r => false);
            });
            return GetProductPricingMethodByID(method.ProductPricingMethodID);
        }

        public bool IsProductPricingMethodDescriptionUnique(string description, int methodID) => IsUnique<DOProductPricingMethod>("Description", description, methodID);

        public bool ValidateProductPricingMethod(DOProductPricingMethod method, bool suppressExceptions)
        {
            // A method without a rule list is validated as having no rules.
            var rules = method.Rules ?? new List<DOProductPricingRule>();
            return ValidateUnique(method, "Description", suppressExceptions) && rules.All(r => ValidateRule(r, rules, suppressExceptions));
        }

        /// <summary>
        /// A system method, or one that any pricing level uses, cannot be deleted.
        /// </summary>
        public bool CanDeleteProductPricingMethod(DOProductPricingMethod method, bool suppressExceptions) =>
            !method.IsSystem && !IsUsed("DOProductPricingLevel.ProductPricingMethodID", method.ProductPricingMethodID) || Fail(suppressExceptions, "The pricing method is a system method or in use.");

        public void DeleteProductPricingMethod(DOProductPricingMethod method)
        {
            // The stored method is checked, so clearing IsSystem on the caller's copy does not get
            // past the rule.
            CanDeleteProductPricingMethod(Get<DOProductPricingMethod>(method.ProductPricingMethodID), false);
            Run(null, s =>
            {
                // The rules are removed before their method.
                GetProductPriceRulesByPricingMethodID(method.ProductPricingMethodID).ForEach(s.Delete);
                Delete<DOProductPricingMethod>(method.ProductPricingMethodID, s);
            });
        }

        public DOProductPricingRule CreateProductPriceRule(DOProductPricingMethod method, double valueFrom, double valueTo) =>
            New<DOProductPricingRule>(r => { r.ProductPricingMethodID = method.ProductPricingMethodID; r.ValueFrom = valueFrom; r.ValueTo = valueTo; });

        /// <summary>
        /// Ordered by ValueFrom, which RecalculatePricingLevel relies on when it takes the first
        /// band that holds the cost.
        /// </summary>
        public List<DOProductPricingRule> GetProductPriceRulesByPricingMethodID(int pricingMethodID) => List<DOProductPricingRule>(r => r.ProductPricingMethodID == pricingMethodID).OrderBy(r => r.ValueFrom).ToList();

        public DOProductPricingRule SaveProductPriceRule(DOProductPricingRule rule)
        {
            ValidateProductPriceRule(rule, false);
            return Save(rule);
        }

        // A band runs from its ValueFrom up to its ValueTo and may not overlap another band of the method.
        private static bool ValidateRule(DOProductPricingRule rule, List<DOProductPricingRule> rules, bool suppressExceptions) =>
            rule.ValueFrom < rule.ValueTo && !rules.Any(r => r != rule && (r.ProductPricingRuleID <= 0 || r.ProductPricingRuleID != rule.ProductPricingRuleID) && r.ValueFrom < rule.ValueTo && rule.ValueFrom < r.ValueTo)
            || Fail(suppressExceptions, "A price rule's band must run upwards and not overlap another band.");

        /// <summary>
        /// The rule is checked against the rules stored for its method, and its own stored row is
        /// skipped by ID. Bands that only touch pass: 0–100 beside 100–200 is accepted, 0–100
        /// beside 50–150 is not, and a band from 100 to 100 is refused.
        /// </summary>
        public bool ValidateProductPriceRule(DOProductPricingRule rule, bool suppressExceptions) =>
            ValidateRule(rule, GetProductPriceRulesByPricingMethodID(rule.ProductPricingMethodID), suppressExceptions);

        /// <summary>
        /// No rule of a system method can be deleted.
        /// </summary>
        public bool CanDeleteProductPriceRule(DOProductPricingRule rule, bool suppressExceptions) =>
            !Get<DOProductPricingMethod>(rule.ProductPricingMethodID).IsSystem || Fail(suppressExceptions, "The rules of a system method cannot be deleted.");

        public void DeleteProductPriceRule(DOProductPricingRule rule)
        {
            CanDeleteProductPriceRule(rule, false);
            Delete<DOProductPricingRule>(rule.ProductPricingRuleID);
        }

        #endregion

        #region Promotions

        /// <summary>
        /// A new promotion runs from today to the same day next month.
        /// </summary>
        public DOProductPricingPromo CreateProductPricingPromo(int pricingLevelID) => New<DOProductPricingPromo>(p => { p.PricingLevelID = pricingLevelID; p.DateFrom = DateTime.Today; p.DateTo = DateTime.Today.AddMonths(1); });

        /// <summary>
        /// entityID and entityType pick the priced entity, and showAllPricingLevels drops the level
        /// filter.
        /// </summary>
        public List<DOProductPricingPromo> GetProductPricingPromosByEntityID(int pricingLevelID, int entityID, ProductPricingLevelType entityType, bool showAllPricingLevels, bool includeInactive) =>
            List<DOProductPricingPromo>(p => p.EntityID == entityID && p.EntityType == entityType && (showAllPricingLevels || p.PricingLevelID == pricingLevelID) && (p.IsActive || includeInactive));

        public DOProductPricingPromo GetProductPricingPromoByPromoID(int promoID) => Get<DOProductPricingPromo>(promoID);

        public DOProductPricingPromo SaveProductPricingPromo(DOProductPricingPromo promo)
        {
            ValidateProductPricingPromo(promo, false);
            return Save(promo);
        }

        /// <summary>
        /// Equal dates pass, so a one-day promotion is allowed.
        /// </summary>
        public bool ValidateProductPricingPromo(DOProductPricingPromo promo, bool suppressExceptions) => promo.DateFrom <= promo.DateTo || Fail(suppressExceptions, "A promotion must end after it starts.");

        public void DeleteProductPricingPromo(DOProductPricingPromo promo) => Delete<DOProductPricingPromo>(promo.ProductPricingPromoID);

        // The product promotions that every range given picks (an empty range picks all) move to the new dates.
        public void UpdatePromotionalDates(string productCodeFrom, string productCodeTo, string barcodeFrom, string barcodeTo, string productGroupFrom, string productGroupTo, string productSubGroupFrom, string productSubGroupTo, DateTime currentFromDateFrom, DateTime currentFromDateTo, DateTime currentToDateFrom, DateTime currentToDateTo, int productTypeID, int pricingLevelID, bool includeInactive, DateTime newDateFrom, DateTime newDateTo)
        {
            // Group and sub-group codes are loaded by ID so products can be matched on code
            // ranges.
            var groups = List<DOProductGroup>().ToDictionary(g => g.ProductGroupID, g => g.Code);
            var subGroups = List<DOProductSubGroup>().ToDictionary(g => g.ProductSubGroupID, g => g.Code);
            var barcodes = List<DOProductBarcode>();
            // A range is skipped when both its ends are null or empty, since their concatenation
            // is then empty. A product whose group or sub-group is not found fails a range that is
            // given. The barcode range picks a product when any of its barcodes falls in it.
            var products = List<DOProduct>().Where(p => InRange(p.ProductCode, productCodeFrom, productCodeTo) && (productTypeID <= 0 || p.ProductTypeID == productTypeID)
                && (string.IsNullOrEmpty(productGroupFrom + productGroupTo) || groups.ContainsKey(p.ProductGroupID) && InRange(groups[p.ProductGroupID], productGroupFrom, productGroupTo))
                && (string.IsNullOrEmpty(productSubGroupFrom + productSubGroupTo) || subGroups.ContainsKey(p.ProductSubGroupID) && InRange(subGroups[p.ProductSubGroupID], productSubGroupFrom, productSubGroupTo))
                && (string.IsNullOrEmpty(barcodeFrom + barcodeTo) || barcodes.Any(b => b.ProductID == p.ProductID && InRange(b.Barcode, barcodeFrom, barcodeTo)))).Select(p => p.ProductID).ToList();
            Run(null, s =>
            {
                // The query first narrows promotions to product promotions of the picked products;
                // they are then filtered in memory on level, active state and both current date
                // windows, with all bounds inclusive.
                foreach (var promo in s.Query<DOProductPricingPromo>().Where(p => p.EntityType == ProductPricingLevelType.EntityProduct && products.Contains(p.EntityID)).ToList()
                    .Where(p => (pricingLevelID <= 0 || p.PricingLevelID == pricingLevelID) && (p.IsActive || includeInactive) && p.DateFrom >= currentFromDateFrom && p.DateFrom <= currentFromDateTo
                        && p.DateTo >= currentToDateFrom && p.DateTo <= currentToDateTo))
                {
                    // Both dates are replaced on each matched promotion loaded in the Run's
                    // session.
                    promo.DateFrom = newDateFrom;
                    promo.DateTo = newDateTo;
                }
            });
        }

        #endregion

        #region Price calculations

        /// <summary>
        /// Markup is profit over cost: selling at 30 on a cost of 20 gives 50, and a zero cost
        /// gives 0.
        /// </summary>
        public double CalculateMarkupPercentage(double sellingPrice, double costPrice) => costPrice == 0 ? 0 : (sellingPrice - costPrice) / costPrice * 100;

        /// <summary>
        /// Margin is profit over price: the same 30 and 20 give 33.33, and a zero price gives 0.
        /// </summary>
        public double CalculateMarginPercentage(double sellingPrice, double costPrice) => sellingPrice == 0 ? 0 : (sellingPrice - costPrice) / sellingPrice * 100;

        public decimal CalculateSellingPriceExclusiveFromMargin(decimal margin, decimal cost)
        {
            // A margin of 100 would divide by zero, and anything above it would give a negative
            // price.
            Require(margin < 100, "A margin must be under 100%.");
            // A cost of 20 at a 30% margin gives 20 / 0.7, rounded to 28.57.
            return Math.Round(cost / (1 - margin / 100), 2);
        }

        /// <summary>
        /// A cost of 20 at a 50% markup gives 30.00.
        /// </summary>
        public decimal CalculateSellingPriceExclusiveFromMarkup(decimal markup, decimal cost) => Math.Round(cost * (1 + markup / 100), 2);

        #endregion

        #region Products

        public DOProduct CreateProduct(bool persistProduct)
        {
            // The child lists start empty, so SaveProduct and DuplicateProductByProductCode can
            // walk them.
            var product = New<DOProduct>(p => { p.Barcodes = new List<DOProductBarcode>(); p.PricingLevels = new List<DOProductPricingLevel>(); p.Components = new List<IDOProductComponent>(); });
            return persistProduct ? Save(product) : product;
        }

        public DOProduct GetProductByProductIDLite(int productID) => Get<DOProduct>(productID);

        // The product with its barcodes, pricing levels and components.
        public DOProduct GetProductByProductIDFull(int productID)
        {
            var product = Get<DOProduct>(productID);
            if (product == null)
                return null;
            // Barcodes and components both include inactive rows; components are the standard ones
            // only, not custom ones.
            product.Barcodes = GetProductBarcodes(productID, true);
            product.PricingLevels = List<DOProductPricingLevel>(l => l.EntityType == ProductPricingLevelType.EntityProduct && l.EntityID == productID);
            product.Components = List<DOProductComponent>(c => c.ProductID == productID).Cast<IDOProductComponent>().ToList();
            return product;
        }

        /// <summary>
        /// An unknown code passes ID 0 to the full lookup.
        /// </summary>
        public DOProduct GetProductByProductCode(string productCode) => GetProductByProductIDFull(First<DOProduct>(p => p.ProductCode == productCode)?.ProductID ?? 0);

        public bool IsProductCodeUnique(string productCode, int productID) => IsUnique<DOProduct>("ProductCode", productCode, productID);

        public DOProduct SaveProduct(DOProduct product)
        {
            // The product code is checked for uniqueness before the product or any child is saved.
            ValidateUnique(product, "ProductCode", false);
            Run(null, s =>
            {
                Save(product, s);
                foreach (var barcode in product.Barcodes ?? new List<DOProductBarcode>())
                {
                    // Each barcode is linked to the product and passes the barcode uniqueness
                    // check as it is saved.
                    barcode.ProductID = product.ProductID;
                    SaveBarcode(barcode);
                }
                // Every pricing level is forced to a product level before SaveChildren links it by
                // EntityID; the predicate passed selects product levels.
                product.PricingLevels?.ForEach(l => l.EntityType = ProductPricingLevelType.EntityProduct);
                SaveChildren(product.PricingLevels, "EntityID", product.ProductID, s, l => l.EntityType == ProductPricingLevelType.EntityProduct);
            });
            // The product is reloaded, so the result holds its stored barcodes, levels and
            // components.
            return GetProductByProductIDFull(product.ProductID);
        }

        // An unsaved copy without code; unless shallow, with copies of its pricing levels and components (barcodes stay unique).
        public DOProduct DuplicateProductByProductCode(string productCode, bool shallow)
        {
            // GetProductByProductCode supplies the full product, so its levels and components are
            // there to copy.
            var copy = Duplicate(GetProductByProductCode(productCode));
            // The code is cleared so the copy does not carry the source product's code.
            copy.ProductCode = null;
            copy.Barcodes = new List<DOProductBarcode>();
            copy.PricingLevels = shallow ? new List<DOProductPricingLevel>() : copy.PricingLevels.Select(Duplicate).ToList();
            copy.Components = shallow ? new List<IDOProductComponent>() : copy.Components.Select(c => (IDOProductComponent)Duplicate((DOProductComponent)c)).ToList();
            return copy;
        }

        /// <summary>
        /// Active state and a filter on code or description decide which products are returned,
        /// ordered by code.
        /// </summary>
        private IEnumerable<DOProduct> FindProducts(bool includeActive, bool includeInactive, string filter) =>
            List<DOProduct>().Where(p => IsShown(p.IsActive, includeActive, includeInactive) && Matches(filter, p.ProductCode, p.Description)).OrderBy(p => p.ProductCode);

        public List<DOProductResult> SearchProducts(ProductGridViewDef gridDef, bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount) =>
            Page(FindProducts(includeActive, includeInactive, filter).Select(p => new DOProductResult
            {
                ProductID = p.ProductID, ProductCode = p.ProductCode, Description = p.Description, CostPrice = p.CostPrice, IsActive = p.IsActive
            }), pageIndex, pageSize, out totalPageCount);

        /// <summary>
        /// Products returns everything found, Kitsets only kitsets, and any other lookup type only
        /// serialised products.
        /// </summary>
        public IList<DOProduct> SearchProductsPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount, LookupGridType lookupGridType) =>
            Page(FindProducts(includeActive, includeInactive, filter).Where(p => lookupGridType == LookupGridType.Products || (lookupGridType == LookupGridType.Kitsets ? p.IsKitset : p.IsSerialised)),
                pageIndex, pageSize, out totalPageCount);

        public int GetProductsCount(bool showActive, bool showDeleted) => List<DOProduct>().Count(p => IsShown(p.IsActive, showActive, showDeleted));

        /// <summary>
        /// When the product has no info row, a new unsaved one for that product is returned.
        /// </summary>
        public DOProductInfo GetProductInfoByProductID(int productID) => First<DOProductInfo>(i => i.ProductID == productID) ?? New<DOProductInfo>(i => i.ProductID = productID);

        public DOProductInfo SaveProductInfo(DOProductInfo prodInfo) => Save(prodInfo);

        public List<DOProduct> GetProductsByBarcode(string barcode)
        {
            // Only active barcodes count, and one barcode may lead to several products.
            var ids = List<DOProductBarcode>(b => b.Barcode == barcode && b.IsActive).Select(b => b.ProductID).ToList();
            return List<DOProduct>(p => ids.Contains(p.ProductID));
        }

        /// <summary>
        /// Gives null when no parameter has the name.
        /// </summary>
        protected static string Parameter(IList<DOReportParameter> parameters, string name) => parameters.FirstOrDefault(p => p.Name == name)?.Value;

        // The products that the parameters ProductCodeFrom, ProductCodeTo, ProductGroupID and IncludeInactive pick.
        public List<DOProduct> GetProductLabels(IList<DOReportParameter> parameters)
        {
            // A missing lower bound becomes the empty string and a missing upper bound U+FFFF, so
            // with neither given, ordinary codes pass both ordinal comparisons.
            var from = Parameter(parameters, "ProductCodeFrom") ?? "";
            var to = Parameter(parameters, "ProductCodeTo") ?? "\uffff";
            // The group is parsed as an integer; when it is missing it is zero, which takes every
            // group.
            var group = int.Parse(Parameter(parameters, "ProductGroupID") ?? "0");
            // Active products are always included, inactive ones only when IncludeInactive is
            // exactly "true".
            return FindProducts(true, Parameter(parameters, "IncludeInactive") == "true", null)
                .Where(p => string.CompareOrdinal(p.ProductCode, from) >= 0 && string.CompareOrdinal(p.ProductCode, to) <= 0 && (group <= 0 || p.ProductGroupID == group)).ToList();
        }

        public void SaveProductLabels(IList<DOProduct> products) => Run(null, s =>
        {
            foreach (var product in products)
                s.Get<DOProduct>(product.ProductID).LabelQuantity = product.LabelQuantity;
        });

        #endregion

        #region Barcodes

        public DOProductBarcode CreateBarcode(int productID) => New<DOProductBarcode>(b => b.ProductID = productID);

        public DOProductBarcode SaveBarcode(DOProductBarcode barcode)
        {
            // Barcodes must be unique across all products.
            ValidateBarcode(barcode, false);
            return Save(barcode);
        }

        public List<DOProductBarcode> GetProductBarcodes(int productID, bool includeInactive) => List<DOProductBarcode>(b => b.ProductID == productID && (b.IsActive || includeInactive));

        public bool ValidateBarcode(DOProductBarcode barcode, bool suppressExceptions) => ValidateUnique(barcode, "Barcode", suppressExceptions);

        public bool IsBarcodeUnique(string code, int id) => IsUnique<DOProductBarcode>("Barcode", code, id);

        public DOProductBarcode GetProductBarcodeByCode(string code) => First<DOProductBarcode>(b => b.Barcode == code);

        public DOProductBarcode GetProductBarcodeByBarcodeID(int barcodeID) => Get<DOProductBarcode>(barcodeID);

        public IList<DOProductBarcode> SearchProductBarcodesPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount) =>
            Page(List<DOProductBarcode>().Where(b => IsShown(b.IsActive, includeActive, includeInactive) && (string.IsNullOrEmpty(filter) || b.Barcode.Contains(filter))).OrderBy(b => b.Barcode),
                pageIndex, pageSize, out totalPageCount);

        #endregion

        #region Types, groups and sub-groups

        /// <summary>
        /// Shared by types, groups and sub-groups, each of which carries a Code that must be
        /// unique.
        /// </summary>
        private T SaveCoded<T>(T item) where T : DOBase
        {
            ValidateUnique(item, "Code", false);
            return Save(item);
        }

        /// <summary>
        /// IsActive and Code are read by name through Value, so T needs both properties; the list
        /// is ordered by Code.
        /// </summary>
        private List<T> GetCoded<T>(bool includeInactive) where T : DOBase => List<T>().Where(x => includeInactive || (bool)Value(x, "IsActive")).OrderBy(x => Value(x, "Code")).ToList();

        private T GetByCode<T>(string code) where T : DOBase => List<T>().FirstOrDefault(x => (string)Value(x, "Code") == code);

        // Refused while a product points at it through the property.
        private bool CanDeleteCoded<T>(T item, string productProperty, bool suppressExceptions) where T : DOBase =>
            !IsUsed("DOProduct." + productProperty, GetID(item)) || Fail(suppressExceptions, "Products use the " + typeof(T).Name.Substring(9) + " " + Value(item, "Code") + ".");

        /// <summary>
        /// The refusal message names the kind by cutting the first nine characters, the length of
        /// "DOProduct", from the type name: DOProductGroup gives Group.
        /// </summary>
        private void DeleteCoded<T>(T item, string productProperty) where T : DOBase
        {
            CanDeleteCoded(item, productProperty, false);
            // The record is loaded by the item's ID in the session, and that loaded instance is
            // deleted.
            Run(null, s => s.Delete(s.Get<T>(GetID(item))));
        }

        public DOProductType CreateProductType(bool withDefaults) => New<DOProductType>();

        public List<DOProductType> GetProductTypes(bool includeInactive) => GetCoded<DOProductType>(includeInactive);

        public DOProductType GetProductTypeByCode(string code) => GetByCode<DOProductType>(code);

        public DOProductType GetProductTypeByTypeID(int typeID) => Get<DOProductType>(typeID);

        public DOProductType SaveProductType(DOProductType type) => SaveCoded(type);

        public bool IsProductTypeCodeUnique(string code, int typeID) => IsUnique<DOProductType>("Code", code, typeID);

        public bool ValidateProductType(DOProductType type, bool suppressExceptions) => ValidateUnique(type, "Code", suppressExceptions);

        public void DeleteProductType(DOProductType type) => DeleteCoded(type, "ProductTypeID");

        public bool CanDeleteProductType(DOProductType type, bool suppressExceptions) => CanDeleteCoded(type, "ProductTypeID", suppressExceptions);

        public DOProductGroup CreateProductGroup() => New<DOProductGroup>();

        public List<DOProductGroup> GetProductGroups(bool includeInactive) => GetCoded<DOProductGroup>(includeInactive);

        public DOProductGroup GetProductGroupByCode(string code) => GetByCode<DOProductGroup>(code);

        public DOProductGroup GetProductGroupByGroupID(int groupID) => Get<DOProductGroup>(groupID);

        public DOProductGroup SaveProductGroup(DOProductGroup group) => SaveCoded(group);

        public bool IsProductGroupCodeUnique(string code, int groupID) => IsUnique<DOProductGroup>("Code", code, groupID);

        public bool ValidateProductGroup(DOProductGroup group, bool suppressExceptions) => ValidateUnique(group, "Code", suppressExceptions);

        public void DeleteProductGroup(DOProductGroup group) => DeleteCoded(group, "ProductGroupID");

        public bool CanDeleteProductGroup(DOProductGroup group, bool suppressExceptions) => CanDeleteCoded(group, "ProductGroupID", suppressExceptions);

        public DOProductSubGroup CreateProductSubGroup() => New<DOProductSubGroup>();

        public List<DOProductSubGroup> GetProductSubGroups(bool includeInactive) => GetCoded<DOProductSubGroup>(includeInactive);

        public DOProductSubGroup GetProductSubGroupByCode(string code) => GetByCode<DOProductSubGroup>(code);

        public DOProductSubGroup GetProductSubGroupBySubGroupID(int subGroupID) => Get<DOProductSubGroup>(subGroupID);

        public DOProductSubGroup SaveProductSubGroup(DOProductSubGroup subGroup) => SaveCoded(subGroup);

        public bool IsProductSubGroupCodeUnique(string code, int subGroupID) => IsUnique<DOProductSubGroup>("Code", code, subGroupID);

        public bool ValidateProductSubGroup(DOProductSubGroup subGroup, bool suppressExceptions) => ValidateUnique(subGroup, "Code", suppressExceptions);

        public void DeleteProductSubGroup(DOProductSubGroup subGroup) => DeleteCoded(subGroup, "ProductSubGroupID");

        public bool CanDeleteProductSubGroup(DOProductSubGroup subGroup, bool suppressExceptions) => CanDeleteCoded(subGroup, "ProductSubGroupID", suppressExceptions);

        #endregion

        #region Locations and bins

        public DOProductLocation CreateProductLocation() => New<DOProductLocation>();

        public List<DOProductLocation> GetProductLocations(bool includeInactive) => List<DOProductLocation>(l => l.IsActive || includeInactive);

        public DOProductLocation GetProductLocationByDescription(string description) => First<DOProductLocation>(l => l.Description == description);

        public DOProductLocation GetProductLocationByProductLocationID(int productLocationID) => Get<DOProductLocation>(productLocationID);

        public DOProductLocation SaveProductLocation(DOProductLocation loc)
        {
            // Location descriptions must be unique across all locations.
            ValidateProductLocation(loc, false);
            return Save(loc);
        }

        public bool IsProductLocationDescriptionUnique(string description, int locationID) => IsUnique<DOProductLocation>("Description", description, locationID);

        public bool ValidateProductLocation(DOProductLocation loc, bool suppressExceptions) => ValidateUnique(loc, "Description", suppressExceptions);

        /// <summary>
        /// The bin is placed in the given location; CreateProductLocationBinEmpty leaves the
        /// location unset.
        /// </summary>
        public DOProductLocationBin CreateProductLocationBin(DOProductLocation location) => New<DOProductLocationBin>(b => b.ProductLocationID = location.ProductLocationID);

        public DOProductLocationBin CreateProductLocationBinEmpty() => New<DOProductLocationBin>();

        public List<DOProductLocationBin> GetProductLocationBinsByLocation(bool includeInactive, int locationID) => List<DOProductLocationBin>(b => b.ProductLocationID == locationID && (b.IsActive || includeInactive));

        public DOProductLocationBin GetProductLocationBinByDescriptionAndLocation(string description, int locationID) =>
            First<DOProductLocationBin>(b => b.Description == description && b.ProductLocationID == locationID);

        public DOProductLocationBin GetProductLocationBinByBinID(int binID) => Get<DOProductLocationBin>(binID);

        public DOProductLocationBin SaveProductLocationBin(DOProductLocationBin bin)
        {
            ValidateProductLocationBin(bin, false);
            return Save(bin);
        }

        /// <summary>
        /// Bin descriptions must be unique within their location only, so two locations may each
        /// have a bin with the same description.
        /// </summary>
        public bool IsProductLocationBinDescriptionUnique(int locationID, string description, int binID) =>
            IsUnique<DOProductLocationBin>("Description", description, binID, b => b.ProductLocationID == locationID);

        public bool ValidateProductLocationBin(DOProductLocationBin bin, bool suppressExceptions) =>
            ValidateUnique(bin, "Description", suppressExceptions, b => b.ProductLocationID == bin.ProductLocationID);

        /// <summary>
        /// A bin that any stock record names cannot be deleted.
        /// </summary>
        public bool CanDeleteProductLocationBin(DOProductLocationBin bin, bool suppressExceptions) =>
            !IsUsed("DOProductStock.ProductLocationBinID", bin.ProductLocationBinID) || Fail(suppressExceptions, "Stock is kept in the bin " + bin.Description + ".");

        public void DeleteProductLocationBin(DOProductLocationBin bin)
        {
            CanDeleteProductLocationBin(bin, false);
            Delete<DOProductLocationBin>(bin.ProductLocationBinID);
        }

        #endregion
    }
}
