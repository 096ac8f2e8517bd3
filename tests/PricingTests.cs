using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Mellelix.BFProxy;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Products;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    [Collection("Server")]
    public class PricingTests
    {
        private readonly ServerFixture _server;
        private IBFProducts Products => _server.Channel<IBFProducts>();

        public PricingTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void MethodsRulesLevelsAndCalculations()
        {
            var system = Products.GetProductPricingMethodsSystem(false);
            Assert.Equal(2, system.Count);
            Assert.False(Products.CanDeleteProductPricingMethod(system[0], true));
            Assert.False(Products.CanDeleteProductPriceRule(system[0].Rules[0], true));
            var method = Products.CreateProductPricingMethod();
            method.Description = "Band markup";
            method.IsMarkup = true;
            var low = Products.CreateProductPriceRule(method, 0, 10);
            low.Percentage = 100;
            var high = Products.CreateProductPriceRule(method, 10, 1000);
            high.Percentage = 20;
            method.Rules.AddRange(new[] { low, high });
            Assert.False(Products.ValidateProductPricingMethod(new DOProductPricingMethod { Description = "Bad", Rules = new List<DOProductPricingRule> { low, new DOProductPricingRule { ValueFrom = 5, ValueTo = 20 } } }, true));
            method = Products.SaveProductPricingMethod(method);
            Assert.ThrowsAny<FaultException>(() => Products.SaveProductPricingMethod(new DOProductPricingMethod { ProductPricingMethodID = int.MinValue, Description = "Band markup" }));
            Assert.False(Products.IsProductPricingMethodDescriptionUnique("Band markup", 0));
            Assert.Equal(2, Products.GetProductPriceRulesByPricingMethodID(method.ProductPricingMethodID).Count);
            Assert.False(Products.ValidateProductPriceRule(new DOProductPricingRule { ProductPricingMethodID = method.ProductPricingMethodID, ValueFrom = 500, ValueTo = 2000 }, true));
            var top = Products.SaveProductPriceRule(Products.CreateProductPriceRule(method, 1000, 5000));
            Assert.True(Products.CanDeleteProductPriceRule(top, true));
            Products.DeleteProductPriceRule(top);
            Assert.Equal("Band markup", Products.GetProductPricingMethodByDescription("Band markup").Description);
            Assert.Contains(Products.GetProductPricingMethodsCustomFull(false), m => m.Rules.Count == 2);
            Assert.Contains(Products.GetProductPricingMethodsCustomLite(false), m => m.Description == "Band markup");
            Assert.Equal(3, Products.GetProductPricingMethodsAllLite(false).Count(m => m.IsSystem || m.Description == "Band markup"));
            Assert.True(Products.GetProductPricingMethodsAllFull(true).All(m => m.Rules != null));

            var group = Products.SaveProductGroup(new DOProductGroup { ProductGroupID = int.MinValue, Code = "PR-G" });
            Products.SavePricingLevel(new DOProductPricingLevel { ProductPricingLevelID = int.MinValue, EntityType = ProductPricingLevelType.EntityProductGroup, EntityID = group.ProductGroupID, PricingLevelID = 1, ProductPricingMethodID = method.ProductPricingMethodID });
            var product = Products.CreateProduct(false);
            product.ProductCode = "PR-1";
            product.CostPrice = 8;
            product.ProductGroupID = group.ProductGroupID;
            product.PricingLevels = Products.GetProductPricingLevelDefaults(new List<DOProductPricingLevel>(), 0, group.ProductGroupID, 0);
            product = Products.SaveProduct(product);
            var level = Products.GetProductPricingLevelsByProductID(product.ProductID).Single();
            Assert.Equal(16m, Products.RecalculatePricingLevel(level).SellingPrice);
            Assert.ThrowsAny<FaultException>(() => Products.DeleteProductPricingMethod(method));
            product.CostPrice = 50;
            Products.SaveProduct(product);
            Products.UpdateStaticProductPrices(new List<DOProduct> { product }, new DOApplicationSettingContext());
            Assert.Equal(60m, Products.GetProductPricingLevelsByProductID(product.ProductID).Single().SellingPrice);
            var unused = Products.SaveProductPricingMethod(new DOProductPricingMethod { ProductPricingMethodID = int.MinValue, Description = "Unused", Rules = new List<DOProductPricingRule>() });
            Products.DeleteProductPricingMethod(unused);
            Assert.Null(Products.GetProductPricingMethodByID(unused.ProductPricingMethodID));

            Assert.Equal(50, Products.CalculateMarkupPercentage(150, 100));
            Assert.Equal(25, Products.CalculateMarginPercentage(200, 150));
            Assert.Equal(200m, Products.CalculateSellingPriceExclusiveFromMargin(25, 150));
            Assert.Equal(150m, Products.CalculateSellingPriceExclusiveFromMarkup(50, 100));
            Assert.ThrowsAny<FaultException>(() => Products.CalculateSellingPriceExclusiveFromMargin(100, 1));
        }

        [Fact]
        public void PromotionsAndContractRates()
        {
            var product = Products.SaveProduct(new DOProduct { ProductID = int.MinValue, ProductCode = "PROMO-1", IsActive = true });
            var promo = Products.CreateProductPricingPromo(1);
            promo.EntityType = ProductPricingLevelType.EntityProduct;
            promo.EntityID = product.ProductID;
            promo.DateFrom = new DateTime(2026, 1, 1);
            promo.DateTo = new DateTime(2026, 1, 31);
            promo = Products.SaveProductPricingPromo(promo);
            var other = Products.CreateProductPricingPromo(2);
            other.EntityID = product.ProductID;
            other.DateTo = other.DateFrom.AddDays(-1);
            Assert.False(Products.ValidateProductPricingPromo(other, true));
            Assert.ThrowsAny<FaultException>(() => Products.SaveProductPricingPromo(other));
            other.DateTo = other.DateFrom;
            Products.SaveProductPricingPromo(other);
            Assert.Single(Products.GetProductPricingPromosByEntityID(1, product.ProductID, ProductPricingLevelType.EntityProduct, false, false));
            Assert.Equal(2, Products.GetProductPricingPromosByEntityID(1, product.ProductID, ProductPricingLevelType.EntityProduct, true, false).Count);

            Products.UpdatePromotionalDates("PROMO-1", "PROMO-1", null, null, null, null, null, null, new DateTime(2026, 1, 1), new DateTime(2026, 1, 2),
                new DateTime(2026, 1, 1), new DateTime(2026, 2, 1), 0, 1, false, new DateTime(2026, 3, 1), new DateTime(2026, 3, 31));
            Assert.Equal(new DateTime(2026, 3, 31), Products.GetProductPricingPromoByPromoID(promo.ProductPricingPromoID).DateTo);
            Products.DeleteProductPricingPromo(promo);
            Assert.Null(Products.GetProductPricingPromoByPromoID(promo.ProductPricingPromoID));

            var customers = _server.Channel<IBFCustomers>();
            var rate = customers.CreateCustomerContractRate(77);
            rate.EntityID = product.ProductID;
            rate.Price = 9.5m;
            customers.SaveCustomerContractRate(rate);
            Assert.ThrowsAny<FaultException>(() => customers.SaveCustomerContractRate(customers.CreateCustomerContractRate(77)));
            var saved = customers.GetCustomerContractRate(product.ProductID, ProductPricingLevelType.EntityProduct, 77);
            Assert.Equal(9.5m, customers.GetCustomerContractRateByContractRateID(saved.CustomerContractRateID).Price);
            Assert.Single(customers.GetCustomerContractRates(77));
            customers.DeleteCustomerContractRate(saved.CustomerContractRateID);
            Assert.Empty(customers.GetCustomerContractRates(77));
        }
    }
}
