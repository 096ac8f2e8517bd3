/*
 * Carries products, stock, pricing, stocktakes and stock transactions as DOBase property bags with
 * no logic. A DOProduct nests its barcodes, pricing levels and components as lists, and a
 * DOProductTransaction nests its lines, which nest serial records; the other classes link by
 * integer IDs. Components are typed through IDOProductComponent, so one list can hold both
 * standard rows and custom rows tied to a transaction line. Quantities are double while costs and
 * prices are decimal, so multiplying one by the other needs an explicit cast.
 */
using System;
using System.Collections.Generic;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Interfaces;

namespace Mellelix.DataObjects.Products
{
    public class DOProduct : DOBase
    {
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public string Description { get; set; }
        public int ProductTypeID { get; set; }
        public int ProductGroupID { get; set; }
        public int ProductSubGroupID { get; set; }
        public decimal CostPrice { get; set; }
        public decimal AverageCost { get; set; }
        public bool IsKitset { get; set; }
        public bool IsSerialised { get; set; }
        public bool IsActive { get; set; }
        public int LabelQuantity { get; set; }
        public List<DOProductBarcode> Barcodes { get; set; }
        public List<DOProductPricingLevel> PricingLevels { get; set; }
        /// <summary>
        /// Declared with the interface type, so elements can be DOProductComponent or
        /// DOProductComponentCustom, and code that needs IsActive or TransactionLineID must test
        /// the runtime type. Like the other lists, it is null until assigned.
        /// </summary>
        public List<IDOProductComponent> Components { get; set; }
    }

