using System;
using System.Collections.Generic;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Customers;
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

        public DOCustomer CreateCustomer(bool persist) => throw new NotImplementedException();

        public DOCustomerBudget CreateCustomerBudget(DateTime financialYear, int customerID) => throw new NotImplementedException();

        public DOCustomerInvoice CreateCustomerInvoice() => throw new NotImplementedException();

        public DOCustomerQuote CreateCustomerQuote() => throw new NotImplementedException();

        public void CreateInvoiceFromQuote(DOCustomerQuote quote) => throw new NotImplementedException();

        public DOPeriodicCharge CreatePeriodicCharge(PeriodicChargeEntityType entityType, int entityID) => throw new NotImplementedException();

        public void DeleteCustomerBackorderLines(List<int> backorderLineList) => throw new NotImplementedException();

        public void DeleteCustomerPendingInvoice(int invoiceID) => throw new NotImplementedException();

        public void DeleteCustomerQuote(DOCustomerQuote quote) => throw new NotImplementedException();

        public int DeleteExpiredCustomerQuotes(DateTime expiryDate) => throw new NotImplementedException();

        public void DeletePeriodicCharge(int chargeID) => throw new NotImplementedException();

        public DOCustomerInvoice DuplicateCustomerInvoice(int invoiceID, int customerID, bool updateCosts) => throw new NotImplementedException();

        public DOCustomerQuote DuplicateCustomerQuote(int quoteID, int customerID, bool updateCosts) => throw new NotImplementedException();

        public string EmailCustomerInvoice(DOCustomerInvoice invoice) => throw new NotImplementedException();

        public string EmailCustomerReceipt(DOReport report, DOCustomerOpen customerOpen) => throw new NotImplementedException();

        public List<DOCustomerBackorder> GenerateFillableBackorders() => throw new NotImplementedException();

        public void GenerateInvoicesFromFilledBackorders(List<DOCustomerBackorder> backorders, DateTime invoiceDate) => throw new NotImplementedException();

        public List<DOCustomerAudit> GetCustomerAuditsByCustomerIDTransactionDate(int customerID, DateTime dateFrom, DateTime dateTo) => throw new NotImplementedException();

        public DOCustomerBackorder GetCustomerBackorderByBackorderID(int backorderID) => throw new NotImplementedException();

        public List<DOCustomerBackorderResult> GetCustomerBackorderResults(int customerID, DateTime dateFrom, DateTime dateTo, bool includeHeld, bool includeUnheld, BackorderOrderBy backorderOrderBy, OrderByDirection orderByDirection) => throw new NotImplementedException();

        public DOCustomerBalance GetCustomerBalanceByYear(int customerID, int branchID, DateTime balanceForYear, ISession session) => throw new NotImplementedException();

        public DOCustomerBalances GetCustomerBalances(int customerID, DateTime currentDate) => throw new NotImplementedException();

        public DOCustomerBudget GetCustomerBudget(DateTime financialYear, int customerID) => throw new NotImplementedException();

        public DOCustomer GetCustomerByCustomerCode(string customerCode) => throw new NotImplementedException();

        public DOCustomer GetCustomerByCustomerIDFull(int customerID) => throw new NotImplementedException();

        public DOCustomer GetCustomerByCustomerIDLite(int customerID) => throw new NotImplementedException();

        public DOCustomer GetCustomerByCustomerIDNatural(string customerIDNatural) => throw new NotImplementedException();

        public DOCustomerInvoice GetCustomerInvoiceByAuditNumberID(int auditNumberID) => throw new NotImplementedException();

        public DOCustomerInvoice GetCustomerInvoiceByInvoiceID(int invoiceID) => throw new NotImplementedException();

        public DOCustomerInvoice GetCustomerInvoiceByInvoiceNumber(string invoiceNumber) => throw new NotImplementedException();

        public List<DOCustomerInvoice> GetCustomerInvoicesByCustomerID(int customerID) => throw new NotImplementedException();

        public List<DOCustomerInvoice> GetCustomerInvoicesPaged(int customerID, bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount, DateTime dateFrom, DateTime dateTo, InvoiceStatusType status) => throw new NotImplementedException();

        public List<DOCustomerInvoice> GetCustomerInvoicesPendingByCustomerID(int customerID) => throw new NotImplementedException();

        public List<DOCustomer> GetCustomerLabels(IList<DOReportParameter> parameters) => throw new NotImplementedException();

        public List<DOCustomerOpen> GetCustomerOutstandingByCustomerIDTransactionDate(int customerID, DateTime dateFrom, DateTime dateTo) => throw new NotImplementedException();

        public DOCustomerOpen GetCustomerPaymentOutstandingByAuditNumber(int customerID, int auditNumber) => throw new NotImplementedException();

        public List<DOCustomerOpen> GetCustomerPaymentsOutstanding(int customerID) => throw new NotImplementedException();

        public List<DOCustomerProduct> GetCustomerProducts(int customerID) => throw new NotImplementedException();

        public List<DOCustomerProduct> GetCustomerProductsPaged(int customerID, DateTime dateFrom, DateTime dateTo, string filter, int pageIndex, int pageSize, out long totalPageCount) => throw new NotImplementedException();

        public DOCustomerQuote GetCustomerQuoteByQuoteID(int quoteID) => throw new NotImplementedException();

        public DOCustomerQuote GetCustomerQuoteByQuoteNumber(string quoteNumber) => throw new NotImplementedException();

        public List<DOCustomerQuote> GetCustomerQuotesPagedByQuoteStatusID(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount, int quoteStatusID, DateTime quoteDateFrom, DateTime quoteDateTo) => throw new NotImplementedException();

        public List<DOCustomer> GetCustomersByRanges(bool includeActive, bool includeInactive, int customerIDFrom, int customerIDTo, string customerCodeFrom, string customerCodeTo, int customerGroupFrom, int customerGroupTo, int customerType) => throw new NotImplementedException();

        public List<DOCustomerResult> GetCustomersPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount) => throw new NotImplementedException();

        public List<DOCustomerQuote> GetPendingQuotes() => throw new NotImplementedException();

        public List<DOCustomerQuote> GetPendingQuotesByCustomerID(int customerID) => throw new NotImplementedException();

        public DOPeriodicCharge GetPeriodicChargeByPeriodicChargeID(int chargeID) => throw new NotImplementedException();

        public List<DOPeriodicCharge> GetPeriodicChargesByEntity(PeriodicChargeEntityType type, int entityID) => throw new NotImplementedException();

        public void HoldUnholdBackorderLines(List<int> transactionLineIDList, bool holdLine) => throw new NotImplementedException();

        public bool IsCustomerCodeUnique(string customerCode, int customerID) => throw new NotImplementedException();

        public bool IsCustomerIDNaturalUnique(string customerIDNatural, int customerID) => throw new NotImplementedException();

        public bool IsInvoiceNumberUnique(string invoiceNum, int invoiceID) => throw new NotImplementedException();

        public bool IsInvoiceOrderNumberUnique(string orderNum, int invoiceID, int customerID) => throw new NotImplementedException();

        public bool IsQuoteNumberUnique(string quoteNum, int quoteID) => throw new NotImplementedException();

        public void PostCustomerAdjustmentAtomic(int taxGroupID, int finAccountID, DateTime transactionDate, decimal totalAmount, decimal taxAmount, DOCustomer customer, string details, string reference) => throw new NotImplementedException();

        public void PostCustomerFinanceChargesAtomic(DateTime transactionDate, Dictionary<int, decimal> customers, string details) => throw new NotImplementedException();

        public DOCustomerInvoice PostCustomerInvoiceAtomic(DOCustomerInvoice invoice, DOProductTransaction tran, DOContactDetail chargeTo, DOContactDetail deliverTo) => throw new NotImplementedException();

        public void PostCustomerInvoicesAtomic(List<int> invoiceIDs) => throw new NotImplementedException();

        public void PostCustomerMatchInvoiceCreditNoteAtomic(List<DOCustomerOpen> matches) => throw new NotImplementedException();

        public void PurgeCustomer(DOCustomer customer) => throw new NotImplementedException();

        public void ReceiveCustomerPayments(List<DOCustomerOpen> payments, decimal unAllocatedPayment, DOCustomer customer, int paymentMethod, DateTime paymentDate, int finAccountID, int auditNum, string bankRecPayee, string reference) => throw new NotImplementedException();

        public DOCustomer SaveCustomer(DOCustomer customer) => throw new NotImplementedException();

        public void SaveCustomerBackorderLine(DOCustomerBackorder backOrder, DOProductTransactionLine line) => throw new NotImplementedException();

        public void SaveCustomerBudget(DOCustomerBudget budget) => throw new NotImplementedException();

        public DOCustomerInvoice SaveCustomerInvoice(DOCustomerInvoice invoice) => throw new NotImplementedException();

        public DOCustomerInvoice SaveCustomerInvoiceAtomic(DOCustomerInvoice invoice, DOProductTransaction tran, DOContactDetail chargeTo, DOContactDetail deliverTo) => throw new NotImplementedException();

        public void SaveCustomerLabels(IList<DOCustomer> customers) => throw new NotImplementedException();

        public void SaveCustomerPayments(List<DOCustomerOpen> payments) => throw new NotImplementedException();

        public DOCustomerQuote SaveCustomerQuoteAtomic(DOCustomerQuote quote, DOProductTransaction tran, DOContactDetail chargeTo, DOContactDetail deliverTo) => throw new NotImplementedException();

        public void SavePeriodicCharge(DOPeriodicCharge charge) => throw new NotImplementedException();

        public void SwapCustomerPendingInvoice(int invoiceID, int targetCustomerID) => throw new NotImplementedException();
    }
}
