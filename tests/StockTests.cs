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
    public class StockTests
    {
        private readonly ServerFixture _server;
        private IBFProducts Products => _server.Channel<IBFProducts>();

        public StockTests(ServerFixture server)
        {
            _server = server;
        }

        private DOProductTransaction Tran(ProductTransactionType type, DOProduct product, double quantity, int from, int to, decimal cost = 0, params string[] serials)
        {
            var tran = Products.CreateProductTransaction(type);
            tran.LocationFromID = from;
            tran.LocationToID = to;
            var line = Products.CreateProductTransactionLine(0, product.ProductID);
            line.Quantity = quantity;
            if (cost > 0)
                line.UnitCost = cost;
            line.Serials = serials.Select(s => new DOProductStockSerial { SerialNumber = s }).ToList();
            tran.Lines.Add(line);
            return tran;
        }

        [Fact]
        public void ReceiveTransferSellWriteOffAndOrderStock()
        {
            var main = Products.GetProductLocationByDescription("Main").ProductLocationID;
            var shop = Products.SaveProductLocation(new DOProductLocation { ProductLocationID = int.MinValue, Description = "Shop S" }).ProductLocationID;
            var product = Products.SaveProduct(new DOProduct { ProductID = int.MinValue, ProductCode = "STK-1", IsActive = true, IsSerialised = true });
            var ledger = _server.Channel<IBFFinancial>();
            var stockAccount = ledger.GetGLAccountByCode("1300").FinAccountGLID;
            var stockBefore = ledger.GetChartOfAccountsTree(false).Single(a => a.FinAccountGLID == stockAccount).Balance;

            Assert.True(Products.PostReceiveProductAtomic(Tran(ProductTransactionType.Receive, product, 2, 0, main, 10m, "SN-1", "SN-2")));
            Assert.True(Products.PostReceiveProductAtomic(Tran(ProductTransactionType.Receive, product, 2, 0, main, 16m)));
            Assert.Equal(13m, Products.GetProductByProductIDLite(product.ProductID).AverageCost);
            Assert.Equal(52m, ledger.GetChartOfAccountsTree(false).Single(a => a.FinAccountGLID == stockAccount).Balance - stockBefore);
            Assert.ThrowsAny<FaultException>(() => Products.PostReceiveProductAtomic(Tran(ProductTransactionType.Receive, product, 1, 0, main, 1m, "SN-1")));

            Products.PostTransferProductAtomic(Tran(ProductTransactionType.Transfer, product, 1, main, shop, 0, "SN-1"));
            Assert.Equal(3, Products.GetProductBalanceByProductAndLocation(product.ProductID, main).OnHand);
            Assert.Equal("SN-1", Products.GetProductStockSerialByLocationAndProductID(shop, product.ProductID).Single().SerialNumber);
            Assert.ThrowsAny<FaultException>(() => Products.PostManualSaleProductAtomic(Tran(ProductTransactionType.ManualSale, product, 1, main, 0, 0, "SN-1")));
            Assert.ThrowsAny<FaultException>(() => Products.PostWriteOffProductAtomic(Tran(ProductTransactionType.WriteOff, product, 9, main, 0)));
            Assert.ThrowsAny<FaultException>(() => Products.PostWriteOffProductAtomic(Products.CreateProductTransaction(ProductTransactionType.WriteOff)));
            Products.PostManualSaleProductAtomic(Tran(ProductTransactionType.ManualSale, product, 1, shop, 0, 0, "SN-1"));
            Products.PostWriteOffProductAtomic(Tran(ProductTransactionType.WriteOff, product, 1, main, 0));
            Products.PostOrderProductAtomic(Tran(ProductTransactionType.Order, product, 5, 0, main));
            var balance = Products.GetProductBalanceByProductAndLocation(product.ProductID, main);
            Assert.Equal(2, balance.OnHand);
            Assert.Equal(5, balance.OnOrder);
            Assert.Equal(0, Products.GetProductBalances(product).Single(b => b.ProductLocationID == shop).OnHand);
            Assert.Equal(26m, ledger.GetChartOfAccountsTree(false).Single(a => a.FinAccountGLID == stockAccount).Balance - stockBefore);
            Assert.False(Products.IsProductAllocated(product.ProductID));

            var serial = Products.GetProductStockSerialBySerialNumberAndProductID("SN-1", product.ProductID);
            Assert.False(serial.IsActive);
            Assert.Equal("Receive Transfer Transfer ManualSale",
                string.Join(" ", Products.GetProductSerialHistoryList(serial.ProductStockSerialID, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1)).Select(h => h.Type)));
            Assert.Equal(7, Products.GetProductAuditsByProductIDTransactionDateLocation(product.ProductID, DateTime.Today, DateTime.Today, 0, true).Count);
            Assert.Equal(2, Products.GetProductPostedTransactions(true, false, shop, true).Count + Products.GetProductPostedTransactions(true, false, shop, false).Count);
        }

        [Fact]
        public void StockRecordsSerialsAndSavedTransactions()
        {
            var main = Products.GetProductLocationByDescription("Main").ProductLocationID;
            var product = Products.SaveProduct(new DOProduct { ProductID = int.MinValue, ProductCode = "STK-2", IsActive = true });
            var stock = Products.CreateProductStock();
            stock.ProductID = product.ProductID;
            stock.ProductLocationID = main;
            stock.Allocated = 1;
            stock = Products.SaveProductStock(stock);
            Assert.False(Products.ValidateProductStock(new DOProductStock { ProductID = product.ProductID, ProductLocationID = main }, true));
            Assert.Contains(Products.GetProductStockByLocationID(main, false), s => s.ProductID == product.ProductID);
            Assert.Equal(1, Products.GetProductStockByStockID(stock.ProductStockID).Allocated);
            Assert.True(Products.IsProductAllocated(product.ProductID));

            var serial = Products.CreateProductStockSerial(stock.ProductStockID);
            serial.SerialNumber = "SN-9";
            Products.SaveProductStockSerial(serial);
            Assert.False(Products.ValidateProductStockSerial(new DOProductStockSerial { ProductID = product.ProductID, SerialNumber = "SN-9" }, true));
            Assert.False(Products.IsProductStockSerialUnique("SN-9", product.ProductID));
            Assert.Equal(product.ProductID, Products.GetProductStockSerialBySerialNumber("SN-9").ProductID);
            Assert.Single(Products.GetProductStockSerialsByStockID(stock.ProductStockID, false));
            long pages;
            Assert.Equal("STK-2", Products.SearchProductSerialsPaged(true, false, "SN-9", 0, 10, out pages).Single().ProductCode);

            var tran = Products.CreateProductTransaction(ProductTransactionType.Transfer);
            tran.LocationFromID = main;
            tran = Products.SaveProductTransaction(tran);
            var line = Products.CreateProductTransactionLine(tran.ProductTransactionID, product.ProductID);
            line.Quantity = 3;
            line = Products.SaveProductTransactionLine(line);
            var second = Products.CreateProductTransactionLine(tran.ProductTransactionID, product.ProductID);
            Assert.True(Products.SaveProductTransactionLinesBatch(new List<DOProductTransactionLine> { second }));
            Assert.Equal(2, Products.GetProductTransactionLinesByTransactionID(tran.ProductTransactionID).Count);
            tran = Products.GetProductTransactionByID(tran.ProductTransactionID);
            tran.Lines.RemoveAt(1);
            Products.SaveProductTransactionAndLinesAtomic(tran);
            Assert.Equal(3, Products.GetProductTransactionByID(tran.ProductTransactionID).Lines.Single().Quantity);
            Assert.Equal(3, Products.GetProductTransactionLineByLineID(line.ProductTransactionLineID).Quantity);
            Assert.Contains(Products.GetProductSavedTransactions(true, false, main, true), t => t.ProductTransactionID == tran.ProductTransactionID);
        }
    }
}
