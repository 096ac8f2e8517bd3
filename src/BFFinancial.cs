/*
 * Exposes the financial business operations as a WCF service by handing each call to a BRFinancial
 * object and returning what it gives back. The only work done here is fixing a few arguments
 * callers cannot set, turning one returned table into a bool, and passing out and ref results back
 * to the caller. Each service instance creates its BRFinancial on first use and keeps it for that
 * instance's life. Because instances are per call, nothing held here carries from one call to the
 * next. Any state that lasts between calls has to live behind BRFinancial.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using Mellelix.BFProxy;
using Mellelix.BRGeneral;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.Reporting;

#endregion

namespace Mellelix.BFImplementation
{
    /// <summary>
    /// PerCall makes WCF build a new BFFinancial for each incoming call, so the BRFinancial cached
    /// below lasts one call and is never shared between callers. DebuggerStepThrough makes the
    /// debugger step over these forwarding methods rather than stop in them.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    [DebuggerStepThrough]
    public class BFFinancial : BFBase, IBFFinancial
    {
        /// <summary>
        /// Builds the BRFinancial the first time it is read and returns that same object on later
        /// reads. Within one call, every member used therefore works against one BRFinancial.
        /// </summary>
        private BRFinancial CurrentBRFinancial
        {
            get
            {
                if (_currentBRFinancial == null)
                {
                    _currentBRFinancial = new BRFinancial();
                }
                return _currentBRFinancial;
            }
        }

        /// <summary>
        /// Stays null until CurrentBRFinancial first reads it. Read it only through that property,
        /// since a direct read can still find null.
        /// </summary>
        private BRFinancial _currentBRFinancial;


        /// <summary>
        /// Returning without an exception shows that the service could build its BRFinancial and
        /// reach its Ping.
        /// </summary>
        public void Ping()
        {
            CurrentBRFinancial.Ping();
        }

        /// <summary>
        /// The flag is passed through with its spelling as it stands in the interface; renaming the
        /// parameter alone does not change which currencies come back.
        /// </summary>
        public List<DOCurrency> GetAllCurrencies(bool includeObselete)
        {
            return CurrentBRFinancial.GetAllCurrencies(includeObselete);
        }
        /// <summary>
        /// Returns nothing, so a remote caller learns the result of the check only through an
        /// exception. When called through WCF, line is a deserialized copy, so any change
        /// BRFinancial makes to it is not seen by the caller.
        /// </summary>
        public void DoLockOutDateCheck(DOFinBankStatementTran line)
        {
            CurrentBRFinancial.DoLockOutDateCheck(line);
        }

        public List<DOCurrency> GetMajorCurrencies()
        {
            return CurrentBRFinancial.GetMajorCurrencies();
        }

        public DOCurrency GetCurrencyByID(int currencyID)
        {
            return CurrentBRFinancial.GetCurrencyByID(currencyID);
        }

        public DOCurrencyRate GetCurrencyRateLatestAvailable(int currencyID, DateTime date)
        {
            return CurrentBRFinancial.GetCurrencyRateLatestAvailable(currencyID, date);
        }
        public List<DOFinAccountGL> GetGLAccounts()
        {
            return CurrentBRFinancial.GetGLAccounts();
        }

        public DOFinAccountGL GetGLAccount(int accountID)
        {
            return CurrentBRFinancial.GetGLAccount(accountID);
        }

        /// <summary>
        /// The cached and lite variants differ here only in which BRFinancial method they call.
        /// Since this object lives for one call, any caching that outlasts a call depends on
        /// BRFinancial rather than on this class.
        /// </summary>
        public DOFinAccountGL GetGLAccountCached(int accountID)
        {
            return CurrentBRFinancial.GetGLAccountCached(accountID);
        }

        public DOFinAccountGL GetGLAccountCachedLite(int accountID)
        {
            return CurrentBRFinancial.GetGLAccountCachedLite(accountID);
        }

        public DOFinAccountGL GetGLAccountByCode(string accountCode)
        {
            return CurrentBRFinancial.GetGLAccountByCode(accountCode);
        }

        /// <summary>
        /// Maps to BRFinancial.GetAccountTree, whose name differs from this one; getActive passes
        /// through unchanged.
        /// </summary>
        public List<DOFinAccountGLResult> GetChartOfAccountsTree(bool getActive)
        {
            return CurrentBRFinancial.GetAccountTree(getActive);
        }
        public List<DOCurrency> GetCurrencies(bool getActive)
        {
            return CurrentBRFinancial.GetCurrencies(getActive);
        }

        public DOCurrency GetBaseCurrency()
        {
            return CurrentBRFinancial.GetBaseCurrency();
        }

        /// <summary>
        /// When called through WCF, currency arrives as a deserialized copy, so changes BRFinancial
        /// makes to it do not reach the caller. The same holds for every other void Save and Delete
        /// method in this class.
        /// </summary>
        public void SaveCurrency(DOCurrency currency)
        {
            CurrentBRFinancial.SaveCurrency(currency);
        }

        public void SaveCurrencyRate(DOCurrencyRate rate)
        {
            CurrentBRFinancial.SaveCurrencyRate(rate);
        }

        /// <summary>
        /// Only builds a rate from its three arguments through BRFinancial; nothing here stores it.
        /// Pass the result to SaveCurrencyRate if it must be kept.
        /// </summary>
        public DOCurrencyRate CreateCurrencyRate(DOCurrency currency, DateTime rateDate, double exRate)
        {
            return CurrentBRFinancial.CreateCurrencyRate(currency, rateDate, exRate);
        }

        public List<DOCurrency> GetCurrenciesWithRates(DateTime date, DateTime todaysDate)
        {
            return CurrentBRFinancial.GetCurrenciesWithRates(date, todaysDate);
        }

        public List<DOFinJournalBatch> GetJournalBatches()
        {
            return CurrentBRFinancial.GetJournalBatches();
        }

        /// <summary>
        /// Only builds the batch object through BRFinancial; saving it is a separate call to
        /// SaveJournalBatch.
        /// </summary>
        public DOFinJournalBatch CreateJournalBatch()
        {
            return CurrentBRFinancial.CreateJournalBatch();
        }
        /// <summary>
        /// Always passes false as the second argument of BRFinancial.SaveJournalBatch, so a service
        /// caller cannot choose that flag.
        /// </summary>
        public void SaveJournalBatch(DOFinJournalBatch journalBatch)
        {
            CurrentBRFinancial.SaveJournalBatch(journalBatch, false);
        }

        public DOFinJournalBatch GetJournalBatchByID(int batchID)
        {
            return CurrentBRFinancial.GetJournalBatchByID(batchID);
        }

        /// <summary>
        /// The uniqueness answer is only as current as the moment of the call; a batch saved by
        /// another caller afterwards can still take the same code.
        /// </summary>
        public bool IsJournalBatchCodeUnique(string batchCode)
        {
            return CurrentBRFinancial.IsJournalBatchCodeUnique(batchCode);
        }

        public DOFinJournal CreateFinJournal(DateTime enteredDate, FinJournalSource source)
        {
            return CurrentBRFinancial.CreateFinJournal(enteredDate, source);
        }

        /// <summary>
        /// Always passes false as the second argument of BRFinancial.SaveGLAccount. Over WCF,
        /// changes BRFinancial makes to the account reach the caller only through the returned
        /// object, so callers should keep that rather than the one they sent.
        /// </summary>
        public DOFinAccountGL SaveGLAccount(DOFinAccountGL account)
        {
            return CurrentBRFinancial.SaveGLAccount(account, false);
        }

        public DOFinAccountGL CreateGLAccount()
        {
            return CurrentBRFinancial.CreateGLAccount();
        }

        /// <summary>
        /// Only the batch ID crosses this call, so what gets posted is what BRFinancial finds for
        /// that ID, not any unsaved copy the caller holds.
        /// </summary>
        public void PostJournalBatch(int batchID, DateTime postDate)
        {
            CurrentBRFinancial.PostJournalBatch(batchID, postDate);
        }

        /// <summary>
        /// Like PostJournalBatch, this acts on the stored batch identified by ID.
        /// </summary>
        public void DeleteJournalBatch(int batchID)
        {
            CurrentBRFinancial.DeleteJournalBatch(batchID);
        }

        public DOFinAccountGL GetTotalingAccount(DOFinAccountGL groupAccount)
        {
            return CurrentBRFinancial.GetTotalingAccount(groupAccount);
        }

        /// <summary>
        /// The years come straight from BRFinancial; no ordering or deduplication is applied here.
        /// </summary>
        public List<int> GetAllAccountBudgetYears()
        {
            return CurrentBRFinancial.GetAllAccountBudgetYears();
        }

        public List<DOFinAccountBudget> GetAllAccountBudgets(DateTime financialYear, DOLookupExternal budgetType, DOLookupExternal branch)
        {
            return CurrentBRFinancial.GetAllAccountBudgets(financialYear, budgetType, branch);
        }

        /// <summary>
        /// Differs from GetAllAccountBudgets only in the BRFinancial method called; the same three
        /// filters pass through in the same order.
        /// </summary>
        public List<DOFinAccountBudget> GetEmptyAccountBudgets(DateTime financialYear, DOLookupExternal budgetType, DOLookupExternal branch)
        {
            return CurrentBRFinancial.GetEmptyAccountBudgets(financialYear, budgetType, branch);
        }

        public void SaveAccountBudget(DOFinAccountBudget budget)
        {
            CurrentBRFinancial.SaveAccountBudget(budget);
        }

        /// <summary>
        /// The whole list goes to BRFinancial in one call, so how a failure part way through is
        /// handled is decided there.
        /// </summary>
        public void SaveAllAccountBudgets(List<DOFinAccountBudget> budgets)
        {
            CurrentBRFinancial.SaveAllAccountBudgets(budgets);
        }

        public DOFinAccountBudget CreateAccountBudget(DateTime financialYear, DOLookupExternal budgetType, DOLookupExternal branch, DOFinAccountGL account)
        {
            return CurrentBRFinancial.CreateAccountBudget(financialYear, budgetType, branch, account);
        }

        /// <summary>
        /// Always passes false as the second argument of BRFinancial.ValidateGLAccount; the bool
        /// result comes back unchanged.
        /// </summary>
        public bool ValidateGLAccount(DOFinAccountGL account)
        {
            return CurrentBRFinancial.ValidateGLAccount(account, false);
        }

        public List<DOFinTaxRate> GetTaxRates(bool includeInactive)
        {
            return CurrentBRFinancial.GetTaxRates(includeInactive);
        }

        /// <summary>
        /// All five arguments pass through in order, and the decimal amount is computed entirely by
        /// BRFinancial from the group, region, date and mode.
        /// </summary>
        public decimal CalculateTaxAmount(int taxGroupID, int taxRegionID, decimal totalAmount, DateTime transactionDate, TaxModeType taxModeType)
        {
            return CurrentBRFinancial.CalculateTaxAmount(taxGroupID, taxRegionID, totalAmount, transactionDate, taxModeType);                     
        }

        public DOFinTaxRate CreateTaxRate()
        {
            return CurrentBRFinancial.CreateTaxRate();
        }

        public void DeleteTaxRate(DOFinTaxRate taxRate)
        {
            CurrentBRFinancial.DeleteTaxRate(taxRate);
        }

        public void SaveTaxRate(DOFinTaxRate taxRate)
        {
            CurrentBRFinancial.SaveTaxRate(taxRate);
        }

        public List<DOFinAccountGL> GetAllBankAccounts()
        {
            return CurrentBRFinancial.GetAllBankAccounts();
        }

        /// <summary>
        /// The new sort number is a double; GetNewSortNumber further down returns the same type for
        /// the value to pass in here.
        /// </summary>
        public void UpdateSortNumber(int accountID, double newSortNumber, int parentID)
        {
            CurrentBRFinancial.UpdateSortNumber(accountID, newSortNumber, parentID); 
        }

        public DOFinBankStatementTran CreateBankStatementTran(DOFinAccountGL bankAccount)
        {
            return CurrentBRFinancial.CreateBankStatementTran(bankAccount);
        }

        /// <summary>
        /// Saving and posting are separate calls that take the same list type. This method only
        /// forwards the list for saving.
        /// </summary>
        public void SaveBankStatementTrans(List<DOFinBankStatementTran> statementTransactions)
        {
            CurrentBRFinancial.SaveBankStatementTrans(statementTransactions);
        }
        
        /// <summary>
        /// Forwards the list as received; any check that the lines were saved first is up to
        /// BRFinancial.
        /// </summary>
        public void PostBankStatementTrans(List<DOFinBankStatementTran> statementTransactions)
        {
            CurrentBRFinancial.PostBankStatementTrans(statementTransactions);
        }

        public List<DOFinBankStatementTran> GetBankStatementCurrent(DOFinAccountGL bankAccount)
        {
            return CurrentBRFinancial.GetBankStatementCurrent(bankAccount);
        }

        /// <summary>
        /// Differs from GetBankStatementCurrent only by the extra upper date passed to BRFinancial.
        /// </summary>
        public List<DOFinBankStatementTran> GetBankStatementCurrentByTransactionDateTo(DOFinAccountGL bankAccount, DateTime dateTo)
        {
            return CurrentBRFinancial.GetBankStatementCurrentByTransactionDateTo(bankAccount, dateTo);
        }

        public List<DOFinBankStatementTran> GetBankStatementByDateRange(DOFinAccountGL bankAccount, DateTime filterDateFrom, DateTime filterDateTo)
        {
            return CurrentBRFinancial.GetBankStatementByDateRange(bankAccount, filterDateFrom, filterDateTo);
        }

        /// <summary>
        /// Always passes false as the second argument of BRFinancial.ReSortChartOfAccounts, so
        /// callers cannot choose that flag.
        /// </summary>
        public void ReSortChartOfAccounts(List<DOFinAccountGL> accounts)
        {
            CurrentBRFinancial.ReSortChartOfAccounts(accounts, false);
        }

        public DOFinAccountBank CreateBankAccount()
        {
            return CurrentBRFinancial.CreateBankAccount();
        }

        public DOFinAccountBudget GetAccountBudget(DateTime financialYear, DOLookupExternal budgetType, DOLookupExternal branch, int accountID)
        {
            return CurrentBRFinancial.GetAccountBudget(financialYear, budgetType, branch, accountID);
        }

        /// <summary>
        /// Reduces the table from BRFinancial.GetChartCheckExceptions to a yes or no. Three rows
        /// give true and zero rows give false, and the rows themselves never reach the caller.
        /// </summary>
        public bool GetChartCheckExceptions()
        {
            return CurrentBRFinancial.GetChartCheckExceptions().Rows.Count > 0;
        }

        /// <summary>
        /// recAuditNum is whatever BRFinancial writes to its own out parameter, and the bool result
        /// is passed back unchanged.
        /// </summary>
        public bool CloseOffBankRec(List<DOFinBankStatementTran> statementLines, DateTime closedDate, out int recAuditNum, string bankStatementReference)
        {
            return CurrentBRFinancial.CloseOffBankRec(statementLines, closedDate, out recAuditNum, bankStatementReference);
        }

        /// <summary>
        /// As with SaveGLAccount, over WCF the caller sees changes only through the returned
        /// account.
        /// </summary>
        public DOFinAccountBank SaveBankAccount(DOFinAccountBank account)
        {
            return CurrentBRFinancial.SaveBankAccount(account);
        }

        public DOFinTaxRegion CreateTaxRegion()
        {
            return CurrentBRFinancial.CreateTaxRegion();
        }

        public void SaveTaxRegion(DOFinTaxRegion taxRegion)
        {
            CurrentBRFinancial.SaveTaxRegion(taxRegion);
        }
        public List<DOFinTaxRegion> GetTaxRegions()
        {
            return CurrentBRFinancial.GetTaxRegions();
        }

        public void DeleteTaxRegion(DOFinTaxRegion taxRegion)
        {
            CurrentBRFinancial.DeleteTaxRegion(taxRegion);
        }

        public List<DOFinJournal> GetAccountTransactionsByDatePosted(int accountID, DateTime startDate, DateTime endDate, bool includeUnposted)
        {
            return CurrentBRFinancial.GetAccountTransactionsByDatePosted(accountID, startDate, endDate, includeUnposted);
        }

        public List<DOFinAccountGLResult> GetOpeningBalanceFinancialAccounts(DateTime startDate, int branchID)
        {
            return CurrentBRFinancial.GetOpeningBalanceFinancialAccounts(startDate, branchID);
        }

        public List<DOFinJournal> GetJournalsByAccountForDatesInclusive(int accountID, DateTime startDate, DateTime endDate, bool includeUnposted, int branchID)
        {
            return CurrentBRFinancial.GetJournalsByAccountForDatesInclusive(accountID, startDate, endDate, includeUnposted, branchID);
        }

        /// <summary>
        /// The false set here is overwritten, because C# requires BRFinancial to assign its out
        /// parameter before returning normally. The flag the caller receives is therefore
        /// BRFinancial's value.
        /// </summary>
        public List<DOFinJournal> CreateOpenConversionJournals(DOFinAccountGLResult finAccountGLResult, DateTime conversionDate, List<DOFinJournal> journals, out bool showControlLinkWarning, int branchID)
        {
            showControlLinkWarning = false;

            return CurrentBRFinancial.CreateOpenConversionJournals(finAccountGLResult, conversionDate, journals, out showControlLinkWarning, branchID);
        }

        /// <summary>
        /// As in CreateOpenConversionJournals, the false set first is replaced by the value
        /// BRFinancial assigns.
        /// </summary>
        public List<DOFinJournal> CreateOpenBalanceJournal(DOFinAccountGLResult finAccountGLResult, DateTime financialYearStart, DateTime financialYearEnd, List<DOFinJournal> journals, out bool showControlLinkWarning, int branchID)
        {
            showControlLinkWarning = false;
            return CurrentBRFinancial.CreateOpenBalanceJournal(finAccountGLResult, financialYearStart, financialYearEnd, journals, out showControlLinkWarning, branchID);
        }

        /// <summary>
        /// Uses the three-argument overload of BRFinancial.GetGLChartAccountsResult.
        /// </summary>
        public List<DOFinAccountGLResult> GetGLChartAccountsResult(int viewDefID, bool includeActive, bool includeInactive)
        {
            return CurrentBRFinancial.GetGLChartAccountsResult(viewDefID, includeActive, includeInactive);
        }

        /// <summary>
        /// Uses the four-argument overload, so the foreign-currency flag can be set only through
        /// this method and not through GetGLChartAccountsResult.
        /// </summary>
        public List<DOFinAccountGLResult> GetGLChartAccountsResultWithForeignAccToggle(int viewDefID, bool includeActive, bool includeInactive, bool includeForeignCurrencyBankAccPairs)
        {
            return CurrentBRFinancial.GetGLChartAccountsResult(viewDefID, includeActive, includeInactive, includeForeignCurrencyBankAccPairs);
        }

        public List<DOFinTaxGroup> GetTaxGroups(bool includeInactive)
        {
            return CurrentBRFinancial.GetTaxGroups(includeInactive);
        }

        public DOFinTaxGroup CreateTaxGroup()
        {
            return CurrentBRFinancial.CreateTaxGroup();
        }

        /// <summary>
        /// countryID passes through with the number, so the same number can get a different answer
        /// for a different country.
        /// </summary>
        public bool ValidateBankAccountNumber(string bankAccountNumber, int countryID)
        {
            return CurrentBRFinancial.ValidateBankAccountNumber(bankAccountNumber, countryID);
        }

        public void DeleteTaxGroup(DOFinTaxGroup taxGroup)
        {
            CurrentBRFinancial.DeleteTaxGroup(taxGroup);
        }

        /// <summary>
        /// Returns the int that BRFinancial.SaveTaxGroup gives back; the group object the caller
        /// sent is not updated over WCF.
        /// </summary>
        public int SaveTaxGroup(DOFinTaxGroup taxGroup)
        {
            return CurrentBRFinancial.SaveTaxGroup(taxGroup);
        }

        /// <summary>
        /// Returns a double meant for UpdateSortNumber. It is computed by BRFinancial from the two
        /// account IDs.
        /// </summary>
        public double GetNewSortNumber(int selectedAccountID, int nearestAccountID)
        {
            return CurrentBRFinancial.GetNewSortNumber(selectedAccountID, nearestAccountID);
        }

        public DOFinAccountConsolidation CreateConsolidationAccountItem(string accountCode)
        {
            return CurrentBRFinancial.CreateConsolidationAccountItem(accountCode);
        }

        /// <summary>
        /// Differs from CreateConsolidationAccountItem by also sending the account for BRFinancial
        /// to check the code against.
        /// </summary>
        public DOFinAccountConsolidation CreateAndValidateConsolidationItem(string conAccItemCode, DOFinAccountGL account)
        {
            return CurrentBRFinancial.CreateAndValidateConsolidationItem(conAccItemCode, account);
        }

        public DOFinAccountGL GetHiddenTotalingAccount(int groupAccountID)
        {
            return CurrentBRFinancial.GetHiddenTotalingAccount(groupAccountID);
        }

        /// <summary>
        /// Takes the three tree rows as received; which one is the dropped account depends on
        /// argument order, so keep droppedAtAccount, nearestAccount and droppedAccount in this
        /// order.
        /// </summary>
        public void MoveGLAccount(DOFinAccountGLResult droppedAtAccount, DOFinAccountGLResult nearestAccount, DOFinAccountGLResult droppedAccount)
        {
            CurrentBRFinancial.MoveGLAccount(droppedAtAccount, nearestAccount, droppedAccount);
        }

        public string GetGLAccountCode(int accountID)
        {
            return CurrentBRFinancial.GetGLAccountCode(accountID);
        }

        public bool IsGLAccountCodeUnique(DOFinAccountGL account)
        {
            return CurrentBRFinancial.IsGLAccountCodeUnique(account);
        }

        public bool UpdateGLAccountsCurrencies(int currencyID)
        {
            return CurrentBRFinancial.UpdateGLAccountsCurrencies(currencyID);
        }

        /// <summary>
        /// The two financial-year methods forward the same date to different BRFinancial methods;
        /// this class does not call one from the other.
        /// </summary>
        public void ChangeFinancialYear(DateTime newFinYear)
        {
            CurrentBRFinancial.ChangeFinancialYear(newFinYear); 
        }

        public void UpdateForChangeOfFinancialYearMonthStart(DateTime newFinYear)
        {
            CurrentBRFinancial.UpdateForChangeOfFinancialYearMonthStart(newFinYear);
        }

        public DOFinBankStatementImport CreateBankStatementImport(DOFinAccountGL bankAccount)
        {
            return CurrentBRFinancial.CreateBankStatementImport(bankAccount);
        }

        public void SaveBankStatementImport(DOFinBankStatementImport importLine)
        {
            CurrentBRFinancial.SaveBankStatementImport(importLine);
        }

        public List<DOFinBankStatementImport> GetBankStatementImports(int bankAccountID, bool isActive, bool isProcessed)
        {
            return CurrentBRFinancial.GetBankStatementImports(bankAccountID, isActive, isProcessed);
        }

        /// <summary>
        /// Answers only whether a matching import exists; saving still needs
        /// SaveBankStatementImport.
        /// </summary>
        public bool BankStatementImportExists(DOFinBankStatementImport importLine)
        {
            return CurrentBRFinancial.BankStatementImportExists(importLine);
        }

        public void DeleteStatementImport(int importLineID)
         {
            CurrentBRFinancial.DeleteStatementImport(importLineID);
        }
       
        public DOFinBankStatementImportRule CreateBankStatementImportRule()
        {
            return CurrentBRFinancial.CreateBankStatementImportRule();
        }

        /// <summary>
        /// Returns the int from BRFinancial.SaveBankStatementImportRule as it stands.
        /// </summary>
        public int SaveBankStatementImportRule(DOFinBankStatementImportRule importRule)
        {
            return CurrentBRFinancial.SaveBankStatementImportRule(importRule);
        }

        /// <summary>
        /// recursive passes straight through, so whether child rules below the first level are
        /// included is decided by BRFinancial.
        /// </summary>
        public List<DOFinBankStatementImportRule> GetBankStatementImportRulesByParentRuleID(int parentRuleID, bool recursive)
        {
            return CurrentBRFinancial.GetBankStatementImportRulesByParentRuleID(parentRuleID, recursive);
        }

        public List<DOFinBankStatementImportRule> GetBankStatementImportRulesByParentRuleIDAndBankAccountID(int parentRuleID, int bankAccountID, bool includeAll)
        {
            return CurrentBRFinancial.GetBankStatementImportRulesByParentRuleIDAndBankAccountID(parentRuleID, bankAccountID, includeAll);
        }

        public bool CloseOffTax(DateTime closeDate)
        {
            return CurrentBRFinancial.CloseOffTax(closeDate);
        }

        public string GetBankWebsite(string bankAccountNumber)
        {
            return CurrentBRFinancial.GetBankWebsite(bankAccountNumber);
        }

        /// <summary>
        /// Sends the whole rule list together with the bank account ID in one call.
        /// </summary>
        public void SaveBankStatementImportRules(List<DOFinBankStatementImportRule> importRules, int bankAccountID)
        {
            CurrentBRFinancial.SaveBankStatementImportRules(importRules, bankAccountID);
        }

        public bool ValidateStatementChildImportRule(DOFinBankStatementImportRule importRule)
        {
            return CurrentBRFinancial.ValidateStatementChildImportRule(importRule);
        }

        public List<DOFinBankStatementTran> GetBankStatementReversableTransactions(DOFinAccountGL bankAccount, DateTime filterDateFrom, DateTime filterDateTo)
        {
            return CurrentBRFinancial.GetBankStatementReversableTransactions(bankAccount, filterDateFrom, filterDateTo);
        }

        /// <summary>
        /// Always passes null as the fourth argument of BRFinancial.GetAccountBalanceByYear, so
        /// service callers cannot supply it.
        /// </summary>
        public DOFinAccountBalance GetAccountBalanceByYear(int accountID, int branchID, DateTime balanceForYear)
        {
            return CurrentBRFinancial.GetAccountBalanceByYear(accountID, branchID, balanceForYear, null);
        }

        public List<DOFinReprintReport> GetReprintReports()
        {
            return CurrentBRFinancial.GetReprintReports();
        }

        public DOFinReprintReport CreateReprintReport()
        {
            return CurrentBRFinancial.CreateReprintReport();
        }
        /// <summary>
        /// Void, so over WCF the caller does not see changes BRFinancial makes to report.
        /// </summary>
        public void SaveReprintReport(DOFinReprintReport report)
        {
            CurrentBRFinancial.SaveReprintReport(report);
        }
        public List<DOFinTaxGroupRate> GetTaxGroupRates(int taxGroupID)
        {
            return CurrentBRFinancial.GetTaxGroupRates(taxGroupID);
        }

        public bool IsTaxRegionContainedWithin(int taxRegionID, DOFinTaxRegion parentRegion)
        {
            return CurrentBRFinancial.IsTaxRegionContainedWithin(taxRegionID, parentRegion);
        }

        /// <summary>
        /// The funds-transfer, reversal and cashbook methods here each pass their bank statement
        /// lines to BRFinancial unchanged.
        /// </summary>
        public void FundsTransfer(List<DOFinBankStatementTran> statementLines)
        {
            CurrentBRFinancial.FundsTransfer(statementLines);
        }

        public void ReverseTransaction(DOFinBankStatementTran original)
        {
            CurrentBRFinancial.ReverseTransaction(original);
        }

        /// <summary>
        /// BRFinancial fills the list through a ref parameter rather than a return value, with 0
        /// fixed as the third argument. The local starts as null, so if BRFinancial leaves it
        /// unassigned the caller gets null rather than an empty list.
        /// </summary>
        public List<DOFinTaxDetail> GetTaxDetails(DateTime endDate)
        {
            List<DOFinTaxDetail> taxDetailsList = null;

            CurrentBRFinancial.GetTaxDetails(endDate, ref taxDetailsList, 0);
            return taxDetailsList;
        }

        public DOFinAccountGL GetGLForeignCurrencyAdjustAccount(int accountID)
        {
            return CurrentBRFinancial.GetGLForeignCurrencyAdjustAccount(accountID);
        }

        public DOFinTaxRate GetTaxRateByTaxGroupID(int taxGroupID, DateTime transactionDate)
        {
            return CurrentBRFinancial.GetTaxRateByTaxGroupID(taxGroupID, transactionDate);
        }

        public DOFinTaxRate GetTaxRateByTaxGroupIDAndTaxRegionID(int taxGroupID, DateTime transactionDate, int regionID)
        {
            return CurrentBRFinancial.GetTaxRateByTaxGroupIDAndTaxRegionID(taxGroupID, transactionDate, regionID);
        }

        /// <summary>
        /// Inserts 0 and 0 between bankBranchRef and details2 in the BRFinancial call, so those two
        /// values cannot be set by service callers. The caller's twelve arguments keep their order
        /// on either side of them.
        /// </summary>
        public DOFinDailyBanking CreateDailyBanking(DateTime transactionDate, int bankAccountID, int paymentMethodID, int paymentGroupID, int auditNumber, decimal amount, string description, string reference, string notes, string bankRef, string bankBranchRef, string details2)
        {
            return CurrentBRFinancial.CreateDailyBanking(transactionDate, bankAccountID, paymentMethodID, paymentGroupID, auditNumber, amount, description, reference, notes, bankRef, bankBranchRef, 0, 0, details2);
        }

        public List<DOFinDailyBanking> GetDailyBankings(int bankAccountID, int paymentGroupID)
        {
            return CurrentBRFinancial.GetDailyBankings(bankAccountID, paymentGroupID);
        }

        public void SaveDailyBankings(List<DOFinDailyBanking> dbs)
        {
            CurrentBRFinancial.SaveDailyBankings(dbs);
        }

        /// <summary>
        /// Returns the DOFinReprintReport that BRFinancial builds for the closed bankings; bankRef
        /// and the bank account pass through with the list.
        /// </summary>
        public DOFinReprintReport CloseDailyBankings(DateTime closeDate, string bankRef, List<DOFinDailyBanking> bankings, DOFinAccountGL bankAccount)
        {
            return CurrentBRFinancial.CloseDailyBankings(closeDate, bankRef, bankings, bankAccount);
        }

        public DOFinPaymentReceiptPayee CreatePaymentReceiptPayee(bool isPayment, int bankAccountID)
        {
            return CurrentBRFinancial.CreatePaymentReceiptPayee(isPayment, bankAccountID);
        }

        /// <summary>
        /// Both flags pass through, so setting both to false is left to BRFinancial to answer.
        /// </summary>
        public List<DOFinPaymentReceiptPayee> GetPaymentReceiptPayees(bool includePayments, bool includeReceipts)
        {
            return CurrentBRFinancial.GetPaymentReceiptPayees(includePayments, includeReceipts);
        }

        /// <summary>
        /// Over WCF, use the returned payee; changes to the one sent are not seen by the caller.
        /// </summary>
        public DOFinPaymentReceiptPayee SavePaymentReceiptPayee(DOFinPaymentReceiptPayee payee)
        {
            return CurrentBRFinancial.SavePaymentReceiptPayee(payee);
        }

        public void PostCashbookPaymentReceipt(List<DOFinBankStatementTran> transactions, DOFinPaymentReceiptPayee payee)
        {
            CurrentBRFinancial.PostCashbookPaymentReceipt(transactions, payee); 
        }

        public DOLookupExternal GetDefaultBranch()
        {
            return CurrentBRFinancial.GetDefaultBranch();
        }

        /// <summary>
        /// suppressExceptions passes through, so whether a refusal comes back as false or as an
        /// exception is decided by BRFinancial.
        /// </summary>
        public bool CanDeleteGLAccount(bool suppressExceptions, int accountID)
        {
            return CurrentBRFinancial.CanDeleteGLAccount(suppressExceptions, accountID);
        }

        public void DeleteGLAccount(int accountID)
        {
            CurrentBRFinancial.DeleteGLAccount(accountID);
        }

        /// <summary>
        /// Save and post take the same seven arguments in the same order and differ only in which
        /// BRFinancial method they call.
        /// </summary>
        public void SaveFundsTransfer(DateTime transactionDate, int sourceAccountID, int targetAccountID, decimal fromAmount,
            decimal toAmount, string reference, string notes)
        {
            CurrentBRFinancial.SaveFundsTransfer(transactionDate, sourceAccountID, targetAccountID, fromAmount, toAmount, reference, notes);
        }
        public void PostFundsTransfer(DateTime transactionDate, int sourceAccountID, int targetAccountID, decimal fromAmount,
            decimal toAmount, string reference, string notes)
        {
            CurrentBRFinancial.PostFundsTransfer(transactionDate, sourceAccountID, targetAccountID, fromAmount, toAmount, reference, notes);
        }
        /// <summary>
        /// Only the revaluation date crosses this call; which accounts are revalued is decided by
        /// BRFinancial.
        /// </summary>
        public void PerformForeignCurrencyRevaluations(DateTime revaluationDate)
        {
            CurrentBRFinancial.PerformForeignCurrencyRevaluations(revaluationDate); 
        }
        /// <summary>
        /// Returns the report object built by BRFinancial without changing it.
        /// </summary>
        public DOReportDto CheckGLIntegrity()
        {
            return CurrentBRFinancial.CheckGLIntegrity();
        }
        public List<DOFinReprintReportTransactionAudit> GetReprintReportTransactionsByReprintReportID(int reprintReportID)
        {
            return CurrentBRFinancial.GetReprintReportTransactionsByReprintReportID(reprintReportID);
        }
        /// <summary>
        /// Forwards the whole journal list in one call.
        /// </summary>
        public void SaveFinJournalsWithValidate(List<DOFinJournal> journals)
        {
            CurrentBRFinancial.SaveFinJournalsWithValidate(journals); 
        }
    }
}
