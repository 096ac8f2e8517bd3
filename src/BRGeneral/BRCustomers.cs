using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Customers;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.Products;
using Mellelix.DataObjects.Reporting;
using NHibernate;

namespace Mellelix.BRGeneral
{
    public class BRCustomers : BRBase
    {
        #region Contract rates

        public DOCustomerContractRate CreateCustomerContractRate(int customerID) => New<DOCustomerContractRate>(r => r.CustomerID = customerID);

        public void SaveCustomerContractRate(DOCustomerContractRate contractRate)
        {
            Require(contractRate.EntityID > 0 && contractRate.Price >= 0, "A contract rate needs what it prices and a price of zero or more.");
            Save(contractRate);
        }

        public List<DOCustomerContractRate> GetCustomerContractRates(int customerID) => List<DOCustomerContractRate>(r => r.CustomerID == customerID);

        public DOCustomerContractRate GetCustomerContractRateByContractRateID(int contractRateID) => Get<DOCustomerContractRate>(contractRateID);

        public DOCustomerContractRate GetCustomerContractRate(int entityID, ProductPricingLevelType rateType, int customerID) =>
            First<DOCustomerContractRate>(r => r.EntityID == entityID && r.RateType == rateType && r.CustomerID == customerID);

        public void DeleteCustomerContractRate(int contractRateID) => Delete<DOCustomerContractRate>(contractRateID);

        #endregion

        #region Customers

        public DOCustomer CreateCustomer(bool persist) => persist ? Save(New<DOCustomer>()) : New<DOCustomer>();

        public DOCustomer GetCustomerByCustomerIDFull(int customerID) => Get<DOCustomer>(customerID);

        public DOCustomer GetCustomerByCustomerIDLite(int customerID) => Get<DOCustomer>(customerID);

        public DOCustomer GetCustomerByCustomerIDNatural(string customerIDNatural) => First<DOCustomer>(c => c.CustomerIDNatural == customerIDNatural);

        public DOCustomer GetCustomerByCustomerCode(string customerCode) => First<DOCustomer>(c => c.CustomerCode == customerCode);

        public DOCustomer SaveCustomer(DOCustomer customer)
        {
            ValidateUnique(customer, "CustomerCode", false);
            Require(string.IsNullOrEmpty(customer.CustomerIDNatural) || IsCustomerIDNaturalUnique(customer.CustomerIDNatural, customer.CustomerID), "The customer ID " + customer.CustomerIDNatural + " is already in use.");
            return Save(customer);
        }

        public bool IsCustomerCodeUnique(string customerCode, int customerID) => IsUnique<DOCustomer>("CustomerCode", customerCode, customerID);

        public bool IsCustomerIDNaturalUnique(string customerIDNatural, int customerID) => IsUnique<DOCustomer>("CustomerIDNatural", customerIDNatural, customerID);

        public List<DOCustomerResult> GetCustomersPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount) =>
            Page(List<DOCustomer>().Where(c => IsShown(c.IsActive, includeActive, includeInactive) && Matches(filter, c.CustomerCode, c.CustomerName)).OrderBy(c => c.CustomerCode)
                .Select(c => new DOCustomerResult { CustomerID = c.CustomerID, CustomerCode = c.CustomerCode, CustomerName = c.CustomerName, IsActive = c.IsActive }), pageIndex, pageSize, out totalPageCount);

        public List<DOCustomer> GetCustomersByRanges(bool includeActive, bool includeInactive, int customerIDFrom, int customerIDTo, string customerCodeFrom, string customerCodeTo, int customerGroupFrom, int customerGroupTo, int customerType) =>
            List<DOCustomer>().Where(c => IsShown(c.IsActive, includeActive, includeInactive) && InRange(c.CustomerCode, customerCodeFrom, customerCodeTo) && (customerType <= 0 || c.CustomerTypeID == customerType)
                && c.CustomerID >= customerIDFrom && (customerIDTo <= 0 || c.CustomerID <= customerIDTo) && c.CustomerGroupID >= customerGroupFrom && (customerGroupTo <= 0 || c.CustomerGroupID <= customerGroupTo)).OrderBy(c => c.CustomerCode).ToList();

