Customers
select CustomerCode, CustomerName, Email, CreditLimit from Customer where IsActive = 1 and CustomerCode >= @CodeFrom order by CustomerCode
