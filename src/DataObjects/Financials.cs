/*
 * Carries general-ledger, journal, bank, currency and tax data as DOBase property bags with no
 * logic of their own. Some parents nest their children as lists: a batch holds journals, a tax
 * group holds group-rate links, and a GL account holds consolidation codes; a currency holds its
 * latest rate object. Everything else links by integer ID fields. Money is mostly decimal while
 * exchange rates, tax rates and sort numbers are double, so arithmetic that mixes them needs an
 * explicit cast.
 */
using System;
using System.Collections.Generic;
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.Financials
{
    public class DOCurrency : DOBase
    {
        public int CurrencyID { get; set; }
        public string CurrencyCode { get; set; }
        public string Description { get; set; }
        public bool IsBase { get; set; }
        public bool IsMajor { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// A nested object rather than an ID, so it can be null when no rate is sent; nothing here
        /// ties its CurrencyID to this currency's CurrencyID.
        /// </summary>
        public DOCurrencyRate LatestRate { get; set; }
    }

    public class DOCurrencyRate : DOBase
    {
        public int CurrencyRateID { get; set; }
        public int CurrencyID { get; set; }
        public DateTime RateDate { get; set; }
        /// <summary>
        /// A double, so converting a decimal amount needs a cast: 100.00m * (decimal)0.65 gives
        /// 65.00. Which direction the rate converts is not fixed by this class.
        /// </summary>
        public double ExchangeRate { get; set; }
    }

    public class DOFinAccountGL : DOBase
    {
        public int FinAccountGLID { get; set; }
        public string AccountCode { get; set; }
        public string AccountName { get; set; }
        /// <summary>
        /// Together with IsGroup this forms the account tree; being a plain int it cannot be null,
        /// so a top-level account carries 0 when left unset.
        /// </summary>
        public int ParentID { get; set; }
        public bool IsGroup { get; set; }
        public bool IsHidden { get; set; }
        public bool IsBank { get; set; }
        public bool IsControl { get; set; }
        /// <summary>
        /// A double, so an account can be placed between two others, for example 1.5 between 1 and
        /// 2, without renumbering them.
        /// </summary>
        public double SortNumber { get; set; }
        public int CurrencyID { get; set; }
        public GLAccountType AccountType { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Null until assigned; each child also carries FinAccountGLID, and nothing here keeps it
        /// equal to this account's ID.
        /// </summary>
        public List<DOFinAccountConsolidation> Consolidations { get; set; }
    }

    public class DOFinAccountBank : DOBase
    {
        public int FinAccountBankID { get; set; }
        public int FinAccountGLID { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankName { get; set; }
        public int CountryID { get; set; }
    }

    /// <summary>
    /// Keeps ParentID, SortNumber and IsGroup from the account, so a receiver can rebuild the
    /// hierarchy from a flat list, and adds a decimal Balance that DOFinAccountGL does not have.
    /// </summary>
    public class DOFinAccountGLResult : DOBase
    {
        public int FinAccountGLID { get; set; }
        public string AccountCode { get; set; }
        public string AccountName { get; set; }
        public int ParentID { get; set; }
        public double SortNumber { get; set; }
        public bool IsGroup { get; set; }
        public decimal Balance { get; set; }
    }

    public class DOFinAccountBalance : DOBase
    {
        public int FinAccountGLID { get; set; }
        public decimal OpeningBalance { get; set; }
        public decimal Movement { get; set; }
        /// <summary>
        /// Nothing forces ClosingBalance to equal OpeningBalance plus Movement: 500.00 opening with
        /// -120.00 movement is consistent only with 380.00, but any value is accepted.
        /// </summary>
        public decimal ClosingBalance { get; set; }
    }

    public class DOFinAccountBudget : DOMonthlyBudget
    {
        public int FinAccountBudgetID { get; set; }
        public int FinAccountGLID { get; set; }
        /// <summary>
        /// The year is a full DateTime, so two budgets for the same year match only if their
        /// senders use the same day and time within it.
        /// </summary>
        public DateTime FinancialYear { get; set; }
        public int BudgetTypeID { get; set; }
        public int BranchID { get; set; }
    }

    public class DOFinAccountConsolidation : DOBase
    {
        public int FinAccountConsolidationID { get; set; }
        public int FinAccountGLID { get; set; }
        public string ConsolidationCode { get; set; }
    }

    public class DOFinJournal : DOBase
    {
        public int FinJournalID { get; set; }
        public int FinJournalBatchID { get; set; }
        public int FinAccountGLID { get; set; }
        /// <summary>
        /// PostedDate is non-nullable, so an unposted line still carries a date, DateTime.MinValue
        /// if never set; IsPosted is what says whether posting happened.
        /// </summary>
        public DateTime EnteredDate { get; set; }
        public DateTime TransactionDate { get; set; }
        public DateTime PostedDate { get; set; }
        /// <summary>
        /// Debit and Credit are two fields, not one signed amount, and nothing here stops both
        /// being non-zero on the same line.
        /// </summary>
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        /// <summary>
        /// No currency is recorded on the journal itself, and relating this decimal to a double
        /// ExchangeRate needs a cast.
        /// </summary>
        public decimal ForeignAmount { get; set; }
        public FinJournalSource Source { get; set; }
        public int AuditNumber { get; set; }
        public int BranchID { get; set; }
        public int TaxGroupID { get; set; }
        public string Reference { get; set; }
        public string Description { get; set; }
        public bool IsPosted { get; set; }
    }

    public class DOFinJournalBatch : DOBase
    {
        public int FinJournalBatchID { get; set; }
        public string BatchCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The batch has its own IsPosted flag as well as one on each journal; nothing here keeps
        /// them in agreement.
        /// </summary>
        public bool IsPosted { get; set; }
        /// <summary>
        /// Null until assigned; each journal also carries FinJournalBatchID, which is not checked
        /// against this batch.
        /// </summary>
        public List<DOFinJournal> Journals { get; set; }
    }

    public class DOFinBankStatementTran : DOBase
    {
        public int FinBankStatementTranID { get; set; }
        public int BankAccountID { get; set; }
        public int FinAccountGLID { get; set; }
        public DateTime TransactionDate { get; set; }
        public decimal Amount { get; set; }
        public string Payee { get; set; }
        public string Reference { get; set; }
        public bool IsPosted { get; set; }
        /// <summary>
        /// Ticked, reconciled and posted are independent flags, so the class accepts any
        /// combination, including reconciled but not ticked.
        /// </summary>
        public bool IsTicked { get; set; }
        public bool IsReconciled { get; set; }
        public int AuditNumber { get; set; }
        public int RecAuditNumber { get; set; }
        public string BankStatementReference { get; set; }
    }

    public class DOFinBankStatementImport : DOBase
    {
        public int FinBankStatementImportID { get; set; }
        public int BankAccountID { get; set; }
        public DateTime TransactionDate { get; set; }
        /// <summary>
        /// A single Amount with no Debit/Credit pair, so direction has no separate field.
        /// </summary>
        public decimal Amount { get; set; }
        public string Payee { get; set; }
        public string Reference { get; set; }
        public bool IsActive { get; set; }
        public bool IsProcessed { get; set; }
    }

    public class DOFinBankStatementImportRule : DOBase
    {
        public int FinBankStatementImportRuleID { get; set; }
        /// <summary>
        /// Lets rules nest; as a plain int a top-level rule carries 0 if unset.
        /// </summary>
        public int ParentRuleID { get; set; }
        public int BankAccountID { get; set; }
        /// <summary>
        /// This class does not define how MatchText is compared with an import's Payee or
        /// Reference.
        /// </summary>
        public string MatchText { get; set; }
        public int FinAccountGLID { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOFinDailyBanking : DOBase
    {
        public int FinDailyBankingID { get; set; }
        public DateTime TransactionDate { get; set; }
        public int BankAccountID { get; set; }
        public int PaymentMethodID { get; set; }
        public int PaymentGroupID { get; set; }
        public int AuditNumber { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }
        public string Reference { get; set; }
        public string Notes { get; set; }
        public string BankRef { get; set; }
        public string BankBranchRef { get; set; }
        /// <summary>
        /// Both IDs can be set at once; nothing here makes them exclusive.
        /// </summary>
        public int CustomerID { get; set; }
        public int SupplierID { get; set; }
        public string Details2 { get; set; }
        public bool IsBanked { get; set; }
    }

    public class DOFinPaymentReceiptPayee : DOBase
    {
        public int FinPaymentReceiptPayeeID { get; set; }
        /// <summary>
        /// One class serves both directions, and this flag is the only thing that tells them apart.
        /// </summary>
        public bool IsPayment { get; set; }
        public int BankAccountID { get; set; }
        public string PayeeName { get; set; }
        public int FinAccountGLID { get; set; }
    }

    public class DOFinReprintReport : DOBase
    {
        public int FinReprintReportID { get; set; }
        public string ReportName { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Reference { get; set; }
    }

    public class DOFinReprintReportTransactionAudit : DOBase
    {
        public int FinReprintReportTransactionAuditID { get; set; }
        public int FinReprintReportID { get; set; }
        public int AuditNumber { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }
    }

    public class DOFinTaxDetail : DOBase
    {
        public int FinTaxGroupID { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Two separate totals are stored; no net figure is kept.
        /// </summary>
        public decimal TaxCollected { get; set; }
        public decimal TaxPaid { get; set; }
    }

    public class DOFinTaxGroup : DOBase
    {
        public int FinTaxGroupID { get; set; }
        public string GroupCode { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// These are link rows holding IDs, not DOFinTaxRate objects, so the rate itself has to be
        /// found through FinTaxRateID.
        /// </summary>
        public List<DOFinTaxGroupRate> Rates { get; set; }
    }

    public class DOFinTaxGroupRate : DOBase
    {
        public int FinTaxGroupRateID { get; set; }
        public int FinTaxGroupID { get; set; }
        public int FinTaxRateID { get; set; }
        public int FinTaxRegionID { get; set; }
    }

    public class DOFinTaxRate : DOBase
    {
        public int FinTaxRateID { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// A double, so applying it to a decimal amount needs a cast, as with ExchangeRate.
        /// </summary>
        public double Rate { get; set; }
        /// <summary>
        /// Several rates can exist with different effective dates; choosing the one in force on a
        /// given day is not done here.
        /// </summary>
        public DateTime EffectiveDate { get; set; }
        public int FinAccountGLID { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOFinTaxRegion : DOBase
    {
        public int FinTaxRegionID { get; set; }
        public string RegionName { get; set; }
        /// <summary>
        /// A plain int, so a top-level region carries 0 if unset.
        /// </summary>
        public int ParentRegionID { get; set; }
        public int CountryID { get; set; }
    }
}