        public void PurgeCustomer(DOCustomer customer)
        {
            Require(!Exists<DOCustomerInvoice>(i => i.CustomerID == customer.CustomerID) && !Exists<DOCustomerAudit>(a => a.CustomerID == customer.CustomerID), "The customer has transactions.");
            Delete<DOCustomer>(customer.CustomerID);
        }

        #endregion

        #region Invoices

        private static decimal Net(DOProductTransactionLine line) => Math.Round((decimal)line.Quantity * line.UnitPrice, 2);

        private static decimal Tax(DOProductTransactionLine line, DateTime date) => new BRFinancial().CalculateTaxAmount(line.TaxGroupID, 0, Net(line), date, TaxModeType.Exclusive);

        public DOCustomerInvoice CreateCustomerInvoice() => New<DOCustomerInvoice>(i => i.InvoiceDate = DateTime.Today);

        private bool IsPosted(DOCustomerInvoice invoice, ISession s = null) => Exists<DOCustomerInvoice>(i => i.CustomerInvoiceID == invoice.CustomerInvoiceID && i.IsPosted, s);

        // A pending invoice may have no number yet.
        public DOCustomerInvoice SaveCustomerInvoice(DOCustomerInvoice invoice)
        {
            Require(!IsPosted(invoice), "A posted invoice cannot be changed.");
            Require(string.IsNullOrEmpty(invoice.InvoiceNumber) || IsInvoiceNumberUnique(invoice.InvoiceNumber, invoice.CustomerInvoiceID), "The invoice number " + invoice.InvoiceNumber + " is already in use.");
            return Save(invoice);
        }

        // The totals come from the lines: price times quantity, and the tax of each line's tax group on that; a null contact is kept.
        public DOCustomerInvoice SaveCustomerInvoiceAtomic(DOCustomerInvoice invoice, DOProductTransaction tran, DOContactDetail chargeTo, DOContactDetail deliverTo) => Run(null, s =>
        {
            tran.Type = invoice.IsCreditNote ? ProductTransactionType.CreditNote : ProductTransactionType.Invoice;
            invoice.TaxAmount = tran.Lines.Sum(l => Tax(l, invoice.InvoiceDate));
            invoice.TotalAmount = tran.Lines.Sum(Net) + invoice.TaxAmount;
            invoice.ProductTransactionID = new BRProducts().SaveProductTransactionAndLinesAtomic(tran).ProductTransactionID;
            invoice.ChargeToContactID = chargeTo == null ? invoice.ChargeToContactID : Save(chargeTo, s).ContactDetailID;
            invoice.DeliverToContactID = deliverTo == null ? invoice.DeliverToContactID : Save(deliverTo, s).ContactDetailID;
            return SaveCustomerInvoice(invoice);
        });

        public List<DOCustomerInvoice> GetCustomerInvoicesPaged(int customerID, bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount, DateTime dateFrom, DateTime dateTo, InvoiceStatusType status) =>
            Page(List<DOCustomerInvoice>(i => (customerID <= 0 || i.CustomerID == customerID) && i.InvoiceDate >= dateFrom && i.InvoiceDate <= dateTo).Where(i => IsShown(i.IsActive, includeActive, includeInactive)
                && Matches(filter, i.InvoiceNumber, i.OrderNumber) && (status == InvoiceStatusType.All || i.IsPosted == (status == InvoiceStatusType.Posted))).OrderBy(i => i.InvoiceDate), pageIndex, pageSize, out totalPageCount);

        public DOCustomerInvoice GetCustomerInvoiceByInvoiceNumber(string invoiceNumber) => First<DOCustomerInvoice>(i => i.InvoiceNumber == invoiceNumber);

