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
    public class BRProducts : BRBase
    {
        // A location and the system pricing methods of a new company.
        internal void CreateCompanyData(ISession s)
        {
            s.Save(New<DOProductLocation>(l => l.Description = "Main"));
            foreach (var markup in new[] { true, false })
            {
                var method = New<DOProductPricingMethod>(m => { m.Description = markup ? "Markup 50% on cost" : "Margin 30% on price"; m.IsSystem = true; m.IsMarkup = markup; });
                s.Save(method);
                s.Save(New<DOProductPricingRule>(r => { r.ProductPricingMethodID = method.ProductPricingMethodID; r.ValueTo = 1e12; r.Percentage = markup ? 50 : 30; }));
            }
        }

        #region Pricing levels

        // The product's own levels, with those of its sub-group, group and type (in that order) for the levels it lacks.
        public List<DOProductPricingLevel> GetProductPricingLevelDefaults(List<DOProductPricingLevel> productPricingLevels, int typeID, int groupID, int subGroupID)
        {
            var levels = productPricingLevels.ToList();
            var defaults = GetProductPricingLevels(ProductPricingLevelType.EntityProductSubGroup, subGroupID)
                .Concat(GetProductPricingLevels(ProductPricingLevelType.EntityProductGroup, groupID)).Concat(GetProductPricingLevels(ProductPricingLevelType.EntityProductType, typeID));
            foreach (var level in defaults.Where(d => levels.All(l => l.PricingLevelID != d.PricingLevelID)))
            {
                var copy = Duplicate(level);
                copy.EntityType = ProductPricingLevelType.EntityProduct;
                copy.EntityID = 0;
                levels.Add(copy);
            }
            return levels;
        }

        public DOProductPricingLevel SavePricingLevel(DOProductPricingLevel pricingLevel, bool recalculate, bool suppressValidation) => Save(recalculate ? RecalculatePricingLevel(pricingLevel) : pricingLevel);

        public List<DOProductPricingLevel> GetProductPricingLevels(ProductPricingLevelType entityType, int entityID) => List<DOProductPricingLevel>(l => l.EntityType == entityType && l.EntityID == entityID);

        // The selling price from the product's cost by the rule of the level's method whose band holds the cost.
        public DOProductPricingLevel RecalculatePricingLevel(DOProductPricingLevel pricingLevel)
        {
            var product = Get<DOProduct>(pricingLevel.EntityID);
            var method = GetProductPricingMethodByID(pricingLevel.ProductPricingMethodID);
            var rule = method?.Rules.FirstOrDefault(r => (double)product.CostPrice >= r.ValueFrom && (double)product.CostPrice <= r.ValueTo);
            if (pricingLevel.EntityType == ProductPricingLevelType.EntityProduct && rule != null)
                pricingLevel.SellingPrice = method.IsMarkup ? CalculateSellingPriceExclusiveFromMarkup((decimal)rule.Percentage, product.CostPrice)
                    : CalculateSellingPriceExclusiveFromMargin((decimal)rule.Percentage, product.CostPrice);
            return pricingLevel;
        }

        public void UpdateStaticProductPrices(List<DOProduct> products, DOApplicationSettingContext appContext) =>
            Run(null, s => products.ForEach(p => GetProductPricingLevels(ProductPricingLevelType.EntityProduct, p.ProductID).ForEach(l => SavePricingLevel(l, true, false))));

        #endregion

        #region Pricing methods and rules

        public DOProductPricingMethod CreateProductPricingMethod() => New<DOProductPricingMethod>(m => m.Rules = new List<DOProductPricingRule>());

        private List<DOProductPricingMethod> GetMethods(bool includeInactive, bool full, Func<DOProductPricingMethod, bool> where)
        {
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

        public DOProductPricingMethod GetProductPricingMethodByID(int methodID) => GetMethods(true, true, m => m.ProductPricingMethodID == methodID).FirstOrDefault();

        public DOProductPricingMethod SaveProductPricingMethod(DOProductPricingMethod method)
        {
            ValidateProductPricingMethod(method, false);
            Run(null, s =>
            {
                Save(method, s);
                foreach (var rule in method.Rules ?? new List<DOProductPricingRule>())
                {
                    rule.ProductPricingMethodID = method.ProductPricingMethodID;
                    Save(rule, s);
                }
            });
            return GetProductPricingMethodByID(method.ProductPricingMethodID);
        }

        public bool IsProductPricingMethodDescriptionUnique(string description, int methodID) => IsUnique<DOProductPricingMethod>("Description", description, methodID);

        public bool ValidateProductPricingMethod(DOProductPricingMethod method, bool suppressExceptions)
        {
            var rules = method.Rules ?? new List<DOProductPricingRule>();
            return ValidateUnique(method, "Description", suppressExceptions) && rules.All(r => ValidateRule(r, rules, suppressExceptions));
        }

        public bool CanDeleteProductPricingMethod(DOProductPricingMethod method, bool suppressExceptions) =>
            !method.IsSystem && !IsUsed("DOProductPricingLevel.ProductPricingMethodID", method.ProductPricingMethodID) || Fail(suppressExceptions, "The pricing method is a system method or in use.");

        public void DeleteProductPricingMethod(DOProductPricingMethod method)
        {
            CanDeleteProductPricingMethod(Get<DOProductPricingMethod>(method.ProductPricingMethodID), false);
            Run(null, s =>
            {
                GetProductPriceRulesByPricingMethodID(method.ProductPricingMethodID).ForEach(s.Delete);
                Delete<DOProductPricingMethod>(method.ProductPricingMethodID, s);
            });
        }

        public DOProductPricingRule CreateProductPriceRule(DOProductPricingMethod method, double valueFrom, double valueTo) =>
            New<DOProductPricingRule>(r => { r.ProductPricingMethodID = method.ProductPricingMethodID; r.ValueFrom = valueFrom; r.ValueTo = valueTo; });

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

        public bool ValidateProductPriceRule(DOProductPricingRule rule, bool suppressExceptions) =>
            ValidateRule(rule, GetProductPriceRulesByPricingMethodID(rule.ProductPricingMethodID), suppressExceptions);

        public bool CanDeleteProductPriceRule(DOProductPricingRule rule, bool suppressExceptions) =>
            !Get<DOProductPricingMethod>(rule.ProductPricingMethodID).IsSystem || Fail(suppressExceptions, "The rules of a system method cannot be deleted.");

        public void DeleteProductPriceRule(DOProductPricingRule rule)
        {
            CanDeleteProductPriceRule(rule, false);
            Delete<DOProductPricingRule>(rule.ProductPricingRuleID);
        }

        #endregion

        #region Promotions

        public DOProductPricingPromo CreateProductPricingPromo(int pricingLevelID) => New<DOProductPricingPromo>(p => { p.PricingLevelID = pricingLevelID; p.DateFrom = DateTime.Today; p.DateTo = DateTime.Today.AddMonths(1); });

        public List<DOProductPricingPromo> GetProductPricingPromosByEntityID(int pricingLevelID, int entityID, ProductPricingLevelType entityType, bool showAllPricingLevels, bool includeInactive) =>
            List<DOProductPricingPromo>(p => p.EntityID == entityID && p.EntityType == entityType && (showAllPricingLevels || p.PricingLevelID == pricingLevelID) && (p.IsActive || includeInactive));

        public DOProductPricingPromo GetProductPricingPromoByPromoID(int promoID) => Get<DOProductPricingPromo>(promoID);

        public DOProductPricingPromo SaveProductPricingPromo(DOProductPricingPromo promo)
        {
            ValidateProductPricingPromo(promo, false);
            return Save(promo);
        }

        public bool ValidateProductPricingPromo(DOProductPricingPromo promo, bool suppressExceptions) => promo.DateFrom <= promo.DateTo || Fail(suppressExceptions, "A promotion must end after it starts.");

        public void DeleteProductPricingPromo(DOProductPricingPromo promo) => Delete<DOProductPricingPromo>(promo.ProductPricingPromoID);

        private static bool InRange(string value, string from, string to) =>
            (string.IsNullOrEmpty(from) || string.CompareOrdinal(value, from) >= 0) && (string.IsNullOrEmpty(to) || string.CompareOrdinal(value, to) <= 0);

        // The product promotions that every range given picks (an empty range picks all) move to the new dates.
        public void UpdatePromotionalDates(string productCodeFrom, string productCodeTo, string barcodeFrom, string barcodeTo, string productGroupFrom, string productGroupTo, string productSubGroupFrom, string productSubGroupTo, DateTime currentFromDateFrom, DateTime currentFromDateTo, DateTime currentToDateFrom, DateTime currentToDateTo, int productTypeID, int pricingLevelID, bool includeInactive, DateTime newDateFrom, DateTime newDateTo)
        {
            var groups = List<DOProductGroup>().ToDictionary(g => g.ProductGroupID, g => g.Code);
            var subGroups = List<DOProductSubGroup>().ToDictionary(g => g.ProductSubGroupID, g => g.Code);
            var barcodes = List<DOProductBarcode>();
            var products = List<DOProduct>().Where(p => InRange(p.ProductCode, productCodeFrom, productCodeTo) && (productTypeID <= 0 || p.ProductTypeID == productTypeID)
                && (string.IsNullOrEmpty(productGroupFrom + productGroupTo) || groups.ContainsKey(p.ProductGroupID) && InRange(groups[p.ProductGroupID], productGroupFrom, productGroupTo))
                && (string.IsNullOrEmpty(productSubGroupFrom + productSubGroupTo) || subGroups.ContainsKey(p.ProductSubGroupID) && InRange(subGroups[p.ProductSubGroupID], productSubGroupFrom, productSubGroupTo))
                && (string.IsNullOrEmpty(barcodeFrom + barcodeTo) || barcodes.Any(b => b.ProductID == p.ProductID && InRange(b.Barcode, barcodeFrom, barcodeTo)))).Select(p => p.ProductID).ToList();
            Run(null, s =>
            {
                foreach (var promo in s.Query<DOProductPricingPromo>().Where(p => p.EntityType == ProductPricingLevelType.EntityProduct && products.Contains(p.EntityID)).ToList()
                    .Where(p => (pricingLevelID <= 0 || p.PricingLevelID == pricingLevelID) && (p.IsActive || includeInactive) && p.DateFrom >= currentFromDateFrom && p.DateFrom <= currentFromDateTo
                        && p.DateTo >= currentToDateFrom && p.DateTo <= currentToDateTo))
                {
                    promo.DateFrom = newDateFrom;
                    promo.DateTo = newDateTo;
                }
            });
        }

        #endregion

        #region Price calculations

        public double CalculateMarkupPercentage(double sellingPrice, double costPrice) => costPrice == 0 ? 0 : (sellingPrice - costPrice) / costPrice * 100;

        public double CalculateMarginPercentage(double sellingPrice, double costPrice) => sellingPrice == 0 ? 0 : (sellingPrice - costPrice) / sellingPrice * 100;

        public decimal CalculateSellingPriceExclusiveFromMargin(decimal margin, decimal cost)
        {
            Require(margin < 100, "A margin must be under 100%.");
            return Math.Round(cost / (1 - margin / 100), 2);
        }

        public decimal CalculateSellingPriceExclusiveFromMarkup(decimal markup, decimal cost) => Math.Round(cost * (1 + markup / 100), 2);

        #endregion

        #region Products

        public DOProduct CreateProduct(bool persistProduct)
        {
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
            product.Barcodes = GetProductBarcodes(productID, true);
            product.PricingLevels = List<DOProductPricingLevel>(l => l.EntityType == ProductPricingLevelType.EntityProduct && l.EntityID == productID);
            product.Components = List<DOProductComponent>(c => c.ProductID == productID).Cast<IDOProductComponent>().ToList();
            return product;
        }

        public DOProduct GetProductByProductCode(string productCode) => GetProductByProductIDFull(First<DOProduct>(p => p.ProductCode == productCode)?.ProductID ?? 0);

        public bool IsProductCodeUnique(string productCode, int productID) => IsUnique<DOProduct>("ProductCode", productCode, productID);

        public DOProduct SaveProduct(DOProduct product)
        {
            ValidateUnique(product, "ProductCode", false);
            Run(null, s =>
            {
                Save(product, s);
                foreach (var barcode in product.Barcodes ?? new List<DOProductBarcode>())
                {
                    barcode.ProductID = product.ProductID;
                    SaveBarcode(barcode);
                }
                foreach (var level in product.PricingLevels ?? new List<DOProductPricingLevel>())
                {
                    level.EntityType = ProductPricingLevelType.EntityProduct;
                    level.EntityID = product.ProductID;
                    Save(level, s);
                }
            });
            return GetProductByProductIDFull(product.ProductID);
        }

        // An unsaved copy without code; unless shallow, with copies of its pricing levels and components (barcodes stay unique).
        public DOProduct DuplicateProductByProductCode(string productCode, bool shallow)
        {
            var copy = Duplicate(GetProductByProductCode(productCode));
            copy.ProductCode = null;
            copy.Barcodes = new List<DOProductBarcode>();
            copy.PricingLevels = shallow ? new List<DOProductPricingLevel>() : copy.PricingLevels.Select(Duplicate).ToList();
            copy.Components = shallow ? new List<IDOProductComponent>() : copy.Components.Select(c => (IDOProductComponent)Duplicate((DOProductComponent)c)).ToList();
            return copy;
        }

        private static bool IsShown(bool isActive, bool includeActive, bool includeInactive) => isActive ? includeActive : includeInactive;

        private IEnumerable<DOProduct> FindProducts(bool includeActive, bool includeInactive, string filter) =>
            List<DOProduct>().Where(p => IsShown(p.IsActive, includeActive, includeInactive) && (string.IsNullOrEmpty(filter)
                || (p.ProductCode + " " + p.Description).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)).OrderBy(p => p.ProductCode);

        public List<DOProductResult> SearchProducts(ProductGridViewDef gridDef, bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount) =>
            Page(FindProducts(includeActive, includeInactive, filter).Select(p => new DOProductResult
            {
                ProductID = p.ProductID, ProductCode = p.ProductCode, Description = p.Description, CostPrice = p.CostPrice, IsActive = p.IsActive
            }), pageIndex, pageSize, out totalPageCount);

        public IList<DOProduct> SearchProductsPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount, LookupGridType lookupGridType) =>
            Page(FindProducts(includeActive, includeInactive, filter).Where(p => lookupGridType == LookupGridType.Products || (lookupGridType == LookupGridType.Kitsets ? p.IsKitset : p.IsSerialised)),
                pageIndex, pageSize, out totalPageCount);

        public int GetProductsCount(bool showActive, bool showDeleted) => List<DOProduct>().Count(p => IsShown(p.IsActive, showActive, showDeleted));

        public DOProductInfo GetProductInfoByProductID(int productID) => First<DOProductInfo>(i => i.ProductID == productID) ?? New<DOProductInfo>(i => i.ProductID = productID);

        public DOProductInfo SaveProductInfo(DOProductInfo prodInfo) => Save(prodInfo);

        public List<DOProduct> GetProductsByBarcode(string barcode)
        {
            var ids = List<DOProductBarcode>(b => b.Barcode == barcode && b.IsActive).Select(b => b.ProductID).ToList();
            return List<DOProduct>(p => ids.Contains(p.ProductID));
        }

        protected static string Parameter(IList<DOReportParameter> parameters, string name) => parameters.FirstOrDefault(p => p.Name == name)?.Value;

        // The products that the parameters ProductCodeFrom, ProductCodeTo, ProductGroupID and IncludeInactive pick.
        public List<DOProduct> GetProductLabels(IList<DOReportParameter> parameters)
        {
            var from = Parameter(parameters, "ProductCodeFrom") ?? "";
            var to = Parameter(parameters, "ProductCodeTo") ?? "\uffff";
            var group = int.Parse(Parameter(parameters, "ProductGroupID") ?? "0");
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

        private T SaveCoded<T>(T item) where T : DOBase
        {
            ValidateUnique(item, "Code", false);
            return Save(item);
        }

        private List<T> GetCoded<T>(bool includeInactive) where T : DOBase => List<T>().Where(x => includeInactive || (bool)Value(x, "IsActive")).OrderBy(x => Value(x, "Code")).ToList();

        private T GetByCode<T>(string code) where T : DOBase => List<T>().FirstOrDefault(x => (string)Value(x, "Code") == code);

        // Refused while a product points at it through the property.
        private bool CanDeleteCoded<T>(T item, string productProperty, bool suppressExceptions) where T : DOBase =>
            !IsUsed("DOProduct." + productProperty, GetID(item)) || Fail(suppressExceptions, "Products use the " + typeof(T).Name.Substring(9) + " " + Value(item, "Code") + ".");

        private void DeleteCoded<T>(T item, string productProperty) where T : DOBase
        {
            CanDeleteCoded(item, productProperty, false);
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
            ValidateProductLocation(loc, false);
            return Save(loc);
        }

        public bool IsProductLocationDescriptionUnique(string description, int locationID) => IsUnique<DOProductLocation>("Description", description, locationID);

        public bool ValidateProductLocation(DOProductLocation loc, bool suppressExceptions) => ValidateUnique(loc, "Description", suppressExceptions);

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

        public bool IsProductLocationBinDescriptionUnique(int locationID, string description, int binID) =>
            IsUnique<DOProductLocationBin>("Description", description, binID, b => b.ProductLocationID == locationID);

        public bool ValidateProductLocationBin(DOProductLocationBin bin, bool suppressExceptions) =>
            ValidateUnique(bin, "Description", suppressExceptions, b => b.ProductLocationID == bin.ProductLocationID);

        public bool CanDeleteProductLocationBin(DOProductLocationBin bin, bool suppressExceptions) =>
            !IsUsed("DOProductStock.ProductLocationBinID", bin.ProductLocationBinID) || Fail(suppressExceptions, "Stock is kept in the bin " + bin.Description + ".");

        public void DeleteProductLocationBin(DOProductLocationBin bin)
        {
            CanDeleteProductLocationBin(bin, false);
            Delete<DOProductLocationBin>(bin.ProductLocationBinID);
        }

        #endregion

        public void AssembleKitset(DOProduct kitset, int locationID, double quantity, List<DOProductStockSerial> stockSerials, DateTime transactionDate) => throw new NotImplementedException();

        public bool CanDeleteProductComponent(DOProductComponent component, bool suppressExceptions) => throw new NotImplementedException();

        public bool CheckKitsetCircularReferences(int componentID, int productID) => throw new NotImplementedException();

        public List<DOProductStocktakeProduct> CreateAndSaveProductStocktakeProducts(DOProductStocktakeBatchPrefs prefs) => throw new NotImplementedException();

        public DOProductComponent CreateProductComponent(int productID, int componentID) => throw new NotImplementedException();

        public DOProductComponentCustom CreateProductComponentCustom(int productID, int componentID) => throw new NotImplementedException();

        public DOProductStock CreateProductStock() => throw new NotImplementedException();

        public DOProductStockSerial CreateProductStockSerial(int stockID) => throw new NotImplementedException();

        public DOProductStocktake CreateProductStocktake() => throw new NotImplementedException();

        public DOProductStocktakeBatch CreateProductStocktakeBatch(int stocktakeLocationID) => throw new NotImplementedException();

        public DOProductStocktakeSerial CreateProductStocktakeSerial(int productID, int productStocktakeBatchID) => throw new NotImplementedException();

        public DOProductTransaction CreateProductTransaction(ProductTransactionType type) => throw new NotImplementedException();

        public DOProductTransactionLine CreateProductTransactionLine(int transactionID, int productID) => throw new NotImplementedException();

        public DOProductQuantityBuildup CreateQuantityBuildup() => throw new NotImplementedException();

        public void DeleteProductComponent(DOProductComponent component) => throw new NotImplementedException();

        public void DeleteProductComponentCustomAll(int transactionLineID) => throw new NotImplementedException();

        public void DeleteProductComponentCustomByParentProductID(int parentProductID, int transactionLineID) => throw new NotImplementedException();

        public List<DOProductComponentCustom> DeleteProductComponentCustomRecursive(int transactionLineID, int parentID, int componentID) => throw new NotImplementedException();

        public void DeleteProductStocktake(DOProductStocktake stocktakeLocation) => throw new NotImplementedException();

        public void DeleteProductStocktakeBatch(DOProductStocktakeBatch stocktakeBatch) => throw new NotImplementedException();

        public void DeleteQuantityBuildup(DOProductQuantityBuildup quantityBuildup) => throw new NotImplementedException();

        public void DisassembleKitset(DOProduct kitset, int locationID, double quantity, List<DOProductStockSerial> stockSerials, DateTime transactionDate) => throw new NotImplementedException();

        public List<DOProductAudit> GetProductAuditsByProductIDTransactionDateLocation(int productID, DateTime dateFrom, DateTime dateTo, int locationID, bool includeInactive) => throw new NotImplementedException();

        public DOProductBalance GetProductBalanceByProductAndLocation(int productID, int productLocationID) => throw new NotImplementedException();

        public List<DOProductBalance> GetProductBalances(DOProduct product) => throw new NotImplementedException();

        public List<IDOProductComponent> GetProductComponentsByProductID(bool includeInactive, int productID) => throw new NotImplementedException();

        public List<IDOProductComponent> GetProductComponentsCustomByProductID(bool includeInactive, int productID, int transactionLineID) => throw new NotImplementedException();

        public List<DOProductTransaction> GetProductPostedTransactions(bool isActive, bool isDeleted, int locationID, bool isLocationFrom) => throw new NotImplementedException();

        public List<DOProductTransaction> GetProductSavedTransactions(bool isActive, bool isDeleted, int locationID, bool isLocationFrom) => throw new NotImplementedException();

        public List<DOProductSerialHistory> GetProductSerialHistoryList(int productStockSerialID, DateTime minDate, DateTime maxDate) => throw new NotImplementedException();

        public List<DOProductStock> GetProductStockByLocationID(int locationID, bool includeInactive) => throw new NotImplementedException();

        public DOProductStock GetProductStockByStockID(int stockID) => throw new NotImplementedException();

        public List<DOProductStockSerial> GetProductStockSerialByLocationAndProductID(int productLocationID, int productID) => throw new NotImplementedException();

        public DOProductStockSerial GetProductStockSerialBySerialNumber(string serialNumber) => throw new NotImplementedException();

        public DOProductStockSerial GetProductStockSerialBySerialNumberAndProductID(string serialNumber, int productID) => throw new NotImplementedException();

        public List<DOProductStockSerial> GetProductStockSerialsByStockID(int stockID, bool includeInactive) => throw new NotImplementedException();

        public DOProductStocktakeBatch GetProductStocktakeBatchByID(int batchID) => throw new NotImplementedException();

        public List<DOProductStocktakeBatch> GetProductStocktakeBatchesByStocktakeLocationID(int stocktakeLocationID) => throw new NotImplementedException();

        public DOProductStocktake GetProductStocktakeByProductLocationID(int productLocationID) => throw new NotImplementedException();

        public DOProductStocktake GetProductStocktakeByStocktakeID(int stocktakeLocID) => throw new NotImplementedException();

        public List<DOProductStocktakeProduct> GetProductStocktakeProductsBatchID(int batchID) => throw new NotImplementedException();

        public List<DOProductStocktake> GetProductStocktakes(bool includeInactive, bool includeClosedOff) => throw new NotImplementedException();

        public DOProductTransaction GetProductTransactionByID(int productTransactionID) => throw new NotImplementedException();

        public DOProductTransactionLine GetProductTransactionLineByLineID(int lineID) => throw new NotImplementedException();

        public List<DOProductTransactionLine> GetProductTransactionLinesByTransactionID(int productTransactionID) => throw new NotImplementedException();

        public List<DOProductQuantityBuildup> GetQuantityBuildups(int productTransactionLineID) => throw new NotImplementedException();

        public DOProduct GetSystemBuildupProduct() => throw new NotImplementedException();

        public bool IsProductAllocated(int productID) => throw new NotImplementedException();

        public bool IsProductStockSerialUnique(string serialNumber, int productID, ISession session) => throw new NotImplementedException();

        public bool PostManualSaleProductAtomic(DOProductTransaction tran) => throw new NotImplementedException();

        public bool PostOrderProductAtomic(DOProductTransaction tran) => throw new NotImplementedException();

        public bool PostReceiveProductAtomic(DOProductTransaction tran) => throw new NotImplementedException();

        public bool PostTransferProductAtomic(DOProductTransaction tran) => throw new NotImplementedException();

        public bool PostWriteOffProductAtomic(DOProductTransaction tran) => throw new NotImplementedException();

        public void RecostAndCalculateKitset(bool recost, bool recalculate, DOProduct product) => throw new NotImplementedException();

        public void RecostAndCalculateKitsets(bool recost, bool recalculate) => throw new NotImplementedException();

        public DOProductComponent SaveProductComponent(DOProductComponent component) => throw new NotImplementedException();

        public DOProductComponentCustom SaveProductComponentCustom(DOProductComponentCustom customComponent) => throw new NotImplementedException();

        public DOProductStock SaveProductStock(DOProductStock stock) => throw new NotImplementedException();

        public DOProductStockSerial SaveProductStockSerial(DOProductStockSerial stockSerial) => throw new NotImplementedException();

        public DOProductStocktake SaveProductStocktake(DOProductStocktake stocktakeLocation) => throw new NotImplementedException();

        public DOProductStocktakeBatch SaveProductStocktakeBatch(DOProductStocktakeBatch stocktakeBatch) => throw new NotImplementedException();

        public void SaveProductStocktakeProducts(List<DOProductStocktakeProduct> stocktakeProducts) => throw new NotImplementedException();

        public DOProductTransaction SaveProductTransaction(DOProductTransaction tran) => throw new NotImplementedException();

        public DOProductTransaction SaveProductTransactionAndLinesAtomic(DOProductTransaction tran) => throw new NotImplementedException();

        public DOProductTransactionLine SaveProductTransactionLine(DOProductTransactionLine tranLine) => throw new NotImplementedException();

        public bool SaveProductTransactionLinesBatch(List<DOProductTransactionLine> lines) => throw new NotImplementedException();

        public DOProductQuantityBuildup SaveQuantityBuildup(DOProductQuantityBuildup quantityBuildup) => throw new NotImplementedException();

        public IList<DOProductStockSerialResult> SearchProductSerialsPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount) => throw new NotImplementedException();

        public bool ValidateProductComponent(IDOProductComponent component, bool suppressExceptions) => throw new NotImplementedException();

        public bool ValidateProductStock(DOProductStock stock, bool suppressExceptions) => throw new NotImplementedException();

        public bool ValidateProductStockSerial(DOProductStockSerial stockSerial, bool suppressExceptions, ISession session) => throw new NotImplementedException();
    }
}