    public class DOProductAudit : DOBase
    {
        public int ProductAuditID { get; set; }
        public int ProductID { get; set; }
        public int ProductLocationID { get; set; }
        public int ProductTransactionID { get; set; }
        public DateTime TransactionDate { get; set; }
        public ProductTransactionType Type { get; set; }
        public double Quantity { get; set; }
        public decimal Cost { get; set; }
        public int AuditNumber { get; set; }
        public string SerialNumber { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOProductBalance : DOBase
    {
        public int ProductID { get; set; }
        public int ProductLocationID { get; set; }
        /// <summary>
        /// No derived figure is stored; a combination such as 10 on hand less 3 allocated, giving
        /// 7, is worked out by the reader. As doubles these allow fractions, but sums are inexact:
        /// 0.1 + 0.2 does not equal 0.3.
        /// </summary>
        public double OnHand { get; set; }
        public double OnOrder { get; set; }
        public double Allocated { get; set; }
    }

    public class DOProductBarcode : DOBase
    {
        public int ProductBarcodeID { get; set; }
        public int ProductID { get; set; }
        public string Barcode { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// The three interface members are public auto-properties; the class adds its own ID and an
    /// IsActive flag.
    /// </summary>
    public class DOProductComponent : DOBase, IDOProductComponent
    {
        public int ProductComponentID { get; set; }
        public int ProductID { get; set; }
        public int ComponentID { get; set; }
        public double Quantity { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOProductComponentCustom : DOBase, IDOProductComponent
    {
        public int ProductComponentCustomID { get; set; }
        public int ProductID { get; set; }
        public int ComponentID { get; set; }
        /// <summary>
        /// The only member this class adds beyond the standard component row; it attaches the row
        /// to a single transaction line.
        /// </summary>
        public int TransactionLineID { get; set; }
        public double Quantity { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOProductGroup : DOBase
    {
        public int ProductGroupID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOProductInfo : DOBase
    {
        public int ProductInfoID { get; set; }
        public int ProductID { get; set; }
        public string Notes { get; set; }
    }

    public class DOProductLocation : DOBase
    {
        public int ProductLocationID { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOProductLocationBin : DOBase
    {
        public int ProductLocationBinID { get; set; }
        public int ProductLocationID { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOProductPricingLevel : DOBase
    {
        public int ProductPricingLevelID { get; set; }
        /// <summary>
        /// EntityID is read according to EntityType, so the same number refers to different records
        /// under different EntityType values.
        /// </summary>
        public ProductPricingLevelType EntityType { get; set; }
        public int EntityID { get; set; }
        public int PricingLevelID { get; set; }
        public int ProductPricingMethodID { get; set; }
        public decimal SellingPrice { get; set; }
    }

    public class DOProductPricingMethod : DOBase
    {
        public int ProductPricingMethodID { get; set; }
        public string Description { get; set; }
        public bool IsSystem { get; set; }
        public bool IsMarkup { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public List<DOProductPricingRule> Rules { get; set; }
    }

    public class DOProductPricingPromo : DOBase
    {
        public int ProductPricingPromoID { get; set; }
        public int PricingLevelID { get; set; }
        public ProductPricingLevelType EntityType { get; set; }
        public int EntityID { get; set; }
        public decimal PromoPrice { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so an open-ended promotion still needs an end date; nothing
        /// here checks that DateFrom is on or before DateTo.
        /// </summary>
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOProductPricingRule : DOBase
    {
        public int ProductPricingRuleID { get; set; }
        public int ProductPricingMethodID { get; set; }
        /// <summary>
        /// This class does not decide whether the band ends are inclusive or how overlapping bands
        /// are resolved.
        /// </summary>
        public double ValueFrom { get; set; }
        public double ValueTo { get; set; }
        public double Percentage { get; set; }
    }

    public class DOProductQuantityBuildup : DOBase
    {
        public int ProductQuantityBuildupID { get; set; }
        public int ProductTransactionLineID { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Several rows can point at one line through ProductTransactionLineID; their quantities
        /// are not summed or checked against the line here.
        /// </summary>
        public double Quantity { get; set; }
    }

    public class DOProductResult : DOBase
    {
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public string Description { get; set; }
        public decimal CostPrice { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOProductSerialHistory : DOBase
    {
        public int ProductTransactionID { get; set; }
        public DateTime TransactionDate { get; set; }
        public ProductTransactionType Type { get; set; }
        public int ProductLocationID { get; set; }
    }

    public class DOProductStock : DOBase
    {
        public int ProductStockID { get; set; }
        public int ProductID { get; set; }
        public int ProductLocationID { get; set; }
        /// <summary>
        /// Unlike DOProductBalance, stock rows are split by bin as well as by location.
        /// </summary>
        public int ProductLocationBinID { get; set; }
        public double OnHand { get; set; }
        public double OnOrder { get; set; }
        public double Allocated { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOProductStockSerial : DOBase
    {
        public int ProductStockSerialID { get; set; }
        public int ProductStockID { get; set; }
        /// <summary>
        /// Carries ProductID as well as ProductStockID, so the product is known without the stock
        /// row; nothing here keeps the two consistent.
        /// </summary>
        public int ProductID { get; set; }
        public string SerialNumber { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOProductStockSerialResult : DOBase
    {
        public int ProductStockSerialID { get; set; }
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public string SerialNumber { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOProductStocktake : DOBase
    {
        public int ProductStocktakeID { get; set; }
        public int ProductLocationID { get; set; }
        public string Description { get; set; }
        public bool IsClosedOff { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOProductStocktakeBatch : DOBase
    {
        public int ProductStocktakeBatchID { get; set; }
        public int ProductStocktakeID { get; set; }
        public string Description { get; set; }
    }

    public class DOProductStocktakeBatchPrefs : DOBase
    {
        public int ProductStocktakeBatchID { get; set; }
        /// <summary>
        /// The range bounds are strings, so any range test is a text comparison, and under ordinal
        /// order "A10" sorts before "A9".
        /// </summary>
        public string ProductCodeFrom { get; set; }
        public string ProductCodeTo { get; set; }
        public int ProductGroupID { get; set; }
    }

    public class DOProductStocktakeProduct : DOBase
    {
        public int ProductStocktakeProductID { get; set; }
        public int ProductStocktakeBatchID { get; set; }
        public int ProductID { get; set; }
        public double ExpectedQuantity { get; set; }
        /// <summary>
        /// No variance is stored: counted 8 against expected 10 gives -2 only when the reader
        /// computes it.
        /// </summary>
        public double CountedQuantity { get; set; }
    }

    public class DOProductStocktakeSerial : DOBase
    {
        public int ProductStocktakeSerialID { get; set; }
        public int ProductStocktakeBatchID { get; set; }
        public int ProductID { get; set; }
        public string SerialNumber { get; set; }
    }

    public class DOProductSubGroup : DOBase
    {
        public int ProductSubGroupID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOProductTransaction : DOBase
    {
        public int ProductTransactionID { get; set; }
        public ProductTransactionType Type { get; set; }
        public DateTime TransactionDate { get; set; }
        /// <summary>
        /// Both are plain ints; which one a given Type uses is not decided here, and an unused one
        /// carries 0 if left unset.
        /// </summary>
        public int LocationFromID { get; set; }
        public int LocationToID { get; set; }
        public string Reference { get; set; }
        public bool IsPosted { get; set; }
        public bool IsActive { get; set; }
        public int AuditNumber { get; set; }
        /// <summary>
        /// Null until assigned; each line also carries ProductTransactionID.
        /// </summary>
        public List<DOProductTransactionLine> Lines { get; set; }
    }

    public class DOProductTransactionLine : DOBase
    {
        public int ProductTransactionLineID { get; set; }
        public int ProductTransactionID { get; set; }
        public int ProductID { get; set; }
        public double Quantity { get; set; }
        /// <summary>
        /// A line total needs a cast because Quantity is double: 3 units at 2.50 is (decimal)3.0 *
        /// 2.50m = 7.50.
        /// </summary>
        public decimal UnitCost { get; set; }
        public decimal UnitPrice { get; set; }
        public int TaxGroupID { get; set; }
        /// <summary>
        /// Nothing ties the number of serial entries to Quantity, so a line of 3 units with 2
        /// serials is accepted.
        /// </summary>
        public List<DOProductStockSerial> Serials { get; set; }
    }

    public class DOProductType : DOBase
    {
        public int ProductTypeID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }
}