        public DOCustomerInvoice GetCustomerInvoiceByInvoiceID(int invoiceID) => Get<DOCustomerInvoice>(invoiceID);

        public DOCustomerInvoice GetCustomerInvoiceByAuditNumberID(int auditNumberID) => First<DOCustomerInvoice>(i => i.AuditNumber == auditNumberID);

        public List<DOCustomerInvoice> GetCustomerInvoicesByCustomerID(int customerID) => List<DOCustomerInvoice>(i => i.CustomerID == customerID);

        public List<DOCustomerInvoice> GetCustomerInvoicesPendingByCustomerID(int customerID) => List<DOCustomerInvoice>(i => i.CustomerID == customerID && !i.IsPosted);

        public bool IsInvoiceNumberUnique(string invoiceNum, int invoiceID) => IsUnique<DOCustomerInvoice>("InvoiceNumber", invoiceNum, invoiceID);

        public bool IsInvoiceOrderNumberUnique(string orderNum, int invoiceID, int customerID) => IsUnique<DOCustomerInvoice>("OrderNumber", orderNum, invoiceID, i => i.CustomerID == customerID);

        public void DeleteCustomerPendingInvoice(int invoiceID) => Run(null, s =>
        {
            var invoice = s.Get<DOCustomerInvoice>(invoiceID);
            Require(!invoice.IsPosted, "A posted invoice cannot be deleted.");
            SaveChildren(new List<DOProductTransactionLine>(), "ProductTransactionID", invoice.ProductTransactionID, s);
            Delete<DOProductTransaction>(invoice.ProductTransactionID, s);
            s.Delete(invoice);
        });

        public void SwapCustomerPendingInvoice(int invoiceID, int targetCustomerID)
        {
            var invoice = Get<DOCustomerInvoice>(invoiceID);
            invoice.CustomerID = targetCustomerID;
            SaveCustomerInvoice(invoice);
        }

        // A pending copy for the customer with a copy of the lines, their costs refreshed when updateCosts.
        public DOCustomerInvoice DuplicateCustomerInvoice(int invoiceID, int customerID, bool updateCosts)
        {
            var copy = Duplicate(Get<DOCustomerInvoice>(invoiceID));
            var tran = Duplicate(new BRProducts().GetProductTransactionByID(copy.ProductTransactionID));
            tran.Lines = tran.Lines.Select(Duplicate).ToList();
            tran.Lines.ForEach(l => l.UnitCost = updateCosts ? Get<DOProduct>(l.ProductID).CostPrice : l.UnitCost);
            tran.IsPosted = copy.IsPosted = false;
            copy.CustomerID = customerID;
            copy.InvoiceNumber = null;
            return SaveCustomerInvoiceAtomic(copy, tran, null, null);
        }

        public DOCustomerInvoice PostCustomerInvoiceAtomic(DOCustomerInvoice invoice, DOProductTransaction tran, DOContactDetail chargeTo, DOContactDetail deliverTo) => Run(null, s =>
        {
            SaveCustomerInvoiceAtomic(invoice, tran, chargeTo, deliverTo);
            return Post(invoice, tran, s);
        });

        public void PostCustomerInvoicesAtomic(List<int> invoiceIDs) =>
            Run(null, s => invoiceIDs.Select(id => Get<DOCustomerInvoice>(id, s)).ToList().ForEach(i => Post(i, new BRProducts().GetProductTransactionByID(i.ProductTransactionID), s)));

