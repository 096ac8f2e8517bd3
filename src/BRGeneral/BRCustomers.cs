/*
 * Holds the business rules for customers: contract rates, customer records, invoices and credit
 * notes, backorders, receipts, outstanding balances and the products a customer has bought. An
 * invoice is saved first through SaveCustomerInvoiceAtomic, which computes its tax and total from
 * the product transaction lines, stores the transaction through BRProducts, stores the contacts
 * and then the invoice. Posting takes the stock movement through BRProducts, then PostToCustomer
 * builds the debtors, sales and tax journals and hands them to BRFinancial.PostJournals for one
 * audit number. PostToCustomer also writes the customer audit row and, when something stays
 * unpaid, a DOCustomerOpen item. Receipts later reduce the Outstanding of those open items. Stored
 * invoice amounts stay positive, and the credit-note sign is applied only when posting or
 * reporting.
 */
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
    /// <summary>
    /// The methods build on BRBase helpers (New, Save, Get, First, List, Exists, Require, Run).
    /// Require stops an operation with the given message when its condition is false, and Run hands
    /// its session s to the saves nested inside it.
    /// </summary>
    public class BRCustomers : BRBase
    {
        #region Contract rates

        /// <summary>
        /// The rate is returned unsaved, bound to the customer; nothing is stored until
        /// SaveCustomerContractRate.
        /// </summary>
        public DOCustomerContractRate CreateCustomerContractRate(int customerID) => New<DOCustomerContractRate>(r => r.CustomerID = customerID);

        public void SaveCustomerContractRate(DOCustomerContractRate contractRate)
        {
            // A zero price is accepted. A negative price, or an EntityID of zero or less, stops
            // the save before anything is written.
            Require(contractRate.EntityID > 0 && contractRate.Price >= 0, "A contract rate needs what it prices and a price of zero or more.");
            Save(contractRate);
        }

        public List<DOCustomerContractRate> GetCustomerContractRates(int customerID) => List<DOCustomerContractRate>(r => r.CustomerID == customerID);

        public DOCustomerContractRate GetCustomerContractRateByContractRateID(int contractRateID) => Get<DOCustomerContractRate>(contractRateID);

        /// <summary>
        /// All three keys must match; when several rows match, First returns one of them.
        /// </summary>
        public DOCustomerContractRate GetCustomerContractRate(int entityID, ProductPricingLevelType rateType, int customerID) =>
            First<DOCustomerContractRate>(r => r.EntityID == entityID && r.RateType == rateType && r.CustomerID == customerID);

        public void DeleteCustomerContractRate(int contractRateID) => Delete<DOCustomerContractRate>(contractRateID);

        #endregion

        #region Customers

        /// <summary>
        /// With persist the new customer is saved at once and so has its ID; otherwise the caller
        /// gets an unsaved object.
        /// </summary>
        public DOCustomer CreateCustomer(bool persist) => persist ? Save(New<DOCustomer>()) : New<DOCustomer>();

        public DOCustomer GetCustomerByCustomerIDFull(int customerID) => Get<DOCustomer>(customerID);

        public DOCustomer GetCustomerByCustomerIDLite(int customerID) => Get<DOCustomer>(customerID);

        /// <summary>
        /// Looks up by the natural ID, which SaveCustomer keeps unique whenever it is set.
        /// </summary>
        public DOCustomer GetCustomerByCustomerIDNatural(string customerIDNatural) => First<DOCustomer>(c => c.CustomerIDNatural == customerIDNatural);

        public DOCustomer GetCustomerByCustomerCode(string customerCode) => First<DOCustomer>(c => c.CustomerCode == customerCode);

        public DOCustomer SaveCustomer(DOCustomer customer)
        {
            // CustomerCode is checked for uniqueness before anything is saved.
            ValidateUnique(customer, "CustomerCode", false);
            // An empty or null natural ID skips the check, so any number of customers may have
            // none. A non-empty one must not be used by another customer, and the customer's own
            // ID is passed along with it.
            Require(string.IsNullOrEmpty(customer.CustomerIDNatural) || IsCustomerIDNaturalUnique(customer.CustomerIDNatural, customer.CustomerID), "The customer ID " + customer.CustomerIDNatural + " is already in use.");
            return Save(customer);
        }

        public bool IsCustomerCodeUnique(string customerCode, int customerID) => IsUnique<DOCustomer>("CustomerCode", customerCode, customerID);

        public bool IsCustomerIDNaturalUnique(string customerIDNatural, int customerID) => IsUnique<DOCustomer>("CustomerIDNatural", customerIDNatural, customerID);

        /// <summary>
        /// List loads every customer, and the active/inactive choice, the text filter over code and
        /// name, the ordering by code and the projection all run in memory before Page cuts out the
        /// requested page.
        /// </summary>
        public List<DOCustomerResult> GetCustomersPaged(bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount) =>
            Page(List<DOCustomer>().Where(c => IsShown(c.IsActive, includeActive, includeInactive) && Matches(filter, c.CustomerCode, c.CustomerName)).OrderBy(c => c.CustomerCode)
                .Select(c => new DOCustomerResult { CustomerID = c.CustomerID, CustomerCode = c.CustomerCode, CustomerName = c.CustomerName, IsActive = c.IsActive }), pageIndex, pageSize, out totalPageCount);

        /// <summary>
        /// Each upper bound and customerType of zero or less means no limit, while the lower bounds
        /// always apply. For example, customerIDFrom 10 with customerIDTo 0 keeps every customer
        /// whose ID is 10 or more. Code ranges go through InRange, and the result is ordered by
        /// code.
        /// </summary>
        public List<DOCustomer> GetCustomersByRanges(bool includeActive, bool includeInactive, int customerIDFrom, int customerIDTo, string customerCodeFrom, string customerCodeTo, int customerGroupFrom, int customerGroupTo, int customerType) =>
            List<DOCustomer>().Where(c => IsShown(c.IsActive, includeActive, includeInactive) && InRange(c.CustomerCode, customerCodeFrom, customerCodeTo) && (customerType <= 0 || c.CustomerTypeID == customerType)
                && c.CustomerID >= customerIDFrom && (customerIDTo <= 0 || c.CustomerID <= customerIDTo) && c.CustomerGroupID >= customerGroupFrom && (customerGroupTo <= 0 || c.CustomerGroupID <= customerGroupTo)).OrderBy(c => c.CustomerCode).ToList();

        public void PurgeCustomer(DOCustomer customer)
        {
            // Any invoice or audit row for the customer, posted or not, blocks the purge.
            Require(!Exists<DOCustomerInvoice>(i => i.CustomerID == customer.CustomerID) && !Exists<DOCustomerAudit>(a => a.CustomerID == customer.CustomerID), "The customer has transactions.");
            Delete<DOCustomer>(customer.CustomerID);
        }

        #endregion

        #region Invoices

        /// <summary>
        /// Quantity is cast to decimal and the net is rounded to cents with Math.Round's default
        /// to-even rule: 3 × 1.335 = 4.005, which rounds to 4.00.
        /// </summary>
        private static decimal Net(DOProductTransactionLine line) => Math.Round((decimal)line.Quantity * line.UnitPrice, 2);

        /// <summary>
        /// Tax is computed on the already rounded net in exclusive mode with region 0, so only the
        /// tax group's region-free rates apply; a net of 100 at a rate of 15 gives 15.00.
        /// </summary>
        private static decimal Tax(DOProductTransactionLine line, DateTime date) => new BRFinancial().CalculateTaxAmount(line.TaxGroupID, 0, Net(line), date, TaxModeType.Exclusive);

        /// <summary>
        /// The new invoice is dated today and is not saved yet.
        /// </summary>
        public DOCustomerInvoice CreateCustomerInvoice() => New<DOCustomerInvoice>(i => i.InvoiceDate = DateTime.Today);

        /// <summary>
        /// Reads the stored row rather than the object's flag, so clearing IsPosted in memory
        /// cannot reopen a posted invoice. The optional session lets Post run the check inside its
        /// own Run.
        /// </summary>
        private bool IsPosted(DOCustomerInvoice invoice, ISession s = null) => Exists<DOCustomerInvoice>(i => i.CustomerInvoiceID == invoice.CustomerInvoiceID && i.IsPosted, s);

        // A pending invoice may have no number yet.
        public DOCustomerInvoice SaveCustomerInvoice(DOCustomerInvoice invoice)
        {
            // Uses the stored posted state, so every save path, including
            // SwapCustomerPendingInvoice and the atomic save, refuses posted invoices.
            Require(!IsPosted(invoice), "A posted invoice cannot be changed.");
            // The number check runs only when a number is set.
            Require(string.IsNullOrEmpty(invoice.InvoiceNumber) || IsInvoiceNumberUnique(invoice.InvoiceNumber, invoice.CustomerInvoiceID), "The invoice number " + invoice.InvoiceNumber + " is already in use.");
            return Save(invoice);
        }

        // The totals come from the lines: price times quantity, and the tax of each line's tax group on that; a null contact is kept.
        public DOCustomerInvoice SaveCustomerInvoiceAtomic(DOCustomerInvoice invoice, DOProductTransaction tran, DOContactDetail chargeTo, DOContactDetail deliverTo) => Run(null, s =>
        {
            // The transaction type follows the invoice's credit-note flag, so both are always
            // saved in step.
            tran.Type = invoice.IsCreditNote ? ProductTransactionType.CreditNote : ProductTransactionType.Invoice;
            // Tax is rounded per line before summing, so it can differ from tax on the summed net.
            // Two lines of 0.10 at 15% give 0.015 each, which rounds to 0.02, for 0.04 in all,
            // against 0.03 on 0.20.
            invoice.TaxAmount = tran.Lines.Sum(l => Tax(l, invoice.InvoiceDate));
            // The total is stored as a positive amount for credit notes as well; Post applies the
            // sign.
            invoice.TotalAmount = tran.Lines.Sum(Net) + invoice.TaxAmount;
            // The transaction and its lines are saved first so that its ID can be stored on the
            // invoice.
            invoice.ProductTransactionID = new BRProducts().SaveProductTransactionAndLinesAtomic(tran).ProductTransactionID;
            // A null contact keeps the invoice's current contact ID; a given one is saved in s and
            // its ID is taken.
            invoice.ChargeToContactID = chargeTo == null ? invoice.ChargeToContactID : Save(chargeTo, s).ContactDetailID;
            invoice.DeliverToContactID = deliverTo == null ? invoice.DeliverToContactID : Save(deliverTo, s).ContactDetailID;
            // The posted and number checks in SaveCustomerInvoice run only after the transaction
            // and the contacts have been saved.
            return SaveCustomerInvoice(invoice);
        });

        /// <summary>
        /// customerID of zero or less spans all customers, and both date bounds are inclusive. The
        /// date filter runs in List, and the rest runs in memory. Status All ignores the posted
        /// flag; Posted keeps posted invoices, and any other status keeps pending ones. The result
        /// is ordered by invoice date.
        /// </summary>
        public List<DOCustomerInvoice> GetCustomerInvoicesPaged(int customerID, bool includeActive, bool includeInactive, string filter, int pageIndex, int pageSize, out long totalPageCount, DateTime dateFrom, DateTime dateTo, InvoiceStatusType status) =>
            Page(List<DOCustomerInvoice>(i => (customerID <= 0 || i.CustomerID == customerID) && i.InvoiceDate >= dateFrom && i.InvoiceDate <= dateTo).Where(i => IsShown(i.IsActive, includeActive, includeInactive)
                && Matches(filter, i.InvoiceNumber, i.OrderNumber) && (status == InvoiceStatusType.All || i.IsPosted == (status == InvoiceStatusType.Posted))).OrderBy(i => i.InvoiceDate), pageIndex, pageSize, out totalPageCount);

        public DOCustomerInvoice GetCustomerInvoiceByInvoiceNumber(string invoiceNumber) => First<DOCustomerInvoice>(i => i.InvoiceNumber == invoiceNumber);

        public DOCustomerInvoice GetCustomerInvoiceByInvoiceID(int invoiceID) => Get<DOCustomerInvoice>(invoiceID);

        /// <summary>
        /// The audit number is the one Post stores on the invoice.
        /// </summary>
        public DOCustomerInvoice GetCustomerInvoiceByAuditNumberID(int auditNumberID) => First<DOCustomerInvoice>(i => i.AuditNumber == auditNumberID);

        public List<DOCustomerInvoice> GetCustomerInvoicesByCustomerID(int customerID) => List<DOCustomerInvoice>(i => i.CustomerID == customerID);

        public List<DOCustomerInvoice> GetCustomerInvoicesPendingByCustomerID(int customerID) => List<DOCustomerInvoice>(i => i.CustomerID == customerID && !i.IsPosted);

        public bool IsInvoiceNumberUnique(string invoiceNum, int invoiceID) => IsUnique<DOCustomerInvoice>("InvoiceNumber", invoiceNum, invoiceID);

        /// <summary>
        /// The order number only has to be unique among the given customer's invoices, through the
        /// extra predicate.
        /// </summary>
        public bool IsInvoiceOrderNumberUnique(string orderNum, int invoiceID, int customerID) => IsUnique<DOCustomerInvoice>("OrderNumber", orderNum, invoiceID, i => i.CustomerID == customerID);

        public void DeleteCustomerPendingInvoice(int invoiceID) => Run(null, s =>
        {
            // The invoice is loaded through s; ISession.Get gives null for an unknown ID, and the
            // next line then fails with a NullReferenceException.
            var invoice = s.Get<DOCustomerInvoice>(invoiceID);
            Require(!invoice.IsPosted, "A posted invoice cannot be deleted.");
            // The transaction's lines are handed to SaveChildren as an empty list before the
            // transaction row is deleted, and the invoice row is deleted last.
            SaveChildren(new List<DOProductTransactionLine>(), "ProductTransactionID", invoice.ProductTransactionID, s);
            Delete<DOProductTransaction>(invoice.ProductTransactionID, s);
            s.Delete(invoice);
        });

        public void SwapCustomerPendingInvoice(int invoiceID, int targetCustomerID)
        {
            var invoice = Get<DOCustomerInvoice>(invoiceID);
            // Only the customer changes; the invoice keeps its lines, totals and contacts, and
            // SaveCustomerInvoice refuses a posted one.
            invoice.CustomerID = targetCustomerID;
            SaveCustomerInvoice(invoice);
        }

        // A pending copy for the customer with a copy of the lines, their costs refreshed when updateCosts.
        public DOCustomerInvoice DuplicateCustomerInvoice(int invoiceID, int customerID, bool updateCosts)
        {
            // The invoice copy keeps the original's ProductTransactionID only long enough to load
            // the source transaction.
            var copy = Duplicate(Get<DOCustomerInvoice>(invoiceID));
            var tran = Duplicate(new BRProducts().GetProductTransactionByID(copy.ProductTransactionID));
            // The lines are duplicated one by one so that the copy shares no line objects with the
            // original transaction.
            tran.Lines = tran.Lines.Select(Duplicate).ToList();
            // With updateCosts each line takes the product's current CostPrice; otherwise it keeps
            // the copied cost.
            tran.Lines.ForEach(l => l.UnitCost = updateCosts ? Get<DOProduct>(l.ProductID).CostPrice : l.UnitCost);
            // Clearing the posted flags lets the copy pass the posted checks when it is saved and
            // later posted.
            tran.IsPosted = copy.IsPosted = false;
            tran.AuditNumber = copy.AuditNumber = 0;
            copy.CustomerID = customerID;
            // A null number skips the uniqueness check, so the copy is saved without a number.
            copy.InvoiceNumber = null;
            // Totals are recomputed from the copied lines at current tax rates. The null contacts
            // keep the contact IDs copied from the original.
            return SaveCustomerInvoiceAtomic(copy, tran, null, null);
        }

        /// <summary>
        /// The invoice is saved, totals included, before Post reads TotalAmount and checks the
        /// stored posted flag.
        /// </summary>
        public DOCustomerInvoice PostCustomerInvoiceAtomic(DOCustomerInvoice invoice, DOProductTransaction tran, DOContactDetail chargeTo, DOContactDetail deliverTo) => Run(null, s =>
        {
            SaveCustomerInvoiceAtomic(invoice, tran, chargeTo, deliverTo);
            return Post(invoice, tran, s);
        });

        /// <summary>
        /// Each invoice is posted with its stored transaction, in the order of the IDs; the first
        /// failing Require stops the loop at that invoice.
        /// </summary>
        public void PostCustomerInvoicesAtomic(List<int> invoiceIDs) =>
            Run(null, s => invoiceIDs.Select(id => Get<DOCustomerInvoice>(id, s)).ToList().ForEach(i => Post(i, new BRProducts().GetProductTransactionByID(i.ProductTransactionID), s)));

        // Stock goes out (a credit note's back in), then debtors, sales and tax.
        private DOCustomerInvoice Post(DOCustomerInvoice invoice, DOProductTransaction tran, ISession s)
        {
            // Checks the stored row through s, so a second post of the same invoice is refused.
            Require(!IsPosted(invoice, s), "The invoice is already posted.");
            new BRProducts().PostTransaction(tran, s);
            // A credit note gets −1, which reverses every amount below.
            var sign = invoice.IsCreditNote ? -1 : 1;
            // For an invoice with one line of net 100 and tax 15: Debtors debit 115 and open 115,
            // Sales credit 100, Tax credit 15 tagged with the line's tax group. Tax is computed
            // again here from the lines, so the journals balance only when it matches the
            // TotalAmount stored at save time; PostJournals refuses otherwise. A null invoice
            // number leaves the description as "Invoice ".
            invoice.AuditNumber = PostToCustomer(invoice.CustomerID, invoice.InvoiceDate, "Invoice " + invoice.InvoiceNumber, sign * invoice.TotalAmount, sign * invoice.TotalAmount, s,
                tran.Lines.SelectMany(l => new[] { Journal("Sales", -sign * Net(l), s), Journal("Tax", -sign * Tax(l, invoice.InvoiceDate), s, l.TaxGroupID) }).ToArray());
            // The flag is set only after the journals and the customer rows have been written.
            invoice.IsPosted = true;
            Save(invoice, s);
            return invoice;
        }

        private DOFinJournal Journal(string account, decimal amount, ISession s, int taxGroupID = 0)
        {
            var financial = new BRFinancial();
            // The journal is dated today and has no description; PostToCustomer overwrites both.
            return financial.Journal(financial.GetControlAccount(account, s), amount, DateTime.Today, FinJournalSource.Customer, null, taxGroupID);
        }

        // Posts debtors (amount) against the journals under a new customer audit number, dated and described as given, and writes
        // the customer's audit row and the open item of what stays open.
        private int PostToCustomer(int customerID, DateTime date, string description, decimal amount, decimal open, ISession s, params DOFinJournal[] journals)
        {
            // The debtors journal is appended to the given ones, and any journal with both sides
            // zero is dropped. A line with zero tax, for example, adds no Tax journal.
            var all = journals.Concat(new[] { Journal("Debtors", amount, s) }).Where(j => j.Debit != j.Credit).ToList();
            // Every journal takes the posting date and description, which replaces the today date
            // that Journal gave.
            all.ForEach(j => { j.TransactionDate = j.EnteredDate = date; j.Description = description; });
            // All journals share the one Customer audit number that PostJournals returns.
            var audit = new BRFinancial().PostJournals(all, AuditNumType.Customer, s);
            // No open item is written when nothing stays open, for example a receipt with no
            // unallocated rest.
            if (open != 0)
                Save(New<DOCustomerOpen>(o => { o.CustomerID = customerID; o.AuditNumber = audit; o.TransactionDate = date; o.Amount = o.Outstanding = open; }), s);
            // The audit row is always written, with the signed amount, which
            // GetCustomerBalanceByYear later sums.
            Save(New<DOCustomerAudit>(a => { a.CustomerID = customerID; a.AuditNumber = audit; a.TransactionDate = date; a.Description = description; a.Amount = amount; }), s);
            return audit;
        }

        /// <summary>
        /// Both date bounds are inclusive.
        /// </summary>
        public List<DOCustomerAudit> GetCustomerAuditsByCustomerIDTransactionDate(int customerID, DateTime dateFrom, DateTime dateTo) =>
            List<DOCustomerAudit>(a => a.CustomerID == customerID && a.TransactionDate >= dateFrom && a.TransactionDate <= dateTo);

        #endregion

        #region Backorders, receipts and balances

        public void SaveCustomerBackorderLine(DOCustomerBackorder backOrder, DOProductTransactionLine line)
        {
            // The backorder points at the source line and its product;
            // GenerateInvoicesFromFilledBackorders later copies that line.
            backOrder.ProductTransactionLineID = line.ProductTransactionLineID;
            backOrder.ProductID = line.ProductID;
            // Only a new backorder (ID 0) gets today's date; a stored one keeps its date.
            backOrder.BackorderDate = backOrder.CustomerBackorderID > 0 ? backOrder.BackorderDate : DateTime.Today;
            Save(backOrder);
        }

        /// <summary>
        /// customerID of zero or less spans all customers, and the held choice goes through
        /// IsShown. Each row loads its customer and product with a separate Get.
        /// </summary>
        public List<DOCustomerBackorderResult> GetCustomerBackorderResults(int customerID, DateTime dateFrom, DateTime dateTo, bool includeHeld, bool includeUnheld, BackorderOrderBy backorderOrderBy, OrderByDirection orderByDirection) =>
            List<DOCustomerBackorder>(b => (customerID <= 0 || b.CustomerID == customerID) && b.BackorderDate >= dateFrom && b.BackorderDate <= dateTo).Where(b => IsShown(b.IsHeld, includeHeld, includeUnheld))
                .Select(b => new DOCustomerBackorderResult
                {
                    CustomerBackorderID = b.CustomerBackorderID, CustomerID = b.CustomerID, CustomerName = Get<DOCustomer>(b.CustomerID).CustomerName, ProductCode = Get<DOProduct>(b.ProductID).ProductCode, Quantity = b.Quantity, IsHeld = b.IsHeld
                }).ToList();

        public DOCustomerBackorder GetCustomerBackorderByBackorderID(int backorderID) => Get<DOCustomerBackorder>(backorderID);

        /// <summary>
        /// All deletions happen in one Run.
        /// </summary>
        public void DeleteCustomerBackorderLines(List<int> backorderLineList) => Run(null, s => backorderLineList.ForEach(id => Delete<DOCustomerBackorder>(id, s)));

        public void HoldUnholdBackorderLines(List<int> transactionLineIDList, bool holdLine) =>
            Run(null, s => s.Query<DOCustomerBackorder>().Where(b => transactionLineIDList.Contains(b.ProductTransactionLineID)).ToList().ForEach(b => b.IsHeld = holdLine));

        public List<DOCustomerBackorder> GenerateFillableBackorders() =>
            List<DOCustomerBackorder>(b => !b.IsHeld).Where(b => List<DOProductStock>(x => x.ProductID == b.ProductID).Sum(x => x.OnHand) >= b.Quantity).ToList();

        // A pending invoice a customer, with the lines as they were but the quantities backordered.
        public void GenerateInvoicesFromFilledBackorders(List<DOCustomerBackorder> backorders, DateTime invoiceDate) => Run(null, s =>
        {
            // Backorders are grouped by customer, so each customer gets one pending invoice
            // holding all of its lines.
            var products = new BRProducts();
            foreach (var group in backorders.GroupBy(b => b.CustomerID))
            {
                var tran = products.CreateProductTransaction(ProductTransactionType.Invoice);
                // Each line is a duplicate of the original line with its quantity replaced by the
                // backordered quantity.
                tran.Lines = group.Select(b => { var l = Duplicate(products.GetProductTransactionLineByLineID(b.ProductTransactionLineID)); l.Quantity = b.Quantity; return l; }).ToList();
                // The invoice takes its source location from the first line's original
                // transaction; a group always has at least one line.
                tran.LocationFromID = products.GetProductTransactionByID(tran.Lines[0].ProductTransactionID).LocationFromID;
                var invoice = CreateCustomerInvoice();
                invoice.CustomerID = group.Key;
                // The invoice and its transaction share the given date.
                invoice.InvoiceDate = tran.TransactionDate = invoiceDate;
                SaveCustomerInvoiceAtomic(invoice, tran, null, null);
                // The backorders are deleted only after the invoice has been saved.
                group.ToList().ForEach(b => Delete<DOCustomerBackorder>(b.CustomerBackorderID, s));
            }
        });

        /// <summary>
        /// Negative outstanding items, such as unallocated receipts, are included; only zero ones
        /// are left out.
        /// </summary>
        public List<DOCustomerOpen> GetCustomerPaymentsOutstanding(int customerID) => List<DOCustomerOpen>(o => o.CustomerID == customerID && o.Outstanding != 0);

        public DOCustomerOpen GetCustomerPaymentOutstandingByAuditNumber(int customerID, int auditNumber) => First<DOCustomerOpen>(o => o.CustomerID == customerID && o.AuditNumber == auditNumber);

        /// <summary>
        /// The date filter runs in memory on the outstanding items, with both bounds inclusive.
        /// </summary>
        public List<DOCustomerOpen> GetCustomerOutstandingByCustomerIDTransactionDate(int customerID, DateTime dateFrom, DateTime dateTo) =>
            GetCustomerPaymentsOutstanding(customerID).Where(o => o.TransactionDate >= dateFrom && o.TransactionDate <= dateTo).ToList();

        /// <summary>
        /// Only Payment is copied onto the stored rows; Outstanding changes later in
        /// ReceiveCustomerPayments.
        /// </summary>
        public void SaveCustomerPayments(List<DOCustomerOpen> payments) => Run(null, s => payments.ForEach(p => s.Get<DOCustomerOpen>(p.CustomerOpenID).Payment = p.Payment));

        // The unallocated rest stays open as a credit; the cashbook keeps the receipt for the bank reconciliation.
        public void ReceiveCustomerPayments(List<DOCustomerOpen> payments, decimal unAllocatedPayment, DOCustomer customer, int paymentMethod, DateTime paymentDate, int finAccountID, int auditNum, string bankRecPayee, string reference) => Run(null, s =>
        {
            // Payments of 60 and 40 with 10 unallocated give a total of 110.
            var total = payments.Sum(p => p.Payment) + unAllocatedPayment;
            // For that example the bank account is debited 110, Debtors is credited 110, and an
            // open item of −10 is left as a credit. The bank journal needs only the account ID, so
            // a stub account object carries it.
            var audit = PostToCustomer(customer.CustomerID, paymentDate, "Receipt " + reference, -total, -unAllocatedPayment, s,
                new BRFinancial().Journal(new DOFinAccountGL { FinAccountGLID = finAccountID }, total, paymentDate, FinJournalSource.Customer, null));
            // Each allocation lowers the open item's Outstanding and clears its Payment.
            payments.ForEach(p => { var open = s.Get<DOCustomerOpen>(p.CustomerOpenID); open.Outstanding -= p.Payment; open.Payment = 0; });
            // The bank line is saved as already posted, with the receipt's audit number, so
            // cashbook posting will not post it again.
            Save(New<DOFinBankStatementTran>(t =>
            {
                t.BankAccountID = finAccountID; t.TransactionDate = paymentDate; t.Amount = total; t.Payee = bankRecPayee; t.Reference = reference; t.AuditNumber = audit; t.IsPosted = true;
            }), s);
        });

        public DOCustomerBalance GetCustomerBalanceByYear(int customerID, int branchID, DateTime balanceForYear, ISession session)
        {
            // Only audit rows before the end of the year starting at balanceForYear are read.
            var audits = List<DOCustomerAudit>(a => a.CustomerID == customerID && a.TransactionDate < balanceForYear.AddYears(1), session);
            // Opening is what came before the start; closing is everything read. Rows of −50
            // before the start and 200 within the year give opening −50, movement 200 and closing
            // 150.
            var opening = audits.Where(a => a.TransactionDate < balanceForYear).Sum(a => a.Amount);
            return new DOCustomerBalance { CustomerID = customerID, OpeningBalance = opening, Movement = audits.Sum(a => a.Amount) - opening, ClosingBalance = audits.Sum(a => a.Amount) };
        }

        // Outstanding by age: under 30 days, 30 to 59, 60 to 89, 90 or more.
        public DOCustomerBalances GetCustomerBalances(int customerID, DateTime currentDate)
        {
            var open = GetCustomerPaymentsOutstanding(customerID);
            // Age is whole and fractional days from TransactionDate to currentDate, in half-open
            // bands: an item 45 days old goes to Days30. A future-dated item has negative age and
            // falls in Current because that band starts at int.MinValue.
            Func<int, int, decimal> aged = (from, to) => open.Where(o => (currentDate - o.TransactionDate).TotalDays >= from && (currentDate - o.TransactionDate).TotalDays < to).Sum(o => o.Outstanding);
            return new DOCustomerBalances
            {
                CustomerID = customerID, Current = aged(int.MinValue, 30), Days30 = aged(30, 60), Days60 = aged(60, 90), Days90Plus = aged(90, int.MaxValue), Total = open.Sum(o => o.Outstanding)
            };
        }

        #endregion

        /// <summary>
        /// The budget is keyed by customer and the financial-year date.
        /// </summary>
        public DOCustomerBudget GetCustomerBudget(DateTime financialYear, int customerID) => First<DOCustomerBudget>(b => b.CustomerID == customerID && b.FinancialYear == financialYear);

        public DOCustomerBudget CreateCustomerBudget(DateTime financialYear, int customerID) => New<DOCustomerBudget>(b => { b.FinancialYear = financialYear; b.CustomerID = customerID; });

        public void SaveCustomerBudget(DOCustomerBudget budget) => Save(budget);

        public void PostCustomerAdjustmentAtomic(int taxGroupID, int finAccountID, DateTime transactionDate, decimal totalAmount, decimal taxAmount, DOCustomer customer, string details, string reference) => throw new NotImplementedException();

        public void PostCustomerFinanceChargesAtomic(DateTime transactionDate, Dictionary<int, decimal> customers, string details) => throw new NotImplementedException();

        public void PostCustomerMatchInvoiceCreditNoteAtomic(List<DOCustomerOpen> matches) => throw new NotImplementedException();

        public List<DOCustomer> GetCustomerLabels(IList<DOReportParameter> parameters) => throw new NotImplementedException();

        public void SaveCustomerLabels(IList<DOCustomer> customers) => throw new NotImplementedException();

        public string EmailCustomerInvoice(DOCustomerInvoice invoice) => throw new NotImplementedException();

        public string EmailCustomerReceipt(DOReport report, DOCustomerOpen customerOpen) => throw new NotImplementedException();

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

        /// <summary>
        /// Passes the widest date range, no filter, page index 0 and page size 0 to the paged
        /// query, and discards the count.
        /// </summary>
        public List<DOCustomerProduct> GetCustomerProducts(int customerID) => GetCustomerProductsPaged(customerID, DateTime.MinValue, DateTime.MaxValue, null, 0, 0, out _);

        /// <summary>
        /// Only posted invoices in the inclusive range count. Line quantities of credit notes are
        /// negated on the loaded line objects, so Net subtracts them too: 5 units at 2 invoiced and
        /// 2 credited give a quantity of 3 and an amount of 6. Products are grouped, then the
        /// filter over code and description and the ordering by code apply before Page.
        /// </summary>
        public List<DOCustomerProduct> GetCustomerProductsPaged(int customerID, DateTime dateFrom, DateTime dateTo, string filter, int pageIndex, int pageSize, out long totalPageCount) =>
            Page(List<DOCustomerInvoice>(i => i.CustomerID == customerID && i.IsPosted && i.InvoiceDate >= dateFrom && i.InvoiceDate <= dateTo)
                .SelectMany(i => new BRProducts().GetProductTransactionLinesByTransactionID(i.ProductTransactionID).Select(l => { l.Quantity *= i.IsCreditNote ? -1 : 1; return l; }))
                .GroupBy(l => l.ProductID, (id, g) => { var p = Get<DOProduct>(id); return new DOCustomerProduct { ProductID = id, ProductCode = p.ProductCode, Description = p.Description, Quantity = g.Sum(l => l.Quantity), Amount = g.Sum(Net) }; })
                .Where(p => Matches(filter, p.ProductCode, p.Description)).OrderBy(p => p.ProductCode), pageIndex, pageSize, out totalPageCount);

    }
}
