/*
 * Exercises the products service end to end through the shared in-process host: each test builds
 * products, locations and transactions with the helpers at the top, sends them through the
 * service's save and post calls, then reads balances, costs or prices back to check the result.
 * The helpers only assemble objects; Tran builds a one-line transaction without saving it, so each
 * caller decides whether to save it first, post it directly or expect a fault. All tests share one
 * database and run in sequence, so each test uses its own product codes and location names, which
 * keeps lookups such as Single() limited to its own rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Products;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    public class ProductTests : ServerTest
    {
        /// <summary>
        /// Looked up by description on every access rather than cached, so each use is a service
        /// call; the tests rely on a location described "Main" already existing.
        /// </summary>
        private static int Main => Products.GetProductLocationByDescription("Main").ProductLocationID;

        /// <summary>
        /// int.MinValue marks a record that is not yet saved, the same convention used below for
        /// groups, locations and pricing levels; only the product returned by SaveProduct carries
        /// the real ID that later calls need.
        /// </summary>
        private static DOProduct Product(string code, decimal cost = 0, bool serialised = false) =>
            Products.SaveProduct(new DOProduct { ProductID = int.MinValue, ProductCode = code, CostPrice = cost, IsActive = true, IsSerialised = serialised });

        /// <summary>
        /// Tests pass 0 for the side of the movement that has no location, such as the source of a
        /// receipt or the destination of a sale or write-off.
        /// </summary>
        private static DOProductTransaction Tran(ProductTransactionType type, DOProduct product, double quantity, int from, int to, decimal cost = 0, params string[] serials)
        {
            var tran = Products.CreateProductTransaction(type);
            tran.LocationFromID = from;
            tran.LocationToID = to;
            // The line gets transaction ID 0 because the transaction is not saved yet; it is tied
            // to the transaction only through tran.Lines.
            var line = Products.CreateProductTransactionLine(0, product.ProductID);
            line.Quantity = quantity;
            // A cost of 0 leaves UnitCost as the newly created line already had it, which is what
            // the kitset and stocktake receipts below use.
            if (cost > 0)
                line.UnitCost = cost;
            // An empty serials array gives an empty list, not null, so lines for unserialised
            // products still carry a Serials list.
            line.Serials = serials.Select(s => new DOProductStockSerial { SerialNumber = s }).ToList();
            tran.Lines.Add(line);
            return tran;
        }

        private static int Location(string name) => Products.SaveProductLocation(new DOProductLocation { ProductLocationID = int.MinValue, Description = name }).ProductLocationID;

        private static double OnHand(DOProduct product, int location) => Products.GetProductBalanceByProductAndLocation(product.ProductID, location).OnHand;

        [Fact]
        public void ProductsWithBarcodesAreUniqueAndFound()
        {
            var product = Products.CreateProduct(false);
            product.ProductCode = "PC-1";
            product.Description = "Catalogue widget";
            var barcode = Products.CreateBarcode(0);
            barcode.Barcode = "9400001";
            product.Barcodes.Add(barcode);
            Products.SaveProduct(product);
            // A second product with the code "PC-1" is expected to be refused with a fault.
            Assert.ThrowsAny<FaultException>(() => Products.SaveProduct(new DOProduct { ProductID = int.MinValue, ProductCode = "PC-1" }));
            long pages;
            // The search on the "PC-" prefix must return exactly one row, which holds only while
            // no other test saves a code starting with "PC-".
            Assert.Equal("Catalogue widget", Products.SearchProducts(ProductGridViewDef.Standard, true, false, "PC-", 0, 10, out pages).Single().Description);
            Assert.Equal("PC-1", Products.GetProductsByBarcode("9400001").Single().ProductCode);
            // The test expects the duplicate's barcode list to come back empty.
            Assert.Empty(Products.DuplicateProductByProductCode("PC-1", false).Barcodes);
        }

        [Fact]
        public void GroupsLocationsAndBins()
        {
            var group = Products.SaveProductGroup(new DOProductGroup { ProductGroupID = int.MinValue, Code = "G-1" });
            Products.SaveProduct(new DOProduct { ProductID = int.MinValue, ProductCode = "TG-1", ProductGroupID = group.ProductGroupID });
            // The group is now used by product TG-1, so deleting it must fail with a fault.
            Assert.ThrowsAny<FaultException>(() => Products.DeleteProductGroup(group));
            var store = Products.SaveProductLocation(new DOProductLocation { ProductLocationID = int.MinValue, Description = "Store L" });
            var bin = Products.CreateProductLocationBin(store);
            bin.Description = "A1";
            Products.SaveProductLocationBin(bin);
            // The new location must have exactly one bin, the A1 saved just above.
            Assert.Single(Products.GetProductLocationBinsByLocation(true, store.ProductLocationID));
        }

        [Fact]
        public void PricingMethodsSetSellingPrices()
        {
            var method = Products.CreateProductPricingMethod();
            method.Description = "Band markup";
            method.IsMarkup = true;
            // The two rules form value bands: 0 to 10 with a 100% markup and 10 to 1000 with a 20%
            // markup.
            var low = Products.CreateProductPriceRule(method, 0, 10);
            low.Percentage = 100;
            var high = Products.CreateProductPriceRule(method, 10, 1000);
            high.Percentage = 20;
            method.Rules.AddRange(new[] { low, high });
            // This method pairs low (0 to 10) with a rule from 5 to 20; the ranges overlap and
            // validation is expected to return false. It is only validated, never saved.
            Assert.False(Products.ValidateProductPricingMethod(new DOProductPricingMethod { Description = "Bad", Rules = new List<DOProductPricingRule> { low, new DOProductPricingRule { ValueFrom = 5, ValueTo = 20 } } }, true));
            method = Products.SaveProductPricingMethod(method);

            var product = Product("PR-1", 8);
            product.PricingLevels.Add(new DOProductPricingLevel { ProductPricingLevelID = int.MinValue, PricingLevelID = 1, ProductPricingMethodID = method.ProductPricingMethodID });
            product = Products.SaveProduct(product);
            // Cost 8 falls in the 0 to 10 band, so a 100% markup gives 8 + 8 = 16.
            Assert.Equal(16m, Products.RecalculatePricingLevel(product.PricingLevels.Single()).SellingPrice);
            product.CostPrice = 50;
            Products.SaveProduct(product);
            // The price is read only after UpdateStaticProductPrices runs on the saved product;
            // cost 50 falls in the 10 to 1000 band, so 50 + 20% of 50 = 60.
            Products.UpdateStaticProductPrices(new List<DOProduct> { product }, new DOApplicationSettingContext());
            Assert.Equal(60m, Products.GetProductPricingLevelsByProductID(product.ProductID).Single().SellingPrice);
        }

        [Fact]
        public void PromotionsAndContractRates()
        {
            var product = Product("PROMO-1");
            var promo = Products.CreateProductPricingPromo(1);
            promo.EntityType = ProductPricingLevelType.EntityProduct;
            promo.EntityID = product.ProductID;
            // A DateTo one day before DateFrom must be rejected; equal dates are then accepted.
            promo.DateTo = promo.DateFrom.AddDays(-1);
            Assert.ThrowsAny<FaultException>(() => Products.SaveProductPricingPromo(promo));
            promo.DateTo = promo.DateFrom;
            Products.SaveProductPricingPromo(promo);
            Assert.Single(Products.GetProductPricingPromosByEntityID(1, product.ProductID, ProductPricingLevelType.EntityProduct, false, false));

            // The rate is created for customer ID 77 and read back by product ID, entity type and
            // the same 77.
            var rate = Customers.CreateCustomerContractRate(77);
            rate.EntityID = product.ProductID;
            rate.Price = 9.5m;
            Customers.SaveCustomerContractRate(rate);
            Assert.Equal(9.5m, Customers.GetCustomerContractRate(product.ProductID, ProductPricingLevelType.EntityProduct, 77).Price);
        }

        [Fact]
        public void StockIsReceivedMovedSoldAndPostedToTheLedger()
        {
            var shop = Location("Shop S");
            var product = Product("STK-1");
            // Reads the balance of the ledger account with code 1300 at each call, so the test can
            // compare it before and after the stock movements.
            Func<decimal> stockValue = () => Fin.GetChartOfAccountsTree(false).Single(a => a.AccountCode == "1300").Balance;
            var before = stockValue();
            // Receives 2 units at 10 and then 2 units at 16 into Main, with no source location.
            Assert.True(Products.PostReceiveProductAtomic(Tran(ProductTransactionType.Receive, product, 2, 0, Main, 10m)));
            Assert.True(Products.PostReceiveProductAtomic(Tran(ProductTransactionType.Receive, product, 2, 0, Main, 16m)));
            // The weighted average is (2 × 10 + 2 × 16) / 4 = 52 / 4 = 13.
            Assert.Equal(13m, Products.GetProductByProductIDLite(product.ProductID).AverageCost);
            Products.PostTransferProductAtomic(Tran(ProductTransactionType.Transfer, product, 1, Main, shop));
            // After the transfer Main holds 3, so writing off 9 must fault; the on-hand checks
            // below show the stock was left unchanged.
            Assert.ThrowsAny<FaultException>(() => Products.PostWriteOffProductAtomic(Tran(ProductTransactionType.WriteOff, product, 9, Main, 0)));
            // The sale is saved first so the same saved transaction can be posted twice; the
            // second posting must fault.
            var sale = Products.SaveProductTransactionAndLinesAtomic(Tran(ProductTransactionType.ManualSale, product, 1, Main, 0));
            Products.PostManualSaleProductAtomic(sale);
            Assert.ThrowsAny<FaultException>(() => Products.PostManualSaleProductAtomic(sale));
            // Main holds 4 received − 1 transferred − 1 sold = 2; the shop holds the 1
            // transferred.
            Assert.Equal(2, OnHand(product, Main));
            Assert.Equal(1, OnHand(product, shop));
            // The receipts added 52 and the sale removed one unit at the average cost of 13,
            // giving 39; the transfer moves stock between locations without changing the total.
            Assert.Equal(39m, stockValue() - before);
        }

        [Fact]
        public void SerialsAreUniqueAndFollowTheirStock()
        {
            var product = Product("STK-SN", serialised: true);
            // Two units arrive with serials SN-1 and SN-2, one serial per unit.
            Products.PostReceiveProductAtomic(Tran(ProductTransactionType.Receive, product, 2, 0, Main, 10m, "SN-1", "SN-2"));
            // Receiving SN-1 again for the same product must fault, so this attempt adds no
            // history entry.
            Assert.ThrowsAny<FaultException>(() => Products.PostReceiveProductAtomic(Tran(ProductTransactionType.Receive, product, 1, 0, Main, 1m, "SN-1")));
            Products.PostManualSaleProductAtomic(Tran(ProductTransactionType.ManualSale, product, 1, Main, 0, 0, "SN-1"));
            var serial = Products.GetProductStockSerialBySerialNumberAndProductID("SN-1", product.ProductID);
            // Selling SN-1 marks its serial record inactive.
            Assert.False(serial.IsActive);
            // The window from yesterday to tomorrow covers today's postings; only the successful
            // receipt and the sale appear, in that order.
            Assert.Equal("Receive ManualSale", string.Join(" ", Products.GetProductSerialHistoryList(serial.ProductStockSerialID, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1)).Select(h => h.Type)));
        }

        [Fact]
        public void KitsetsAreCostedAssembledAndCannotContainThemselves()
        {
            var leg = Product("KIT-LEG", 5);
            var table = Product("KIT-TABLE");
            var legs = Products.CreateProductComponent(table.ProductID, leg.ProductID);
            legs.Quantity = 4;
            Products.SaveProductComponent(legs);
            // Adding the table as a component of a leg would make the table contain itself through
            // the leg, so it must fault.
            Assert.ThrowsAny<FaultException>(() => Products.SaveProductComponent(Products.CreateProductComponent(leg.ProductID, table.ProductID)));
            // Recosting sums the components: 4 legs × cost 5 = 20.
            Products.RecostAndCalculateKitset(true, true, table);
            Assert.Equal(20m, Products.GetProductByProductIDLite(table.ProductID).CostPrice);
            // Exactly the 4 legs one table needs are received, so the assembly below uses all of
            // them.
            Products.PostReceiveProductAtomic(Tran(ProductTransactionType.Receive, leg, 4, 0, Main));
            // Assembling one table at Main consumes 4 legs and adds one table, leaving 1 table and
            // 0 legs.
            Products.AssembleKitset(table, Main, 1, new List<DOProductStockSerial>(), DateTime.Today);
            Assert.Equal(1, OnHand(table, Main));
            Assert.Equal(0, OnHand(leg, Main));
        }

        [Fact]
        public void StocktakesSetTheCountedStock()
        {
            var location = Location("Count K");
            var bolt = Product("ST-BOLT", 2);
            // 10 bolts are received directly into the new location, and that becomes the expected
            // quantity of the count.
            Products.PostReceiveProductAtomic(Tran(ProductTransactionType.Receive, bolt, 10, 0, location));
            var stocktake = Products.CreateProductStocktakeLocation();
            stocktake.ProductLocationID = location;
            stocktake = Products.SaveProductStocktakeLocation(stocktake);
            // The batch is tied to the stocktake found again by location ID, not to the object
            // saved just above.
            var batch = Products.SaveProductStocktakeBatch(Products.CreateProductStocktakeBatch(Products.GetProductStocktakeLocationByProductLocationID(location).ProductStocktakeID));
            // A product code range whose from and to are the same code limits the count to ST-BOLT
            // alone.
            var counts = Products.CreateAndSaveProductStocktakeProducts(new DOProductStocktakeBatchPrefs { ProductStocktakeBatchID = batch.ProductStocktakeBatchID, ProductCodeFrom = "ST-BOLT", ProductCodeTo = "ST-BOLT" });
            Assert.Equal(10, counts.Single().ExpectedQuantity);
            counts[0].CountedQuantity = 7;
            Products.SaveProductStocktakeProducts(counts);
            // Closing off the stocktake applies the counts, so on hand drops from the expected 10
            // to the counted 7.
            stocktake.IsClosedOff = true;
            Products.SaveProductStocktakeLocation(stocktake);
            Assert.Equal(7, OnHand(bolt, location));
        }

        [Fact]
        public void BuildupsSumIntoTheirLine()
        {
            // The transaction and its line are saved before any buildup is created, because each
            // buildup needs a saved line ID.
            var tran = Products.SaveProductTransaction(Products.CreateProductTransaction(ProductTransactionType.ManualSale));
            var line = Products.SaveProductTransactionLine(Products.CreateProductTransactionLine(tran.ProductTransactionID, Products.GetSystemBuildupProduct().ProductID));
            foreach (var length in new[] { 1.5, 2.25 })
            {
                var part = Products.CreateQuantityBuildup();
                part.ProductTransactionLineID = line.ProductTransactionLineID;
                part.Quantity = length;
                Products.SaveQuantityBuildup(part);
            }
            // The line quantity is the sum of its buildups: 1.5 + 2.25 = 3.75.
            Assert.Equal(3.75, Products.GetProductTransactionLineByLineID(line.ProductTransactionLineID).Quantity);
            // The test expects the first buildup returned to be the 1.5 part, so deleting it
            // leaves 2.25.
            Products.DeleteQuantityBuildup(Products.GetQuantityBuildups(line.ProductTransactionLineID)[0]);
            Assert.Equal(2.25, Products.GetProductTransactionLineByLineID(line.ProductTransactionLineID).Quantity);
        }
    }
}
