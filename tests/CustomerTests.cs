/*
 * Integration tests for customers. They cover unique codes, searches and budgets, posting invoices
 * and credit notes, backorders, and receipts against open items. Each test builds its own customer
 * and product through helpers. Stock is returned to the main location by posting a credit note
 * before any invoice needs it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Customers;
using Mellelix.DataObjects.Products;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    public class CustomerTests : ServerTest
    {
        /// <summary>
        /// Saves a new active customer; a code already in use makes the save fault.
        /// </summary>
        private static DOCustomer Customer(string code) => Customers.SaveCustomer(new DOCustomer { CustomerID = int.MinValue, CustomerCode = code, IsActive = true });

        // A pending invoice (or credit note) of two of the product at 50 plus GST, out of or back into the main location.
        private static DOCustomerInvoice Invoice(DOCustomer customer, DOProduct product, bool creditNote = false, int days = 0)
        {
            var tran = Products.CreateProductTransaction(ProductTransactionType.Invoice);
            // The from and to locations are both Main, so the same helper serves invoices and
            // credit notes.
            tran.LocationFromID = tran.LocationToID = Products.GetProductLocationByDescription("Main").ProductLocationID;
            var line = Products.CreateProductTransactionLine(0, product.ProductID);
            line.Quantity = 2;
            line.UnitPrice = 50;
            line.TaxGroupID = Fin.GetTaxGroups(false).Single(g => g.GroupCode == "GST").FinTaxGroupID;
            tran.Lines.Add(line);
            var invoice = Customers.CreateCustomerInvoice();
            invoice.CustomerID = customer.CustomerID;
            invoice.IsCreditNote = creditNote;
            invoice.InvoiceDate = DateTime.Today.AddDays(days);
            // Saves the invoice and its stock transaction together and returns it unposted.
            return Customers.SaveCustomerInvoiceAtomic(invoice, tran, null, null);
        }

        [Fact]
        public void CustomersAreUniqueFoundByRangesAndHaveBudgets()
        {
            // The budget is created for CU-1 before the duplicate save is tried.
            var budget = Customers.CreateCustomerBudget(DateTime.Today, Customer("CU-1").CustomerID);
            Assert.ThrowsAny<FaultException>(() => Customer("CU-1"));
            long pages;
            // Both the paged search and the range search narrowed to code CU-1 return exactly one
            // customer.
            Assert.Single(Customers.GetCustomersPaged(true, false, "CU-1", 0, 10, out pages));
            Assert.Single(Customers.GetCustomersByRanges(true, false, 0, 0, "CU-1", "CU-1", 0, 0, 0));
            budget.Month12 = 1200m;
            Customers.SaveCustomerBudget(budget);
            Assert.Equal(1200m, Customers.GetCustomerBudget(DateTime.Today, budget.CustomerID).Month12);
        }

        [Fact]
        public void InvoicesArePostedOnceAndCreditNotesReverseThem()
        {
            var customer = Customer("CU-INV");
            var product = Products.SaveProduct(new DOProduct { ProductID = int.MinValue, ProductCode = "CU-P", IsActive = true });
            var credit = new List<int> { Invoice(customer, product, true).CustomerInvoiceID };
            // Posting the credit note returns 2 units to Main. Posting it a second time faults.
            Customers.PostCustomerInvoicesAtomic(credit);
            Assert.ThrowsAny<FaultException>(() => Customers.PostCustomerInvoicesAtomic(credit));
            var invoice = Invoice(customer, product);
            // 2 × 50 = 100, plus 15 GST, gives 115.
            Assert.Equal(115m, invoice.TotalAmount);
            // This credit note is dated yesterday and is for a separate new product.
            var other = Invoice(customer, Products.CreateProduct(true), true, -1);
            Customers.PostCustomerInvoicesAtomic(new List<int> { invoice.CustomerInvoiceID, other.CustomerInvoiceID });
            // Amounts exclude tax: -100 for the first credit note, +100 for the invoice and -100
            // for the other credit note sum to -100.
            Assert.Equal(-100m, Customers.GetCustomerProducts(customer.CustomerID).Sum(p => p.Amount));
            // A single row is expected both times: the today-only range leaves out yesterday's
            // credit note, and the CU-P filter leaves out its product.
            Assert.Single(Customers.GetCustomerProductsPaged(customer.CustomerID, DateTime.Today, DateTime.Today, null, 0, 9, out _));
            Assert.Single(Customers.GetCustomerProductsPaged(customer.CustomerID, DateTime.MinValue, DateTime.Today, "CU-P", 0, 9, out _));
            // The credit note's 2 units in and the invoice's 2 units out leave nothing on hand.
            Assert.Equal(0, Products.GetProductBalances(product).Sum(b => b.OnHand));
            // Only today's credit note (-115) and invoice (+115) fall in the date range.
            Assert.Equal(new[] { -115m, 115m }, Customers.GetCustomerAuditsByCustomerIDTransactionDate(customer.CustomerID, DateTime.Today, DateTime.Today).Select(a => a.Amount));
            Assert.ThrowsAny<FaultException>(() => Customers.PurgeCustomer(customer));
            // The copy stays pending. The test expects its audit number and its transaction's to
            // add to 0.
            var copy = Customers.DuplicateCustomerInvoice(invoice.CustomerInvoiceID, customer.CustomerID, true);
            Assert.Equal(0, copy.AuditNumber + Products.GetProductTransactionByID(copy.ProductTransactionID).AuditNumber);
            Customers.DeleteCustomerPendingInvoice(copy.CustomerInvoiceID);
            Assert.Empty(Customers.GetCustomerInvoicesPendingByCustomerID(customer.CustomerID));
        }

        [Fact]
        public void BackordersAreFilledIntoInvoicesOnceInStock()
        {
            var customer = Customer("CU-BO");
            var product = Products.SaveProduct(new DOProduct { ProductID = int.MinValue, ProductCode = "CU-BOP", IsActive = true });
            // The invoice stays pending; its first stock line is used to create the backorder.
            var line = Products.GetProductTransactionByID(Invoice(customer, product).ProductTransactionID).Lines[0];
            Customers.SaveCustomerBackorderLine(new DOCustomerBackorder { CustomerBackorderID = int.MinValue, CustomerID = customer.CustomerID, Quantity = 2 }, line);
            Func<List<DOCustomerBackorder>> fillable = () => Customers.GenerateFillableBackorders().Where(b => b.CustomerID == customer.CustomerID).ToList();
            // Nothing can be filled yet because Main has no stock of the product.
            Assert.Empty(fillable());
            // Posting a credit note brings 2 units into Main, which lets the backorder be filled.
            Customers.PostCustomerInvoicesAtomic(new List<int> { Invoice(customer, product, true).CustomerInvoiceID });
            Customers.GenerateInvoicesFromFilledBackorders(fillable(), DateTime.Today);
            Assert.Equal(2, Customers.GetCustomerInvoicesPendingByCustomerID(customer.CustomerID).Count);
            Assert.Empty(Customers.GetCustomerBackorderResults(customer.CustomerID, DateTime.MinValue, DateTime.MaxValue));
        }

        [Fact]
        public void ReceiptsComeOffOpenItemsAndBalancesAge()
        {
            var customer = Customer("CU-RC");
            var product = Products.SaveProduct(new DOProduct { ProductID = int.MinValue, ProductCode = "CU-RCP", IsActive = true });
            // Posting gives two open items, the credit note at -115 and the invoice at +115.
            Customers.PostCustomerInvoicesAtomic(new List<int> { Invoice(customer, product, true).CustomerInvoiceID, Invoice(customer, product).CustomerInvoiceID });
            var invoice = Customers.GetCustomerPaymentsOutstanding(customer.CustomerID).Single(o => o.Amount > 0);
            invoice.Payment = 115;
            // The invoice is paid in full (115) and 10 more is received on top of it.
            Customers.ReceiveCustomerPayments(new List<DOCustomerOpen> { invoice }, 10, customer, 0, DateTime.Today, Fin.GetGLAccountByCode("1100").FinAccountGLID);
            // Left open are the credit note at -115 and the extra 10 received, shown as -10;
            // together they give the -125 balance.
            Assert.Equal(new[] { -115m, -10m }, Customers.GetCustomerPaymentsOutstanding(customer.CustomerID).Select(o => o.Outstanding));
            Assert.Equal(-125m, Customers.GetCustomerBalances(customer.CustomerID, DateTime.Today).Current);
            Assert.Equal(-125m, Customers.GetCustomerBalanceByYear(customer.CustomerID, 0, DateTime.Today).ClosingBalance);
        }
    }
}
