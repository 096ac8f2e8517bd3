using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Customers;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.DataObjects.ImportExport;
using Mellelix.DataObjects.Interfaces;
using Mellelix.DataObjects.Products;
using Mellelix.DataObjects.Reporting;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.Transient;
using NHibernate;

namespace Mellelix.BRGeneral
{
    public class BRFinancial : BRBase
    {
        public bool BankStatementImportExists(DOFinBankStatementImport importLine)
        {
            throw new NotImplementedException();
        }

        public decimal CalculateTaxAmount(int taxGroupID, int taxRegionID, decimal totalAmount, DateTime transactionDate, TaxModeType taxModeType)
        {
            throw new NotImplementedException();
        }

        public bool CanDeleteGLAccount(bool suppressExceptions, int accountID)
        {
            throw new NotImplementedException();
        }

        public void ChangeFinancialYear(DateTime newFinYear)
        {
            throw new NotImplementedException();
        }

        public DOReportDto CheckGLIntegrity()
        {
            throw new NotImplementedException();
        }

        public DOFinReprintReport CloseDailyBankings(DateTime closeDate, string bankRef, List<DOFinDailyBanking> bankings, DOFinAccountGL bankAccount)
        {
            throw new NotImplementedException();
        }

        public bool CloseOffBankRec(List<DOFinBankStatementTran> statementLines, DateTime closedDate, out int recAuditNum, string bankStatementReference)
        {
            throw new NotImplementedException();
        }

        public bool CloseOffTax(DateTime closeDate)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountBudget CreateAccountBudget(DateTime financialYear, DOLookupExternal budgetType, DOLookupExternal branch, DOFinAccountGL account)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountConsolidation CreateAndValidateConsolidationItem(string conAccItemCode, DOFinAccountGL account)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountBank CreateBankAccount()
        {
            throw new NotImplementedException();
        }

        public DOFinBankStatementImport CreateBankStatementImport(DOFinAccountGL bankAccount)
        {
            throw new NotImplementedException();
        }

        public DOFinBankStatementImportRule CreateBankStatementImportRule()
        {
            throw new NotImplementedException();
        }

        public DOFinBankStatementTran CreateBankStatementTran(DOFinAccountGL bankAccount)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountConsolidation CreateConsolidationAccountItem(string accountCode)
        {
            throw new NotImplementedException();
        }

        public DOCurrencyRate CreateCurrencyRate(DOCurrency currency, DateTime rateDate, double exRate)
        {
            throw new NotImplementedException();
        }

        public DOFinDailyBanking CreateDailyBanking(DateTime transactionDate, int bankAccountID, int paymentMethodID, int paymentGroupID, int auditNumber, decimal amount, string description, string reference, string notes, string bankRef, string bankBranchRef, int customerID, int supplierID, string details2)
        {
            throw new NotImplementedException();
        }

        public DOFinJournal CreateFinJournal(DateTime enteredDate, FinJournalSource source)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountGL CreateGLAccount()
        {
            throw new NotImplementedException();
        }

        public DOFinJournalBatch CreateJournalBatch()
        {
            throw new NotImplementedException();
        }

        public List<DOFinJournal> CreateOpenBalanceJournal(DOFinAccountGLResult finAccountGLResult, DateTime financialYearStart, DateTime financialYearEnd, List<DOFinJournal> journals, out bool showControlLinkWarning, int branchID)
        {
            throw new NotImplementedException();
        }

        public List<DOFinJournal> CreateOpenConversionJournals(DOFinAccountGLResult finAccountGLResult, DateTime conversionDate, List<DOFinJournal> journals, out bool showControlLinkWarning, int branchID)
        {
            throw new NotImplementedException();
        }

        public DOFinPaymentReceiptPayee CreatePaymentReceiptPayee(bool isPayment, int bankAccountID)
        {
            throw new NotImplementedException();
        }

        public DOFinReprintReport CreateReprintReport()
        {
            throw new NotImplementedException();
        }

        public DOFinTaxGroup CreateTaxGroup()
        {
            throw new NotImplementedException();
        }

        public DOFinTaxRate CreateTaxRate()
        {
            throw new NotImplementedException();
        }

        public DOFinTaxRegion CreateTaxRegion()
        {
            throw new NotImplementedException();
        }

