Ledger balances
select a.AccountCode, a.AccountName, sum(j.Debit - j.Credit) as Balance from FinAccountGL a join FinJournal j on j.FinAccountGLID = a.FinAccountGLID where j.IsPosted = 1 and date(j.TransactionDate) <= date(@DateTo) group by a.AccountCode, a.AccountName order by a.AccountCode