        // Stock goes out (a credit note's comes back), the invoice stays outstanding under a new audit number, the ledger takes
        // debtors, sales and tax, and the customer's audit row is written.
        private DOCustomerInvoice Post(DOCustomerInvoice invoice, DOProductTransaction tran, ISession s)
        {
            Require(!IsPosted(invoice, s), "The invoice is already posted.");
            new BRProducts().PostTransaction(tran, s);
            var sign = invoice.IsCreditNote ? -1 : 1;
            var financial = new BRFinancial();
            Func<string, decimal, int, DOFinJournal> journal = (account, amount, taxGroupID) =>
                financial.Journal(financial.GetControlAccount(account, s), sign * amount, invoice.InvoiceDate, FinJournalSource.Customer, invoice.InvoiceNumber, taxGroupID);
            invoice.AuditNumber = financial.PostJournals(tran.Lines.SelectMany(l => new[] { journal("Sales", -Net(l), 0), journal("Tax", -Tax(l, invoice.InvoiceDate), l.TaxGroupID) })
                .Concat(new[] { journal("Debtors", invoice.TotalAmount, 0) }).Where(j => j.Debit != j.Credit).ToList(), AuditNumType.Customer, s);
            invoice.IsPosted = true;
            Save(invoice, s);
            Save(New<DOCustomerOpen>(o => { o.CustomerID = invoice.CustomerID; o.AuditNumber = invoice.AuditNumber; o.TransactionDate = invoice.InvoiceDate; o.Amount = o.Outstanding = sign * invoice.TotalAmount; }), s);
            Save(New<DOCustomerAudit>(a => { a.CustomerID = invoice.CustomerID; a.AuditNumber = invoice.AuditNumber; a.TransactionDate = invoice.InvoiceDate; a.Description = "Invoice " + invoice.InvoiceNumber; a.Amount = sign * invoice.TotalAmount; }), s);
            return invoice;
        }

        public List<DOCustomerAudit> GetCustomerAuditsByCustomerIDTransactionDate(int customerID, DateTime dateFrom, DateTime dateTo) =>
            List<DOCustomerAudit>(a => a.CustomerID == customerID && a.TransactionDate >= dateFrom && a.TransactionDate <= dateTo);

        #endregion

        public DOCustomerQuote CreateCustomerQuote() => throw new NotImplementedException();

        public bool IsQuoteNumberUnique(string quoteNum, int quoteID) => throw new NotImplementedException();

        public DOCustomerQuote SaveCustomerQuoteAtomic(DOCustomerQuote quote, DOProductTransaction tran, DOContactDetail chargeTo, DOContactDetail deliverTo) => throw new NotImplementedException();

        public List<DOCustomerQuote> GetPendingQuotes() => throw new NotImplementedException();

        public List<DOCustomerQuote> GetPendingQuotesByCustomerID(int customerID) => throw new NotImplementedException();

        public DOCustomerQuote GetCustomerQuoteByQuoteID(int quoteID) => throw new NotImplementedException();

        public DOCustomerQuote GetCustomerQuoteByQuoteNumber(string quoteNumber) => throw new NotImplementedException();

        public List<DOCustomerQuote> GetCustomerQuotesPagedByQuoteStatusID(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount, int quoteStatusID, DateTime quoteDateFrom, DateTime quoteDateTo) => throw new NotImplementedException();

        public void CreateInvoiceFromQuote(DOCustomerQuote quote) => throw new NotImplementedException();

        public void DeleteCustomerQuote(DOCustomerQuote quote) => throw new NotImplementedException();

        public int DeleteExpiredCustomerQuotes(DateTime expiryDate) => throw new NotImplementedException();

        public DOCustomerQuote DuplicateCustomerQuote(int quoteID, int customerID, bool updateCosts) => throw new NotImplementedException();

        public DOPeriodicCharge CreatePeriodicCharge(PeriodicChargeEntityType entityType, int entityID) => throw new NotImplementedException();

        public void SavePeriodicCharge(DOPeriodicCharge charge) => throw new NotImplementedException();

        public List<DOPeriodicCharge> GetPeriodicChargesByEntity(PeriodicChargeEntityType type, int entityID) => throw new NotImplementedException();

        public DOPeriodicCharge GetPeriodicChargeByPeriodicChargeID(int chargeID) => throw new NotImplementedException();