        public void DeleteGLAccount(int accountID)
        {
            throw new NotImplementedException();
        }

        public void DeleteJournalBatch(int batchID)
        {
            throw new NotImplementedException();
        }

        public void DeleteStatementImport(int importLineID)
        {
            throw new NotImplementedException();
        }

        public void DeleteTaxGroup(DOFinTaxGroup taxGroup)
        {
            throw new NotImplementedException();
        }

        public void DeleteTaxRate(DOFinTaxRate taxRate)
        {
            throw new NotImplementedException();
        }

        public void DeleteTaxRegion(DOFinTaxRegion taxRegion)
        {
            throw new NotImplementedException();
        }

        public void DoLockOutDateCheck(DOFinBankStatementTran line)
        {
            throw new NotImplementedException();
        }

        public void FundsTransfer(List<DOFinBankStatementTran> statementLines)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountBalance GetAccountBalanceByYear(int accountID, int branchID, DateTime balanceForYear, ISession session)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountBudget GetAccountBudget(DateTime financialYear, DOLookupExternal budgetType, DOLookupExternal branch, int accountID)
        {
            throw new NotImplementedException();
        }

        public List<DOFinJournal> GetAccountTransactionsByDatePosted(int accountID, DateTime startDate, DateTime endDate, bool includeUnposted)
        {
            throw new NotImplementedException();
        }

        public List<DOFinAccountGLResult> GetAccountTree(bool getActive)
        {
            throw new NotImplementedException();
        }

        public List<int> GetAllAccountBudgetYears()
        {
            throw new NotImplementedException();
        }

        public List<DOFinAccountBudget> GetAllAccountBudgets(DateTime financialYear, DOLookupExternal budgetType, DOLookupExternal branch)
        {
            throw new NotImplementedException();
        }

        public List<DOFinAccountGL> GetAllBankAccounts()
        {
            throw new NotImplementedException();
        }

        public List<DOCurrency> GetAllCurrencies(bool includeObselete)
        {
            throw new NotImplementedException();
        }

        public List<DOFinBankStatementTran> GetBankStatementByDateRange(DOFinAccountGL bankAccount, DateTime filterDateFrom, DateTime filterDateTo)
        {
            throw new NotImplementedException();
        }

        public List<DOFinBankStatementTran> GetBankStatementCurrent(DOFinAccountGL bankAccount)
        {
            throw new NotImplementedException();
        }

        public List<DOFinBankStatementTran> GetBankStatementCurrentByTransactionDateTo(DOFinAccountGL bankAccount, DateTime dateTo)
        {
            throw new NotImplementedException();
        }

        public List<DOFinBankStatementImportRule> GetBankStatementImportRulesByParentRuleID(int parentRuleID, bool recursive)
        {
            throw new NotImplementedException();
        }

        public List<DOFinBankStatementImportRule> GetBankStatementImportRulesByParentRuleIDAndBankAccountID(int parentRuleID, int bankAccountID, bool includeAll)
        {
            throw new NotImplementedException();
        }

        public List<DOFinBankStatementImport> GetBankStatementImports(int bankAccountID, bool isActive, bool isProcessed)
        {
            throw new NotImplementedException();
        }

        public List<DOFinBankStatementTran> GetBankStatementReversableTransactions(DOFinAccountGL bankAccount, DateTime filterDateFrom, DateTime filterDateTo)
        {
            throw new NotImplementedException();
        }

        public string GetBankWebsite(string bankAccountNumber)
        {
            throw new NotImplementedException();
        }

        public DOCurrency GetBaseCurrency()
        {
            throw new NotImplementedException();
        }

        public DataTable GetChartCheckExceptions()
        {
            throw new NotImplementedException();
        }

        public List<DOCurrency> GetCurrencies(bool getActive)
        {
            throw new NotImplementedException();
        }

        public List<DOCurrency> GetCurrenciesWithRates(DateTime date, DateTime todaysDate)
        {
            throw new NotImplementedException();
        }

        public DOCurrency GetCurrencyByID(int currencyID)
        {
            throw new NotImplementedException();
        }

