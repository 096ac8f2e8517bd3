Products
select ProductCode, Description, CostPrice, AverageCost from Product where IsActive = 1 and ProductCode >= @CodeFrom order by ProductCode
