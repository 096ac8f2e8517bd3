/*
 * Exposes product operations as a per-call service by forwarding every public method to one
 * BRProducts object that is created on first use. Each method passes its arguments through and
 * returns whatever BRProducts returns. None of them adds its own checks, conversions, caching or
 * error handling, so an exception raised in BRProducts reaches the caller unchanged. The only
 * logic here is in a few methods: some fix extra arguments, and some call a BRProducts method with
 * a different name. Because the service behavior builds one instance per call, the lazily created
 * BRProducts lives for a single request, and this class's field is never shared between requests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using Mellelix.BFProxy;
using Mellelix.BRGeneral;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Interfaces;
using Mellelix.DataObjects.Products;
using Mellelix.DataObjects.Reporting;
using Mellelix.DataObjects.Transient;

namespace Mellelix.BFImplementation
{
    /// <summary>
    /// WCF builds a new BFProducts for each incoming call and discards it afterwards, so
    /// _currentBRProduct starts null on every request. Changing to a shared instance mode would let
    /// concurrent callers reach the unlocked lazy getter below on the same object.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    [DebuggerStepThrough]
    public class BFProducts : BFBase, IBFProducts
    {
        /// <summary>
        /// Stays null until the first public method runs. Every method here reaches BRProducts only
        /// through CurrentBRProduct, never through this field directly.
        /// </summary>
        private BRProducts _currentBRProduct;
        private BRProducts CurrentBRProduct
        {
            get
            {
                // Creates the BRProducts on first access and reuses it for the rest of this
                // instance's life. The check takes no lock; it relies on per-call instancing
                // giving each object only one call.
                if (_currentBRProduct == null)
                    _currentBRProduct = new BRProducts();
                return _currentBRProduct;
            }
        }

        /// <summary>
        /// Returns nothing, so the caller learns only that the request reached BRProducts and that
        /// BRProducts.Ping did not throw.
        /// </summary>
        public void Ping()
        {
            CurrentBRProduct.Ping();
        }

        /// <summary>
        /// totalPageCount is an out parameter, so C# requires BRProducts to assign it unless it
        /// throws. pageIndex, pageSize and filter arrive exactly as sent, including zero, negative
        /// or null values, because this wrapper checks none of them.
        /// </summary>
        public List<DOProductResult> SearchProducts(ProductGridViewDef gridDef, bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount)
        {
            return CurrentBRProduct.SearchProducts(gridDef, includeActive, includeInactive, filter, pageIndex, pageSize, out totalPageCount);
        }

        /// <summary>
        /// Uses the same paging contract as SearchProducts but takes no grid definition.
        /// lookupGridType comes last, after the out parameter, and the result is typed IList rather
        /// than List.
        /// </summary>
        public IList<DOProduct> SearchProductsPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount, LookupGridType lookupGridType)
        {
            return CurrentBRProduct.SearchProductsPaged(includeActive, includeInactive, filter, pageIndex, pageSize, out totalPageCount, lookupGridType);
        }

        /// <summary>
        /// Barcode search with the same include flags and paging arguments as the product searches;
        /// any filter matching happens in BRProducts.
        /// </summary>
        public IList<DOProductBarcode> SearchProductBarcodesPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount)
        {
            return CurrentBRProduct.SearchProductBarcodesPaged(includeActive, includeInactive, filter, pageIndex, pageSize, out totalPageCount);
        }

        // Product Top Functions
        public DOProduct CreateProduct(bool persistProduct)
        {
            // persistProduct is forwarded untouched; what the flag changes is decided in
            // BRProducts.
            return CurrentBRProduct.CreateProduct(persistProduct);
        }

        public DOProduct GetProductByProductCode(string productCode)
        {
            // productCode is not checked for null or empty here. What an unknown code yields,
            // whether null or an exception, comes from BRProducts.
            return CurrentBRProduct.GetProductByProductCode(productCode);
        }

        /// <summary>
        /// The list reference is forwarded as received, with no copy made here. It is followed by
        /// the type, group and sub-group IDs in the same order.
        /// </summary>
        public List<DOProductPricingLevel> GetProductPricingLevelDefaults(List<DOProductPricingLevel> productPricingLevels, int typeID, int groupID, int subGroupID)
        {
            return CurrentBRProduct.GetProductPricingLevelDefaults(productPricingLevels, typeID, groupID, subGroupID);
        }

        public DOProduct SaveProduct(DOProduct product)
        {
            // A service caller's argument arrives as a serialized copy, so anything BRProducts
            // sets during the save reaches that caller only through the returned product.
            return CurrentBRProduct.SaveProduct(product);
        }

        public DOProduct DuplicateProductByProductCode(string productCode, bool shallow)
        {
            // shallow is passed as given; which parts of the product are duplicated for each value
            // is set in BRProducts.
            return CurrentBRProduct.DuplicateProductByProductCode(productCode, shallow);
        }

        /// <summary>
        /// The answer is computed fresh by BRProducts on each call because nothing is cached here,
        /// so two calls can disagree if data changes between them.
        /// </summary>
        public bool IsProductCodeUnique(string productCode, int productID)
        {
            return CurrentBRProduct.IsProductCodeUnique(productCode, productID);
        }

        // Product Barcode Functions
        public DOProductBarcode CreateBarcode(int productID)
        {
            // Takes only the owning product's ID; nothing here checks that the product exists
            // before BRProducts is called.
            return CurrentBRProduct.CreateBarcode(productID);
        }

        public DOProductBarcode SaveBarcode(DOProductBarcode barcode)
        {
            // ValidateBarcode is not called first. Any validation during the save is BRProducts'
            // own, and a caller wanting a pre-check must call ValidateBarcode separately.
            return CurrentBRProduct.SaveBarcode(barcode);
        }

        public List<DOProductBarcode> GetProductBarcodes(int productID, bool includeInactive)
        {
            // includeInactive is forwarded unchanged, and no extra filtering of the returned list
            // happens in this layer.
            return CurrentBRProduct.GetProductBarcodes(productID, includeInactive);
        }

        public bool ValidateBarcode(DOProductBarcode barcode, bool suppressExceptions)
        {
            // suppressExceptions goes to BRProducts unchanged. This layer catches nothing, so any
            // exception BRProducts throws during validation travels straight to the caller.
            return CurrentBRProduct.ValidateBarcode(barcode, suppressExceptions);
        }

        public bool IsBarcodeUnique(string code, int id)
        {
            // The parameters are named code and id here, rather than productCode and productID as
            // in IsProductCodeUnique, but they are passed in the same text-then-ID order.
            return CurrentBRProduct.IsBarcodeUnique(code, id);
        }

        public DOProductBarcode GetProductBarcodeByCode(string code)
        {
            // Looks up by the barcode text; the method below is the separate lookup by numeric
            // barcode ID.
            return CurrentBRProduct.GetProductBarcodeByCode(code);
        }

        public DOProductBarcode GetProductBarcodeByBarcodeID(int barcodeID)
        {
            return CurrentBRProduct.GetProductBarcodeByBarcodeID(barcodeID);
        }

        // Product Pricing Level Functions
        public DOProductPricingLevel SavePricingLevel(DOProductPricingLevel pricingLevel)
        {
            // Only the pricing level comes from the caller. Both further BRProducts parameters are
            // fixed to false, so service callers cannot switch on whatever those parameters
            // control.
            return CurrentBRProduct.SavePricingLevel(pricingLevel, false, false);
        }

        // Product Type Functions
        public DOProductType CreateProductType()
        {
            // Always passes true as the single BRProducts argument, whereas CreateProduct lets the
            // caller choose its flag.
            return CurrentBRProduct.CreateProductType(true);
        }

        public List<DOProductType> GetProductTypes(bool includeInactive)
        {
            // includeInactive is forwarded unchanged; the list comes back exactly as BRProducts
            // builds it.
            return CurrentBRProduct.GetProductTypes(includeInactive);
        }

        public DOProductType GetProductTypeByCode(string code)
        {
            return CurrentBRProduct.GetProductTypeByCode(code);
        }

        public DOProductType GetProductTypeByTypeID(int typeID)
        {
            return CurrentBRProduct.GetProductTypeByTypeID(typeID);
        }

        public DOProductType SaveProductType(DOProductType type)
        {
            // As with the other save methods, only the returned type reflects what BRProducts did,
            // because a remote caller's argument is a copy.
            return CurrentBRProduct.SaveProductType(type);
        }

        public bool IsProductTypeCodeUnique(string code, int typeID)
        {
            // The code comes before the type ID, matching the order used by the other code-based
            // uniqueness checks here.
            return CurrentBRProduct.IsProductTypeCodeUnique(code, typeID);
        }

        public bool ValidateProductType(DOProductType type, bool suppressExceptions)
        {
            // The validation result and any thrown exception both come from BRProducts; no
            // validation logic lives in this class.
            return CurrentBRProduct.ValidateProductType(type, suppressExceptions);
        }

        public void DeleteProductType(DOProductType type)
        {
            // CanDeleteProductType is not consulted first. A refused delete surfaces as whatever
            // BRProducts throws, so callers wanting a pre-check must call CanDeleteProductType
            // themselves.
            CurrentBRProduct.DeleteProductType(type);
        }

        public bool CanDeleteProductType(DOProductType type, bool suppressExceptions)
        {
            // The flag is passed unchanged, and its effect on whether a refusal is reported as
            // false or as an exception is set in BRProducts.
            return CurrentBRProduct.CanDeleteProductType(type, suppressExceptions);
        }

        // Product Location Functions
        public DOProductLocation CreateProductLocation()
        {
            // Takes no arguments, unlike CreateProductLocationBin below, which needs the parent
            // location.
            return CurrentBRProduct.CreateProductLocation();
        }

        public List<DOProductLocation> GetProductLocations(bool includeInactive)
        {
            return CurrentBRProduct.GetProductLocations(includeInactive);
        }

        public DOProductLocation GetProductLocationByDescription(string description)
        {
            // Locations are found by description rather than by a code, matching the
            // description-based uniqueness check below.
            return CurrentBRProduct.GetProductLocationByDescription(description);
        }

        public DOProductLocation GetProductLocationByProductLocationID(int productLocationID)
        {
            return CurrentBRProduct.GetProductLocationByProductLocationID(productLocationID);
        }

        public DOProductLocation SaveProductLocation(DOProductLocation loc)
        {
            return CurrentBRProduct.SaveProductLocation(loc);
        }

        public bool IsProductLocationDescriptionUnique(string description, int locationID)
        {
            // The description comes first and the location ID second, the same text-then-ID order
            // as the other uniqueness checks.
            return CurrentBRProduct.IsProductLocationDescriptionUnique(description, locationID);
        }

        public bool ValidateProductLocation(DOProductLocation loc, bool suppressExceptions)
        {
            // Locations have validation here but no delete or can-delete method in this service.
            return CurrentBRProduct.ValidateProductLocation(loc, suppressExceptions);
        }

        // Product Location Bin Functions
        public DOProductLocationBin CreateProductLocationBin(DOProductLocation location)
        {
            // The parent location is passed as a whole object, not as its ID.
            return CurrentBRProduct.CreateProductLocationBin(location);
        }

        public DOProductLocationBin CreateProductLocationBinEmpty()
        {
            // Variant with no location argument; whatever BRProducts fills in is returned
            // unchanged.
            return CurrentBRProduct.CreateProductLocationBinEmpty();
        }

        public List<DOProductLocationBin> GetProductLocationBinsByLocation(bool includeInactive, int locationID)
        {
            // includeInactive comes first and locationID second, the reverse of
            // GetProductStockByLocationID further down. Both are forwarded in the order they
            // arrive.
            return CurrentBRProduct.GetProductLocationBinsByLocation(includeInactive, locationID);
        }

        public DOProductLocationBin GetProductLocationBinByDescriptionAndLocation(string description, int locationID)
        {
            // Description and locationID are passed together to BRProducts, which selects the bin
            // from both.
            return CurrentBRProduct.GetProductLocationBinByDescriptionAndLocation(description, locationID);
        }

        public DOProductLocationBin GetProductLocationBinByBinID(int binID)
        {
            return CurrentBRProduct.GetProductLocationBinByBinID(binID);
        }

        public DOProductLocationBin SaveProductLocationBin(DOProductLocationBin bin)
        {
            return CurrentBRProduct.SaveProductLocationBin(bin);
        }

        public bool IsProductLocationBinDescriptionUnique(int locationID, string description, int binID)
        {
            // locationID comes first and binID last, unlike the other uniqueness checks, which put
            // the text first. The order is kept exactly as BRProducts expects.
            return CurrentBRProduct.IsProductLocationBinDescriptionUnique(locationID, description, binID);
        }

        public bool ValidateProductLocationBin(DOProductLocationBin bin, bool suppressExceptions)
        {
            return CurrentBRProduct.ValidateProductLocationBin(bin, suppressExceptions);
        }

        public void DeleteProductLocationBin(DOProductLocationBin bin)
        {
            // No CanDeleteProductLocationBin call happens first; a failing delete is reported by
            // BRProducts alone.
            CurrentBRProduct.DeleteProductLocationBin(bin);
        }

        public bool CanDeleteProductLocationBin(DOProductLocationBin bin, bool suppressExceptions)
        {
            return CurrentBRProduct.CanDeleteProductLocationBin(bin, suppressExceptions);
        }

        // Product Pricing Promo Functions
        public DOProductPricingPromo CreateProductPricingPromo(int pricingLevelID)
        {
            // Needs the ID of the pricing level the new promotion belongs to; that ID is not
            // checked here.
            return CurrentBRProduct.CreateProductPricingPromo(pricingLevelID);
        }

        public List<DOProductPricingPromo> GetProductPricingPromosByEntityID(int pricingLevelID, int entityID, ProductPricingLevelType entityType, bool showAllPricingLevels, bool includeInactive)
        {
            // All five filters are forwarded in the same order, and combining them is left to
            // BRProducts.
            return CurrentBRProduct.GetProductPricingPromosByEntityID(pricingLevelID, entityID, entityType, showAllPricingLevels, includeInactive);
        }

        public DOProductPricingPromo GetProductPricingPromoByPromoID(int promoID)
        {
            return CurrentBRProduct.GetProductPricingPromoByPromoID(promoID);
        }

        public DOProductPricingPromo SaveProductPricingPromo(DOProductPricingPromo promo)
        {
            return CurrentBRProduct.SaveProductPricingPromo(promo);
        }

        public bool ValidateProductPricingPromo(DOProductPricingPromo promo, bool suppressExceptions)
        {
            // Same suppressExceptions pass-through as the other validation methods.
            return CurrentBRProduct.ValidateProductPricingPromo(promo, suppressExceptions);
        }

        public void DeleteProductPricingPromo(DOProductPricingPromo promo)
        {
            // Pricing promotions have no can-delete counterpart in this service, unlike types,
            // bins, groups, sub-groups, pricing methods, price rules and components.
            CurrentBRProduct.DeleteProductPricingPromo(promo);
        }

        // Product Group Functions
        public DOProductGroup CreateProductGroup()
        {
            return CurrentBRProduct.CreateProductGroup();
        }

        public List<DOProductGroup> GetProductGroups(bool includeInactive)
        {
            // includeInactive is forwarded unchanged to BRProducts.
            return CurrentBRProduct.GetProductGroups(includeInactive);
        }

        public DOProductGroup GetProductGroupByCode(string code)
        {
            return CurrentBRProduct.GetProductGroupByCode(code);
        }

        public DOProductGroup GetProductGroupByGroupID(int groupID)
        {
            return CurrentBRProduct.GetProductGroupByGroupID(groupID);
        }

        public DOProductGroup SaveProductGroup(DOProductGroup group)
        {
            return CurrentBRProduct.SaveProductGroup(group);
        }

        public bool IsProductGroupCodeUnique(string code, int groupID)
        {
            // Code first, then group ID, in the same order as IsProductTypeCodeUnique.
            return CurrentBRProduct.IsProductGroupCodeUnique(code, groupID);
        }

        public bool ValidateProductGroup(DOProductGroup group, bool suppressExceptions)
        {
            return CurrentBRProduct.ValidateProductGroup(group, suppressExceptions);
        }

        public void DeleteProductGroup(DOProductGroup group)
        {
            // As with types, nothing here calls CanDeleteProductGroup before deleting.
            CurrentBRProduct.DeleteProductGroup(group);
        }

        public bool CanDeleteProductGroup(DOProductGroup group, bool suppressExceptions)
        {
            return CurrentBRProduct.CanDeleteProductGroup(group, suppressExceptions);
        }

        // Product Sub Group Functions
        public DOProductSubGroup CreateProductSubGroup()
        {
            // The sub-group methods mirror the group methods one for one and forward the same way.
            return CurrentBRProduct.CreateProductSubGroup();
        }

        public List<DOProductSubGroup> GetProductSubGroups(bool includeInactive)
        {
            return CurrentBRProduct.GetProductSubGroups(includeInactive);
        }

        public DOProductSubGroup GetProductSubGroupByCode(string code)
        {
            return CurrentBRProduct.GetProductSubGroupByCode(code);
        }

        public DOProductSubGroup GetProductSubGroupBySubGroupID(int subGroupID)
        {
            return CurrentBRProduct.GetProductSubGroupBySubGroupID(subGroupID);
        }

        public DOProductSubGroup SaveProductSubGroup(DOProductSubGroup subGroup)
        {
            return CurrentBRProduct.SaveProductSubGroup(subGroup);
        }

        public bool IsProductSubGroupCodeUnique(string code, int subGroupID)
        {
            // Code first, then sub-group ID, following the group and type checks.
            return CurrentBRProduct.IsProductSubGroupCodeUnique(code, subGroupID);
        }

        public bool ValidateProductSubGroup(DOProductSubGroup subGroup, bool suppressExceptions)
        {
            return CurrentBRProduct.ValidateProductSubGroup(subGroup, suppressExceptions);
        }

        public void DeleteProductSubGroup(DOProductSubGroup subGroup)
        {
            // The delete is forwarded without calling CanDeleteProductSubGroup first.
            CurrentBRProduct.DeleteProductSubGroup(subGroup);
        }

        public bool CanDeleteProductSubGroup(DOProductSubGroup subGroup, bool suppressExceptions)
        {
            return CurrentBRProduct.CanDeleteProductSubGroup(subGroup, suppressExceptions);
        }

        // Product Audit Functions
        public List<DOProductAudit> GetProductAuditsByProductIDTransactionDateLocation(int productID, DateTime dateFrom, DateTime dateTo, int locationID, bool includeInactive)
        {
            // The dates are forwarded as given. No swap or check is made when dateFrom is after
            // dateTo, and no adjustment is made for DateTime kind.
            return CurrentBRProduct.GetProductAuditsByProductIDTransactionDateLocation(productID, dateFrom, dateTo, locationID, includeInactive);
        }

        // Product Transaction Functions
        public DOProductTransaction CreateProductTransaction(ProductTransactionType type)
        {
            // The chosen transaction type is the only input; everything else on the new
            // transaction comes from BRProducts.
            return CurrentBRProduct.CreateProductTransaction(type);
        }

        public DOProductTransactionLine CreateProductTransactionLine(int transactionID, int productID)
        {
            // Needs both the parent transaction ID and the product ID, and neither is checked
            // here.
            return CurrentBRProduct.CreateProductTransactionLine(transactionID, productID);
        }

        public DOProductPricingMethod CreateProductPricingMethod()
        {
            // Despite sitting under the transaction heading, this member and the ones that follow
            // work on pricing methods.
            return CurrentBRProduct.CreateProductPricingMethod();
        }

        public List<DOProductPricingMethod> GetProductPricingMethodsAllLite(bool includeInactive)
        {
            // The Lite and Full variants call separate BRProducts methods, and what each one
            // leaves out is set there.
            return CurrentBRProduct.GetProductPricingMethodsAllLite(includeInactive);
        }

        public List<DOProductPricingMethod> GetProductPricingMethodsAllFull(bool includeInactive)
        {
            return CurrentBRProduct.GetProductPricingMethodsAllFull(includeInactive);
        }

        /// <summary>
        /// The system and custom lists also come from separate BRProducts methods, each taking the
        /// same includeInactive flag.
        /// </summary>
        public List<DOProductPricingMethod> GetProductPricingMethodsSystem(bool includeInactive)
        {
            return CurrentBRProduct.GetProductPricingMethodsSystem(includeInactive);
        }

        public List<DOProductPricingMethod> GetProductPricingMethodsCustomLite(bool includeInactive)
        {
            return CurrentBRProduct.GetProductPricingMethodsCustomLite(includeInactive);
        }

        public List<DOProductPricingMethod> GetProductPricingMethodsCustomFull(bool includeInactive)
        {
            return CurrentBRProduct.GetProductPricingMethodsCustomFull(includeInactive);
        }

        public DOProductPricingMethod GetProductPricingMethodByDescription(string description)
        {
            return CurrentBRProduct.GetProductPricingMethodByDescription(description);
        }

        public DOProductPricingMethod GetProductPricingMethodByID(int methodID)
        {
            return CurrentBRProduct.GetProductPricingMethodByID(methodID);
        }

        public DOProductPricingMethod SaveProductPricingMethod(DOProductPricingMethod method)
        {
            return CurrentBRProduct.SaveProductPricingMethod(method);
        }

        public bool IsProductPricingMethodDescriptionUnique(string description, int methodID)
        {
            // The description comes first and the method ID second, the same text-then-ID order as
            // the other uniqueness checks.
            return CurrentBRProduct.IsProductPricingMethodDescriptionUnique(description, methodID);
        }

        public bool ValidateProductPricingMethod(DOProductPricingMethod method, bool suppressExceptions)
        {
            return CurrentBRProduct.ValidateProductPricingMethod(method, suppressExceptions);
        }

        public void DeleteProductPricingMethod(DOProductPricingMethod method)
        {
            // Nothing here calls CanDeleteProductPricingMethod before deleting.
            CurrentBRProduct.DeleteProductPricingMethod(method);
        }

        public bool CanDeleteProductPricingMethod(DOProductPricingMethod method, bool suppressExceptions)
        {
            return CurrentBRProduct.CanDeleteProductPricingMethod(method, suppressExceptions);
        }

        // Product Pricing Rule Methods
        public DOProductPricingRule CreateProductPriceRule(DOProductPricingMethod method, double valueFrom, double valueTo)
        {
            // valueFrom and valueTo are doubles passed as given, with no check here that valueFrom
            // is not above valueTo.
            return CurrentBRProduct.CreateProductPriceRule(method, valueFrom, valueTo);
        }

        public List<DOProductPricingRule> GetProductPriceRulesByPricingMethodID(int pricingMethodID)
        {
            return CurrentBRProduct.GetProductPriceRulesByPricingMethodID(pricingMethodID);
        }

        public DOProductPricingRule SaveProductPriceRule(DOProductPricingRule rule)
        {
            // Price rules are saved one at a time through this method, separately from the pricing
            // method they belong to.
            return CurrentBRProduct.SaveProductPriceRule(rule);
        }

        public bool ValidateProductPriceRule(DOProductPricingRule rule, bool suppressExceptions)
        {
            return CurrentBRProduct.ValidateProductPriceRule(rule, suppressExceptions);
        }

        public void DeleteProductPriceRule(DOProductPricingRule rule)
        {
            // The delete is forwarded without calling CanDeleteProductPriceRule first.
            CurrentBRProduct.DeleteProductPriceRule(rule);
        }

        public bool CanDeleteProductPriceRule(DOProductPricingRule rule, bool suppressExceptions)
        {
            return CurrentBRProduct.CanDeleteProductPriceRule(rule, suppressExceptions);
        }

        public DOProductPricingLevel RecalculatePricingLevel(DOProductPricingLevel pricingLevel)
        {
            // For a remote caller the argument is a serialized copy, so only the returned pricing
            // level reflects BRProducts' work.
            return CurrentBRProduct.RecalculatePricingLevel(pricingLevel);
        }

        public DOProductTransactionLine SaveProductTransactionLine(DOProductTransactionLine tranLine)
        {
            return CurrentBRProduct.SaveProductTransactionLine(tranLine);
        }

        public bool SaveProductTransactionLinesBatch(List<DOProductTransactionLine> lines)
        {
            // Success is reported as a bool. This wrapper opens no transaction around the batch,
            // so any all-or-nothing behavior must come from BRProducts.
            return CurrentBRProduct.SaveProductTransactionLinesBatch(lines);
        }

        public DOProductTransaction SaveProductTransaction(DOProductTransaction tran)
        {
            // Separate from SaveProductTransactionAndLinesAtomic below; the two methods reach
            // different BRProducts methods.
            return CurrentBRProduct.SaveProductTransaction(tran);
        }

        public List<DOProductTransaction> GetProductSavedTransactions(bool isActive, bool isDeleted, int locationID, bool isLocationFrom)
        {
            // The saved and posted lists come from separate BRProducts methods that take identical
            // parameters in the same order.
            return CurrentBRProduct.GetProductSavedTransactions(isActive, isDeleted, locationID, isLocationFrom);
        }

        public List<DOProductTransaction> GetProductPostedTransactions(bool isActive, bool isDeleted, int locationID, bool isLocationFrom)
        {
            return CurrentBRProduct.GetProductPostedTransactions(isActive, isDeleted, locationID, isLocationFrom);
        }

        public DOProductTransaction GetProductTransactionByID(int productTransactionID)
        {
            return CurrentBRProduct.GetProductTransactionByID(productTransactionID);
        }

        public List<DOProductTransactionLine> GetProductTransactionLinesByTransactionID(int productTransactionID)
        {
            return CurrentBRProduct.GetProductTransactionLinesByTransactionID(productTransactionID);
        }

        public DOProductTransactionLine GetProductTransactionLineByLineID(int lineID)
        {
            return CurrentBRProduct.GetProductTransactionLineByLineID(lineID);
        }

        public void UpdateStaticProductPrices(List<DOProduct> products, DOApplicationSettingContext appContext)
        {
            // Returns nothing, so any effect lies in what BRProducts changes. appContext is
            // forwarded as given.
            CurrentBRProduct.UpdateStaticProductPrices(products, appContext);
        }

        public List<DOProductBalance> GetProductBalances(DOProduct product)
        {
            // Takes the whole product rather than an ID, unlike
            // GetProductBalanceByProductAndLocation further down.
            return CurrentBRProduct.GetProductBalances(product);
        }

        public DOProductInfo GetProductInfoByProductID(int productID)
        {
            return CurrentBRProduct.GetProductInfoByProductID(productID);
        }

        public DOProductInfo SaveProductInfo(DOProductInfo prodInfo)
        {
            return CurrentBRProduct.SaveProductInfo(prodInfo);
        }

        public DOProductTransaction SaveProductTransactionAndLinesAtomic(DOProductTransaction tran)
        {
            return CurrentBRProduct.SaveProductTransactionAndLinesAtomic(tran);
        }

        /// <summary>
        /// Returns BRProducts' bool directly. This layer opens no transaction or scope of its own
        /// around the post.
        /// </summary>
        public bool PostReceiveProductAtomic(DOProductTransaction tran)
        {
            return CurrentBRProduct.PostReceiveProductAtomic(tran);
        }

        // Product Stock Functions
        public DOProductStock CreateProductStock()
        {
            return CurrentBRProduct.CreateProductStock();
        }

        public List<DOProductStock> GetProductStockByLocationID(int locationID, bool includeInactive)
        {
            // locationID comes first and includeInactive second here.
            return CurrentBRProduct.GetProductStockByLocationID(locationID, includeInactive);
        }

        public DOProductStock GetProductStockByStockID(int stockID)
        {
            return CurrentBRProduct.GetProductStockByStockID(stockID);
        }

        public DOProductStock SaveProductStock(DOProductStock stock)
        {
            return CurrentBRProduct.SaveProductStock(stock);
        }

        public bool ValidateProductStock(DOProductStock stock, bool suppressExceptions)
        {
            return CurrentBRProduct.ValidateProductStock(stock, suppressExceptions);
        }

        public DOProductStockSerial GetProductStockSerialBySerialNumber(string serialNumber)
        {
            // Looks up by serial number alone. The method below also narrows the lookup by
            // productID.
            return CurrentBRProduct.GetProductStockSerialBySerialNumber(serialNumber);
        }

        public DOProductStockSerial GetProductStockSerialBySerialNumberAndProductID(string serialNumber, int productID)
        {
            return CurrentBRProduct.GetProductStockSerialBySerialNumberAndProductID(serialNumber, productID);
        }

        public DOProductStockSerial CreateProductStockSerial(int stockID)
        {
            // Needs the stock ID that the new serial belongs to.
            return CurrentBRProduct.CreateProductStockSerial(stockID);
        }

        public List<DOProductStockSerial> GetProductStockSerialsByStockID(int stockID, bool includeInactive)
        {
            return CurrentBRProduct.GetProductStockSerialsByStockID(stockID, includeInactive);
        }

        public DOProductStockSerial SaveProductStockSerial(DOProductStockSerial stockSerial)
        {
            return CurrentBRProduct.SaveProductStockSerial(stockSerial);
        }

        public bool ValidateProductStockSerial(DOProductStockSerial stockSerial, bool suppressExceptions)
        {
            // BRProducts takes a third argument that this service always sets to null, so callers
            // cannot supply it.
            return CurrentBRProduct.ValidateProductStockSerial(stockSerial, suppressExceptions, null);
        }

        public bool IsProductStockSerialUnique(string serialNumber, int productID)
        {
            // As in ValidateProductStockSerial, the third BRProducts argument is fixed to null.
            return CurrentBRProduct.IsProductStockSerialUnique(serialNumber, productID, null);
        }

        public bool PostTransferProductAtomic(DOProductTransaction tran)
        {
            // Like the receive post, the transfer, manual-sale and order posts each return
            // BRProducts' bool with no wrapping here.
            return CurrentBRProduct.PostTransferProductAtomic(tran);
        }

        public bool PostManualSaleProductAtomic(DOProductTransaction tran)
        {
            return CurrentBRProduct.PostManualSaleProductAtomic(tran);
        }

        public bool PostOrderProductAtomic(DOProductTransaction tran)
        {
            return CurrentBRProduct.PostOrderProductAtomic(tran);
        }

        // Product Component Functions
        public DOProductComponent CreateProductComponent(int productID, int componentID)
        {
            // productID comes first and componentID second.
            return CurrentBRProduct.CreateProductComponent(productID, componentID);
        }

        public List<IDOProductComponent> GetProductComponentsByProductID(bool includeInactive, int productID)
        {
            // Returns the interface type IDOProductComponent, while the save, delete and
            // can-delete methods below take the concrete DOProductComponent.
            return CurrentBRProduct.GetProductComponentsByProductID(includeInactive, productID);
        }

        public DOProductComponent SaveProductComponent(DOProductComponent component)
        {
            return CurrentBRProduct.SaveProductComponent(component);
        }

        public bool ValidateProductComponent(IDOProductComponent component, bool suppressExceptions)
        {
            // Takes the interface type, so it accepts any IDOProductComponent implementation the
            // caller holds.
            return CurrentBRProduct.ValidateProductComponent(component, suppressExceptions);
        }
        
        public void DeleteProductComponent(DOProductComponent component)
        {
            CurrentBRProduct.DeleteProductComponent(component);
        }

        public bool CanDeleteProductComponent(DOProductComponent component, bool suppressExceptions)
        {
            return CurrentBRProduct.CanDeleteProductComponent(component, suppressExceptions);
        }

        public bool CheckKitsetCircularReferences(int componentID, int productID)
        {
            // componentID comes first and productID second, the reverse of CreateProductComponent.
            // The arguments are forwarded in that same order.
            return CurrentBRProduct.CheckKitsetCircularReferences(componentID, productID);
        }

        public List<DOProductPricingLevel> GetProductPricingLevelsByProductID(int productID)
        {
            // Maps this product-specific call onto the general BRProducts.GetProductPricingLevels
            // by fixing the level type to EntityProduct, so callers cannot ask for any other type
            // here.
            return CurrentBRProduct.GetProductPricingLevels(ProductPricingLevelType.EntityProduct, productID);
        }

        public List<DOProductStockSerial> GetProductStockSerialByLocationAndProductID(int productLocationID, int productID)
        {
            return CurrentBRProduct.GetProductStockSerialByLocationAndProductID(productLocationID, productID);
        }

        public List<DOProduct> GetProductsByBarcode(string barcode)
        {
            // Returns a list, so callers must handle zero or several products for one barcode.
            return CurrentBRProduct.GetProductsByBarcode(barcode);
        }

        public void RecostAndCalculateKitset(bool recost, bool recalculate, DOProduct product)
        {
            // recost and recalculate are independent flags, passed straight through for this one
            // product.
            CurrentBRProduct.RecostAndCalculateKitset(recost, recalculate, product);
        }

        public void RecostAndCalculateKitsets(bool recost, bool recalculate)
        {
            // Same flags as the single-product version, but without a product argument.
            CurrentBRProduct.RecostAndCalculateKitsets(recost, recalculate);
        }

        public List<IDOProductComponent> GetProductComponentsCustomByProductID(bool includeInactive, int productID, int transactionLineID)
        {
            // Unlike GetProductComponentsByProductID, this also takes a transaction line ID and
            // forwards it as the third argument.
            return CurrentBRProduct.GetProductComponentsCustomByProductID(includeInactive, productID, transactionLineID);
        }

        public DOProduct GetProductByProductIDLite(int productID)
        {
            // The Lite and Full loads call separate BRProducts methods, and what each one
            // populates is set there.
            return CurrentBRProduct.GetProductByProductIDLite(productID);
        }
        
        public DOProduct GetProductByProductIDFull(int productID)
        {
            return CurrentBRProduct.GetProductByProductIDFull(productID);
        }
        
        public DOProductComponentCustom SaveProductComponentCustom(DOProductComponentCustom customComponent)
        {
            return CurrentBRProduct.SaveProductComponentCustom(customComponent);
        }

        public DOProductComponentCustom CreateProductComponentCustom(int productID, int componentID)
        {
            return CurrentBRProduct.CreateProductComponentCustom(productID, componentID);
        }

        public void DeleteProductComponentCustomAll(int transactionLineID)
        {
            // Takes only the transaction line ID; the next two deletes narrow it further by
            // parent, or by parent and component.
            CurrentBRProduct.DeleteProductComponentCustomAll(transactionLineID);
        }

        public void DeleteProductComponentCustomByParentProductID(int parentProductID, int transactionLineID)
        {
            CurrentBRProduct.DeleteProductComponentCustomByParentProductID(parentProductID, transactionLineID);
        }

        public List<DOProductComponentCustom> DeleteProductComponentCustomRecursive(int transactionLineID, int parentID, int componentID)
        {
            // This is the only custom-component delete here that returns a list, which is passed
            // back as BRProducts produces it.
            return CurrentBRProduct.DeleteProductComponentCustomRecursive(transactionLineID, parentID, componentID);
        }

        public void AssembleKitset(DOProduct kitset, int locationID, double quantity, List<DOProductStockSerial> stockSerials, DateTime transactionDate)
        {
            // Assemble and Disassemble take the same five arguments in the same order. quantity is
            // a double and is not checked for zero or sign here.
            CurrentBRProduct.AssembleKitset(kitset, locationID, quantity, stockSerials, transactionDate);
        }

        public void DisassembleKitset(DOProduct kitset, int locationID, double quantity, List<DOProductStockSerial> stockSerials, DateTime transactionDate)
        {
            CurrentBRProduct.DisassembleKitset(kitset, locationID, quantity, stockSerials, transactionDate);
        }

        public void UpdatePromotionalDates(string productCodeFrom, string productCodeTo, string barcodeFrom, string barcodeTo, string productGroupFrom, string productGroupTo, string productSubGroupFrom, string productSubGroupTo, DateTime currentFromDateFrom, DateTime currentFromDateTo, DateTime currentToDateFrom, DateTime currentToDateTo, int productTypeID, int pricingLevelID, bool includeInactive, DateTime newDateFrom, DateTime newDateTo)
        {
            // Forwards seventeen arguments by position. Many adjacent ones share a type, such as
            // the eight strings and the paired DateTimes, so swapping two would still compile;
            // keep the order matched to BRProducts.
            CurrentBRProduct.UpdatePromotionalDates(productCodeFrom, productCodeTo, barcodeFrom, barcodeTo, productGroupFrom, productGroupTo, productSubGroupFrom, productSubGroupTo, currentFromDateFrom, currentFromDateTo, currentToDateFrom, currentToDateTo, productTypeID, pricingLevelID, includeInactive, newDateFrom, newDateTo);
        }

        public List<DOProduct> GetProductLabels(IList<DOReportParameter> parameters)
        {
            // The report parameters are forwarded as the IList the caller sent.
            return CurrentBRProduct.GetProductLabels(parameters);
        }

        public void SaveProductLabels(IList<DOProduct> products)
        {
            CurrentBRProduct.SaveProductLabels(products);
        }

        public IList<DOProductStockSerialResult> SearchProductSerialsPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount)
        {
            // Uses the same paging contract as the other paged searches, with totalPageCount
            // assigned by BRProducts.
            return CurrentBRProduct.SearchProductSerialsPaged(includeActive, includeInactive, filter, pageIndex, pageSize, out totalPageCount);
        }


        public List<DOProductSerialHistory> GetProductSerialHistoryList(int productStockSerialID, DateTime minDate, DateTime maxDate)
        {
            // No check is made here that minDate is not after maxDate.
            return CurrentBRProduct.GetProductSerialHistoryList(productStockSerialID, minDate, maxDate);
        }

        public DOProductBalance GetProductBalanceByProductAndLocation(int productID, int productLocationID)
        {
            return CurrentBRProduct.GetProductBalanceByProductAndLocation(productID, productLocationID);
        }

        public int GetProductsCount(bool showActive, bool showDeleted)
        {
            // The count comes back as an int from BRProducts.
            return CurrentBRProduct.GetProductsCount(showActive, showDeleted);
        }

        public bool PostWriteOffProductAtomic(DOProductTransaction tran)
        {
            // Like the other post methods, this returns BRProducts' bool unchanged.
            return CurrentBRProduct.PostWriteOffProductAtomic(tran);
        }

        public DOProductStocktake CreateProductStocktakeLocation()
        {
            // The service calls these stocktake locations, while BRProducts calls them stocktakes.
            // This and the following members map each service name onto the differently named
            // BRProducts method.
            return CurrentBRProduct.CreateProductStocktake();
        }

        public List<DOProductStocktake> GetProductStocktakeLocations(bool includeInactive, bool includeClosedOff)
        {
            return CurrentBRProduct.GetProductStocktakes(includeInactive, includeClosedOff);
        }

        public DOProductStocktake GetProductStocktakeLocationByID(int stocktakeLocID)
        {
            // stocktakeLocID is passed to GetProductStocktakeByStocktakeID.
            return CurrentBRProduct.GetProductStocktakeByStocktakeID(stocktakeLocID);
        }

        public DOProductStocktake GetProductStocktakeLocationByProductLocationID(int productLocationID)
        {
            // Looks up by the product location's ID rather than by the stocktake's own ID.
            return CurrentBRProduct.GetProductStocktakeByProductLocationID(productLocationID);
        }

        public DOProductStocktake SaveProductStocktakeLocation(DOProductStocktake stocktakeLocation)
        {
            return CurrentBRProduct.SaveProductStocktake(stocktakeLocation);
        }

        public void DeleteProductStocktakeLocation(DOProductStocktake stocktakeLocation)
        {
            CurrentBRProduct.DeleteProductStocktake(stocktakeLocation);
        }

        public DOProductStocktakeBatch CreateProductStocktakeBatch(int stocktakeLocationID)
        {
            // A batch is created under the stocktake identified by stocktakeLocationID.
            return CurrentBRProduct.CreateProductStocktakeBatch(stocktakeLocationID);
        }

        public List<DOProductStocktakeBatch> GetProductStocktakeBatchesByStocktakeLocationID(int stocktakeLocationID)
        {
            return CurrentBRProduct.GetProductStocktakeBatchesByStocktakeLocationID(stocktakeLocationID);
        }

        public DOProductStocktakeBatch GetProductStocktakeBatchByID(int batchID)
        {
            return CurrentBRProduct.GetProductStocktakeBatchByID(batchID);
        }

        public DOProductStocktakeBatch SaveProductStocktakeBatch(DOProductStocktakeBatch stocktakeBatch)
        {
            return CurrentBRProduct.SaveProductStocktakeBatch(stocktakeBatch);
        }

        public void DeleteProductStocktakeBatch(DOProductStocktakeBatch stocktakeBatch)
        {
            CurrentBRProduct.DeleteProductStocktakeBatch(stocktakeBatch);
        }

        public List<DOProductStocktakeProduct> GetProductStocktakeProductsBatchID(int batchID)
        {
            return CurrentBRProduct.GetProductStocktakeProductsBatchID(batchID);
        }

        public List<DOProductStocktakeProduct> CreateAndSaveProductStocktakeProducts(DOProductStocktakeBatchPrefs prefs)
        {
            // Creates and saves in one BRProducts call from the preference object and returns the
            // list BRProducts builds.
            return CurrentBRProduct.CreateAndSaveProductStocktakeProducts(prefs);
        }

        public void SaveProductStocktakeProducts(List<DOProductStocktakeProduct> stocktakeProducts)
        {
            CurrentBRProduct.SaveProductStocktakeProducts(stocktakeProducts);
        }

        public DOProductStocktakeSerial CreateProductStocktakeSerial(int productID, int productStocktakeBatchID)
        {
            // Needs both the product ID and the stocktake batch ID.
            return CurrentBRProduct.CreateProductStocktakeSerial(productID, productStocktakeBatchID);
        }

        public bool IsProductAllocated(int productID)
        {
            // The allocation check is entirely BRProducts'; nothing is cached here.
            return CurrentBRProduct.IsProductAllocated(productID);
        }

        public DOProductQuantityBuildup CreateQuantityBuildup()
        {
            return CurrentBRProduct.CreateQuantityBuildup();
        }

        public DOProductQuantityBuildup SaveQuantityBuildup(DOProductQuantityBuildup quantityBuildup)
        {
            return CurrentBRProduct.SaveQuantityBuildup(quantityBuildup);
        }

        public void DeleteQuantityBuildup(DOProductQuantityBuildup quantityBuildup)
        {
            CurrentBRProduct.DeleteQuantityBuildup(quantityBuildup);
        }

        /// <summary>
        /// Buildups are fetched by the transaction line they belong to.
        /// </summary>
        public List<DOProductQuantityBuildup> GetQuantityBuildups(int productTransactionLineID)
        {
            return CurrentBRProduct.GetQuantityBuildups(productTransactionLineID);
        }

        public DOProduct GetSystemBuildupProduct()
        {
            // Takes no arguments; which product counts as the system buildup product is decided in
            // BRProducts.
            return CurrentBRProduct.GetSystemBuildupProduct();
        }


        public double CalculateMarkupPercentage(double sellingPrice, double costPrice)
        {
            // Works in double, while the selling-price helpers below use decimal, so callers
            // convert between them. The price comes first and the cost second.
            return CurrentBRProduct.CalculateMarkupPercentage(sellingPrice, costPrice);
        }

        public double CalculateMarginPercentage(double sellingPrice, double costPrice)
        {
            return CurrentBRProduct.CalculateMarginPercentage(sellingPrice, costPrice);
        }

        public decimal CalculateSellingPriceExclusiveFromMargin(decimal margin, decimal cost)
        {
            // Takes the percentage first and the cost second, the reverse of the price-first order
            // in the two methods above.
            return CurrentBRProduct.CalculateSellingPriceExclusiveFromMargin(margin, cost);
        }

        public decimal CalculateSellingPriceExclusiveFromMarkup(decimal markup, decimal cost)
        {
            return CurrentBRProduct.CalculateSellingPriceExclusiveFromMarkup(markup, cost);
        }
    }
}
