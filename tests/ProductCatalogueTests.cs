using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Mellelix.BFProxy;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Products;
using Mellelix.DataObjects.Reporting;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    [Collection("Server")]
    public class ProductCatalogueTests
    {
        private readonly ServerFixture _server;
        private IBFProducts Products => _server.Channel<IBFProducts>();

        public ProductCatalogueTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void ProductsBarcodesAndSearches()
        {
            var product = Products.CreateProduct(false);
            product.ProductCode = "PC-1";
            product.Description = "Catalogue widget";
            var barcode = Products.CreateBarcode(0);
            barcode.Barcode = "9400001";
            product.Barcodes.Add(barcode);
            product = Products.SaveProduct(product);
            Assert.Equal("9400001", product.Barcodes.Single().Barcode);
            Assert.ThrowsAny<FaultException>(() => Products.SaveProduct(new DOProduct { ProductID = int.MinValue, ProductCode = "PC-1" }));
            Assert.False(Products.IsProductCodeUnique("PC-1", 0));
            Assert.True(Products.IsProductCodeUnique("PC-1", product.ProductID));
            var stored = Products.CreateProduct(true);
            Assert.True(stored.ProductID > 0);
            stored.ProductCode = "PC-2";
            stored.IsActive = false;
            Products.SaveProduct(stored);

            var second = Products.CreateBarcode(product.ProductID);
            second.Barcode = "9400002";
            Products.SaveBarcode(second);
            Assert.False(Products.ValidateBarcode(new DOProductBarcode { Barcode = "9400002" }, true));
            Assert.False(Products.IsBarcodeUnique("9400002", 0));
            Assert.Equal(2, Products.GetProductBarcodes(product.ProductID, false).Count);
            Assert.Equal(product.ProductID, Products.GetProductBarcodeByCode("9400002").ProductID);
            Assert.Equal("9400002", Products.GetProductBarcodeByBarcodeID(Products.GetProductBarcodeByCode("9400002").ProductBarcodeID).Barcode);
            long pages;
            Assert.Single(Products.SearchProductBarcodesPaged(true, false, "940000", 1, 1, out pages));
            Assert.Equal(2, pages);
            Assert.Equal("PC-1", Products.GetProductsByBarcode("9400001").Single().ProductCode);

            Assert.Equal("Catalogue widget", Products.GetProductByProductCode("PC-1").Description);
            Assert.Equal("PC-1", Products.GetProductByProductIDLite(product.ProductID).ProductCode);
            Assert.Equal(2, Products.GetProductByProductIDFull(product.ProductID).Barcodes.Count);
            Assert.Equal("PC-1", Products.SearchProducts(ProductGridViewDef.Standard, true, false, "PC-", 0, 10, out pages).Single().ProductCode);
            Assert.Equal(2, Products.SearchProductsPaged(true, true, "PC-", 0, 10, out pages, LookupGridType.Products).Count);
            Assert.Empty(Products.SearchProductsPaged(true, true, "PC-", 0, 10, out pages, LookupGridType.Kitsets));
            Assert.True(Products.GetProductsCount(false, true) >= 1);

            var copy = Products.DuplicateProductByProductCode("PC-1", false);
            Assert.Equal(int.MinValue, copy.ProductID);
            Assert.Empty(copy.Barcodes);
            copy.ProductCode = "PC-3";
            Products.SaveProduct(copy);

            var info = Products.GetProductInfoByProductID(product.ProductID);
            info.Notes = "Keep dry";
            Products.SaveProductInfo(info);
            Assert.Equal("Keep dry", Products.GetProductInfoByProductID(product.ProductID).Notes);

            var labels = Products.GetProductLabels(new List<DOReportParameter> { new DOReportParameter { Name = "ProductCodeFrom", Value = "PC-1" }, new DOReportParameter { Name = "ProductCodeTo", Value = "PC-3" } });
            Assert.Equal(new[] { "PC-1", "PC-3" }, labels.Select(p => p.ProductCode));
            labels[0].LabelQuantity = 4;
            Products.SaveProductLabels(labels);
            Assert.Equal(4, Products.GetProductByProductIDLite(product.ProductID).LabelQuantity);
        }

        [Fact]
        public void TypesGroupsSubGroupsLocationsAndBins()
        {
            var type = Products.CreateProductType();
            type.Code = "T-1";
            type = Products.SaveProductType(type);
            Assert.ThrowsAny<FaultException>(() => Products.SaveProductType(new DOProductType { ProductTypeID = int.MinValue, Code = "T-1" }));
            Assert.False(Products.ValidateProductType(new DOProductType(), true));
            Assert.False(Products.IsProductTypeCodeUnique("T-1", 0));
            Assert.Equal(type.ProductTypeID, Products.GetProductTypeByCode("T-1").ProductTypeID);
            Assert.Equal("T-1", Products.GetProductTypeByTypeID(type.ProductTypeID).Code);
            Assert.Contains(Products.GetProductTypes(false), t => t.Code == "T-1");
            var group = Products.CreateProductGroup();
            group.Code = "G-1";
            group = Products.SaveProductGroup(group);
            Assert.False(Products.IsProductGroupCodeUnique("G-1", 0));
            Assert.True(Products.ValidateProductGroup(group, true));
            Assert.Equal(group.ProductGroupID, Products.GetProductGroupByCode("G-1").ProductGroupID);
            Assert.Equal("G-1", Products.GetProductGroupByGroupID(group.ProductGroupID).Code);
            Assert.Contains(Products.GetProductGroups(false), g => g.Code == "G-1");
            var sub = Products.CreateProductSubGroup();
            sub.Code = "S-1";
            sub = Products.SaveProductSubGroup(sub);
            Assert.False(Products.IsProductSubGroupCodeUnique("S-1", 0));
            Assert.True(Products.ValidateProductSubGroup(sub, true));
            Assert.Equal(sub.ProductSubGroupID, Products.GetProductSubGroupByCode("S-1").ProductSubGroupID);
            Assert.Equal("S-1", Products.GetProductSubGroupBySubGroupID(sub.ProductSubGroupID).Code);
            Assert.Contains(Products.GetProductSubGroups(true), g => g.Code == "S-1");

            var product = Products.CreateProduct(false);
            product.ProductCode = "PC-TG";
            product.ProductTypeID = type.ProductTypeID;
            product.ProductGroupID = group.ProductGroupID;
            Products.SaveProduct(product);
            Assert.False(Products.CanDeleteProductType(type, true));
            Assert.ThrowsAny<FaultException>(() => Products.DeleteProductGroup(group));
            Assert.True(Products.CanDeleteProductGroup(Products.SaveProductGroup(new DOProductGroup { ProductGroupID = int.MinValue, Code = "G-2" }), true));
            Assert.True(Products.CanDeleteProductSubGroup(sub, true));
            Products.DeleteProductSubGroup(sub);
            Products.DeleteProductType(Products.SaveProductType(new DOProductType { ProductTypeID = int.MinValue, Code = "T-2" }));
            Assert.Null(Products.GetProductTypeByCode("T-2"));

            Assert.NotNull(Products.GetProductLocationByDescription("Main"));
            var store = Products.CreateProductLocation();
            store.Description = "Store L";
            store = Products.SaveProductLocation(store);
            Assert.ThrowsAny<FaultException>(() => Products.SaveProductLocation(new DOProductLocation { ProductLocationID = int.MinValue, Description = "Store L" }));
            Assert.False(Products.IsProductLocationDescriptionUnique("Store L", 0));
            Assert.True(Products.ValidateProductLocation(store, true));
            Assert.Equal("Store L", Products.GetProductLocationByProductLocationID(store.ProductLocationID).Description);
            Assert.True(Products.GetProductLocations(false).Count >= 2);
            var bin = Products.CreateProductLocationBin(store);
            bin.Description = "A1";
            bin = Products.SaveProductLocationBin(bin);
            var other = Products.CreateProductLocationBinEmpty();
            other.Description = "A1";
            other.ProductLocationID = Products.GetProductLocationByDescription("Main").ProductLocationID;
            Products.SaveProductLocationBin(other);
            Assert.False(Products.ValidateProductLocationBin(new DOProductLocationBin { Description = "A1", ProductLocationID = store.ProductLocationID }, true));
            Assert.False(Products.IsProductLocationBinDescriptionUnique(store.ProductLocationID, "A1", 0));
            Assert.Equal(bin.ProductLocationBinID, Products.GetProductLocationBinByDescriptionAndLocation("A1", store.ProductLocationID).ProductLocationBinID);
            Assert.Equal("A1", Products.GetProductLocationBinByBinID(bin.ProductLocationBinID).Description);
            Assert.True(Products.CanDeleteProductLocationBin(bin, true));
            Products.DeleteProductLocationBin(bin);
            Assert.Empty(Products.GetProductLocationBinsByLocation(true, store.ProductLocationID));
        }
    }
}
