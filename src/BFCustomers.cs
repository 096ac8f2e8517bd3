/*
 * Exposes the customer, invoice, quote, contract-rate, periodic-charge, backorder, receipt,
 * budget, GL and label operations of IBFCustomers as a WCF service. Every public method hands its
 * arguments to a BRCustomers object and returns that object's result. A private property builds
 * the BRCustomers object on first use and reuses it for the rest of the instance's life. Because
 * the service is per call, each request gets a fresh instance and therefore its own BRCustomers,
 * so nothing passes between requests through this class. No method catches exceptions, and three
 * of them add fixed extra arguments before forwarding.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Mellelix.BFProxy;
using Mellelix.BRGeneral;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Customers;
using Mellelix.DataObjects.Products;
using Mellelix.DataObjects.Reporting;
using System.ServiceModel;

namespace Mellelix.BFImplementation
{
    /// <summary>
    /// PerCall makes WCF create a new BFCustomers for every request and discard it afterwards, so
    /// the cached business object never outlives one call. DebuggerStepThrough makes the debugger
    /// step over these members, so stepping into one carries on into the code it calls.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    [DebuggerStepThrough()]
    public class BFCustomers : BFBase, IBFCustomers
    {
        #region Properties

        /// <summary>
        /// Stays null until CurrentBRCustomers is first read. It is private to this instance, so
        /// under per-call instancing it holds at most one BRCustomers per request.
        /// </summary>
        private BRCustomers _currentBRCustomers = null;
        /// <summary>
        /// Every public method reaches the business layer through this property rather than the
        /// field, which is what guarantees the object exists before it is used. Code that read the
        /// field directly could see null.
        /// </summary>
        private BRCustomers CurrentBRCustomers
        {
            get
            {
                // The null test makes construction happen once per instance: the first read builds
                // the BRCustomers, and later reads in the same request get that same object back.
                if (_currentBRCustomers == null)
                    _currentBRCustomers = new BRCustomers();
                // Always returns a non-null reference, because the branch above fills the field
                // whenever it is empty.
                return _currentBRCustomers;
            }
        }


        #endregion

        #region IBFCustomers Members

        #region Base

        /// <see cref="IBFCustomers.Ping()"/>
        public void Ping()
        {
            // Takes and returns nothing, so the call completes normally unless the business layer
            // throws, and that exception reaches the caller unchanged.
            CurrentBRCustomers.Ping();
        }

        #endregion Base

        #region Customers

        /// <see cref="IBFCustomers.CreateCustomer"/>.
        public DOCustomer CreateCustomer(bool persist)
        {
            // The persist flag goes through untouched, so the business layer alone decides whether
            // the new customer is stored before it is returned.
            return CurrentBRCustomers.CreateCustomer(persist);
        }

        /// <see cref="IBFCustomers.GetCustomerByCustomerIDFull"/>.
        public DOCustomer GetCustomerByCustomerIDFull(int customerID)
        {
            // For an unknown ID the caller gets whatever the business layer returns or throws,
            // because no check or conversion happens here.
            return CurrentBRCustomers.GetCustomerByCustomerIDFull(customerID);
        }

        /// <see cref="IBFCustomers.GetCustomerByCustomerIDLite"/>.
        public DOCustomer GetCustomerByCustomerIDLite(int customerID)
        {
            // Same passthrough as the full lookup, taking the same single ID. Any difference
            // between the lite and full results is produced entirely by the business layer.
            return CurrentBRCustomers.GetCustomerByCustomerIDLite(customerID);
        }

        /// <see cref="IBFCustomers.GetCustomerByCustomerIDNatural"/>.
        public DOCustomer GetCustomerByCustomerIDNatural(string customerIDNatural)
        {
            // The natural key is forwarded as a string with no trimming or null check, so an empty
            // or null value reaches the business layer as given.
            return CurrentBRCustomers.GetCustomerByCustomerIDNatural(customerIDNatural);
        }

        /// <see cref="IBFCustomers.SaveCustomer"/>.
        public DOCustomer SaveCustomer(DOCustomer customer)
        {   
            // Returns the customer produced by the business layer. Across the service boundary the
            // caller receives it as a freshly deserialized object, not its own argument, so client
            // code must take the returned value to see the saved state.
            return CurrentBRCustomers.SaveCustomer(customer);
        }

        /// <see cref="IBFCustomers.IsCustomerCodeUnique"/>.
        public bool IsCustomerCodeUnique(string customerCode, int customerID)
        {
            // Both arguments are forwarded in the same order, and the boolean comes back unchanged
            // from the business layer.
            return CurrentBRCustomers.IsCustomerCodeUnique(customerCode, customerID);
        }

        /// <see cref="IBFCustomers.GetCustomersPaged"/>.
        public List<DOCustomerResult> GetCustomersPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount)
        {
            // The out count is assigned by the forwarded call itself, which satisfies the C# rule
            // that an out parameter be set before returning. pageIndex and pageSize are not
            // range-checked here, so zero or negative values reach the business layer as given.
            return CurrentBRCustomers.GetCustomersPaged(includeActive, includeInactive, filter, pageIndex, pageSize, out totalPageCount);
        }
        
        /// <see cref="IBFCustomers.GetCustomersByRanges"/>.
        public List<DOCustomer> GetCustomersByRanges(bool includeActive, bool includeInactive, int customerIDFrom, int customerIDTo, string customerCodeFrom, string customerCodeTo, int customerGroupFrom, int customerGroupTo, int customerType)
        {
            // The nine filters are passed by position. Several share the int or string type, so
            // swapping two of them would still compile, and the order must match the business
            // method's signature exactly.
            return CurrentBRCustomers.GetCustomersByRanges(includeActive, includeInactive, customerIDFrom, customerIDTo, customerCodeFrom, customerCodeTo, customerGroupFrom, customerGroupTo, customerType);
        }

        /// <see cref="IBFCustomers.IsCustomerIDNaturalUnique"/>.
        public bool IsCustomerIDNaturalUnique(string customerIDNatural, int customerID)
        {
            // Mirrors the customer-code check: the natural key and the customer ID go through
            // unchanged, and the answer is returned as is.
            return CurrentBRCustomers.IsCustomerIDNaturalUnique(customerIDNatural, customerID);
        }

        /// <see cref="IBFCustomers.PurgeCustomer"/>.
        public void PurgeCustomer(DOCustomer customer)
        {
            // Has no return value, so success is shown only by the absence of an exception.
            CurrentBRCustomers.PurgeCustomer(customer);
        }

        #endregion

        #region Customer Invoices

        /// <see cref="IBFCustomers.CreateCustomerInvoice"/>.
        public DOCustomerInvoice CreateCustomerInvoice()
        {
            // Takes no customer, so any link between the new invoice and a customer has to be set
            // later by the caller before saving.
            return CurrentBRCustomers.CreateCustomerInvoice();
        }

        /// <see cref="IBFCustomers.GetCustomerByCustomerCode"/>.
        public DOCustomer GetCustomerByCustomerCode(string customerCode)
        {
            // Forwards the code as given, with no null or empty check at this level.
            return CurrentBRCustomers.GetCustomerByCustomerCode(customerCode);
        }

        /// <see cref="IBFCustomers.GetCustomerInvoicesPaged"/>.
        public List<DOCustomerInvoice> GetCustomerInvoicesPaged(int customerID, bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount, DateTime dateFrom, DateTime dateTo, InvoiceStatusType status)
        {
            // The out parameter sits between pageSize and dateFrom, and it keeps that position in
            // the forwarded call. The date range and status filter are passed through without any
            // check that dateFrom precedes dateTo.
            return CurrentBRCustomers.GetCustomerInvoicesPaged(customerID, includeActive, includeInactive, filter, pageIndex, pageSize, out totalPageCount, dateFrom, dateTo, status);
        }

        /// <see cref="IBFCustomers.GetCustomerInvoiceByInvoiceNumber"/>.
        public DOCustomerInvoice GetCustomerInvoiceByInvoiceNumber(string invoiceNumber)
        {
            // The invoice number string is forwarded untouched, and the found invoice, or whatever
            // the business layer yields when there is none, is returned.
            return CurrentBRCustomers.GetCustomerInvoiceByInvoiceNumber(invoiceNumber);
        }

        /// <see cref="BFCustomers.PostCustomerInvoicesAtomic"/>
        public void PostCustomerInvoicesAtomic(List<int> invoiceIDs)
        {
            // The ID list is handed on as the same reference, with no null or empty check here, so
            // how an empty list is treated depends entirely on the business layer.
            CurrentBRCustomers.PostCustomerInvoicesAtomic(invoiceIDs);
        }

        /// <see cref="BFCustomers.SwapCustomerPendingInvoice"/>
        public void SwapCustomerPendingInvoice(int invoiceID, int targetCustomerID)
        {
            // Both IDs are forwarded, and this method does not test whether the target customer
            // differs from the invoice's current one.
            CurrentBRCustomers.SwapCustomerPendingInvoice(invoiceID, targetCustomerID);
        }

        /// <see cref="IBFCustomers.DuplicateCustomerInvoice"/>.
        public DOCustomerInvoice DuplicateCustomerInvoice(int invoiceID, int customerID, bool updateCosts)
        {
            // updateCosts goes through unchanged together with the source invoice ID and the
            // customer ID, and the copy built by the business layer is returned.
            return CurrentBRCustomers.DuplicateCustomerInvoice(invoiceID, customerID, updateCosts);
        }

        /// <see cref="IBFCustomers.EmailCustomerInvoice"/>.
        public string EmailCustomerInvoice(DOCustomerInvoice invoice)
        {
            // The returned string comes straight from the business layer, and this method neither
            // inspects nor alters it.
            return CurrentBRCustomers.EmailCustomerInvoice(invoice);
        }

        /// <see cref="IBFCustomers.EmailCustomerReceipt"/>.
        public string EmailCustomerReceipt(DOReport report, DOCustomerOpen customerOpen)
        {
            // The report and the outstanding item are passed together, and the business layer's
            // string result is returned as is.
            return CurrentBRCustomers.EmailCustomerReceipt(report, customerOpen);
        }

        /// <see cref="IBFCustomers.SaveCustomerInvoice"/>.
        public DOCustomerInvoice SaveCustomerInvoice(DOCustomerInvoice invoice)
        {
            // As with SaveCustomer, callers should use the returned invoice, because over WCF it
            // is a new object rather than the one sent in.
            return CurrentBRCustomers.SaveCustomerInvoice(invoice);
        }

        /// <see cref="IBFCustomers.SaveCustomerInvoiceAtomic"/>.
        public DOCustomerInvoice SaveCustomerInvoiceAtomic(DOCustomerInvoice invoice, DOProductTransaction tran, DOContactDetail chargeTo, DOContactDetail deliverTo)
        {
            // Invoice, transaction and both contact details travel in a single call, so the
            // business layer receives all four at once instead of through separate saves.
            return CurrentBRCustomers.SaveCustomerInvoiceAtomic(invoice, tran, chargeTo, deliverTo);
        }

        /// <see cref="IBFCustomers.DeleteCustomerPendingInvoice"/>.
        public void DeleteCustomerPendingInvoice(int invoiceID)
        {
            // Only the ID is sent, and any rule about which invoices may be deleted is enforced by
            // the business layer.
            CurrentBRCustomers.DeleteCustomerPendingInvoice(invoiceID);
        }

        /// <see cref="IBFCustomers.PostCustomerInvoiceAtomic"/>.
        public DOCustomerInvoice PostCustomerInvoiceAtomic(DOCustomerInvoice invoice, DOProductTransaction tran, DOContactDetail chargeTo, DOContactDetail deliverTo)
        {
            // Takes the same four arguments as SaveCustomerInvoiceAtomic and in the same order,
            // but forwards them to the posting method, and returns the invoice the business layer
            // gives back.
            return CurrentBRCustomers.PostCustomerInvoiceAtomic(invoice, tran, chargeTo, deliverTo);
        }

        /// <see cref="IBFCustomers.GetCustomerInvoicesByCustomerID"/>.
        public List<DOCustomerInvoice> GetCustomerInvoicesByCustomerID(int customerID)
        {
            // The list comes back exactly as the business layer built it, with no filtering or
            // sorting here.
            return CurrentBRCustomers.GetCustomerInvoicesByCustomerID(customerID);
        }

        /// <see cref="IBFCustomers.GetCustomerInvoicesPendingByCustomerID"/>.
        public List<DOCustomerInvoice> GetCustomerInvoicesPendingByCustomerID(int customerID)
        {
            // Forwards the single customer ID, and the list from the business layer is returned
            // unchanged.
            return CurrentBRCustomers.GetCustomerInvoicesPendingByCustomerID(customerID);
        }

        /// <see cref="IBFCustomers.GetCustomerInvoiceByInvoiceID"/>.
        public DOCustomerInvoice GetCustomerInvoiceByInvoiceID(int invoiceID)
        {
            // Looks up by the internal invoice ID, whereas GetCustomerInvoiceByInvoiceNumber uses
            // the invoice number string.
            return CurrentBRCustomers.GetCustomerInvoiceByInvoiceID(invoiceID);
        }

        /// <see cref="IBFCustomers.GetCustomerInvoiceByAuditNumberID"/>.
        public DOCustomerInvoice GetCustomerInvoiceByAuditNumberID(int auditNumberID)
        {
            // Takes an audit number ID as its only key and returns the business layer's invoice
            // unchanged.
            return CurrentBRCustomers.GetCustomerInvoiceByAuditNumberID(auditNumberID);
        }

        /// <see cref="IBFCustomers.GetCustomerAuditsByCustomerIDTransactionDate"/>.
        public List<DOCustomerAudit> GetCustomerAuditsByCustomerIDTransactionDate(int customerID, DateTime dateFrom, DateTime dateTo)
        {
            // Both dates are forwarded as given, so an inverted range is neither swapped nor
            // rejected here.
            return CurrentBRCustomers.GetCustomerAuditsByCustomerIDTransactionDate(customerID, dateFrom, dateTo);
        }

        /// <see cref="IBFCustomers.IsInvoiceNumberUnique"/>.
        public bool IsInvoiceNumberUnique(string invoiceNum, int invoiceID)
        {
            // The invoice ID is sent with the number, and the boolean answer is returned without
            // change.
            return CurrentBRCustomers.IsInvoiceNumberUnique(invoiceNum, invoiceID);
        }


        /// <see cref="IBFCustomers.IsInvoiceOrderNumberUnique"/>.
        public bool IsInvoiceOrderNumberUnique(string orderNum, int invoiceID, int customerID)
        {
            // Passes three values, including the customer ID, and returns the business layer's
            // boolean as is.
            return CurrentBRCustomers.IsInvoiceOrderNumberUnique(orderNum, invoiceID, customerID);
        }

        #endregion

        #region Customer Contract

        /// <see cref="IBFCustomers.CreateCustomerContractRate"/>.
        public DOCustomerContractRate CreateCustomerContractRate(int customerID)
        {
            // The customer ID is the only input, and the new rate object comes back as the
            // business layer built it.
            return CurrentBRCustomers.CreateCustomerContractRate(customerID);
        }

        /// <see cref="IBFCustomers.SaveCustomerContractRate"/>.
        public void SaveCustomerContractRate(DOCustomerContractRate contractRate)
        {
            // Returns nothing, so callers do not receive any state assigned during the save
            // through this method.
            CurrentBRCustomers.SaveCustomerContractRate(contractRate);
        }

        /// <see cref="IBFCustomers.GetCustomerContractRates"/>.
        public List<DOCustomerContractRate> GetCustomerContractRates(int customerID)
        {
            // Returns the business layer's list for the customer without filtering or ordering it
            // here.
            return CurrentBRCustomers.GetCustomerContractRates(customerID);
        }

        /// <see cref="IBFCustomers.GetCustomerContractRateByContractRateID"/>.
        public DOCustomerContractRate GetCustomerContractRateByContractRateID(int contractRateID)
        {
            // Looks up by the rate's own ID, while GetCustomerContractRate looks up by entity,
            // level and customer.
            return CurrentBRCustomers.GetCustomerContractRateByContractRateID(contractRateID);
        }

        /// <see cref="IBFCustomers.GetCustomerContractRate"/>.
        public DOCustomerContractRate GetCustomerContractRate(int entityID, ProductPricingLevelType rateType, int customerID)
        {
            // The ProductPricingLevelType value and both IDs are forwarded in the business
            // method's parameter order, and the business layer's result, whatever it is, is
            // returned.
            return CurrentBRCustomers.GetCustomerContractRate(entityID, rateType, customerID);
        }

        /// <see cref="IBFCustomers.DeleteCustomerContractRate"/>.
        public void DeleteCustomerContractRate(int contractRateID)
        {
            // Deletes by ID only and reports success solely by not throwing.
            CurrentBRCustomers.DeleteCustomerContractRate(contractRateID);
        }

        #endregion

        #region Periodic Charge

        /// <see cref="IBFCustomers.CreatePeriodicCharge"/>.
        public DOPeriodicCharge CreatePeriodicCharge(PeriodicChargeEntityType entityType, int entityID)
        {
            // The entity type and ID together name the owner of the new charge, and both go
            // through unchanged.
            return CurrentBRCustomers.CreatePeriodicCharge(entityType, entityID);
        }

        /// <see cref="IBFCustomers.SavePeriodicCharge"/>.
        public void SavePeriodicCharge(DOPeriodicCharge charge)
        {
            // Like SaveCustomerContractRate, this returns nothing, so any saved state stays on the
            // server side.
            CurrentBRCustomers.SavePeriodicCharge(charge);
        }

        /// <see cref="IBFCustomers.GetPeriodicChargesByEntity"/>.
        public List<DOPeriodicCharge> GetPeriodicChargesByEntity(PeriodicChargeEntityType type, int entityID)
        {
            // Uses the same type-and-ID pair as CreatePeriodicCharge to select the charges.
            return CurrentBRCustomers.GetPeriodicChargesByEntity(type, entityID);
        }

        /// <see cref="IBFCustomers.GetPeriodicChargeByPeriodicChargeID"/>.
        public DOPeriodicCharge GetPeriodicChargeByPeriodicChargeID(int chargeID)
        {
            // Forwards the single charge ID, and the business layer's charge object is returned
            // unchanged.
            return CurrentBRCustomers.GetPeriodicChargeByPeriodicChargeID(chargeID);
        }

        /// <see cref="IBFCustomers.DeletePeriodicCharge"/>.
        public void DeletePeriodicCharge(int chargeID)
        {
            // No return value is given, so a failed delete is visible only as an exception.
            CurrentBRCustomers.DeletePeriodicCharge(chargeID);
        }

        #endregion

        #region Customer Product

        /// <see cref="IBFCustomers.GetCustomerProducts"/>.
        public List<DOCustomerProduct> GetCustomerProducts(int customerID)
        {
            // Unpaged: this returns the whole list from the business layer for the customer.
            return CurrentBRCustomers.GetCustomerProducts(customerID);
        }

        /// <see cref="IBFCustomers.GetCustomerProductsPaged"/>.
        public List<DOCustomerProduct> GetCustomerProductsPaged(int customerID, DateTime dateFrom, DateTime dateTo, string filter, int pageIndex, int pageSize, out long totalPageCount)
        {
            // A paged variant with a date range and a text filter. As elsewhere, the out total is
            // assigned by the forwarded call.
            return CurrentBRCustomers.GetCustomerProductsPaged(customerID, dateFrom, dateTo, filter, pageIndex, pageSize, out totalPageCount);
        }

        #endregion

        #region Balance

        /// <see cref="IBFCustomers.GetCustomerBalanceByYear"/>.
        public DOCustomerBalance GetCustomerBalanceByYear(int customerID, int branchID, DateTime balanceForYear)
        {
            // No session is passed, so the balance read runs in a unit of work of its own.
            return CurrentBRCustomers.GetCustomerBalanceByYear(customerID, branchID, balanceForYear, null);
        }

        #endregion

        #region Quote

        /// <see cref="IBFCustomers.CreateCustomerQuote"/>.
        public DOCustomerQuote CreateCustomerQuote()
        {
            // Takes no arguments, and the new quote object comes straight from the business layer.
            return CurrentBRCustomers.CreateCustomerQuote();
        }

        /// <see cref="IBFCustomers.IsQuoteNumberUnique"/>.
        public bool IsQuoteNumberUnique(string quoteNum, int quoteID)
        {
            // Works like the invoice-number check, but with the quote number and the quote ID.
            return CurrentBRCustomers.IsQuoteNumberUnique(quoteNum, quoteID);
        }

        /// <see cref="IBFCustomers.SaveCustomerQuoteAtomic"/>.
        public DOCustomerQuote SaveCustomerQuoteAtomic(DOCustomerQuote quote, DOProductTransaction tran, DOContactDetail chargeTo, DOContactDetail deliverTo)
        {
            // Takes the same four-part argument set as the invoice atomic save, here with a quote
            // as the first object.
            return CurrentBRCustomers.SaveCustomerQuoteAtomic(quote, tran, chargeTo, deliverTo);
        }

        /// <see cref="IBFCustomers.GetPendingQuotes"/>.
        public List<DOCustomerQuote> GetPendingQuotes()
        {
            // Takes no customer filter, so the list holds whatever pending quotes the business
            // layer returns.
            return CurrentBRCustomers.GetPendingQuotes();
        }

        /// <see cref="IBFCustomers.GetCustomerQuoteByQuoteID"/>.
        public DOCustomerQuote GetCustomerQuoteByQuoteID(int quoteID)
        {
            // Forwards the quote ID, and the business layer's quote is returned unchanged.
            return CurrentBRCustomers.GetCustomerQuoteByQuoteID(quoteID);
        }

        /// <see cref="IBFCustomers.GetPendingQuotesByCustomerID"/>.
        public List<DOCustomerQuote> GetPendingQuotesByCustomerID(int customerID)
        {
            // The same as GetPendingQuotes but narrowed by the customer ID that is passed through.
            return CurrentBRCustomers.GetPendingQuotesByCustomerID(customerID);
        }

        /// <see cref="IBFCustomers.GetCustomerQuoteByQuoteNumber"/>.
        public DOCustomerQuote GetCustomerQuoteByQuoteNumber(string quoteNumber)
        {
            // The quote number string is forwarded without a null or empty check.
            return CurrentBRCustomers.GetCustomerQuoteByQuoteNumber(quoteNumber);
        }

        /// <see cref="IBFCustomers.CreateInvoiceFromQuote"/>.
        public void CreateInvoiceFromQuote(DOCustomerQuote quote)
        {
            // Returns nothing, so the caller does not receive the invoice created from the quote
            // through this call.
            CurrentBRCustomers.CreateInvoiceFromQuote(quote);
        }

        /// <see cref="IBFCustomers.DeleteCustomerQuote"/>.
        public void DeleteCustomerQuote(DOCustomerQuote quote)
        {
            // The whole quote object is sent, not just its ID, and any rule about which quotes may
            // be deleted lies in the business layer.
            CurrentBRCustomers.DeleteCustomerQuote(quote);
        }

        /// <see cref="IBFCustomers.DeleteExpiredCustomerQuotes"/>.
        public int DeleteExpiredCustomerQuotes(DateTime expiryDate)
        {
            // The int returned by the business layer is handed back unchanged.
            return CurrentBRCustomers.DeleteExpiredCustomerQuotes(expiryDate);
        }

        /// <see cref="IBFCustomers.GetCustomerQuotesPagedByQuoteStatusID"/>.
        public List<DOCustomerQuote> GetCustomerQuotesPagedByQuoteStatusID(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount, int quoteStatusID, DateTime quoteDateFrom, DateTime quoteDateTo)
        {
            // The out parameter comes sixth, before the status ID and the date range, and that
            // position is kept in the forwarded call.
            return CurrentBRCustomers.GetCustomerQuotesPagedByQuoteStatusID(includeActive, includeInactive, filter, pageIndex, pageSize, out totalPageCount, quoteStatusID, quoteDateFrom, quoteDateTo);
        }

        /// <see cref="IBFCustomers.DuplicateCustomerQuote"/>.
        public DOCustomerQuote DuplicateCustomerQuote(int quoteID, int customerID, bool updateCosts)
        {
            // Follows DuplicateCustomerInvoice's argument pattern, with the quote ID in place of
            // the invoice ID.
            return CurrentBRCustomers.DuplicateCustomerQuote(quoteID, customerID, updateCosts);
        }

        #endregion

        #region Backorder

        /// <see cref="IBFCustomers.GetCustomerBackorderResults"/>.
        public List<DOCustomerBackorderResult> GetCustomerBackorderResults(int customerID, DateTime dateFrom, DateTime dateTo)
        {
            // Adds four fixed values that callers cannot change: two true flags,
            // BackorderOrderBy.None and OrderByDirection.Asc. For example, a call with customer 5
            // and a date range reaches the business layer as (5, from, to, true, true, None, Asc).
            return CurrentBRCustomers.GetCustomerBackorderResults(customerID, dateFrom, dateTo, true, true, BackorderOrderBy.None, OrderByDirection.Asc);
        }

        /// <see cref="IBFCustomers.GetCustomerBackorderByBackorderID"/>.
        public DOCustomerBackorder GetCustomerBackorderByBackorderID(int backorderID)
        {
            // Forwards the backorder ID, and the business layer's backorder object is returned as
            // is.
            return CurrentBRCustomers.GetCustomerBackorderByBackorderID(backorderID);
        }

        /// <see cref="IBFCustomers.SaveCustomerBackorderLine"/>.
        public void SaveCustomerBackorderLine(DOCustomerBackorder backOrder, DOProductTransactionLine line)
        {
            // The backorder and the transaction line travel together, and nothing is returned to
            // the caller.
            CurrentBRCustomers.SaveCustomerBackorderLine(backOrder, line);
        }

        /// <see cref="IBFCustomers.DeleteCustomerBackorderLines"/>.
        public void DeleteCustomerBackorderLines(List<int> backorderLineList)
        {
            // The ID list is passed as the same reference, with no null or empty check here.
            CurrentBRCustomers.DeleteCustomerBackorderLines(backorderLineList);
        }

        /// <see cref="IBFCustomers.HoldUnholdBackorderLines"/>.
        public void HoldUnholdBackorderLines(List<int> transactionLineIDList, bool holdLine)
        {
            // One flag applies to every ID in the list, so holding and unholding in the same
            // request needs two calls.
            CurrentBRCustomers.HoldUnholdBackorderLines(transactionLineIDList, holdLine);
        }

        /// <see cref="IBFCustomers.GenerateFillableBackorders"/>.
        public List<DOCustomerBackorder> GenerateFillableBackorders()
        {
            // Takes no input, and the resulting list comes straight from the business layer.
            return CurrentBRCustomers.GenerateFillableBackorders();
        }

        /// <see cref="IBFCustomers.GenerateInvoicesFromFilledBackorders"/>.
        public void GenerateInvoicesFromFilledBackorders(List<DOCustomerBackorder> backorders, DateTime invoiceDate)
        {
            // The backorders list and the invoice date pass through together. A caller would
            // typically use the output of GenerateFillableBackorders, but nothing here enforces
            // that.
            CurrentBRCustomers.GenerateInvoicesFromFilledBackorders(backorders, invoiceDate);
        }

	    #endregion

        #region Receipts
	
	    /// <see cref="IBFCustomers.GetCustomerPaymentsOutstanding"/>.
        public List<DOCustomerOpen> GetCustomerPaymentsOutstanding(int customerID)
        {
            // Returns the business layer's list of outstanding items for the customer without
            // change.
            return CurrentBRCustomers.GetCustomerPaymentsOutstanding(customerID);
        }

	    /// <see cref="IBFCustomers.GetCustomerPaymentOutstandingByAuditNumber"/>.
        public DOCustomerOpen GetCustomerPaymentOutstandingByAuditNumber(int customerID, int auditNumber)
        {
            // Both the customer ID and the audit number are forwarded, and the item found is
            // returned as is.
            return CurrentBRCustomers.GetCustomerPaymentOutstandingByAuditNumber(customerID, auditNumber);
        }

	    /// <see cref="IBFCustomers.GetCustomerOutstandingByCustomerIDTransactionDate"/>.
        public List<DOCustomerOpen> GetCustomerOutstandingByCustomerIDTransactionDate(int customerID, DateTime dateFrom, DateTime dateTo)
        {
            // As with the audit query, the date range is passed through unvalidated.
            return CurrentBRCustomers.GetCustomerOutstandingByCustomerIDTransactionDate(customerID, dateFrom, dateTo);
        }

	    /// <see cref="IBFCustomers.SaveCustomerPayments"/>.
        public void SaveCustomerPayments(List<DOCustomerOpen> payments)
        {
            // Saves the list as given and returns nothing.
            CurrentBRCustomers.SaveCustomerPayments(payments);
        }

        /// <see cref="IBFCustomers.ReceiveCustomerPayments"/>.
        public void ReceiveCustomerPayments(List<DOCustomerOpen> payments, decimal unAllocatedPayment, DOCustomer customer, int paymentMethod, DateTime paymentDate, int finAccountID)
        {
            // The short overload fills the last three arguments with 0 and two empty strings. For
            // example, a call with account 7 reaches the business layer as (…, 7, 0, "", "").
            CurrentBRCustomers.ReceiveCustomerPayments(payments, unAllocatedPayment, customer, paymentMethod, paymentDate, finAccountID, 0, string.Empty, string.Empty);
        }

        /// <see cref="IBFCustomers.ReceiveCustomerPayments"/>.
        public void ReceiveCustomerPayments(List<DOCustomerOpen> payments, decimal unAllocatedPayment, DOCustomer customer, int paymentMethod, DateTime paymentDate, int finAccountID, int auditNum, string bankRecPayee, string reference)
        {
            // The full overload sends the audit number, payee and reference exactly as supplied,
            // so both overloads end up in the same business method.
            CurrentBRCustomers.ReceiveCustomerPayments(payments, unAllocatedPayment, customer, paymentMethod, paymentDate, finAccountID, auditNum, bankRecPayee, reference);
        }
	
	    #endregion
       
        #region CustomerBalance

        /// <see cref="IBFCustomers.GetCustomerBalances"/>.
        public DOCustomerBalances GetCustomerBalances(int customerID, DateTime currentDate)
        {
            // Passes the customer ID and current date, and the balances object is returned
            // unchanged.
            return CurrentBRCustomers.GetCustomerBalances(customerID, currentDate);
        }

        #endregion

        #region Budget

        /// <see cref="IBFCustomers.GetCustomerBudget"/>.
        public DOCustomerBudget GetCustomerBudget(DateTime financialYear, int customerID)
        {
            // Note the parameter order: the financial year comes before the customer ID, both here
            // and in the forwarded call.
            return CurrentBRCustomers.GetCustomerBudget(financialYear, customerID);
        }

        /// <see cref="IBFCustomers.CreateCustomerBudget"/>.
        public DOCustomerBudget CreateCustomerBudget(DateTime financialYear, int customerID)
        {
            // Uses the same year-then-customer order as GetCustomerBudget, and returns the new
            // budget object.
            return CurrentBRCustomers.CreateCustomerBudget(financialYear, customerID);
        }

        /// <see cref="IBFCustomers.SaveCustomerBudget"/>.
        public void SaveCustomerBudget(DOCustomerBudget budget)
        {
            // Like the other saves without a return value, success is shown only by the absence of
            // an exception.
            CurrentBRCustomers.SaveCustomerBudget(budget);
        }

        #endregion

        #region GL

        /// <see cref="IBFCustomers.PostCustomerAdjustmentAtomic"/>.
        public void PostCustomerAdjustmentAtomic(int taxGroupID, int finAccountID, DateTime transactionDate,
            decimal totalAmount, decimal taxAmount, DOCustomer customer, string details, string reference)
        {
            // The eight values are forwarded in the order they were declared. The two amounts
            // share the decimal type, so swapping them would still compile.
            CurrentBRCustomers.PostCustomerAdjustmentAtomic(taxGroupID, finAccountID, transactionDate, totalAmount, taxAmount, customer, details, reference);
        }

        /// <see cref="IBFCustomers.PostCustomerFinanceChargesAtomic"/>.
        public void PostCustomerFinanceChargesAtomic(DateTime transactionDate, Dictionary<int, decimal> customers, string details)
        {
            // The dictionary is handed on as the same reference, with no check for an empty map at
            // this level.
            CurrentBRCustomers.PostCustomerFinanceChargesAtomic(transactionDate, customers, details);
        }

        /// <see cref="IBFCustomers.PostCustomerMatchInvoiceCreditNoteAtomic"/>.
        public void PostCustomerMatchInvoiceCreditNoteAtomic(List<DOCustomerOpen> matches)
        {
            // The list of matches is forwarded as is, and nothing is returned.
            CurrentBRCustomers.PostCustomerMatchInvoiceCreditNoteAtomic(matches);
        }

        #endregion

        #region Customer - Marketing Label

        /// <see cref="IBFCustomers.GetCustomerLabels"/>.
        public List<DOCustomer> GetCustomerLabels(IList<DOReportParameter> parameters)
        {
            // The parameter list is passed straight through, so its contents determine which
            // customers the business layer returns.
            return CurrentBRCustomers.GetCustomerLabels(parameters);
        }

        /// <see cref="IBFCustomers.SaveCustomerLabels"/>.
        public void SaveCustomerLabels(IList<DOCustomer> customers)
        {
            // Takes an IList of customers and saves them in one forwarded call, with no per-item
            // handling here.
            CurrentBRCustomers.SaveCustomerLabels(customers);
	    }

	    #endregion

        #endregion
    }
}
