/*
 * Integration tests for the ledger. They cover currency rates, chart of accounts rules, balanced
 * journals and batches, budgets, GST close-off, audit numbers and year end, cashbook postings and
 * transfers, and bank reconciliation. The helpers create accounts under an existing parent code
 * and build unsaved journal lines. A financial year is named by its 1 April start date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Financials;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    public class LedgerTests : ServerTest
    {
        /// <summary>
        /// A fixed posting date, so balances do not depend on the day the tests run.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2025, 6, 30);

        private static DOFinAccountGL Account(string code, string parentCode, GLAccountType type = GLAccountType.Expense, bool group = false)
        {
            var account = Fin.CreateGLAccount();
            account.AccountCode = code;
            account.AccountName = "Account " + code;
            account.AccountType = type;
            account.IsGroup = group;
            // Only a group account can be a parent.
            account.ParentID = Fin.GetGLAccountByCode(parentCode).FinAccountGLID;
            return Fin.SaveGLAccount(account);
        }

        private static DOFinJournal Line(DOFinAccountGL account, decimal debit, decimal credit, DateTime? date = null)
        {
            // The line is dated Day unless a date is given; it is not saved here.
            var journal = Fin.CreateFinJournal(date ?? Day, FinJournalSource.General);
            journal.FinAccountGLID = account.FinAccountGLID;
            journal.Debit = debit;
            journal.Credit = credit;
            return journal;
        }

        [Fact]
        public void CurrenciesAndRates()
        {
            var usd = Fin.GetAllCurrencies(false).Single(c => c.CurrencyCode == "USD");
            Fin.SaveCurrencyRate(Fin.CreateCurrencyRate(usd, new DateTime(2025, 1, 1), 0.6));
            Fin.SaveCurrencyRate(Fin.CreateCurrencyRate(usd, new DateTime(2025, 3, 1), 0.5));
            Assert.ThrowsAny<FaultException>(() => Fin.SaveCurrencyRate(Fin.CreateCurrencyRate(usd, Day, 0)));
            // The latest rate on or before 1 February is the 1 January rate of 0.6.
            Assert.Equal(0.6, Fin.GetCurrencyRateLatestAvailable(usd.CurrencyID, new DateTime(2025, 2, 1)).ExchangeRate);
        }

        [Fact]
        public void ChartOfAccountsRules()
        {
            var group = Account("L-100", "5000", group: true);
            var first = Account("L-110", "L-100");
            // An account cannot be placed under L-110, which is not a group.
            Assert.ThrowsAny<FaultException>(() => Account("L-130", "L-110"));
            Assert.Contains(Fin.GetChartOfAccountsTree(true), a => a.AccountCode == "L-110");
            // A group that still has a child account cannot be deleted.
            Assert.False(Fin.CanDeleteGLAccount(true, group.FinAccountGLID));
            Fin.DeleteGLAccount(first.FinAccountGLID);
            Assert.Null(Fin.GetGLAccountByCode("L-110"));
        }

        [Fact]
        public void JournalsMustBalanceAndMakeTheBalances()
        {
            var expense = Account("J-1", "5000");
            var bank = Fin.GetGLAccountByCode("1100");
            // Debits of 10 against credits of 9 do not balance, so the save faults.
            Assert.ThrowsAny<FaultException>(() => Fin.SaveFinJournalsWithValidate(new List<DOFinJournal> { Line(expense, 10, 0), Line(bank, 0, 9) }));
            // This balanced pair falls in the year before the one being checked and becomes its
            // opening balance.
            Fin.SaveFinJournalsWithValidate(new List<DOFinJournal> { Line(expense, 10, 0, new DateTime(2024, 5, 1)), Line(bank, 0, 10, new DateTime(2024, 5, 1)) });

            var batch = Fin.CreateJournalBatch();
            batch.BatchCode = "B-1";
            batch.Journals.Add(Line(expense, 25, 0));
            batch.Journals.Add(Line(bank, 0, 25));
            Fin.SaveJournalBatch(batch);
            Fin.PostJournalBatch(Fin.GetJournalBatches().Single(b => b.BatchCode == "B-1").FinJournalBatchID, Day);
            // For the year from 1 April 2025 the opening balance is 10 (May 2024). The movement is
            // 25 (the batch posted on 30 June 2025). The closing balance is 10 + 25 = 35.
            var balance = Fin.GetAccountBalanceByYear(expense.FinAccountGLID, 0, new DateTime(2025, 4, 1));
            Assert.Equal(new[] { 10m, 25m, 35m }, new[] { balance.OpeningBalance, balance.Movement, balance.ClosingBalance });
            var report = Common.GetReport("Ledger.sql", Session.UserID, 1, ReportParameterDisplayType.All);
            // The first parameter is set to the date of the earlier journal, and the output must
            // show J-1.
            report.Parameters[0].Value = "2024-05-01";
            object rows;
            Assert.Contains("J-1", Encoding.UTF8.GetString(Common.RunReport(report, out rows).ToArray()));
        }

        [Fact]
        public void Budgets()
        {
            var type = Lookup.SaveLookupExternalNew("Budget type L", LookupExternal.BudgetType);
            var branch = Fin.GetDefaultBranch();
            var year = new DateTime(2026, 4, 1);
            var account = Fin.GetGLAccountByCode("5100");
            var budget = Fin.CreateAccountBudget(year, type, branch, account);
            budget.Month2 = 7;
            Fin.SaveAccountBudget(budget);
            Assert.Equal(7m, Fin.GetAccountBudget(year, type, branch, account.FinAccountGLID).Month2);
        }

        [Fact]
        public void TaxIsCalculatedReportedAndClosedOff()
        {
            var gst = Fin.GetTaxGroups(false).Single(g => g.GroupCode == "GST").FinTaxGroupID;
            // Inclusive GST of 15%: 115 × 15 / 115 = 15.
            Assert.Equal(15m, Fin.CalculateTaxAmount(gst, 0, 115m, Day, TaxModeType.Inclusive));
            var date = new DateTime(2030, 1, 5);
            // Closing off up to the day before keeps the 5 January journal open for the tax
            // report.
            Fin.CloseOffTax(date.AddDays(-1));
            var tax = Line(Fin.GetGLAccountByCode("2200"), 0, 15, date);
            tax.TaxGroupID = gst;
            Fin.SaveFinJournalsWithValidate(new List<DOFinJournal> { tax, Line(Fin.GetGLAccountByCode("1100"), 15, 0, date) });
            Assert.Equal(15m, Fin.GetTaxDetails(new DateTime(2030, 1, 31)).Single(d => d.FinTaxGroupID == gst).TaxCollected);
            // Once January is closed off, no tax detail remains for that period.
            Assert.True(Fin.CloseOffTax(new DateTime(2030, 1, 31)));
            Assert.Empty(Fin.GetTaxDetails(new DateTime(2030, 1, 31)));
        }

        [Fact]
        public void AuditNumbersAndYearEnd()
        {
            var next = Admin.GetNextAuditNum(AuditNumType.General);
            Admin.AttemptAuditNumRollback(AuditNumType.General, next);
            // Rolling back the number just issued brings the current number back to one below it.
            Assert.Equal(next - 1, Admin.GetCurrentAuditNum(AuditNumType.General));

            var year = new DateTime(2019, 4, 1);
            var income = Account("Y-1", "4000", GLAccountType.Income);
            Fin.SaveFinJournalsWithValidate(new List<DOFinJournal> { Line(income, 0, 40, new DateTime(2019, 8, 1)), Line(Fin.GetGLAccountByCode("1100"), 40, 0, new DateTime(2019, 8, 1)) });
            // The 40 of income on 1 August 2019 falls in the year from 1 April 2019. Closing the
            // year clears it to 0, and closing the same year again faults.
            Assert.True(Admin.CloseFinancialYear(true, false, year));
            Assert.Equal(0m, Fin.GetAccountBalanceByYear(income.FinAccountGLID, 0, year).ClosingBalance);
            Assert.ThrowsAny<FaultException>(() => Admin.CloseFinancialYear(true, false, year));
        }

        private static DOFinBankStatementTran Tran(DOFinAccountGL bank, decimal amount, int accountID = 0)
        {
            var line = Fin.CreateBankStatementTran(bank);
            line.Amount = amount;
            // 0 leaves the line without an offset account.
            line.FinAccountGLID = accountID;
            return line;
        }

        [Fact]
        public void CashbookPaymentsReversalsAndTransfers()
        {
            var bank = Fin.GetGLAccountByCode("1100");
            // This bank account with only a country and the number 12-34 is refused.
            Assert.ThrowsAny<FaultException>(() => Fin.SaveBankAccount(new DOFinAccountBank { CountryID = Security.GetDefaultCountry().CountryID, BankAccountNumber = "12-34" }));
            Assert.Equal("https://www.asb.co.nz", Fin.GetBankWebsite("12-34"));
            var payee = Fin.CreatePaymentReceiptPayee(true, bank.FinAccountGLID);
            payee.PayeeName = "Power Co";
            payee.FinAccountGLID = Account("CB-1", "5000").FinAccountGLID;
            Fin.PostCashbookPaymentReceipt(new List<DOFinBankStatementTran> { Tran(bank, 20) }, Fin.SavePaymentReceiptPayee(payee));
            // The payee's expense account balance measures what was paid.
            Func<decimal> spent = () => Fin.GetAccountBalanceByYear(payee.FinAccountGLID, 0, DateTime.Today).ClosingBalance;
            Assert.Equal(20m, spent());
            // Reversing the 20 payment brings the expense balance back to 0.
            Fin.ReverseTransaction(Fin.GetBankStatementReversableTransactions(bank, DateTime.Today, DateTime.Today).Single(t => t.Payee == "Power Co"));
            Assert.Equal(0m, spent());
            var savings = Account("CB-2", "1000", GLAccountType.Asset);
            // 100 leaves the bank, and the savings account receives the separate amount of 62.5.
            Fin.PostFundsTransfer(Day, bank.FinAccountGLID, savings.FinAccountGLID, 100, 62.5m, "TR", "");
            Assert.Equal(62.5m, Fin.GetBankStatementCurrent(savings).Single().Amount);
            Security.UpdateApplicationSettingValue("LockOutDate", "2000-01-01");
            // Once a lockout date is set, an empty statement line is expected to fail the check.
            Assert.ThrowsAny<FaultException>(() => Fin.DoLockOutDateCheck(new DOFinBankStatementTran()));
        }

        [Fact]
        public void ReconciliationAgainstTheImportedStatementAndImportRules()
        {
            var bank = Account("CB-REC", "1000", GLAccountType.Asset);
            var sales = Fin.GetGLAccountByCode("4100").FinAccountGLID;
            // Posts +100 and -20 to the new bank account; both lines stay current until
            // reconciled.
            Fin.PostBankStatementTrans(new List<DOFinBankStatementTran> { Tran(bank, 100, sales), Tran(bank, -20, sales) });
            var statement = Fin.CreateBankStatementImport(bank);
            statement.Amount = 100;
            Fin.SaveBankStatementImport(statement);
            Assert.True(Fin.BankStatementImportExists(statement));
            var lines = Fin.GetBankStatementCurrent(bank);
            lines.ForEach(t => t.IsTicked = true);
            int rec;
            // Both ticked lines net 80, which does not match the imported 100, so the close-off
            // faults.
            Assert.ThrowsAny<FaultException>(() => Fin.CloseOffBankRec(lines, Day, out rec, "ST-1"));
            // With the -20 unticked, the ticked total of 100 matches and the close-off succeeds.
            // Only the -20 line stays current.
            lines.Single(t => t.Amount < 0).IsTicked = false;
            Fin.CloseOffBankRec(lines, Day, out rec, "ST-1");
            Fin.SaveBankStatementTrans(lines);
            Assert.Equal(-20m, Fin.GetBankStatementCurrent(bank).Single().Amount);

            var rule = Fin.CreateBankStatementImportRule();
            rule.MatchText = "POWER";
            // The returned ID becomes both the rule's own ID and its parent, and saving a rule
            // that is its own parent is expected to fault.
            rule.ParentRuleID = rule.FinBankStatementImportRuleID = Fin.SaveBankStatementImportRule(rule);
            Assert.ThrowsAny<FaultException>(() => Fin.SaveBankStatementImportRule(rule));
        }
    }
}
