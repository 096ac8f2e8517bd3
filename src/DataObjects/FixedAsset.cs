/*
 * Carries the fixed-asset register, asset types, locations, reconciliation counts, depreciation
 * book values, sales and journal exports as DOBase property bags with no logic. Records link by
 * integer IDs: an asset points to its type and location, a reconciliation is split into per-user
 * and per-asset rows through FixedAssetReconciliationID, and transactions and book values point
 * back to the asset. Amounts here are double, unlike the decimal money in the financial objects,
 * so moving them into ledger amounts needs an explicit conversion.
 */
using System;
using System.Collections.Generic;
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAsset : DOBase
    {
        public int FixedAssetID { get; set; }
        public string AssetCode { get; set; }
        public string Description { get; set; }
        public int FixedAssetTypeID { get; set; }
        public int FixedAssetLocationID { get; set; }
        public int DepartmentID { get; set; }
        public DateTime PurchaseDate { get; set; }
        /// <summary>
        /// The three values are stored separately and not tied together here: a purchase of 10000
        /// with 2500 depreciation is consistent only with a BookValue of 7500.
        /// </summary>
        public double PurchaseValue { get; set; }
        public double AccumulatedDepn { get; set; }
        public double BookValue { get; set; }
        public bool IsActive { get; set; }
        public bool IsSold { get; set; }
        /// <summary>
        /// Non-nullable, so an unsold asset still carries a date, DateTime.MinValue if never set;
        /// IsSold is what separates the two cases.
        /// </summary>
        public DateTime SoldDate { get; set; }
        public double SaleValue { get; set; }
        public string Notes { get; set; }
    }

    public class DOFixedAssetBookValue : DOBase
    {
        public int FixedAssetID { get; set; }
        public int DepreciationID { get; set; }
        public double Cost { get; set; }
        public double AccumulatedDepn { get; set; }
        public double BookValue { get; set; }
    }

    public class DOFixedAssetGLCode : DOBase
    {
        /// <summary>
        /// Accounts are held as code strings, not as the integer FinAccountGLID used by the
        /// financial objects.
        /// </summary>
        public string AssetAccountCode { get; set; }
        public string DepnAccountCode { get; set; }
        public string AccumDepnAccountCode { get; set; }
        public string SaleAccountCode { get; set; }
        public string GainLossAccountCode { get; set; }
    }

    public class DOFixedAssetGroup : DOBase
    {
        public int GroupID { get; set; }
        public string Description { get; set; }
        public int AssetCount { get; set; }
    }

    public class DOFixedAssetJournalExport : DOBase
    {
        public int FixedAssetJournalExportID { get; set; }
        public JournalExportTypes ExportType { get; set; }
        public DateTime ExportDate { get; set; }
        public string FileName { get; set; }
    }

    public class DOFixedAssetLocation : DOBase
    {
        public int FixedAssetLocationID { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOFixedAssetRecAsset : DOBase
    {
        public int FixedAssetRecAssetID { get; set; }
        public int FixedAssetReconciliationID { get; set; }
        public int FixedAssetID { get; set; }
        public int FixedAssetLocationID { get; set; }
        /// <summary>
        /// Two location IDs are kept, so the expected and the found place can differ;
        /// FoundLocationID carries 0 until set.
        /// </summary>
        public int FoundLocationID { get; set; }
        public bool IsFound { get; set; }
    }

    public class DOFixedAssetRecUser : DOBase
    {
        public int FixedAssetRecUserID { get; set; }
        public int FixedAssetReconciliationID { get; set; }
        public int StaffMemberID { get; set; }
        public int FixedAssetLocationID { get; set; }
        public bool IsFinalised { get; set; }
    }

    public class DOFixedAssetReconciliation : DOBase
    {
        public int FixedAssetReconciliationID { get; set; }
        public bool IsSingle { get; set; }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// Committed and cancelled are independent flags, so the class itself allows both to be
        /// true.
        /// </summary>
        public bool IsCommitted { get; set; }
        public bool IsCancelled { get; set; }
    }

    public class DOFixedAssetResult : DOBase
    {
        public int FixedAssetID { get; set; }
        public string AssetCode { get; set; }
        public string Description { get; set; }
        public double BookValue { get; set; }
        public bool IsActive { get; set; }
        public bool IsSold { get; set; }
    }

    public class DOFixedAssetSaleValue : DOBase
    {
        public double SaleValue { get; set; }
        public double BookValue { get; set; }
        /// <summary>
        /// Stored, not computed: with SaleValue 4000 and BookValue 3000, a sender working out sale
        /// minus book value supplies 1000.
        /// </summary>
        public double GainLoss { get; set; }
        public double DepnRecovered { get; set; }
        public DateTime SellDate { get; set; }
    }

    public class DOFixedAssetTransaction : DOBase
    {
        public int FixedAssetTransactionID { get; set; }
        public int FixedAssetID { get; set; }
        public int DepreciationID { get; set; }
        public DateTime TransactionDate { get; set; }
        /// <summary>
        /// A free string rather than an enum, so any value is accepted and matching depends on
        /// exact spelling.
        /// </summary>
        public string TransactionType { get; set; }
        public double Amount { get; set; }
        public string Notes { get; set; }
    }

    public class DOFixedAssetType : DOBase
    {
        public int FixedAssetTypeID { get; set; }
        public string Description { get; set; }
        public bool DiminishingValue { get; set; }
        /// <summary>
        /// The scale of DepreciationRate, percentage or fraction, is not fixed by this class.
        /// </summary>
        public double DepreciationRate { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOFixedAssetTypeLoc : DOBase
    {
        public int FixedAssetTypeLocID { get; set; }
        public int FixedAssetTypeID { get; set; }
        public int FixedAssetLocationID { get; set; }
    }
}