        public DOCurrencyRate GetCurrencyRateLatestAvailable(int currencyID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public List<DOFinDailyBanking> GetDailyBankings(int bankAccountID, int paymentGroupID)
        {
            throw new NotImplementedException();
        }

        public DOLookupExternal GetDefaultBranch()
        {
            throw new NotImplementedException();
        }

        public List<DOFinAccountBudget> GetEmptyAccountBudgets(DateTime financialYear, DOLookupExternal budgetType, DOLookupExternal branch)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountGL GetGLAccount(int accountID)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountGL GetGLAccountByCode(string accountCode)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountGL GetGLAccountCached(int accountID)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountGL GetGLAccountCachedLite(int accountID)
        {
            throw new NotImplementedException();
        }

        public string GetGLAccountCode(int accountID)
        {
            throw new NotImplementedException();
        }

        public List<DOFinAccountGL> GetGLAccounts()
        {
            throw new NotImplementedException();
        }

        public List<DOFinAccountGLResult> GetGLChartAccountsResult(int viewDefID, bool includeActive, bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public List<DOFinAccountGLResult> GetGLChartAccountsResult(int viewDefID, bool includeActive, bool includeInactive, bool includeForeignCurrencyBankAccPairs)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountGL GetGLForeignCurrencyAdjustAccount(int accountID)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountGL GetHiddenTotalingAccount(int groupAccountID)
        {
            throw new NotImplementedException();
        }

        public DOFinJournalBatch GetJournalBatchByID(int batchID)
        {
            throw new NotImplementedException();
        }

        public List<DOFinJournalBatch> GetJournalBatches()
        {
            throw new NotImplementedException();
        }

        public List<DOFinJournal> GetJournalsByAccountForDatesInclusive(int accountID, DateTime startDate, DateTime endDate, bool includeUnposted, int branchID)
        {
            throw new NotImplementedException();
        }

        public List<DOCurrency> GetMajorCurrencies()
        {
            throw new NotImplementedException();
        }

        public double GetNewSortNumber(int selectedAccountID, int nearestAccountID)
        {
            throw new NotImplementedException();
        }

        public List<DOFinAccountGLResult> GetOpeningBalanceFinancialAccounts(DateTime startDate, int branchID)
        {
            throw new NotImplementedException();
        }

        public List<DOFinPaymentReceiptPayee> GetPaymentReceiptPayees(bool includePayments, bool includeReceipts)
        {
            throw new NotImplementedException();
        }

        public List<DOFinReprintReportTransactionAudit> GetReprintReportTransactionsByReprintReportID(int reprintReportID)
        {
            throw new NotImplementedException();
        }

        public List<DOFinReprintReport> GetReprintReports()
        {
            throw new NotImplementedException();
        }

        public void GetTaxDetails(DateTime endDate, ref List<DOFinTaxDetail> taxDetailsList, int taxGroupID)
        {
            throw new NotImplementedException();
        }

        public List<DOFinTaxGroupRate> GetTaxGroupRates(int taxGroupID)
        {
            throw new NotImplementedException();
        }

        public List<DOFinTaxGroup> GetTaxGroups(bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public DOFinTaxRate GetTaxRateByTaxGroupID(int taxGroupID, DateTime transactionDate)
        {
            throw new NotImplementedException();
        }

        public DOFinTaxRate GetTaxRateByTaxGroupIDAndTaxRegionID(int taxGroupID, DateTime transactionDate, int regionID)
        {
            throw new NotImplementedException();
        }

        public List<DOFinTaxRate> GetTaxRates(bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public List<DOFinTaxRegion> GetTaxRegions()
        {
            throw new NotImplementedException();
        }

        public DOFinAccountGL GetTotalingAccount(DOFinAccountGL groupAccount)
        {
            throw new NotImplementedException();
        }

        public bool IsGLAccountCodeUnique(DOFinAccountGL account)
        {
            throw new NotImplementedException();
        }

        public bool IsJournalBatchCodeUnique(string batchCode)
        {
            throw new NotImplementedException();
        }

        public bool IsTaxRegionContainedWithin(int taxRegionID, DOFinTaxRegion parentRegion)
        {
            throw new NotImplementedException();
        }

        public void MoveGLAccount(DOFinAccountGLResult droppedAtAccount, DOFinAccountGLResult nearestAccount, DOFinAccountGLResult droppedAccount)
        {
            throw new NotImplementedException();
        }

        public void PerformForeignCurrencyRevaluations(DateTime revaluationDate)
        {
            throw new NotImplementedException();
        }

        public void PostBankStatementTrans(List<DOFinBankStatementTran> statementTransactions)
        {
            throw new NotImplementedException();
        }

        public void PostCashbookPaymentReceipt(List<DOFinBankStatementTran> transactions, DOFinPaymentReceiptPayee payee)
        {
            throw new NotImplementedException();
        }

        public void PostFundsTransfer(DateTime transactionDate, int sourceAccountID, int targetAccountID, decimal fromAmount, decimal toAmount, string reference, string notes)
        {
            throw new NotImplementedException();
        }

        public void PostJournalBatch(int batchID, DateTime postDate)
        {
            throw new NotImplementedException();
        }

        public void ReSortChartOfAccounts(List<DOFinAccountGL> accounts, bool suppressValidation)
        {
            throw new NotImplementedException();
        }

        public void ReverseTransaction(DOFinBankStatementTran original)
        {
            throw new NotImplementedException();
        }

        public void SaveAccountBudget(DOFinAccountBudget budget)
        {
            throw new NotImplementedException();
        }

        public void SaveAllAccountBudgets(List<DOFinAccountBudget> budgets)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountBank SaveBankAccount(DOFinAccountBank account)
        {
            throw new NotImplementedException();
        }

        public void SaveBankStatementImport(DOFinBankStatementImport importLine)
        {
            throw new NotImplementedException();
        }

        public int SaveBankStatementImportRule(DOFinBankStatementImportRule importRule)
        {
            throw new NotImplementedException();
        }

        public void SaveBankStatementImportRules(List<DOFinBankStatementImportRule> importRules, int bankAccountID)
        {
            throw new NotImplementedException();
        }

        public void SaveBankStatementTrans(List<DOFinBankStatementTran> statementTransactions)
        {
            throw new NotImplementedException();
        }

        public void SaveCurrency(DOCurrency currency)
        {
            throw new NotImplementedException();
        }

        public void SaveCurrencyRate(DOCurrencyRate rate)
        {
            throw new NotImplementedException();
        }

        public void SaveDailyBankings(List<DOFinDailyBanking> dbs)
        {
            throw new NotImplementedException();
        }

        public void SaveFinJournalsWithValidate(List<DOFinJournal> journals)
        {
            throw new NotImplementedException();
        }

        public void SaveFundsTransfer(DateTime transactionDate, int sourceAccountID, int targetAccountID, decimal fromAmount, decimal toAmount, string reference, string notes)
        {
            throw new NotImplementedException();
        }

        public DOFinAccountGL SaveGLAccount(DOFinAccountGL account, bool suppressValidation)
        {
            throw new NotImplementedException();
        }

        public void SaveJournalBatch(DOFinJournalBatch journalBatch, bool suppressValidation)
        {
            throw new NotImplementedException();
        }

        public DOFinPaymentReceiptPayee SavePaymentReceiptPayee(DOFinPaymentReceiptPayee payee)
        {
            throw new NotImplementedException();
        }

        public void SaveReprintReport(DOFinReprintReport report)
        {
            throw new NotImplementedException();
        }

        public int SaveTaxGroup(DOFinTaxGroup taxGroup)
        {
            throw new NotImplementedException();
        }

        public void SaveTaxRate(DOFinTaxRate taxRate)
        {
            throw new NotImplementedException();
        }

        public void SaveTaxRegion(DOFinTaxRegion taxRegion)
        {
            throw new NotImplementedException();
        }

        public void UpdateForChangeOfFinancialYearMonthStart(DateTime newFinYear)
        {
            throw new NotImplementedException();
        }

        public bool UpdateGLAccountsCurrencies(int currencyID)
        {
            throw new NotImplementedException();
        }

        public void UpdateSortNumber(int accountID, double newSortNumber, int parentID)
        {
            throw new NotImplementedException();
        }

        public bool ValidateBankAccountNumber(string bankAccountNumber, int countryID)
        {
            throw new NotImplementedException();
        }

        public bool ValidateGLAccount(DOFinAccountGL account, bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool ValidateStatementChildImportRule(DOFinBankStatementImportRule importRule)
        {
            throw new NotImplementedException();
        }
    }
}
