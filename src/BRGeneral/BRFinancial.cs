/*
 * Holds the general ledger rules: seeding a new company, posting journals, currencies, the chart
 * of accounts, journal batches, balances, budgets, tax, year-end work and the cashbook.
 * PostJournals is the single posting point: it checks that a set of journals balances, that their
 * accounts exist and are not groups, and that no date is before the lock-out date, then gives them
 * one new audit number. Customer posting, cashbook lines, batches and revaluations all reach the
 * ledger through it. Settings shared between these paths include Account.<name> for control
 * accounts, LockOutDate, TaxClosedDate and FinancialYearStart. The chart list is cached under
 * "GLAccounts", and every method here that changes accounts clears that cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq.Expressions;
using System.Linq;
using System.Text.RegularExpressions;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.Products;
using Mellelix.DataObjects.Reporting;
using NHibernate;

namespace Mellelix.BRGeneral
{
    /// <summary>
    /// Balances come from posted journals as debit minus credit, so a positive balance is a debit.
    /// </summary>
    public class BRFinancial : BRBase
    {
        #region New company

        /// <summary>
        /// Seed and reference lists are read from a Lists folder under the application's base
        /// directory.
        /// </summary>
        private static string ListFile(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lists", name);

        // The base currency, the chart with its control accounts, a branch and a tax group of a new company.
        internal void CreateCompanyData(ISession s)
        {
            // Each line of Currencies.csv is split on plain commas into code, description and
            // flag, so no field may contain a comma. A flag of "base" marks the base currency, and
            // any non-empty flag marks a major one.
            foreach (var line in File.ReadAllLines(ListFile("Currencies.csv")).Select(l => l.Split(',')))
                s.Save(New<DOCurrency>(c => { c.CurrencyCode = line[0]; c.Description = line[1]; c.IsBase = line[2] == "base"; c.IsMajor = line[2] != ""; }));
            // Single throws unless the file gave exactly one base currency; every seeded account
            // takes that currency.
            var baseCurrency = s.Query<DOCurrency>().Single(c => c.IsBase).CurrencyID;
            var sort = 0;
            // Each line of Chart.csv is code, name, account type, parent code, kind flag and
            // setting name, and the row order becomes the sort order 1, 2, 3 and so on.
            foreach (var line in File.ReadAllLines(ListFile("Chart.csv")).Select(l => l.Split(',')))
            {
                s.Save(New<DOFinAccountGL>(a =>
                {
                    a.AccountCode = line[0];
                    a.AccountName = line[1];
                    // Enum.Parse throws on a type name that is not a GLAccountType value.
                    a.AccountType = (GLAccountType)Enum.Parse(typeof(GLAccountType), line[2]);
                    // The parent is found by code among the accounts already saved in s, so a
                    // parent's row has to come before its children, and Single throws when no
                    // account matches.
                    a.ParentID = line[3] == "" ? 0 : s.Query<DOFinAccountGL>().Single(p => p.AccountCode == line[3]).FinAccountGLID;
                    // The kind flag G marks a group, B a bank account and C a control account; any
                    // other value marks none.
                    a.IsGroup = line[4] == "G";
                    a.IsBank = line[4] == "B";
                    a.IsControl = line[4] == "C";
                    a.SortNumber = ++sort;
                    a.CurrencyID = baseCurrency;
                }));
                // A non-empty sixth column creates the setting Account.<name> holding the account
                // code, which is how GetControlAccount later finds Debtors, Sales, Tax and the
                // like.
                if (line[5] != "")
                    SetSetting("Account." + line[5], line[0], s);
            }
            s.Save(New<DOLookupExternal>(l => { l.LookupType = LookupExternal.Branch; l.Code = "MAIN"; l.Description = "Main"; }));
            var rate = New<DOFinTaxRate>(r => { r.Description = "GST"; r.Rate = 15; r.EffectiveDate = new DateTime(2000, 1, 1); });
            // The rate and the group are saved before the link row so that both IDs exist when it
            // is built.
            s.Save(rate);
            var group = New<DOFinTaxGroup>(g => { g.GroupCode = "GST"; g.Description = "Goods and services tax"; });
            s.Save(group);
            s.Save(New<DOFinTaxGroupRate>(r => { r.FinTaxGroupID = group.FinTaxGroupID; r.FinTaxRateID = rate.FinTaxRateID; }));
            // The financial year starts on the first day of month 4. A current month before month
            // 4 gives the start in the previous year, so in month 2 of year Y it is year Y−1.
            SetSetting("FinancialYearStart", new DateTime(DateTime.Today.Year - (DateTime.Today.Month < 4 ? 1 : 0), 4, 1), s);
        }

        // The account that the setting Account.name points at (Debtors, Sales, Tax, Stock, ...).
        public DOFinAccountGL GetControlAccount(string name, ISession session = null)
        {
            // The setting holds the account code, written by CreateCompanyData or elsewhere.
            var code = GetSetting("Account." + name, session);
            // First throws when no account has that code.
            return Run(session, s => s.Query<DOFinAccountGL>().First(a => a.AccountCode == code));
        }

        #endregion

        #region Posting

        // Posts a balanced set of journals under one new audit number; every area posts to the ledger through here.
        public int PostJournals(List<DOFinJournal> journals, AuditNumType auditNumType, ISession session = null)
        {
            return Run(session, s =>
            {
                // Validation comes first, so a rejected set gets no audit number and no journal is
                // saved.
                ValidateJournals(journals, s);
                var auditNumber = NextAuditNum(auditNumType, s);
                foreach (var journal in journals)
                {
                    // Each journal of the set takes the same audit number, is flagged posted and
                    // is stamped with the current time as PostedDate.
                    journal.AuditNumber = auditNumber;
                    journal.IsPosted = true;
                    journal.PostedDate = DateTime.Now;
                    Save(journal, s);
                }
                return auditNumber;
            });
        }

        private void ValidateJournals(List<DOFinJournal> journals, ISession s)
        {
            // An empty list is refused.
            Require(journals.Any(), "There are no journals to post.");
            // Only the totals must balance: debits of 100 and 15 against a single credit of 115
            // pass.
            Require(journals.Sum(j => j.Debit) == journals.Sum(j => j.Credit), "The debits and credits do not balance.");
            foreach (var journal in journals)
            {
                var account = s.Get<DOFinAccountGL>(journal.FinAccountGLID);
                // A missing account or a group account stops the whole set.
                Require(account != null && !account.IsGroup, "A journal's account does not exist or is a group account.");
                // Each journal's date is checked against LockOutDate separately.
                CheckLockOutDate(journal.TransactionDate, s);
            }
        }

        // A journal line: a positive amount is a debit, a negative one a credit.
        public DOFinJournal Journal(DOFinAccountGL account, decimal amount, DateTime date, FinJournalSource source, string description, int taxGroupID = 0) => New<DOFinJournal>(j =>
        {
            // Only the account's ID is used, so a stub account object with just the ID is enough.
            j.FinAccountGLID = account.FinAccountGLID;
            // The sign picks the side: −25 gives debit 0 and credit 25, and 0 gives both sides
            // zero, which PostToCustomer uses to drop empty journals.
            j.Debit = Math.Max(amount, 0);
            j.Credit = Math.Max(-amount, 0);
            j.TransactionDate = j.EnteredDate = date;
            j.Source = source;
            j.Description = description;
            j.TaxGroupID = taxGroupID;
        });

        /// <summary>
        /// Unposted journals are always left out before the caller's condition applies.
        /// </summary>
        private List<DOFinJournal> Posted(Expression<Func<DOFinJournal, bool>> where) => Run(null, s => s.Query<DOFinJournal>().Where(j => j.IsPosted).Where(where).ToList());

        #endregion

        #region Currencies

        /// <summary>
        /// With includeObselete every currency is returned; without it only active ones are.
        /// </summary>
        public List<DOCurrency> GetAllCurrencies(bool includeObselete) => List<DOCurrency>(c => c.IsActive || includeObselete);

        public List<DOCurrency> GetMajorCurrencies() => List<DOCurrency>(c => c.IsMajor && c.IsActive);

        public DOCurrency GetCurrencyByID(int currencyID) => Get<DOCurrency>(currencyID);

        /// <summary>
        /// getActive true gives only active currencies; false gives all of them.
        /// </summary>
        public List<DOCurrency> GetCurrencies(bool getActive) => GetAllCurrencies(!getActive);

        public DOCurrency GetBaseCurrency() => First<DOCurrency>(c => c.IsBase);

        public void SaveCurrency(DOCurrency currency)
        {
            // A null code fails as well, since the null-conditional length is not 3.
            Require(currency.CurrencyCode?.Length == 3, "A currency needs a three-letter code.");
            // The code must be unique among other currencies; the currency's own row is excluded.
            Require(!Exists<DOCurrency>(c => c.CurrencyCode == currency.CurrencyCode && c.CurrencyID != currency.CurrencyID), "The currency " + currency.CurrencyCode + " already exists.");
            Save(currency);
        }

        public DOCurrencyRate CreateCurrencyRate(DOCurrency currency, DateTime rateDate, double exRate) =>
            New<DOCurrencyRate>(r => { r.CurrencyID = currency.CurrencyID; r.RateDate = rateDate; r.ExchangeRate = exRate; });

        public void SaveCurrencyRate(DOCurrencyRate rate)
        {
            // A zero rate is refused; GetCurrenciesWithRates and revaluation later divide by it.
            Require(rate.ExchangeRate > 0, "An exchange rate must be more than zero.");
            Save(rate);
        }

        /// <summary>
        /// Takes the most recent rate dated on or before the date, or null when there is none.
        /// </summary>
        public DOCurrencyRate GetCurrencyRateLatestAvailable(int currencyID, DateTime date) =>
            List<DOCurrencyRate>(r => r.CurrencyID == currencyID && r.RateDate <= date).OrderByDescending(r => r.RateDate).FirstOrDefault();

        public List<DOCurrency> GetCurrenciesWithRates(DateTime date, DateTime todaysDate)
        {
            var currencies = GetAllCurrencies(false);
            // Falls back to the latest rate up to todaysDate when none exists up to date;
            // LatestRate stays null when neither exists.
            currencies.ForEach(c => c.LatestRate = GetCurrencyRateLatestAvailable(c.CurrencyID, date) ?? GetCurrencyRateLatestAvailable(c.CurrencyID, todaysDate));
            return currencies;
        }

        #endregion

        #region Chart of accounts

        /// <summary>
        /// Chart order is the SortNumber, which may hold halves set by GetNewSortNumber.
        /// </summary>
        public List<DOFinAccountGL> GetGLAccounts() => List<DOFinAccountGL>().OrderBy(a => a.SortNumber).ToList();

        public DOFinAccountGL GetGLAccount(int accountID)
        {
            // Returns null for an unknown ID; consolidations are loaded only for a found account.
            var account = Get<DOFinAccountGL>(accountID);
            if (account != null)
                account.Consolidations = List<DOFinAccountConsolidation>(c => c.FinAccountGLID == accountID);
            return account;
        }

        /// <summary>
        /// The cached list is filled from GetGLAccounts on first use; methods that change accounts
        /// call ClearCache with the same key.
        /// </summary>
        public DOFinAccountGL GetGLAccountCached(int accountID) => Cached("GLAccounts", GetGLAccounts).FirstOrDefault(a => a.FinAccountGLID == accountID);

        public DOFinAccountGL GetGLAccountCachedLite(int accountID) => GetGLAccountCached(accountID);

        public DOFinAccountGL GetGLAccountByCode(string accountCode) => First<DOFinAccountGL>(a => a.AccountCode == accountCode);

        /// <summary>
        /// Gives null for an unknown ID.
        /// </summary>
        public string GetGLAccountCode(int accountID) => Get<DOFinAccountGL>(accountID)?.AccountCode;

        /// <summary>
        /// The new account starts in the base currency with an empty consolidation list, ready for
        /// SaveGLAccount's SaveChildren.
        /// </summary>
        public DOFinAccountGL CreateGLAccount() => New<DOFinAccountGL>(a => { a.CurrencyID = GetBaseCurrency().CurrencyID; a.Consolidations = new List<DOFinAccountConsolidation>(); });

        public bool IsGLAccountCodeUnique(DOFinAccountGL account) => !Exists<DOFinAccountGL>(a => a.AccountCode == account.AccountCode && a.FinAccountGLID != account.FinAccountGLID);

        public bool ValidateGLAccount(DOFinAccountGL account, bool suppressExceptions)
        {
            // The parent is loaded before the checks; for ParentID 0 it is not consulted.
            var parent = Get<DOFinAccountGL>(account.ParentID);
            if (string.IsNullOrWhiteSpace(account.AccountCode) || string.IsNullOrWhiteSpace(account.AccountName))
                return Fail(suppressExceptions, "An account needs a code and a name.");
            if (!IsGLAccountCodeUnique(account))
                return Fail(suppressExceptions, "The account code " + account.AccountCode + " is already in use.");
            // With a parent set, it must exist, be a group and not be the account itself; every
            // failure goes through Fail with the caller's suppressExceptions.
            if (account.ParentID != 0 && (parent == null || !parent.IsGroup || parent.FinAccountGLID == account.FinAccountGLID))
                return Fail(suppressExceptions, "An account's parent must be another group account.");
            return true;
        }

        public DOFinAccountGL SaveGLAccount(DOFinAccountGL account, bool suppressValidation)
        {
            if (!suppressValidation)
                ValidateGLAccount(account, false);
            // An account without a sort number goes last: with a maximum of 12 it gets 13, and
            // DefaultIfEmpty gives 1 in an empty chart.
            if (account.SortNumber == 0)
                account.SortNumber = GetGLAccounts().Select(a => a.SortNumber).DefaultIfEmpty().Max() + 1;
            // The account is saved before its consolidations so that FinAccountGLID is known for
            // SaveChildren.
            Run(null, s =>
            {
                Save(account, s);
                SaveChildren(account.Consolidations, "FinAccountGLID", account.FinAccountGLID, s);
            });
            ClearCache("GLAccounts");
            // The account is reloaded so that the caller gets the stored consolidations.
            return GetGLAccount(account.FinAccountGLID);
        }

        public bool CanDeleteGLAccount(bool suppressExceptions, int accountID)
        {
            // Any journal, posted or not, or any child account blocks the delete.
            if (Exists<DOFinJournal>(j => j.FinAccountGLID == accountID) || Exists<DOFinAccountGL>(a => a.ParentID == accountID))
                return Fail(suppressExceptions, "The account has journals or child accounts.");
            // A control account cannot be deleted; otherwise true is returned.
            return !Get<DOFinAccountGL>(accountID).IsControl || Fail(suppressExceptions, "A control account cannot be deleted.");
        }

        public void DeleteGLAccount(int accountID)
        {
            // Called with suppressExceptions false before the row and the cache are removed.
            CanDeleteGLAccount(false, accountID);
            Delete<DOFinAccountGL>(accountID);
            ClearCache("GLAccounts");
        }

        // The accounts in chart order with their posted balances; a group's balance is the total of the accounts under it.
        public List<DOFinAccountGLResult> GetAccountTree(bool getActive)
        {
            var accounts = GetGLAccounts();
            // Each account's own balance is the debit minus credit of its posted journals;
            // accounts with none are absent from the dictionary and count as 0.
            var own = Posted(j => true).GroupBy(j => j.FinAccountGLID).ToDictionary(g => g.Key, g => g.Sum(j => j.Debit - j.Credit));
            // The delegate is declared as null first so that the lambda below can call itself.
            Func<DOFinAccountGL, decimal> balance = null;
            // A group's balance adds the balances of all its descendants: children of 100 and −30
            // give a group 70 plus its own journals.
            balance = a => (own.ContainsKey(a.FinAccountGLID) ? own[a.FinAccountGLID] : 0) + accounts.Where(c => c.ParentID == a.FinAccountGLID).Sum(balance);
            // getActive keeps only active accounts in the result, but balances still include
            // inactive children because the recursion uses every account.
            return accounts.Where(a => a.IsActive || !getActive).Select(a => new DOFinAccountGLResult
            {
                FinAccountGLID = a.FinAccountGLID, AccountCode = a.AccountCode, AccountName = a.AccountName, ParentID = a.ParentID,
                SortNumber = a.SortNumber, IsGroup = a.IsGroup, Balance = balance(a)
            }).ToList();
        }

        public List<DOFinAccountGLResult> GetGLChartAccountsResult(int viewDefID, bool includeActive, bool includeInactive) => GetGLChartAccountsResult(viewDefID, includeActive, includeInactive, true);

        // Without includeForeignCurrencyBankAccPairs the bank accounts in a foreign currency are left out.
        public List<DOFinAccountGLResult> GetGLChartAccountsResult(int viewDefID, bool includeActive, bool includeInactive, bool includeForeignCurrencyBankAccPairs)
        {
            var baseCurrency = GetBaseCurrency().CurrencyID;
            // Active and inactive accounts are chosen separately, and foreign-currency bank
            // accounts are kept only when asked for.
            var accounts = GetGLAccounts().Where(a => (a.IsActive ? includeActive : includeInactive) && (includeForeignCurrencyBankAccPairs || !a.IsBank || a.CurrencyID == baseCurrency))
                .Select(a => a.FinAccountGLID).ToList();
            // The tree is built over every account and then narrowed to the chosen IDs, so group
            // balances still include accounts filtered out.
            return GetAccountTree(false).Where(r => accounts.Contains(r.FinAccountGLID)).ToList();
        }

        public void UpdateSortNumber(int accountID, double newSortNumber, int parentID)
        {
            // Sort number and parent are changed together in one Run, and the cache is cleared
            // after it.
            Run(null, s =>
            {
                var account = s.Get<DOFinAccountGL>(accountID);
                account.SortNumber = newSortNumber;
                account.ParentID = parentID;
            });
            ClearCache("GLAccounts");
        }

        // Half way between the nearest account and the one after it.
        public double GetNewSortNumber(int selectedAccountID, int nearestAccountID)
        {
            // The account being moved is left out so that its own position is not taken as the
            // next one.
            var accounts = GetGLAccounts().Where(a => a.FinAccountGLID != selectedAccountID).ToList();
            // Single throws when nearestAccountID is not among the remaining accounts.
            var nearest = accounts.Single(a => a.FinAccountGLID == nearestAccountID).SortNumber;
            // When nothing follows, next becomes nearest + 2, so the result is nearest + 1:
            // nearest 4 and next 5 give 4.5, and a last nearest of 10 gives 11.
            var next = accounts.Where(a => a.SortNumber > nearest).Select(a => a.SortNumber).DefaultIfEmpty(nearest + 2).Min();
            return (nearest + next) / 2;
        }

        public void ReSortChartOfAccounts(List<DOFinAccountGL> accounts, bool suppressValidation)
        {
            // Accounts are renumbered 1 to n in list order, each keeping its ParentID; each
            // account gets its own Run and cache clear.
            for (var i = 0; i < accounts.Count; i++)
                UpdateSortNumber(accounts[i].FinAccountGLID, i + 1, accounts[i].ParentID);
        }

        /// <summary>
        /// Dropping onto a group makes the account that group's child; dropping onto any other
        /// account gives it that account's parent.
        /// </summary>
        public void MoveGLAccount(DOFinAccountGLResult droppedAtAccount, DOFinAccountGLResult nearestAccount, DOFinAccountGLResult droppedAccount) =>
            UpdateSortNumber(droppedAccount.FinAccountGLID, GetNewSortNumber(droppedAccount.FinAccountGLID, nearestAccount.FinAccountGLID),
                droppedAtAccount.IsGroup ? droppedAtAccount.FinAccountGLID : droppedAtAccount.ParentID);

        public DOFinAccountGL GetHiddenTotalingAccount(int groupAccountID) => First<DOFinAccountGL>(a => a.ParentID == groupAccountID && a.IsHidden);

        // The hidden account under a group that holds its total, made when the group has none.
        public DOFinAccountGL GetTotalingAccount(DOFinAccountGL groupAccount)
        {
            // A group without a hidden account gets one coded as the group code plus "T", with the
            // group's type and currency. It goes through full validation and is sorted last.
            return GetHiddenTotalingAccount(groupAccount.FinAccountGLID) ?? SaveGLAccount(New<DOFinAccountGL>(a =>
            {
                a.AccountCode = groupAccount.AccountCode + "T";
                a.AccountName = "Total " + groupAccount.AccountName;
                a.ParentID = groupAccount.FinAccountGLID;
                a.AccountType = groupAccount.AccountType;
                a.CurrencyID = groupAccount.CurrencyID;
                a.IsHidden = true;
            }), false);
        }

        public DOFinAccountConsolidation CreateConsolidationAccountItem(string accountCode) => New<DOFinAccountConsolidation>(c => c.ConsolidationCode = accountCode);

        public DOFinAccountConsolidation CreateAndValidateConsolidationItem(string conAccItemCode, DOFinAccountGL account)
        {
            // The code must not be blank.
            Require(!string.IsNullOrWhiteSpace(conAccItemCode), "A consolidation item needs a code.");
            // A code already held by the same account is accepted; the item returned is not saved.
            Require(!Exists<DOFinAccountConsolidation>(c => c.ConsolidationCode == conAccItemCode && c.FinAccountGLID != account.FinAccountGLID), "The consolidation code " + conAccItemCode + " is used by another account.");
            var item = CreateConsolidationAccountItem(conAccItemCode);
            item.FinAccountGLID = account.FinAccountGLID;
            return item;
        }

        /// <summary>
        /// Base-currency accounts get null; foreign ones get the ForeignExchange control account.
        /// </summary>
        public DOFinAccountGL GetGLForeignCurrencyAdjustAccount(int accountID) =>
            Get<DOFinAccountGL>(accountID).CurrencyID == GetBaseCurrency().CurrencyID ? null : GetControlAccount("ForeignExchange");

        // Makes the currency the base currency and moves the accounts of the old base currency to it; false when it already is.
        public bool UpdateGLAccountsCurrencies(int currencyID)
        {
            var changed = Run(null, s =>
            {
                // Single throws unless exactly one base currency exists.
                var oldBase = s.Query<DOCurrency>().Single(c => c.IsBase);
                // Returns false with no change when the currency already is the base.
                if (oldBase.CurrencyID == currencyID)
                    return false;
                // Only accounts in the old base move; accounts in other foreign currencies keep
                // theirs.
                s.Query<DOFinAccountGL>().Where(a => a.CurrencyID == oldBase.CurrencyID).ToList().ForEach(a => a.CurrencyID = currencyID);
                oldBase.IsBase = false;
                s.Get<DOCurrency>(currencyID).IsBase = true;
                return true;
            });
            // The cache is cleared on both outcomes.
            ClearCache("GLAccounts");
            return changed;
        }

        // A row (AccountCode, Problem) for each account that breaks the chart's rules.
        public DataTable GetChartCheckExceptions()
        {
            var table = new DataTable("Exceptions");
            table.Columns.Add("AccountCode");
            table.Columns.Add("Problem");
            var accounts = GetGLAccounts();
            // Any journal, posted or not, marks its account as used.
            var used = List<DOFinJournal>().Select(j => j.FinAccountGLID).Distinct().ToList();
            foreach (var a in accounts)
            {
                var parent = accounts.FirstOrDefault(p => p.FinAccountGLID == a.ParentID);
                // A parent missing from the chart, or one that is not a group, is reported.
                if (a.ParentID != 0 && (parent == null || !parent.IsGroup))
                    table.Rows.Add(a.AccountCode, "The parent is missing or not a group.");
                // Each account with a repeated code adds its own row, so a code used twice gives
                // two rows.
                if (accounts.Count(o => o.AccountCode == a.AccountCode) > 1)
                    table.Rows.Add(a.AccountCode, "The code is used twice.");
                if (a.IsGroup && used.Contains(a.FinAccountGLID))
                    table.Rows.Add(a.AccountCode, "A group account has journals.");
            }
            return table;
        }

        /// <summary>
        /// The active branch with the lowest ID is the default; null when there is none.
        /// </summary>
        public DOLookupExternal GetDefaultBranch() => List<DOLookupExternal>(l => l.LookupType == LookupExternal.Branch && l.IsActive).OrderBy(l => l.LookupExternalID).FirstOrDefault();

        #endregion

        #region Journals

        public DOFinJournal CreateFinJournal(DateTime enteredDate, FinJournalSource source) =>
            New<DOFinJournal>(j => { j.EnteredDate = j.TransactionDate = enteredDate; j.Source = source; j.BranchID = GetDefaultBranch()?.LookupExternalID ?? 0; });

        /// <summary>
        /// The journals are posted at once under a Journal audit number, with every PostJournals
        /// check.
        /// </summary>
        public void SaveFinJournalsWithValidate(List<DOFinJournal> journals) => PostJournals(journals, AuditNumType.Journal);

        public DOFinJournalBatch CreateJournalBatch() => New<DOFinJournalBatch>(b => b.Journals = new List<DOFinJournal>());

        public bool IsJournalBatchCodeUnique(string batchCode) => !Exists<DOFinJournalBatch>(b => b.BatchCode == batchCode);

        public void SaveJournalBatch(DOFinJournalBatch journalBatch, bool suppressValidation)
        {
            // The batch code must be unique, and a batch flagged posted in memory cannot be saved
            // again.
            ValidateUnique(journalBatch, "BatchCode", false);
            Require(!journalBatch.IsPosted, "A posted batch cannot be changed.");
            Run(null, s =>
            {
                // The batch is saved before its journals so that FinJournalBatchID is known for
                // SaveChildren.
                Save(journalBatch, s);
                SaveChildren(journalBatch.Journals, "FinJournalBatchID", journalBatch.FinJournalBatchID, s);
            });
        }

        public List<DOFinJournalBatch> GetJournalBatches() => List<DOFinJournalBatch>();

        public DOFinJournalBatch GetJournalBatchByID(int batchID)
        {
            var batch = Get<DOFinJournalBatch>(batchID);
            // The batch's journals are attached from storage.
            batch.Journals = List<DOFinJournal>(j => j.FinJournalBatchID == batchID);
            return batch;
        }

        public void PostJournalBatch(int batchID, DateTime postDate)
        {
            var batch = GetJournalBatchByID(batchID);
            Require(!batch.IsPosted, "The batch is already posted.");
            Run(null, s =>
            {
                // Every journal takes postDate before posting, so the lock-out check applies to
                // that date.
                batch.Journals.ForEach(j => j.TransactionDate = postDate);
                // The batch's journals must balance as one set and share one audit number; the
                // batch is flagged only after that.
                PostJournals(batch.Journals, AuditNumType.Journal, s);
                batch.IsPosted = true;
                Save(batch, s);
            });
        }

        public void DeleteJournalBatch(int batchID)
        {
            var batch = GetJournalBatchByID(batchID);
            Require(!batch.IsPosted, "A posted batch cannot be deleted.");
            Run(null, s =>
            {
                // Journals are deleted before the batch row, in one Run.
                batch.Journals.ForEach(j => Delete<DOFinJournal>(j.FinJournalID, s));
                Delete<DOFinJournalBatch>(batchID, s);
            });
        }

        public List<DOFinJournal> GetAccountTransactionsByDatePosted(int accountID, DateTime startDate, DateTime endDate, bool includeUnposted) =>
            List<DOFinJournal>(j => j.FinAccountGLID == accountID && (j.IsPosted ? j.PostedDate >= startDate && j.PostedDate <= endDate : includeUnposted));

        public List<DOFinJournal> GetJournalsByAccountForDatesInclusive(int accountID, DateTime startDate, DateTime endDate, bool includeUnposted, int branchID)
        {
            // The end becomes midnight after endDate, so journals at any time on the last day are
            // included; startDate is used as given.
            var end = endDate.Date.AddDays(1);
            // branchID of zero or less spans all branches.
            return List<DOFinJournal>(j => j.FinAccountGLID == accountID && j.TransactionDate >= startDate && j.TransactionDate < end && (j.IsPosted || includeUnposted) && (branchID <= 0 || j.BranchID == branchID));
        }

        // The balance brought forward to the financial year that starts at balanceForYear, its movement and its closing balance.
        public DOFinAccountBalance GetAccountBalanceByYear(int accountID, int branchID, DateTime balanceForYear, ISession session)
        {
            // Only posted journals before the end of the year starting at balanceForYear are read,
            // for one branch or all of them.
            var journals = Run(session, s => s.Query<DOFinJournal>().Where(j => j.IsPosted && j.FinAccountGLID == accountID && j.TransactionDate < balanceForYear.AddYears(1)
                && (branchID <= 0 || j.BranchID == branchID)).ToList());
            // Journals of −50 before the start and 200 within the year give opening −50, movement
            // 200 and closing 150.
            var opening = journals.Where(j => j.TransactionDate < balanceForYear).Sum(j => j.Debit - j.Credit);
            var closing = journals.Sum(j => j.Debit - j.Credit);
            return new DOFinAccountBalance { FinAccountGLID = accountID, OpeningBalance = opening, Movement = closing - opening, ClosingBalance = closing };
        }

        public List<DOFinAccountGLResult> GetOpeningBalanceFinancialAccounts(DateTime startDate, int branchID) =>
            GetAccountTree(true).Where(r => !r.IsGroup).Select(r =>
            {
                r.Balance = GetAccountBalanceByYear(r.FinAccountGLID, branchID, startDate, null).OpeningBalance;
                return r;
            }).ToList();

        // Adds the account's opening journal to the list; the warning says the account is a control account.
        public List<DOFinJournal> CreateOpenConversionJournals(DOFinAccountGLResult finAccountGLResult, DateTime conversionDate, List<DOFinJournal> journals, out bool showControlLinkWarning, int branchID)
        {
            var account = Get<DOFinAccountGL>(finAccountGLResult.FinAccountGLID);
            // The out flag tells the caller the account is a control account; the journal is still
            // added.
            showControlLinkWarning = account.IsControl;
            // A positive balance becomes a debit and a negative one a credit, dated at the
            // conversion date.
            var journal = Journal(account, finAccountGLResult.Balance, conversionDate, FinJournalSource.Opening, "Opening balance");
            journal.BranchID = branchID;
            // The journal is added to the caller's list, which is also returned.
            journals.Add(journal);
            return journals;
        }

        public List<DOFinJournal> CreateOpenBalanceJournal(DOFinAccountGLResult finAccountGLResult, DateTime financialYearStart, DateTime financialYearEnd, List<DOFinJournal> journals, out bool showControlLinkWarning, int branchID) =>
            CreateOpenConversionJournals(finAccountGLResult, financialYearStart, journals, out showControlLinkWarning, branchID);

        #endregion

        #region Budgets

        /// <summary>
        /// Years come from the budgets' FinancialYear dates, distinct and ascending.
        /// </summary>
        public List<int> GetAllAccountBudgetYears() => List<DOFinAccountBudget>().Select(b => b.FinancialYear.Year).Distinct().OrderBy(y => y).ToList();

        public List<DOFinAccountBudget> GetAllAccountBudgets(DateTime financialYear, DOLookupExternal budgetType, DOLookupExternal branch) =>
            List<DOFinAccountBudget>(b => b.FinancialYear == financialYear && b.BudgetTypeID == budgetType.LookupExternalID && b.BranchID == branch.LookupExternalID);

        public List<DOFinAccountBudget> GetEmptyAccountBudgets(DateTime financialYear, DOLookupExternal budgetType, DOLookupExternal branch)
        {
            var budgeted = GetAllAccountBudgets(financialYear, budgetType, branch).Select(b => b.FinAccountGLID).ToList();
            // Each non-group account without a budget for the year, type and branch gets a new
            // unsaved budget.
            return GetGLAccounts().Where(a => !a.IsGroup && !budgeted.Contains(a.FinAccountGLID)).Select(a => CreateAccountBudget(financialYear, budgetType, branch, a)).ToList();
        }

        public DOFinAccountBudget GetAccountBudget(DateTime financialYear, DOLookupExternal budgetType, DOLookupExternal branch, int accountID) =>
            GetAllAccountBudgets(financialYear, budgetType, branch).FirstOrDefault(b => b.FinAccountGLID == accountID);

        public DOFinAccountBudget CreateAccountBudget(DateTime financialYear, DOLookupExternal budgetType, DOLookupExternal branch, DOFinAccountGL account) => New<DOFinAccountBudget>(b =>
        {
            b.FinancialYear = financialYear;
            b.BudgetTypeID = budgetType.LookupExternalID;
            b.BranchID = branch.LookupExternalID;
            b.FinAccountGLID = account.FinAccountGLID;
        });

        public void SaveAccountBudget(DOFinAccountBudget budget) => Save(budget);

        /// <summary>
        /// All budgets are saved in one Run.
        /// </summary>
        public void SaveAllAccountBudgets(List<DOFinAccountBudget> budgets) => Run(null, s => budgets.ForEach(b => Save(b, s)));

        #endregion

        #region Tax

        public List<DOFinTaxRate> GetTaxRates(bool includeInactive) => List<DOFinTaxRate>(r => r.IsActive || includeInactive);

        public DOFinTaxRate CreateTaxRate() => New<DOFinTaxRate>(r => r.EffectiveDate = DateTime.Today);

        public void SaveTaxRate(DOFinTaxRate taxRate)
        {
            // The description is required, and rates from 0 to 100 inclusive are accepted.
            Require(!string.IsNullOrWhiteSpace(taxRate.Description) && taxRate.Rate >= 0 && taxRate.Rate <= 100, "A tax rate needs a description and a rate from 0 to 100.");
            Save(taxRate);
        }

        public void DeleteTaxRate(DOFinTaxRate taxRate)
        {
            // A rate linked to any tax group cannot be deleted.
            Require(!Exists<DOFinTaxGroupRate>(r => r.FinTaxRateID == taxRate.FinTaxRateID), "A tax group uses the tax rate.");
            Delete<DOFinTaxRate>(taxRate.FinTaxRateID);
        }

        public List<DOFinTaxGroup> GetTaxGroups(bool includeInactive) => List<DOFinTaxGroup>(g => g.IsActive || includeInactive);

        public DOFinTaxGroup CreateTaxGroup() => New<DOFinTaxGroup>(g => g.Rates = new List<DOFinTaxGroupRate>());

        public int SaveTaxGroup(DOFinTaxGroup taxGroup)
        {
            // The group code must be unique before the group and its rates are saved.
            ValidateUnique(taxGroup, "GroupCode", false);
            Run(null, s =>
            {
                Save(taxGroup, s);
                SaveChildren(taxGroup.Rates, "FinTaxGroupID", taxGroup.FinTaxGroupID, s);
            });
            // The ID is the one the group received when saved.
            return taxGroup.FinTaxGroupID;
        }

        public void DeleteTaxGroup(DOFinTaxGroup taxGroup)
        {
            // A group that any journal is tagged with cannot be deleted; otherwise its rate links
            // go before the group row.
            Require(!Exists<DOFinJournal>(j => j.TaxGroupID == taxGroup.FinTaxGroupID), "Journals use the tax group.");
            Run(null, s =>
            {
                s.Query<DOFinTaxGroupRate>().Where(r => r.FinTaxGroupID == taxGroup.FinTaxGroupID).ToList().ForEach(s.Delete);
                Delete<DOFinTaxGroup>(taxGroup.FinTaxGroupID, s);
            });
        }

        public List<DOFinTaxGroupRate> GetTaxGroupRates(int taxGroupID) => List<DOFinTaxGroupRate>(r => r.FinTaxGroupID == taxGroupID);

        public DOFinTaxRegion CreateTaxRegion() => New<DOFinTaxRegion>();

        public void SaveTaxRegion(DOFinTaxRegion taxRegion)
        {
            Require(!string.IsNullOrWhiteSpace(taxRegion.RegionName), "A tax region needs a name.");
            // The check runs only when both the region and its parent have IDs. It walks up from
            // the intended parent, so with A the parent of B, giving A the parent B reaches A and
            // is refused.
            Require(taxRegion.ParentRegionID <= 0 || taxRegion.FinTaxRegionID <= 0 || !IsTaxRegionContainedWithin(taxRegion.ParentRegionID, taxRegion), "A tax region cannot be inside itself.");
            Save(taxRegion);
        }

        public List<DOFinTaxRegion> GetTaxRegions() => List<DOFinTaxRegion>();

        public void DeleteTaxRegion(DOFinTaxRegion taxRegion)
        {
            // A region with child regions or with group rates cannot be deleted.
            Require(!Exists<DOFinTaxRegion>(r => r.ParentRegionID == taxRegion.FinTaxRegionID) && !Exists<DOFinTaxGroupRate>(r => r.FinTaxRegionID == taxRegion.FinTaxRegionID), "The tax region is in use.");
            Delete<DOFinTaxRegion>(taxRegion.FinTaxRegionID);
        }

        // True when the region is the parent region or lies inside it at any depth.
        public bool IsTaxRegionContainedWithin(int taxRegionID, DOFinTaxRegion parentRegion)
        {
            var regions = GetTaxRegions();
            // The walk follows ParentRegionID upward from taxRegionID and ends when no region has
            // that ID, for example at 0.
            for (var region = regions.FirstOrDefault(r => r.FinTaxRegionID == taxRegionID); region != null; region = regions.FirstOrDefault(r => r.FinTaxRegionID == region.ParentRegionID))
                if (region.FinTaxRegionID == parentRegion.FinTaxRegionID)
                    return true;
            return false;
        }

        /// <summary>
        /// Region 0 means only the group's region-free rates apply.
        /// </summary>
        public DOFinTaxRate GetTaxRateByTaxGroupID(int taxGroupID, DateTime transactionDate) => GetTaxRateByTaxGroupIDAndTaxRegionID(taxGroupID, transactionDate, 0);

        // The group's rate in force on the date for the region (or a region containing it), else for no region.
        public DOFinTaxRate GetTaxRateByTaxGroupIDAndTaxRegionID(int taxGroupID, DateTime transactionDate, int regionID)
        {
            var groupRates = GetTaxGroupRates(taxGroupID);
            // A group rate qualifies when its region contains regionID at any depth: a rate for
            // region R applies to a sub-region of R.
            var inRegion = groupRates.Where(r => r.FinTaxRegionID > 0 && regionID > 0 && IsTaxRegionContainedWithin(regionID, new DOFinTaxRegion { FinTaxRegionID = r.FinTaxRegionID })).ToList();
            // Region-free rates are used only when no regional rate qualifies.
            var rateIDs = (inRegion.Any() ? inRegion : groupRates.Where(r => r.FinTaxRegionID <= 0)).Select(r => r.FinTaxRateID).ToList();
            // The latest rate effective on or before the date is chosen; null when none is.
            return List<DOFinTaxRate>(r => rateIDs.Contains(r.FinTaxRateID) && r.EffectiveDate <= transactionDate).OrderByDescending(r => r.EffectiveDate).FirstOrDefault();
        }

        public decimal CalculateTaxAmount(int taxGroupID, int taxRegionID, decimal totalAmount, DateTime transactionDate, TaxModeType taxModeType)
        {
            // A missing rate counts as zero tax.
            var rate = (decimal)(GetTaxRateByTaxGroupIDAndTaxRegionID(taxGroupID, transactionDate, taxRegionID)?.Rate ?? 0);
            // Inclusive mode takes the tax out of a gross amount and exclusive mode adds it on
            // top: 115 inclusive at 15 and 100 exclusive both give 15.00, rounded to cents with
            // the to-even rule.
            return Math.Round(taxModeType == TaxModeType.Inclusive ? totalAmount * rate / (100 + rate) : totalAmount * rate / 100, 2);
        }

        // Tax collected (credits) and paid (debits) on the tax account by tax group since the last close-off.
        public void GetTaxDetails(DateTime endDate, ref List<DOFinTaxDetail> taxDetailsList, int taxGroupID)
        {
            // Journals dated on the close-off date itself belong to the earlier period, and
            // endDate is inclusive.
            var from = GetSettingDate("TaxClosedDate");
            var taxAccount = GetControlAccount("Tax").FinAccountGLID;
            var groups = GetTaxGroups(true);
            // Only posted Tax-account journals tagged with a tax group count, and the ref list is
            // replaced wholesale. A group that no longer exists leaves Description null.
            taxDetailsList = Posted(j => j.FinAccountGLID == taxAccount && j.TaxGroupID > 0 && j.TransactionDate > from && j.TransactionDate <= endDate && (taxGroupID <= 0 || j.TaxGroupID == taxGroupID))
                .GroupBy(j => j.TaxGroupID).Select(g => new DOFinTaxDetail
                {
                    FinTaxGroupID = g.Key, Description = groups.FirstOrDefault(t => t.FinTaxGroupID == g.Key)?.Description, TaxCollected = g.Sum(j => j.Credit), TaxPaid = g.Sum(j => j.Debit)
                }).ToList();
        }

        public bool CloseOffTax(DateTime closeDate)
        {
            // The close-off date only moves forward; the same or an earlier date returns false
            // unchanged.
            if (closeDate <= GetSettingDate("TaxClosedDate"))
                return false;
            SetSetting("TaxClosedDate", closeDate);
            return true;
        }

        #endregion

        #region Year end and checks

        /// <summary>
        /// Only the setting changes; budgets keep their dates.
        /// </summary>
        public void ChangeFinancialYear(DateTime newFinYear) => SetSetting("FinancialYearStart", newFinYear);

        // Moves the budgets' financial years to the new start month, and the setting with them.
        public void UpdateForChangeOfFinancialYearMonthStart(DateTime newFinYear)
        {
            Run(null, s =>
            {
                foreach (var budget in s.Query<DOMonthlyBudget>().ToList())
                {
                    // FinancialYear is read and written by reflection, and must be a DateTime
                    // property.
                    var property = budget.GetType().GetProperty("FinancialYear");
                    // The year is kept, and the month and day become the new start month and day
                    // 1: a budget year in year Y with a new start in month 7 becomes the first of
                    // month 7 of year Y.
                    property.SetValue(budget, new DateTime(((DateTime)property.GetValue(budget)).Year, newFinYear.Month, 1));
                }
                // The setting changes in the same Run as the budgets.
                SetSetting("FinancialYearStart", newFinYear, s);
            });
        }

        // Values each foreign-currency account's foreign balance at the rate of the date and posts the difference.
        public void PerformForeignCurrencyRevaluations(DateTime revaluationDate)
        {
            var baseCurrency = GetBaseCurrency().CurrencyID;
            Run(null, s =>
            {
                // Every non-group account in a currency other than the base is revalued.
                foreach (var account in s.Query<DOFinAccountGL>().Where(a => a.CurrencyID != baseCurrency && !a.IsGroup).ToList())
                {
                    var rate = GetCurrencyRateLatestAvailable(account.CurrencyID, revaluationDate);
                    var journals = s.Query<DOFinJournal>().Where(j => j.IsPosted && j.FinAccountGLID == account.FinAccountGLID && j.TransactionDate <= revaluationDate).ToList();
                    // An account with no rate up to the date, or no posted journals up to it, is
                    // skipped.
                    if (rate == null || !journals.Any())
                        continue;
                    // The exchange rate is foreign units per base unit: a foreign total of 1000 at
                    // rate 0.5 is worth 2000, and against a base balance of 1900 the difference is
                    // 100.
                    var difference = Math.Round(journals.Sum(j => j.ForeignAmount) / (decimal)rate.ExchangeRate - journals.Sum(j => j.Debit - j.Credit), 2);
                    // A positive difference debits the account and credits ForeignExchange; each
                    // account gets its own General audit number.
                    if (difference != 0)
                        PostJournals(new List<DOFinJournal>
                        {
                            Journal(account, difference, revaluationDate, FinJournalSource.Revaluation, "Revaluation"),
                            Journal(GetControlAccount("ForeignExchange", s), -difference, revaluationDate, FinJournalSource.Revaluation, "Revaluation")
                        }, AuditNumType.General, s);
                }
            });
        }

        // A line for each audit number that does not balance and each journal whose account is missing.
        public DOReportDto CheckGLIntegrity()
        {
            var accounts = List<DOFinAccountGL>().Select(a => a.FinAccountGLID).ToList();
            var posted = Posted(j => true);
            // Posted journals are grouped by audit number, and any group whose debits and credits
            // differ gives one line.
            var lines = posted.GroupBy(j => j.AuditNumber).Where(g => g.Sum(j => j.Debit) != g.Sum(j => j.Credit)).Select(g => "Audit number " + g.Key + " does not balance.")
                .Concat(posted.Where(j => !accounts.Contains(j.FinAccountGLID)).Select(j => "Journal " + j.FinJournalID + " has no account.")).ToList();
            return new DOReportDto { Title = "General ledger integrity", Lines = lines };
        }

        #endregion

        #region Cashbook

        public DOFinAccountBank CreateBankAccount() => New<DOFinAccountBank>();

        public bool ValidateBankAccountNumber(string bankAccountNumber, int countryID) =>
            Regex.IsMatch(bankAccountNumber, Get<DOCountry>(countryID)?.CountryCode == "NZ" ? @"^\d{2}-?\d{4}-?\d{7}-?\d{2,3}$" : @"^[\d -]+$");

        public DOFinAccountBank SaveBankAccount(DOFinAccountBank account) =>
            ValidateBankAccountNumber(account.BankAccountNumber, account.CountryID) ? Save(account) : throw new InvalidOperationException("The bank account number is not valid.");

        public List<DOFinAccountGL> GetAllBankAccounts() => List<DOFinAccountGL>(a => a.IsBank);

        public string GetBankWebsite(string bankAccountNumber) =>
            File.ReadAllLines(ListFile("Banks.csv")).Select(l => l.Split(',')).FirstOrDefault(b => bankAccountNumber.StartsWith(b[0]))?[1];

        public DOFinBankStatementTran CreateBankStatementTran(DOFinAccountGL bankAccount) =>
            New<DOFinBankStatementTran>(t => { t.BankAccountID = bankAccount.FinAccountGLID; t.TransactionDate = DateTime.Today; });

        /// <summary>
        /// Lines already posted in storage are skipped without error; the rest are saved.
        /// </summary>
        public void SaveBankStatementTrans(List<DOFinBankStatementTran> statementTransactions) => Run(null, s => statementTransactions.Where(t => !IsPosted(t, s)).ToList().ForEach(t => Save(t, s)));

        private bool IsPosted(DOFinBankStatementTran line, ISession s) => Exists<DOFinBankStatementTran>(x => x.FinBankStatementTranID == line.FinBankStatementTranID && x.IsPosted, s);

        // One audit number: each line's bank account takes its amount, its other account the opposite.
        private void PostLines(List<DOFinBankStatementTran> lines, ISession session = null) => Run(session, s =>
        {
            // One posted line stops the whole set.
            Require(!lines.Any(t => IsPosted(t, s)), "A line is already posted.");
            // Each line gives two journals: its bank account takes the amount and its other
            // account the opposite. A 50 receipt to sales debits the bank 50 and credits sales 50,
            // and every line shares one Cashbook audit number.
            var audit = PostJournals(lines.SelectMany(t => new[] { t.BankAccountID, t.FinAccountGLID }.Select((id, i) =>
                Journal(new DOFinAccountGL { FinAccountGLID = id }, i == 0 ? t.Amount : -t.Amount, t.TransactionDate, FinJournalSource.Cashbook, t.Payee))).ToList(), AuditNumType.Cashbook, s);
            // Each line stores that audit number and is flagged posted.
            lines.ForEach(t => { t.AuditNumber = audit; t.IsPosted = true; Save(t, s); });
        });

        public void PostBankStatementTrans(List<DOFinBankStatementTran> statementTransactions) => PostLines(statementTransactions);

        /// <summary>
        /// All unreconciled lines up to any date.
        /// </summary>
        public List<DOFinBankStatementTran> GetBankStatementCurrent(DOFinAccountGL bankAccount) => GetBankStatementCurrentByTransactionDateTo(bankAccount, DateTime.MaxValue);

        public List<DOFinBankStatementTran> GetBankStatementCurrentByTransactionDateTo(DOFinAccountGL bankAccount, DateTime dateTo) =>
            GetBankStatementByDateRange(bankAccount, DateTime.MinValue, dateTo).Where(t => !t.IsReconciled).ToList();

        public List<DOFinBankStatementTran> GetBankStatementByDateRange(DOFinAccountGL bankAccount, DateTime filterDateFrom, DateTime filterDateTo) =>
            List<DOFinBankStatementTran>(t => t.BankAccountID == bankAccount.FinAccountGLID && t.TransactionDate >= filterDateFrom && t.TransactionDate <= filterDateTo);

        public List<DOFinBankStatementTran> GetBankStatementReversableTransactions(DOFinAccountGL bankAccount, DateTime filterDateFrom, DateTime filterDateTo) =>
            GetBankStatementByDateRange(bankAccount, filterDateFrom, filterDateTo).Where(t => t.IsPosted && !t.IsReconciled).ToList();

        // The two lines cancel out, so both count as reconciled.
        public void ReverseTransaction(DOFinBankStatementTran original) => Run(null, s =>
        {
            var stored = s.Get<DOFinBankStatementTran>(original.FinBankStatementTranID);
            // The stored row is checked, not the caller's object.
            Require(stored.IsPosted && !stored.IsReconciled, "The line is not posted or is reconciled.");
            var reversal = Duplicate(stored);
            // The reversal swaps the signs, so its journals cancel the original's.
            reversal.Amount = -stored.Amount;
            // The duplicate's posted flag is cleared before it goes to PostLines.
            reversal.IsPosted = false;
            // Both are marked reconciled so that neither waits for a bank statement match.
            stored.IsReconciled = reversal.IsReconciled = true;
            PostLines(new List<DOFinBankStatementTran> { reversal }, s);
        });

        public void DoLockOutDateCheck(DOFinBankStatementTran line) => CheckLockOutDate(line.TransactionDate, null);

        /// <summary>
        /// A date equal to the lock-out date is accepted; only earlier dates are refused.
        /// </summary>
        private void CheckLockOutDate(DateTime date, ISession s) => Require(date >= GetSettingDate("LockOutDate", s), "The date " + date.ToShortDateString() + " is before the lock-out date.");

        // When with the lines reconciled before they come to the bank's imported statement to the date.
        public bool CloseOffBankRec(List<DOFinBankStatementTran> statementLines, DateTime closedDate, out int recAuditNum, string bankStatementReference)
        {
            // First throws when the list is empty; all lines are taken to belong to the first
            // line's bank account.
            var bankID = statementLines.First().BankAccountID;
            var ticked = statementLines.Where(t => t.IsTicked).ToList();
            // Already reconciled lines plus the ticked ones must sum to the active imported
            // statement lines up to closedDate: 500 reconciled and 120 ticked must match imports
            // of 620.
            Require(List<DOFinBankStatementTran>(t => t.BankAccountID == bankID && t.IsReconciled).Concat(ticked).Sum(t => t.Amount)
                == List<DOFinBankStatementImport>(i => i.BankAccountID == bankID && i.IsActive && i.TransactionDate <= closedDate).Sum(i => i.Amount), "The ticked lines do not match the statement.");
            // A new BankRec audit number is taken and given back through recAuditNum.
            var audit = recAuditNum = NextAuditNum(AuditNumType.BankRec);
            // Only the ticked lines are marked reconciled, with the audit number and statement
            // reference.
            Run(null, s => ticked.ForEach(t => { t.IsReconciled = true; t.RecAuditNumber = audit; t.BankStatementReference = bankStatementReference; Save(t, s); }));
            return true;
        }

        public DOFinBankStatementImport CreateBankStatementImport(DOFinAccountGL bankAccount) => New<DOFinBankStatementImport>(i => i.BankAccountID = bankAccount.FinAccountGLID);

        public void SaveBankStatementImport(DOFinBankStatementImport importLine) => Save(importLine);

        public List<DOFinBankStatementImport> GetBankStatementImports(int bankAccountID, bool isActive, bool isProcessed) =>
            List<DOFinBankStatementImport>(i => i.BankAccountID == bankAccountID && i.IsActive == isActive && i.IsProcessed == isProcessed);

        public bool BankStatementImportExists(DOFinBankStatementImport importLine) => Exists<DOFinBankStatementImport>(i => i.BankAccountID == importLine.BankAccountID
            && i.TransactionDate == importLine.TransactionDate && i.Amount == importLine.Amount && i.Payee == importLine.Payee);

        public void DeleteStatementImport(int importLineID) => Delete<DOFinBankStatementImport>(importLineID);

        public DOFinBankStatementImportRule CreateBankStatementImportRule() => New<DOFinBankStatementImportRule>();

        public int SaveBankStatementImportRule(DOFinBankStatementImportRule importRule)
        {
            // A rule needs match text and a parent that passes ValidateStatementChildImportRule.
            Require(!string.IsNullOrWhiteSpace(importRule.MatchText) && ValidateStatementChildImportRule(importRule), "An import rule needs a text and a valid parent.");
            return Save(importRule).FinBankStatementImportRuleID;
        }

        /// <summary>
        /// The rules are saved as the bank account's children.
        /// </summary>
        public void SaveBankStatementImportRules(List<DOFinBankStatementImportRule> importRules, int bankAccountID) => SaveChildren(importRules, "BankAccountID", bankAccountID);

        public List<DOFinBankStatementImportRule> GetBankStatementImportRulesByParentRuleID(int parentRuleID, bool recursive)
        {
            var rules = List<DOFinBankStatementImportRule>(r => r.ParentRuleID == parentRuleID);
            // Direct children come first, followed by all deeper descendants.
            return recursive ? rules.Concat(rules.SelectMany(r => GetBankStatementImportRulesByParentRuleID(r.FinBankStatementImportRuleID, true))).ToList() : rules;
        }

        public List<DOFinBankStatementImportRule> GetBankStatementImportRulesByParentRuleIDAndBankAccountID(int parentRuleID, int bankAccountID, bool includeAll) =>
            List<DOFinBankStatementImportRule>(r => r.ParentRuleID == parentRuleID && r.BankAccountID == bankAccountID && (r.IsActive || includeAll));

        // A parent rule is another of the bank account, not under the rule.
        public bool ValidateStatementChildImportRule(DOFinBankStatementImportRule importRule) => importRule.ParentRuleID <= 0
            || Get<DOFinBankStatementImportRule>(importRule.ParentRuleID)?.BankAccountID == importRule.BankAccountID && importRule.ParentRuleID != importRule.FinBankStatementImportRuleID
            && GetBankStatementImportRulesByParentRuleID(importRule.FinBankStatementImportRuleID, true).All(r => r.FinBankStatementImportRuleID != importRule.ParentRuleID);

        private List<DOFinBankStatementTran> TransferLines(DateTime date, int sourceAccountID, int targetAccountID, decimal fromAmount, decimal toAmount, string reference, string notes) =>
            new[] { Tuple.Create(sourceAccountID, targetAccountID, -fromAmount), Tuple.Create(targetAccountID, sourceAccountID, toAmount) }.Select(x =>
                New<DOFinBankStatementTran>(t => { t.BankAccountID = x.Item1; t.FinAccountGLID = x.Item2; t.Amount = x.Item3; t.TransactionDate = date; t.Reference = reference; t.Payee = notes; })).ToList();

        public void SaveFundsTransfer(DateTime transactionDate, int sourceAccountID, int targetAccountID, decimal fromAmount, decimal toAmount, string reference, string notes) =>
            SaveBankStatementTrans(TransferLines(transactionDate, sourceAccountID, targetAccountID, fromAmount, toAmount, reference, notes));

        public void PostFundsTransfer(DateTime transactionDate, int sourceAccountID, int targetAccountID, decimal fromAmount, decimal toAmount, string reference, string notes) =>
            FundsTransfer(TransferLines(transactionDate, sourceAccountID, targetAccountID, fromAmount, toAmount, reference, notes));

        // The ledger takes the amount of the side in the base currency.
        public void FundsTransfer(List<DOFinBankStatementTran> statementLines) => Run(null, s =>
        {
            // The line whose bank account is in the base currency is posted; when neither is, the
            // first line is.
            var posted = statementLines.FirstOrDefault(t => s.Get<DOFinAccountGL>(t.BankAccountID).CurrencyID == GetBaseCurrency().CurrencyID) ?? statementLines[0];
            // Only that line's amount reaches the ledger, so a source line of −100 credits the
            // source 100 and debits the target 100.
            PostLines(new List<DOFinBankStatementTran> { posted }, s);
            // Both lines take that audit number and are flagged posted.
            statementLines.ForEach(t => { t.AuditNumber = posted.AuditNumber; t.IsPosted = true; Save(t, s); });
        });

        public DOFinDailyBanking CreateDailyBanking(DateTime transactionDate, int bankAccountID, int paymentMethodID, int paymentGroupID, int auditNumber, decimal amount, string description, string reference, string notes, string bankRef, string bankBranchRef, int customerID, int supplierID, string details2) => throw new NotImplementedException();

        public List<DOFinDailyBanking> GetDailyBankings(int bankAccountID, int paymentGroupID) => throw new NotImplementedException();

        public void SaveDailyBankings(List<DOFinDailyBanking> dbs) => throw new NotImplementedException();

        public DOFinReprintReport CloseDailyBankings(DateTime closeDate, string bankRef, List<DOFinDailyBanking> bankings, DOFinAccountGL bankAccount) => throw new NotImplementedException();

        public DOFinPaymentReceiptPayee CreatePaymentReceiptPayee(bool isPayment, int bankAccountID) => New<DOFinPaymentReceiptPayee>(p => { p.IsPayment = isPayment; p.BankAccountID = bankAccountID; });

        /// <summary>
        /// Payees are selected by payment or receipt flag.
        /// </summary>
        public List<DOFinPaymentReceiptPayee> GetPaymentReceiptPayees(bool includePayments, bool includeReceipts) => List<DOFinPaymentReceiptPayee>(p => p.IsPayment ? includePayments : includeReceipts);

        /// <summary>
        /// Returns null when the payee name is not unique, and the saved payee otherwise.
        /// </summary>
        public DOFinPaymentReceiptPayee SavePaymentReceiptPayee(DOFinPaymentReceiptPayee payee) => ValidateUnique(payee, "PayeeName", false) ? Save(payee) : null;

        public void PostCashbookPaymentReceipt(List<DOFinBankStatementTran> transactions, DOFinPaymentReceiptPayee payee)
        {
            // Payments become negative and receipts positive whatever sign was entered. A line's
            // own account is kept when set; otherwise the payee's account is used.
            transactions.ForEach(t => { t.Payee = payee.PayeeName; t.Amount = payee.IsPayment ? -Math.Abs(t.Amount) : Math.Abs(t.Amount); t.FinAccountGLID = t.FinAccountGLID > 0 ? t.FinAccountGLID : payee.FinAccountGLID; });
            // All lines post under one Cashbook audit number.
            PostLines(transactions);
        }

        public List<DOFinReprintReport> GetReprintReports() => List<DOFinReprintReport>();

        /// <summary>
        /// CreatedDate takes the current time.
        /// </summary>
        public DOFinReprintReport CreateReprintReport() => New<DOFinReprintReport>(r => r.CreatedDate = DateTime.Now);

        public void SaveReprintReport(DOFinReprintReport report) => Save(report);

        public List<DOFinReprintReportTransactionAudit> GetReprintReportTransactionsByReprintReportID(int reprintReportID) =>
            List<DOFinReprintReportTransactionAudit>(a => a.FinReprintReportID == reprintReportID);

        #endregion
    }
}
