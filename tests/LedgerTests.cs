using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Mellelix.BFProxy;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Financials;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    [Collection("Server")]
    public class LedgerTests
    {
        private readonly ServerFixture _server;
        private IBFFinancial Fin => _server.Channel<IBFFinancial>();
        private IBFAdmin Admin => _server.Channel<IBFAdmin>();
        private static readonly DateTime Day = new DateTime(2025, 6, 30);

        public LedgerTests(ServerFixture server)
        {
            _server = server;
        }

        private DOFinAccountGL Account(string code, string parentCode, GLAccountType type = GLAccountType.Expense, bool group = false)
        {
            var account = Fin.CreateGLAccount();
            account.AccountCode = code;
            account.AccountName = "Account " + code;
            account.AccountType = type;
            account.IsGroup = group;
            account.ParentID = Fin.GetGLAccountByCode(parentCode).FinAccountGLID;
            return Fin.SaveGLAccount(account);
        }

        private DOFinJournal Line(DOFinAccountGL account, decimal debit, decimal credit, DateTime? date = null)
        {
            var journal = Fin.CreateFinJournal(date ?? Day, FinJournalSource.General);
            journal.FinAccountGLID = account.FinAccountGLID;
            journal.Debit = debit;
            journal.Credit = credit;
            return journal;
        }

        [Fact]
        public void CurrenciesAndRates()
        {
            Assert.Equal("NZD", Fin.GetBaseCurrency().CurrencyCode);
            Assert.Contains(Fin.GetMajorCurrencies(), c => c.CurrencyCode == "USD");
            Assert.DoesNotContain(Fin.GetMajorCurrencies(), c => c.CurrencyCode == "JPY");
            var usd = Fin.GetAllCurrencies(false).Single(c => c.CurrencyCode == "USD");
            Assert.Equal("USD", Fin.GetCurrencyByID(usd.CurrencyID).CurrencyCode);
            Assert.ThrowsAny<FaultException>(() => Fin.SaveCurrency(new DOCurrency { CurrencyID = int.MinValue, CurrencyCode = "USD" }));
            var jpy = Fin.GetCurrencies(true).Single(c => c.CurrencyCode == "JPY");
            jpy.IsActive = false;
            Fin.SaveCurrency(jpy);
            Assert.DoesNotContain(Fin.GetCurrencies(true), c => c.CurrencyCode == "JPY");
            Assert.Contains(Fin.GetAllCurrencies(true), c => c.CurrencyCode == "JPY");

            Fin.SaveCurrencyRate(Fin.CreateCurrencyRate(usd, new DateTime(2025, 1, 1), 0.6));
            Fin.SaveCurrencyRate(Fin.CreateCurrencyRate(usd, new DateTime(2025, 3, 1), 0.5));
            Assert.ThrowsAny<FaultException>(() => Fin.SaveCurrencyRate(Fin.CreateCurrencyRate(usd, Day, 0)));
            Assert.Equal(0.6, Fin.GetCurrencyRateLatestAvailable(usd.CurrencyID, new DateTime(2025, 2, 1)).ExchangeRate);
            Assert.Null(Fin.GetCurrencyRateLatestAvailable(usd.CurrencyID, new DateTime(2018, 2, 1)));
            Assert.Equal(0.5, Fin.GetCurrenciesWithRates(Day, Day).Single(c => c.CurrencyCode == "USD").LatestRate.ExchangeRate);
        }

        [Fact]
        public void ChartOfAccountsRules()
        {
            var group = Account("L-100", "5000", group: true);
            var first = Account("L-110", "L-100");
            var second = Account("L-120", "L-100");
            Assert.ThrowsAny<FaultException>(() => Account("L-110", "5000"));
            Assert.ThrowsAny<FaultException>(() => Account("L-130", "L-110"));
            Assert.ThrowsAny<FaultException>(() => Fin.ValidateGLAccount(new DOFinAccountGL { AccountCode = "" }));
            Assert.True(Fin.ValidateGLAccount(first));
            Assert.False(Fin.IsGLAccountCodeUnique(new DOFinAccountGL { AccountCode = "L-110", FinAccountGLID = int.MinValue }));
            Assert.Equal("L-110", Fin.GetGLAccountCode(first.FinAccountGLID));
            Assert.Equal("L-110", Fin.GetGLAccount(first.FinAccountGLID).AccountCode);
            Assert.Equal("L-120", Fin.GetGLAccountCached(second.FinAccountGLID).AccountCode);
            Assert.Equal("L-120", Fin.GetGLAccountCachedLite(second.FinAccountGLID).AccountCode);
            Assert.Contains(Fin.GetGLAccounts(), a => a.AccountCode == "L-120");

            var middle = Fin.GetNewSortNumber(second.FinAccountGLID, group.FinAccountGLID);
            Assert.True(middle > group.SortNumber && middle < first.SortNumber);
            Fin.UpdateSortNumber(second.FinAccountGLID, middle, group.FinAccountGLID);
            var tree = Fin.GetChartOfAccountsTree(true).Select(r => r.AccountCode).ToList();
            Assert.True(tree.IndexOf("L-120") < tree.IndexOf("L-110"));
            var results = Fin.GetGLChartAccountsResult(0, true, false);
            Fin.MoveGLAccount(results.Single(r => r.AccountCode == "L-100"), results.Single(r => r.AccountCode == "L-110"), results.Single(r => r.AccountCode == "L-120"));
            tree = Fin.GetGLChartAccountsResultWithForeignAccToggle(0, true, false, false).Select(r => r.AccountCode).ToList();
            Assert.True(tree.IndexOf("L-110") < tree.IndexOf("L-120"));
            Fin.ReSortChartOfAccounts(new List<DOFinAccountGL> { Fin.GetGLAccount(second.FinAccountGLID), Fin.GetGLAccount(first.FinAccountGLID) });
            Assert.Equal(1, Fin.GetGLAccount(second.FinAccountGLID).SortNumber);

            var total = Fin.GetTotalingAccount(group);
            Assert.True(total.IsHidden);
            Assert.Equal(total.FinAccountGLID, Fin.GetHiddenTotalingAccount(group.FinAccountGLID).FinAccountGLID);
            var item = Fin.CreateAndValidateConsolidationItem("CON-1", first);
            first.Consolidations = new List<DOFinAccountConsolidation> { item };
            Fin.SaveGLAccount(first);
            Assert.ThrowsAny<FaultException>(() => Fin.CreateAndValidateConsolidationItem("CON-1", second));
            Assert.Equal("CON-2", Fin.CreateConsolidationAccountItem("CON-2").ConsolidationCode);

            Assert.Null(Fin.GetGLForeignCurrencyAdjustAccount(first.FinAccountGLID));
            Assert.False(Fin.UpdateGLAccountsCurrencies(Fin.GetBaseCurrency().CurrencyID));
            Assert.False(Fin.GetChartCheckExceptions());
            Assert.Equal("Main", Fin.GetDefaultBranch().Description);

            Assert.False(Fin.CanDeleteGLAccount(true, group.FinAccountGLID));
            Assert.False(Fin.CanDeleteGLAccount(true, Fin.GetGLAccountByCode("1200").FinAccountGLID));
            Fin.DeleteGLAccount(second.FinAccountGLID);
            Assert.Null(Fin.GetGLAccountByCode("L-120"));
        }

        [Fact]
        public void JournalsBatchesAndBalances()
        {
            var expense = Account("J-1", "5000");
            var bank = Fin.GetGLAccountByCode("1100");
            Assert.ThrowsAny<FaultException>(() => Fin.SaveFinJournalsWithValidate(new List<DOFinJournal> { Line(expense, 10, 0), Line(bank, 0, 9) }));
            Assert.ThrowsAny<FaultException>(() => Fin.SaveFinJournalsWithValidate(new List<DOFinJournal> { Line(expense, 10, 0), Line(Fin.GetGLAccountByCode("1000"), 0, 10) }));
            var before = Admin.GetCurrentAuditNum(AuditNumType.Journal);
            Fin.SaveFinJournalsWithValidate(new List<DOFinJournal> { Line(expense, 10, 0, new DateTime(2024, 5, 1)), Line(bank, 0, 10, new DateTime(2024, 5, 1)) });
            Assert.Equal(before + 1, Admin.GetCurrentAuditNum(AuditNumType.Journal));

            var batch = Fin.CreateJournalBatch();
            batch.BatchCode = "B-1";
            batch.Journals.Add(Line(expense, 25, 0));
            batch.Journals.Add(Line(bank, 0, 25));
            Fin.SaveJournalBatch(batch);
            Assert.False(Fin.IsJournalBatchCodeUnique("B-1"));
            var saved = Fin.GetJournalBatches().Single(b => b.BatchCode == "B-1");
            Assert.Equal(2, Fin.GetJournalBatchByID(saved.FinJournalBatchID).Journals.Count);
            Assert.Single(Fin.GetAccountTransactionsByDatePosted(expense.FinAccountGLID, Day, Day, true).Where(j => !j.IsPosted));
            Fin.PostJournalBatch(saved.FinJournalBatchID, Day);
            Assert.ThrowsAny<FaultException>(() => Fin.DeleteJournalBatch(saved.FinJournalBatchID));
            var other = Fin.CreateJournalBatch();
            other.BatchCode = "B-2";
            Fin.SaveJournalBatch(other);
            Fin.DeleteJournalBatch(Fin.GetJournalBatches().Single(b => b.BatchCode == "B-2").FinJournalBatchID);
            Assert.DoesNotContain(Fin.GetJournalBatches(), b => b.BatchCode == "B-2");

            Assert.Equal(2, Fin.GetJournalsByAccountForDatesInclusive(expense.FinAccountGLID, new DateTime(2024, 1, 1), Day, false, 0).Count);
            Assert.Single(Fin.GetAccountTransactionsByDatePosted(expense.FinAccountGLID, DateTime.Today, DateTime.Now.AddMinutes(1), false).Where(j => j.Debit == 25));
            var balance = Fin.GetAccountBalanceByYear(expense.FinAccountGLID, 0, new DateTime(2025, 4, 1));
            Assert.Equal(10m, balance.OpeningBalance);
            Assert.Equal(25m, balance.Movement);
            Assert.Equal(35m, balance.ClosingBalance);
            Assert.Equal(35m, Fin.GetChartOfAccountsTree(true).Single(a => a.AccountCode == "J-1").Balance);
            var opening = Fin.GetOpeningBalanceFinancialAccounts(new DateTime(2025, 4, 1), 0).Single(a => a.AccountCode == "J-1");
            Assert.Equal(10m, opening.Balance);
            bool warning;
            var lines = Fin.CreateOpenBalanceJournal(opening, new DateTime(2025, 4, 1), new DateTime(2026, 3, 31), new List<DOFinJournal>(), out warning, 0);
            Assert.False(warning);
            Assert.Equal(10m, lines.Single().Debit);
            opening.FinAccountGLID = bank.FinAccountGLID;
            lines = Fin.CreateOpenConversionJournals(opening, Day, lines, out warning, 0);
            Assert.Equal(2, lines.Count);
        }

        [Fact]
        public void Budgets()
        {
            var lookup = _server.Channel<IBFLookup>();
            var type = lookup.SaveLookupExternalNew("Budget type L", LookupExternal.BudgetType);
            var branch = Fin.GetDefaultBranch();
            var year = new DateTime(2026, 4, 1);
            var empty = Fin.GetEmptyAccountBudgets(year, type, branch);
            Assert.Contains(empty, b => b.FinAccountGLID == Fin.GetGLAccountByCode("4100").FinAccountGLID);
            empty[0].Month1 = 5;
            Fin.SaveAllAccountBudgets(empty.Take(2).ToList());
            var budget = Fin.CreateAccountBudget(year, type, branch, Fin.GetGLAccountByCode("5100"));
            budget.Month2 = 7;
            Fin.SaveAccountBudget(budget);
            Assert.Equal(3, Fin.GetAllAccountBudgets(year, type, branch).Count);
            Assert.Equal(7m, Fin.GetAccountBudget(year, type, branch, Fin.GetGLAccountByCode("5100").FinAccountGLID).Month2);
            Assert.Contains(2026, Fin.GetAllAccountBudgetYears());
        }

        [Fact]
        public void TaxRatesGroupsRegionsAndDetails()
        {
            var rate = Fin.CreateTaxRate();
            rate.Description = "Tax L";
            rate.Rate = 10;
            rate.EffectiveDate = new DateTime(2020, 1, 1);
            Fin.SaveTaxRate(rate);
            Assert.ThrowsAny<FaultException>(() => Fin.SaveTaxRate(new DOFinTaxRate { FinTaxRateID = int.MinValue, Description = "Bad", Rate = 120 }));
            rate = Fin.GetTaxRates(false).Single(r => r.Description == "Tax L");
            var country = Fin.CreateTaxRegion();
            country.RegionName = "Region L";
            Fin.SaveTaxRegion(country);
            country = Fin.GetTaxRegions().Single(r => r.RegionName == "Region L");
            var city = Fin.CreateTaxRegion();
            city.RegionName = "City L";
            city.ParentRegionID = country.FinTaxRegionID;
            Fin.SaveTaxRegion(city);
            city = Fin.GetTaxRegions().Single(r => r.RegionName == "City L");
            Assert.True(Fin.IsTaxRegionContainedWithin(city.FinTaxRegionID, country));
            Assert.False(Fin.IsTaxRegionContainedWithin(country.FinTaxRegionID, city));
            Assert.ThrowsAny<FaultException>(() => Fin.DeleteTaxRegion(country));

            var group = Fin.CreateTaxGroup();
            group.GroupCode = "TL";
            group.Rates.Add(new DOFinTaxGroupRate { FinTaxGroupRateID = int.MinValue, FinTaxRateID = rate.FinTaxRateID, FinTaxRegionID = country.FinTaxRegionID });
            var groupID = Fin.SaveTaxGroup(group);
            Assert.ThrowsAny<FaultException>(() => Fin.SaveTaxGroup(new DOFinTaxGroup { FinTaxGroupID = int.MinValue, GroupCode = "TL" }));
            Assert.Single(Fin.GetTaxGroupRates(groupID));
            Assert.Contains(Fin.GetTaxGroups(false), g => g.GroupCode == "TL");
            Assert.Equal(10, Fin.GetTaxRateByTaxGroupIDAndTaxRegionID(groupID, Day, city.FinTaxRegionID).Rate);
            Assert.Null(Fin.GetTaxRateByTaxGroupID(groupID, Day));
            Assert.ThrowsAny<FaultException>(() => Fin.DeleteTaxRate(rate));

            var gst = Fin.GetTaxGroups(false).Single(g => g.GroupCode == "GST").FinTaxGroupID;
            Assert.Equal(15, Fin.GetTaxRateByTaxGroupID(gst, Day).Rate);
            Assert.Equal(15m, Fin.CalculateTaxAmount(gst, 0, 115m, Day, TaxModeType.Inclusive));
            Assert.Equal(15m, Fin.CalculateTaxAmount(gst, 0, 100m, Day, TaxModeType.Exclusive));
            Assert.Equal(1m, Fin.CalculateTaxAmount(groupID, city.FinTaxRegionID, 10m, Day, TaxModeType.Exclusive));

            var tax = Line(Fin.GetGLAccountByCode("2200"), 0, 15, new DateTime(2030, 1, 5));
            tax.TaxGroupID = gst;
            Fin.SaveFinJournalsWithValidate(new List<DOFinJournal> { tax, Line(Fin.GetGLAccountByCode("1100"), 15, 0, new DateTime(2030, 1, 5)) });
            Assert.Equal(15m, Fin.GetTaxDetails(new DateTime(2030, 1, 31)).Single(d => d.FinTaxGroupID == gst).TaxCollected);
            Assert.True(Fin.CloseOffTax(new DateTime(2030, 1, 31)));
            Assert.False(Fin.CloseOffTax(new DateTime(2030, 1, 1)));
            Assert.Empty(Fin.GetTaxDetails(new DateTime(2030, 1, 31)));

            var empty = Fin.CreateTaxGroup();
            empty.GroupCode = "TL2";
            var emptyID = Fin.SaveTaxGroup(empty);
            Fin.DeleteTaxGroup(Fin.GetTaxGroups(false).Single(g => g.FinTaxGroupID == emptyID));
            Assert.DoesNotContain(Fin.GetTaxGroups(true), g => g.GroupCode == "TL2");
            Assert.Equal(15, Admin.GetCurrentTaxRate(Day, new DOCountry { CountryID = -1 }));
        }

        [Fact]
        public void AuditNumbersYearEndRevaluationAndChecks()
        {
            var next = Admin.GetNextAuditNum(AuditNumType.FixedAsset);
            Assert.Equal(next, Admin.GetCurrentAuditNum(AuditNumType.FixedAsset));
            Admin.AttemptAuditNumRollback(AuditNumType.FixedAsset, next - 5);
            Assert.Equal(next, Admin.GetCurrentAuditNum(AuditNumType.FixedAsset));
            Admin.AttemptAuditNumRollback(AuditNumType.FixedAsset, next);
            Assert.Equal(next - 1, Admin.GetCurrentAuditNum(AuditNumType.FixedAsset));
            Admin.UpdateAuditNum(AuditNumType.FixedAsset, next + 10, false);
            Assert.ThrowsAny<FaultException>(() => Admin.UpdateAuditNum(AuditNumType.FixedAsset, 1, false));
            Admin.UpdateAuditNum(AuditNumType.FixedAsset, 1, true);
            Assert.Equal(1, Admin.GetCurrentAuditNum(AuditNumType.FixedAsset));

            var year = new DateTime(2019, 4, 1);
            var income = Account("Y-1", "4000", GLAccountType.Income);
            Fin.SaveFinJournalsWithValidate(new List<DOFinJournal> { Line(income, 0, 40, new DateTime(2019, 8, 1)), Line(Fin.GetGLAccountByCode("1100"), 40, 0, new DateTime(2019, 8, 1)) });
            Assert.False(Admin.CloseFinancialYear(false, false, year));
            Assert.True(Admin.CloseFinancialYear(true, false, year));
            Assert.Equal(0m, Fin.GetAccountBalanceByYear(income.FinAccountGLID, 0, year).ClosingBalance);
            Assert.ThrowsAny<FaultException>(() => Admin.CloseFinancialYear(true, false, year));
            Assert.True(Admin.CloseFinancialYear(true, true, year));
            Assert.Equal(0m, Fin.GetAccountBalanceByYear(income.FinAccountGLID, 0, year).ClosingBalance);

            var usd = Fin.GetAllCurrencies(false).Single(c => c.CurrencyCode == "USD");
            var usBank = Account("Y-USD", "1000", GLAccountType.Asset);
            usBank.CurrencyID = usd.CurrencyID;
            Fin.SaveGLAccount(usBank);
            Assert.Equal("5300", Fin.GetGLForeignCurrencyAdjustAccount(usBank.FinAccountGLID).AccountCode);
            var deposit = Line(usBank, 100, 0, new DateTime(2019, 1, 2));
            deposit.ForeignAmount = 50;
            Fin.SaveFinJournalsWithValidate(new List<DOFinJournal> { deposit, Line(income, 0, 100, new DateTime(2019, 1, 2)) });
            Fin.SaveCurrencyRate(Fin.CreateCurrencyRate(usd, new DateTime(2019, 1, 1), 0.25));
            Fin.PerformForeignCurrencyRevaluations(new DateTime(2019, 2, 1));
            Assert.Equal(200m, Fin.GetAccountBalanceByYear(usBank.FinAccountGLID, 0, new DateTime(2018, 4, 1)).ClosingBalance);
            Assert.Empty(Fin.CheckGLIntegrity().Lines);

            Fin.ChangeFinancialYear(new DateTime(2026, 4, 1));
            Fin.UpdateForChangeOfFinancialYearMonthStart(new DateTime(2026, 7, 1));
            Assert.Equal("2026-07-01", _server.Channel<IBFSecurity>().GetApplicationSetting("FinancialYearStart").SettingValue.Substring(0, 10));
        }
    }
}