        public void DeletePeriodicCharge(int chargeID) => throw new NotImplementedException();

        public List<DOCustomerProduct> GetCustomerProducts(int customerID) => throw new NotImplementedException();

        public List<DOCustomerProduct> GetCustomerProductsPaged(int customerID, DateTime dateFrom, DateTime dateTo, string filter, int pageIndex, int pageSize, out long totalPageCount) => throw new NotImplementedException();

        public DOCustomerBudget CreateCustomerBudget(DateTime financialYear, int customerID) => throw new NotImplementedException();

        public void DeleteCustomerBackorderLines(List<int> backorderLineList) => throw new NotImplementedException();

        public string EmailCustomerInvoice(DOCustomerInvoice invoice) => throw new NotImplementedException();

        public string EmailCustomerReceipt(DOReport report, DOCustomerOpen customerOpen) => throw new NotImplementedException();

        public List<DOCustomerBackorder> GenerateFillableBackorders() => throw new NotImplementedException();

        public void GenerateInvoicesFromFilledBackorders(List<DOCustomerBackorder> backorders, DateTime invoiceDate) => throw new NotImplementedException();

        public DOCustomerBackorder GetCustomerBackorderByBackorderID(int backorderID) => throw new NotImplementedException();

        public List<DOCustomerBackorderResult> GetCustomerBackorderResults(int customerID, DateTime dateFrom, DateTime dateTo, bool includeHeld, bool includeUnheld, BackorderOrderBy backorderOrderBy, OrderByDirection orderByDirection) => throw new NotImplementedException();

        public DOCustomerBalance GetCustomerBalanceByYear(int customerID, int branchID, DateTime balanceForYear, ISession session) => throw new NotImplementedException();

        public DOCustomerBalances GetCustomerBalances(int customerID, DateTime currentDate) => throw new NotImplementedException();

        public DOCustomerBudget GetCustomerBudget(DateTime financialYear, int customerID) => throw new NotImplementedException();

        public List<DOCustomer> GetCustomerLabels(IList<DOReportParameter> parameters) => throw new NotImplementedException();

        public List<DOCustomerOpen> GetCustomerOutstandingByCustomerIDTransactionDate(int customerID, DateTime dateFrom, DateTime dateTo) => throw new NotImplementedException();

        public DOCustomerOpen GetCustomerPaymentOutstandingByAuditNumber(int customerID, int auditNumber) => throw new NotImplementedException();

        public List<DOCustomerOpen> GetCustomerPaymentsOutstanding(int customerID) => throw new NotImplementedException();

        public void HoldUnholdBackorderLines(List<int> transactionLineIDList, bool holdLine) => throw new NotImplementedException();

        public void PostCustomerAdjustmentAtomic(int taxGroupID, int finAccountID, DateTime transactionDate, decimal totalAmount, decimal taxAmount, DOCustomer customer, string details, string reference) => throw new NotImplementedException();

        public void PostCustomerFinanceChargesAtomic(DateTime transactionDate, Dictionary<int, decimal> customers, string details) => throw new NotImplementedException();

        public void PostCustomerMatchInvoiceCreditNoteAtomic(List<DOCustomerOpen> matches) => throw new NotImplementedException();

        public void ReceiveCustomerPayments(List<DOCustomerOpen> payments, decimal unAllocatedPayment, DOCustomer customer, int paymentMethod, DateTime paymentDate, int finAccountID, int auditNum, string bankRecPayee, string reference) => throw new NotImplementedException();

        public void SaveCustomerBackorderLine(DOCustomerBackorder backOrder, DOProductTransactionLine line) => throw new NotImplementedException();

        public void SaveCustomerBudget(DOCustomerBudget budget) => throw new NotImplementedException();

        public void SaveCustomerLabels(IList<DOCustomer> customers) => throw new NotImplementedException();

        public void SaveCustomerPayments(List<DOCustomerOpen> payments) => throw new NotImplementedException();

    }
}
