/*
 * Data objects for customers and their audits, backorders, balances, budgets, contract rates,
 * invoices, quotes, open items, products and periodic charges. They are property bags derived from
 * DOBase, or from DOMonthlyBudget for budgets. Related records are linked by integer IDs such as
 * CustomerID and ProductTransactionID, not by object references. The Result types are flattened
 * rows that carry display values like CustomerName and ProductCode instead of related objects.
 */
using System;
using System.Collections.Generic;
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.Customers
{
    /// <summary>
    /// ChargeToContactID and DeliverToContactID here mirror the same pair on DOCustomerDocument.
    /// </summary>
    public class DOCustomer : DOBase
    {
        public int CustomerID { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerIDNatural { get; set; }
        public string CustomerName { get; set; }
        public int CustomerGroupID { get; set; }
        public int CustomerTypeID { get; set; }
        public int ChargeToContactID { get; set; }
        public int DeliverToContactID { get; set; }
        public decimal CreditLimit { get; set; }
        public string Email { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOCustomerAudit : DOBase
    {
        public int CustomerAuditID { get; set; }
        public int CustomerID { get; set; }
        public DateTime TransactionDate { get; set; }
        public int AuditNumber { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
    }

    public class DOCustomerBackorder : DOBase
    {
        public int CustomerBackorderID { get; set; }
        public int CustomerID { get; set; }
        public int ProductTransactionLineID { get; set; }
        public int ProductID { get; set; }
        /// <summary>
        /// Quantities are double while money is decimal, here and in DOCustomerProduct.
        /// </summary>
        public double Quantity { get; set; }
        public DateTime BackorderDate { get; set; }
        public bool IsHeld { get; set; }
    }

    /// <summary>
    /// Carries CustomerName and ProductCode for display in place of the ProductID kept on
    /// DOCustomerBackorder.
    /// </summary>
    public class DOCustomerBackorderResult : DOBase
    {
        public int CustomerBackorderID { get; set; }
        public int CustomerID { get; set; }
        public string CustomerName { get; set; }
        public string ProductCode { get; set; }
        public double Quantity { get; set; }
        public bool IsHeld { get; set; }
    }

    public class DOCustomerBalance : DOBase
    {
        public int CustomerID { get; set; }
        public decimal OpeningBalance { get; set; }
        public decimal Movement { get; set; }
        public decimal ClosingBalance { get; set; }
    }

    /// <summary>
    /// Splits a customer's balance into Current, Days30, Days60 and Days90Plus buckets, with a
    /// separate Total.
    /// </summary>
    public class DOCustomerBalances : DOBase
    {
        public int CustomerID { get; set; }
        public decimal Current { get; set; }
        public decimal Days30 { get; set; }
        public decimal Days60 { get; set; }
        public decimal Days90Plus { get; set; }
        public decimal Total { get; set; }
    }

    /// <summary>
    /// Inherits its per-month amounts from DOMonthlyBudget and adds the customer and financial year
    /// keys.
    /// </summary>
    public class DOCustomerBudget : DOMonthlyBudget
    {
        public int CustomerBudgetID { get; set; }
        public int CustomerID { get; set; }
        public DateTime FinancialYear { get; set; }
    }

    public class DOCustomerContractRate : DOBase
    {
        public int CustomerContractRateID { get; set; }
        public int CustomerID { get; set; }
        /// <summary>
        /// RateType and EntityID are read together, with RateType taking one of the
        /// ProductPricingLevelType values.
        /// </summary>
        public ProductPricingLevelType RateType { get; set; }
        public int EntityID { get; set; }
        public decimal Price { get; set; }
    }

    // What an invoice and a quote share: the customer, the product transaction that holds the lines, and the contacts.
    public abstract class DOCustomerDocument : DOBase
    {
        public int CustomerID { get; set; }
        public int ProductTransactionID { get; set; }
        public int ChargeToContactID { get; set; }
        public int DeliverToContactID { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// Credit notes share this type and are marked by IsCreditNote.
    /// </summary>
    public class DOCustomerInvoice : DOCustomerDocument
    {
        public int CustomerInvoiceID { get; set; }
        public string InvoiceNumber { get; set; }
        public string OrderNumber { get; set; }
        public DateTime InvoiceDate { get; set; }
        public bool IsPosted { get; set; }
        public bool IsCreditNote { get; set; }
        public int AuditNumber { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TaxAmount { get; set; }
    }

    public class DOCustomerOpen : DOBase
    {
        public int CustomerOpenID { get; set; }
        public int CustomerID { get; set; }
        public int AuditNumber { get; set; }
        public DateTime TransactionDate { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Outstanding and Payment are stored beside the original Amount of the open item.
        /// </summary>
        public decimal Outstanding { get; set; }
        public decimal Payment { get; set; }
    }

    public class DOCustomerProduct : DOBase
    {
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public decimal Amount { get; set; }
    }

    public class DOCustomerQuote : DOCustomerDocument
    {
        public int CustomerQuoteID { get; set; }
        public string QuoteNumber { get; set; }
        public DateTime QuoteDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public int QuoteStatusID { get; set; }
    }

    public class DOCustomerResult : DOBase
    {
        public int CustomerID { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOPeriodicCharge : DOBase
    {
        public int PeriodicChargeID { get; set; }
        public PeriodicChargeEntityType EntityType { get; set; }
        public int EntityID { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// IntervalMonths is the spacing between charges, and NextChargeDate is when the next one
        /// falls.
        /// </summary>
        public int IntervalMonths { get; set; }
        public DateTime NextChargeDate { get; set; }
    }
}
