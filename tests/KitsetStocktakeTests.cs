using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Mellelix.BFProxy;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Products;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    [Collection("Server")]
    public class KitsetStocktakeTests
    {
        private readonly ServerFixture _server;
        private IBFProducts Products => _server.Channel<IBFProducts>();

        public KitsetStocktakeTests(ServerFixture server)
        {
            _server = server;
        }

        private DOProduct Product(string code, decimal cost) => Products.SaveProduct(new DOProduct { ProductID = int.MinValue, ProductCode = code, CostPrice = cost, IsActive = true });

        private void Receive(DOProduct product, double quantity, int location)
        {
            var tran = Products.CreateProductTransaction(ProductTransactionType.Receive);
            tran.LocationToID = location;
            var line = Products.CreateProductTransactionLine(0, product.ProductID);
            line.Quantity = quantity;
            tran.Lines.Add(line);
            Products.PostReceiveProductAtomic(tran);
        }

        [Fact]
        public void KitsetsAreCostedAssembledAndCannotContainThemselves()
        {
            var main = Products.GetProductLocationByDescription("Main").ProductLocationID;
            var leg = Product("KIT-LEG", 5);
            var top = Product("KIT-TOP", 20);
            var table = Product("KIT-TABLE", 0);
            var legs = Products.CreateProductComponent(table.ProductID, leg.ProductID);
            legs.Quantity = 4;
            Products.SaveProductComponent(legs);
            Products.SaveProductComponent(Products.CreateProductComponent(table.ProductID, top.ProductID));
            Assert.True(!Products.CheckKitsetCircularReferences(leg.ProductID, table.ProductID) && Products.CheckKitsetCircularReferences(table.ProductID, table.ProductID));
            var set = Product("KIT-SET", 0);
            Products.SaveProductComponent(Products.CreateProductComponent(set.ProductID, table.ProductID));
            Assert.True(Products.CheckKitsetCircularReferences(set.ProductID, leg.ProductID));
            Assert.False(Products.ValidateProductComponent(Products.CreateProductComponent(leg.ProductID, set.ProductID), true));
            Assert.ThrowsAny<FaultException>(() => Products.SaveProductComponent(Products.CreateProductComponent(table.ProductID, table.ProductID)));
            Assert.Equal(2, Products.GetProductComponentsByProductID(false, table.ProductID).Count);
            Assert.True(Products.GetProductByProductIDLite(table.ProductID).IsKitset);

            Products.RecostAndCalculateKitset(true, true, table);
            Assert.Equal(40m, Products.GetProductByProductIDLite(table.ProductID).CostPrice);
            Products.RecostAndCalculateKitsets(true, false);
            Assert.Equal(40m, Products.GetProductByProductIDLite(set.ProductID).CostPrice);

            Receive(leg, 8, main);
            Receive(top, 1, main);
            Assert.ThrowsAny<FaultException>(() => Products.AssembleKitset(table, main, 2, new List<DOProductStockSerial>(), DateTime.Today));
            Products.AssembleKitset(table, main, 1, new List<DOProductStockSerial>(), DateTime.Today);
            Assert.Equal(1, Products.GetProductBalanceByProductAndLocation(table.ProductID, main).OnHand);
            Assert.Equal(4, Products.GetProductBalanceByProductAndLocation(leg.ProductID, main).OnHand);
            Assert.False(Products.CanDeleteProductComponent(legs, true));
            Products.DisassembleKitset(table, main, 1, new List<DOProductStockSerial>(), DateTime.Today);
            Assert.Equal(8, Products.GetProductBalanceByProductAndLocation(leg.ProductID, main).OnHand);
            Products.DeleteProductComponent((DOProductComponent)Products.GetProductComponentsByProductID(false, table.ProductID).Single(c => c.ComponentID == top.ProductID));
            Assert.Single(Products.GetProductComponentsByProductID(false, table.ProductID));

            var custom = Products.CreateProductComponentCustom(table.ProductID, top.ProductID);
            custom.TransactionLineID = 900;
            Products.SaveProductComponentCustom(custom);
            Products.SaveProductComponentCustom(new DOProductComponentCustom { ProductComponentCustomID = int.MinValue, ProductID = top.ProductID, ComponentID = leg.ProductID, TransactionLineID = 900, Quantity = 1, IsActive = true });
            Products.SaveProductComponentCustom(new DOProductComponentCustom { ProductComponentCustomID = int.MinValue, ProductID = set.ProductID, ComponentID = leg.ProductID, TransactionLineID = 900, Quantity = 1, IsActive = true });
            Assert.Single(Products.GetProductComponentsCustomByProductID(false, table.ProductID, 900));
            Assert.Equal(set.ProductID, Products.DeleteProductComponentCustomRecursive(900, table.ProductID, top.ProductID).Single().ProductID);
            Products.DeleteProductComponentCustomByParentProductID(set.ProductID, 900);
            Products.SaveProductComponentCustom(custom);
            Products.DeleteProductComponentCustomAll(900);
            Assert.Empty(Products.GetProductComponentsCustomByProductID(true, table.ProductID, 900));
        }

        [Fact]
        public void StocktakesAdjustStockAndBuildupsSumLines()
        {
            var location = Products.SaveProductLocation(new DOProductLocation { ProductLocationID = int.MinValue, Description = "Count K" }).ProductLocationID;
            var bolt = Product("ST-BOLT", 2);
            var nut = Product("ST-NUT", 1);
            Receive(bolt, 10, location);
            var stocktake = Products.CreateProductStocktakeLocation();
            stocktake.ProductLocationID = location;
            stocktake = Products.SaveProductStocktakeLocation(stocktake);
            Assert.ThrowsAny<FaultException>(() => Products.SaveProductStocktakeLocation(new DOProductStocktake { ProductStocktakeID = int.MinValue, ProductLocationID = location, IsActive = true }));
            Assert.Equal(stocktake.ProductStocktakeID, Products.GetProductStocktakeLocationByProductLocationID(location).ProductStocktakeID);
            var batch = Products.SaveProductStocktakeBatch(Products.CreateProductStocktakeBatch(stocktake.ProductStocktakeID));
            var counts = Products.CreateAndSaveProductStocktakeProducts(new DOProductStocktakeBatchPrefs { ProductStocktakeBatchID = batch.ProductStocktakeBatchID, ProductCodeFrom = "ST-BOLT", ProductCodeTo = "ST-NUT" });
            Assert.Equal(10, counts.Single(c => c.ProductID == bolt.ProductID).ExpectedQuantity);
            counts.ForEach(c => c.CountedQuantity = c.ProductID == bolt.ProductID ? 7 : 3);
            Products.SaveProductStocktakeProducts(counts);
            Assert.Equal(2, Products.GetProductStocktakeProductsBatchID(batch.ProductStocktakeBatchID).Count);
            Assert.Equal(batch.ProductStocktakeBatchID, Products.GetProductStocktakeBatchesByStocktakeLocationID(stocktake.ProductStocktakeID).Single().ProductStocktakeBatchID);
            Assert.NotNull(Products.GetProductStocktakeBatchByID(batch.ProductStocktakeBatchID));
            Assert.Equal(nut.ProductID, Products.CreateProductStocktakeSerial(nut.ProductID, batch.ProductStocktakeBatchID).ProductID);
            var spare = Products.SaveProductStocktakeBatch(Products.CreateProductStocktakeBatch(stocktake.ProductStocktakeID));
            Products.DeleteProductStocktakeBatch(spare);

            stocktake = Products.GetProductStocktakeLocationByID(stocktake.ProductStocktakeID);
            stocktake.IsClosedOff = true;
            Products.SaveProductStocktakeLocation(stocktake);
            Assert.Equal(7, Products.GetProductBalanceByProductAndLocation(bolt.ProductID, location).OnHand);
            Assert.Equal(3, Products.GetProductBalanceByProductAndLocation(nut.ProductID, location).OnHand);
            Assert.Contains(Products.GetProductStocktakeLocations(false, true), t => t.ProductStocktakeID == stocktake.ProductStocktakeID);
            Assert.DoesNotContain(Products.GetProductStocktakeLocations(false, false), t => t.ProductStocktakeID == stocktake.ProductStocktakeID);
            Assert.ThrowsAny<FaultException>(() => Products.DeleteProductStocktakeLocation(stocktake));
            var other = Products.SaveProductStocktakeLocation(new DOProductStocktake { ProductStocktakeID = int.MinValue, ProductLocationID = location, IsActive = true });
            Products.DeleteProductStocktakeLocation(other);

            var tran = Products.SaveProductTransaction(Products.CreateProductTransaction(ProductTransactionType.ManualSale));
            var line = Products.SaveProductTransactionLine(Products.CreateProductTransactionLine(tran.ProductTransactionID, Products.GetSystemBuildupProduct().ProductID));
            foreach (var length in new[] { 1.5, 2.25 })
            {
                var part = Products.CreateQuantityBuildup();
                part.ProductTransactionLineID = line.ProductTransactionLineID;
                part.Quantity = length;
                Products.SaveQuantityBuildup(part);
            }
            Assert.Equal(3.75, Products.GetProductTransactionLineByLineID(line.ProductTransactionLineID).Quantity);
            Products.DeleteQuantityBuildup(Products.GetQuantityBuildups(line.ProductTransactionLineID)[0]);
            Assert.Equal(2.25, Products.GetProductTransactionLineByLineID(line.ProductTransactionLineID).Quantity);
        }
    }
}
