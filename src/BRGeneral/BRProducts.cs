using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Customers;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.DataObjects.ImportExport;
using Mellelix.DataObjects.Interfaces;
using Mellelix.DataObjects.Products;
using Mellelix.DataObjects.Reporting;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.Transient;
using NHibernate;

namespace Mellelix.BRGeneral
{
    public class BRProducts : BRBase
    {
        public void AssembleKitset(DOProduct kitset, int locationID, double quantity, List<DOProductStockSerial> stockSerials, DateTime transactionDate)
        {
            throw new NotImplementedException();
        }

        public double CalculateMarginPercentage(double sellingPrice, double costPrice)
        {
            throw new NotImplementedException();
        }

        public double CalculateMarkupPercentage(double sellingPrice, double costPrice)
        {
            throw new NotImplementedException();
        }

        public decimal CalculateSellingPriceExclusiveFromMargin(decimal margin, decimal cost)
        {
            throw new NotImplementedException();
        }

        public decimal CalculateSellingPriceExclusiveFromMarkup(decimal markup, decimal cost)
        {
            throw new NotImplementedException();
        }

        public bool CanDeleteProductComponent(DOProductComponent component, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool CanDeleteProductGroup(DOProductGroup group, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool CanDeleteProductLocationBin(DOProductLocationBin bin, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool CanDeleteProductPriceRule(DOProductPricingRule rule, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool CanDeleteProductPricingMethod(DOProductPricingMethod method, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool CanDeleteProductSubGroup(DOProductSubGroup subGroup, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool CanDeleteProductType(DOProductType type, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool CheckKitsetCircularReferences(int componentID, int productID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductStocktakeProduct> CreateAndSaveProductStocktakeProducts(DOProductStocktakeBatchPrefs prefs)
        {
            throw new NotImplementedException();
        }

        public DOProductBarcode CreateBarcode(int productID)
        {
            throw new NotImplementedException();
        }

        public DOProduct CreateProduct(bool persistProduct)
        {
            throw new NotImplementedException();
        }

        public DOProductComponent CreateProductComponent(int productID, int componentID)
        {
            throw new NotImplementedException();
        }

        public DOProductComponentCustom CreateProductComponentCustom(int productID, int componentID)
        {
            throw new NotImplementedException();
        }

        public DOProductGroup CreateProductGroup()
        {
            throw new NotImplementedException();
        }

        public DOProductLocation CreateProductLocation()
        {
            throw new NotImplementedException();
        }

        public DOProductLocationBin CreateProductLocationBin(DOProductLocation location)
        {
            throw new NotImplementedException();
        }

        public DOProductLocationBin CreateProductLocationBinEmpty()
        {
            throw new NotImplementedException();
        }

        public DOProductPricingRule CreateProductPriceRule(DOProductPricingMethod method, double valueFrom, double valueTo)
        {
            throw new NotImplementedException();
        }

        public DOProductPricingMethod CreateProductPricingMethod()
        {
            throw new NotImplementedException();
        }

        public DOProductPricingPromo CreateProductPricingPromo(int pricingLevelID)
        {
            throw new NotImplementedException();
        }

        public DOProductStock CreateProductStock()
        {
            throw new NotImplementedException();
        }

        public DOProductStockSerial CreateProductStockSerial(int stockID)
        {
            throw new NotImplementedException();
        }

        public DOProductStocktake CreateProductStocktake()
        {
            throw new NotImplementedException();
        }

        public DOProductStocktakeBatch CreateProductStocktakeBatch(int stocktakeLocationID)
        {
            throw new NotImplementedException();
        }

        public DOProductStocktakeSerial CreateProductStocktakeSerial(int productID, int productStocktakeBatchID)
        {
            throw new NotImplementedException();
        }

        public DOProductSubGroup CreateProductSubGroup()
        {
            throw new NotImplementedException();
        }

        public DOProductTransaction CreateProductTransaction(ProductTransactionType type)
        {
            throw new NotImplementedException();
        }

        public DOProductTransactionLine CreateProductTransactionLine(int transactionID, int productID)
        {
            throw new NotImplementedException();
        }

        public DOProductType CreateProductType(bool withDefaults)
        {
            throw new NotImplementedException();
        }

        public DOProductQuantityBuildup CreateQuantityBuildup()
        {
            throw new NotImplementedException();
        }

        public void DeleteProductComponent(DOProductComponent component)
        {
            throw new NotImplementedException();
        }

        public void DeleteProductComponentCustomAll(int transactionLineID)
        {
            throw new NotImplementedException();
        }

        public void DeleteProductComponentCustomByParentProductID(int parentProductID, int transactionLineID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductComponentCustom> DeleteProductComponentCustomRecursive(int transactionLineID, int parentID, int componentID)
        {
            throw new NotImplementedException();
        }

        public void DeleteProductGroup(DOProductGroup group)
        {
            throw new NotImplementedException();
        }

        public void DeleteProductLocationBin(DOProductLocationBin bin)
        {
            throw new NotImplementedException();
        }

        public void DeleteProductPriceRule(DOProductPricingRule rule)
        {
            throw new NotImplementedException();
        }

        public void DeleteProductPricingMethod(DOProductPricingMethod method)
        {
            throw new NotImplementedException();
        }

        public void DeleteProductPricingPromo(DOProductPricingPromo promo)
        {
            throw new NotImplementedException();
        }

        public void DeleteProductStocktake(DOProductStocktake stocktakeLocation)
        {
            throw new NotImplementedException();
        }

        public void DeleteProductStocktakeBatch(DOProductStocktakeBatch stocktakeBatch)
        {
            throw new NotImplementedException();
        }

        public void DeleteProductSubGroup(DOProductSubGroup subGroup)
        {
            throw new NotImplementedException();
        }

        public void DeleteProductType(DOProductType type)
        {
            throw new NotImplementedException();
        }

        public void DeleteQuantityBuildup(DOProductQuantityBuildup quantityBuildup)
        {
            throw new NotImplementedException();
        }

        public void DisassembleKitset(DOProduct kitset, int locationID, double quantity, List<DOProductStockSerial> stockSerials, DateTime transactionDate)
        {
            throw new NotImplementedException();
        }

        public DOProduct DuplicateProductByProductCode(string productCode, bool shallow)
        {
            throw new NotImplementedException();
        }

        public List<DOProductAudit> GetProductAuditsByProductIDTransactionDateLocation(int productID, DateTime dateFrom, DateTime dateTo, int locationID, bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public DOProductBalance GetProductBalanceByProductAndLocation(int productID, int productLocationID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductBalance> GetProductBalances(DOProduct product)
        {
            throw new NotImplementedException();
        }

        public DOProductBarcode GetProductBarcodeByBarcodeID(int barcodeID)
        {
            throw new NotImplementedException();
        }

        public DOProductBarcode GetProductBarcodeByCode(string code)
        {
            throw new NotImplementedException();
        }

        public List<DOProductBarcode> GetProductBarcodes(int productID, bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public DOProduct GetProductByProductCode(string productCode)
        {
            throw new NotImplementedException();
        }

        public DOProduct GetProductByProductIDFull(int productID)
        {
            throw new NotImplementedException();
        }

        public DOProduct GetProductByProductIDLite(int productID)
        {
            throw new NotImplementedException();
        }

        public List<IDOProductComponent> GetProductComponentsByProductID(bool includeInactive, int productID)
        {
            throw new NotImplementedException();
        }

        public List<IDOProductComponent> GetProductComponentsCustomByProductID(bool includeInactive, int productID, int transactionLineID)
        {
            throw new NotImplementedException();
        }

        public DOProductGroup GetProductGroupByCode(string code)
        {
            throw new NotImplementedException();
        }

        public DOProductGroup GetProductGroupByGroupID(int groupID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductGroup> GetProductGroups(bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public DOProductInfo GetProductInfoByProductID(int productID)
        {
            throw new NotImplementedException();
        }

        public List<DOProduct> GetProductLabels(IList<DOReportParameter> parameters)
        {
            throw new NotImplementedException();
        }

        public DOProductLocationBin GetProductLocationBinByBinID(int binID)
        {
            throw new NotImplementedException();
        }

        public DOProductLocationBin GetProductLocationBinByDescriptionAndLocation(string description, int locationID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductLocationBin> GetProductLocationBinsByLocation(bool includeInactive, int locationID)
        {
            throw new NotImplementedException();
        }

        public DOProductLocation GetProductLocationByDescription(string description)
        {
            throw new NotImplementedException();
        }

        public DOProductLocation GetProductLocationByProductLocationID(int productLocationID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductLocation> GetProductLocations(bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public List<DOProductTransaction> GetProductPostedTransactions(bool isActive, bool isDeleted, int locationID, bool isLocationFrom)
        {
            throw new NotImplementedException();
        }

        public List<DOProductPricingRule> GetProductPriceRulesByPricingMethodID(int pricingMethodID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductPricingLevel> GetProductPricingLevelDefaults(List<DOProductPricingLevel> productPricingLevels, int typeID, int groupID, int subGroupID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductPricingLevel> GetProductPricingLevels(ProductPricingLevelType productPricingLevelType, int productID)
        {
            throw new NotImplementedException();
        }

        public DOProductPricingMethod GetProductPricingMethodByDescription(string description)
        {
            throw new NotImplementedException();
        }

        public DOProductPricingMethod GetProductPricingMethodByID(int methodID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductPricingMethod> GetProductPricingMethodsAllFull(bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public List<DOProductPricingMethod> GetProductPricingMethodsAllLite(bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public List<DOProductPricingMethod> GetProductPricingMethodsCustomFull(bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public List<DOProductPricingMethod> GetProductPricingMethodsCustomLite(bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public List<DOProductPricingMethod> GetProductPricingMethodsSystem(bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public DOProductPricingPromo GetProductPricingPromoByPromoID(int promoID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductPricingPromo> GetProductPricingPromosByEntityID(int pricingLevelID, int entityID, ProductPricingLevelType entityType, bool showAllPricingLevels, bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public List<DOProductTransaction> GetProductSavedTransactions(bool isActive, bool isDeleted, int locationID, bool isLocationFrom)
        {
            throw new NotImplementedException();
        }

        public List<DOProductSerialHistory> GetProductSerialHistoryList(int productStockSerialID, DateTime minDate, DateTime maxDate)
        {
            throw new NotImplementedException();
        }

        public List<DOProductStock> GetProductStockByLocationID(int locationID, bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public DOProductStock GetProductStockByStockID(int stockID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductStockSerial> GetProductStockSerialByLocationAndProductID(int productLocationID, int productID)
        {
            throw new NotImplementedException();
        }

        public DOProductStockSerial GetProductStockSerialBySerialNumber(string serialNumber)
        {
            throw new NotImplementedException();
        }

        public DOProductStockSerial GetProductStockSerialBySerialNumberAndProductID(string serialNumber, int productID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductStockSerial> GetProductStockSerialsByStockID(int stockID, bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public DOProductStocktakeBatch GetProductStocktakeBatchByID(int batchID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductStocktakeBatch> GetProductStocktakeBatchesByStocktakeLocationID(int stocktakeLocationID)
        {
            throw new NotImplementedException();
        }

        public DOProductStocktake GetProductStocktakeByProductLocationID(int productLocationID)
        {
            throw new NotImplementedException();
        }

        public DOProductStocktake GetProductStocktakeByStocktakeID(int stocktakeLocID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductStocktakeProduct> GetProductStocktakeProductsBatchID(int batchID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductStocktake> GetProductStocktakes(bool includeInactive, bool includeClosedOff)
        {
            throw new NotImplementedException();
        }

        public DOProductSubGroup GetProductSubGroupByCode(string code)
        {
            throw new NotImplementedException();
        }

        public DOProductSubGroup GetProductSubGroupBySubGroupID(int subGroupID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductSubGroup> GetProductSubGroups(bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public DOProductTransaction GetProductTransactionByID(int productTransactionID)
        {
            throw new NotImplementedException();
        }

        public DOProductTransactionLine GetProductTransactionLineByLineID(int lineID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductTransactionLine> GetProductTransactionLinesByTransactionID(int productTransactionID)
        {
            throw new NotImplementedException();
        }

        public DOProductType GetProductTypeByCode(string code)
        {
            throw new NotImplementedException();
        }

        public DOProductType GetProductTypeByTypeID(int typeID)
        {
            throw new NotImplementedException();
        }

        public List<DOProductType> GetProductTypes(bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public List<DOProduct> GetProductsByBarcode(string barcode)
        {
            throw new NotImplementedException();
        }

        public int GetProductsCount(bool showActive, bool showDeleted)
        {
            throw new NotImplementedException();
        }

        public List<DOProductQuantityBuildup> GetQuantityBuildups(int productTransactionLineID)
        {
            throw new NotImplementedException();
        }

        public DOProduct GetSystemBuildupProduct()
        {
            throw new NotImplementedException();
        }

        public bool IsBarcodeUnique(string code, int id)
        {
            throw new NotImplementedException();
        }

        public bool IsProductAllocated(int productID)
        {
            throw new NotImplementedException();
        }

        public bool IsProductCodeUnique(string productCode, int productID)
        {
            throw new NotImplementedException();
        }

        public bool IsProductGroupCodeUnique(string code, int groupID)
        {
            throw new NotImplementedException();
        }

        public bool IsProductLocationBinDescriptionUnique(int locationID, string description, int binID)
        {
            throw new NotImplementedException();
        }

        public bool IsProductLocationDescriptionUnique(string description, int locationID)
        {
            throw new NotImplementedException();
        }

        public bool IsProductPricingMethodDescriptionUnique(string description, int methodID)
        {
            throw new NotImplementedException();
        }

        public bool IsProductStockSerialUnique(string serialNumber, int productID, ISession session)
        {
            throw new NotImplementedException();
        }

        public bool IsProductSubGroupCodeUnique(string code, int subGroupID)
        {
            throw new NotImplementedException();
        }

        public bool IsProductTypeCodeUnique(string code, int typeID)
        {
            throw new NotImplementedException();
        }

        public bool PostManualSaleProductAtomic(DOProductTransaction tran)
        {
            throw new NotImplementedException();
        }

        public bool PostOrderProductAtomic(DOProductTransaction tran)
        {
            throw new NotImplementedException();
        }

        public bool PostReceiveProductAtomic(DOProductTransaction tran)
        {
            throw new NotImplementedException();
        }

        public bool PostTransferProductAtomic(DOProductTransaction tran)
        {
            throw new NotImplementedException();
        }

        public bool PostWriteOffProductAtomic(DOProductTransaction tran)
        {
            throw new NotImplementedException();
        }

        public DOProductPricingLevel RecalculatePricingLevel(DOProductPricingLevel pricingLevel)
        {
            throw new NotImplementedException();
        }

        public void RecostAndCalculateKitset(bool recost, bool recalculate, DOProduct product)
        {
            throw new NotImplementedException();
        }

        public void RecostAndCalculateKitsets(bool recost, bool recalculate)
        {
            throw new NotImplementedException();
        }

        public DOProductBarcode SaveBarcode(DOProductBarcode barcode)
        {
            throw new NotImplementedException();
        }

        public DOProductPricingLevel SavePricingLevel(DOProductPricingLevel pricingLevel, bool recalculate, bool suppressValidation)
        {
            throw new NotImplementedException();
        }

        public DOProduct SaveProduct(DOProduct product)
        {
            throw new NotImplementedException();
        }

        public DOProductComponent SaveProductComponent(DOProductComponent component)
        {
            throw new NotImplementedException();
        }

        public DOProductComponentCustom SaveProductComponentCustom(DOProductComponentCustom customComponent)
        {
            throw new NotImplementedException();
        }

        public DOProductGroup SaveProductGroup(DOProductGroup group)
        {
            throw new NotImplementedException();
        }

        public DOProductInfo SaveProductInfo(DOProductInfo prodInfo)
        {
            throw new NotImplementedException();
        }

        public void SaveProductLabels(IList<DOProduct> products)
        {
            throw new NotImplementedException();
        }

        public DOProductLocation SaveProductLocation(DOProductLocation loc)
        {
            throw new NotImplementedException();
        }

        public DOProductLocationBin SaveProductLocationBin(DOProductLocationBin bin)
        {
            throw new NotImplementedException();
        }

        public DOProductPricingRule SaveProductPriceRule(DOProductPricingRule rule)
        {
            throw new NotImplementedException();
        }

        public DOProductPricingMethod SaveProductPricingMethod(DOProductPricingMethod method)
        {
            throw new NotImplementedException();
        }

        public DOProductPricingPromo SaveProductPricingPromo(DOProductPricingPromo promo)
        {
            throw new NotImplementedException();
        }

        public DOProductStock SaveProductStock(DOProductStock stock)
        {
            throw new NotImplementedException();
        }

        public DOProductStockSerial SaveProductStockSerial(DOProductStockSerial stockSerial)
        {
            throw new NotImplementedException();
        }

        public DOProductStocktake SaveProductStocktake(DOProductStocktake stocktakeLocation)
        {
            throw new NotImplementedException();
        }

        public DOProductStocktakeBatch SaveProductStocktakeBatch(DOProductStocktakeBatch stocktakeBatch)
        {
            throw new NotImplementedException();
        }

        public void SaveProductStocktakeProducts(List<DOProductStocktakeProduct> stocktakeProducts)
        {
            throw new NotImplementedException();
        }

        public DOProductSubGroup SaveProductSubGroup(DOProductSubGroup subGroup)
        {
            throw new NotImplementedException();
        }

        public DOProductTransaction SaveProductTransaction(DOProductTransaction tran)
        {
            throw new NotImplementedException();
        }

        public DOProductTransaction SaveProductTransactionAndLinesAtomic(DOProductTransaction tran)
        {
            throw new NotImplementedException();
        }

        public DOProductTransactionLine SaveProductTransactionLine(DOProductTransactionLine tranLine)
        {
            throw new NotImplementedException();
        }

        public bool SaveProductTransactionLinesBatch(List<DOProductTransactionLine> lines)
        {
            throw new NotImplementedException();
        }

        public DOProductType SaveProductType(DOProductType type)
        {
            throw new NotImplementedException();
        }

        public DOProductQuantityBuildup SaveQuantityBuildup(DOProductQuantityBuildup quantityBuildup)
        {
            throw new NotImplementedException();
        }

        public IList<DOProductBarcode> SearchProductBarcodesPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount)
        {
            throw new NotImplementedException();
        }

        public IList<DOProductStockSerialResult> SearchProductSerialsPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount)
        {
            throw new NotImplementedException();
        }

        public List<DOProductResult> SearchProducts(ProductGridViewDef gridDef, bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount)
        {
            throw new NotImplementedException();
        }

        public IList<DOProduct> SearchProductsPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount, LookupGridType lookupGridType)
        {
            throw new NotImplementedException();
        }

        public void UpdatePromotionalDates(string productCodeFrom, string productCodeTo, string barcodeFrom, string barcodeTo, string productGroupFrom, string productGroupTo, string productSubGroupFrom, string productSubGroupTo, DateTime currentFromDateFrom, DateTime currentFromDateTo, DateTime currentToDateFrom, DateTime currentToDateTo, int productTypeID, int pricingLevelID, bool includeInactive, DateTime newDateFrom, DateTime newDateTo)
        {
            throw new NotImplementedException();
        }

        public void UpdateStaticProductPrices(List<DOProduct> products, DOApplicationSettingContext appContext)
        {
            throw new NotImplementedException();
        }

        public bool ValidateBarcode(DOProductBarcode barcode, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool ValidateProductComponent(IDOProductComponent component, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool ValidateProductGroup(DOProductGroup group, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool ValidateProductLocation(DOProductLocation loc, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool ValidateProductLocationBin(DOProductLocationBin bin, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool ValidateProductPriceRule(DOProductPricingRule rule, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool ValidateProductPricingMethod(DOProductPricingMethod method, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool ValidateProductPricingPromo(DOProductPricingPromo promo, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool ValidateProductStock(DOProductStock stock, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool ValidateProductStockSerial(DOProductStockSerial stockSerial, bool suppressExceptions, ISession session)
        {
            throw new NotImplementedException();
        }

        public bool ValidateProductSubGroup(DOProductSubGroup subGroup, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool ValidateProductType(DOProductType type, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }
    }
}
