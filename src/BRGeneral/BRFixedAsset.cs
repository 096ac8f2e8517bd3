/*
 * Keeps the fixed-asset register: asset types and locations, the assets themselves, their
 * depreciation in the asset's own book (0) and in extra books held as Depreciation lookups, and
 * stock-take counts. Work goes through helpers such as Save, Delete, List and Run, or straight
 * through the session s that Run hands to its lambda, so several steps share one session. An
 * asset's AccumulatedDepn and BookValue follow its book-0 Depreciation transactions.
 * ProcessDepreciation adds each new amount to them, while SaveFixedAsset with recalculation and
 * ReverseAndDeleteTransactions rebuild them from the whole ledger. A count is opened by
 * CreateFixedAssetReconciliation, then staff enrol per location and record the assets they find
 * against it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.DataObjects.Reporting;
using Mellelix.DataObjects.Staff;
using NHibernate;

namespace Mellelix.BRGeneral
{
    public class BRFixedAsset : BRBase
    {
        #region Types and locations

        /// <summary>
        /// The purge is guarded by Require on IsUsed over the given "class.property" column. The
        /// message keeps the type name after its first 12 characters, the DOFixedAsset prefix:
        /// DOFixedAssetType gives "Assets use the type." and DOFixedAssetLocation gives "Assets use
        /// the location." So T must carry that prefix.
        /// </summary>
        private void Purge<T>(T item, string use) where T : DOBase
        {
            Require(!IsUsed(use, GetID(item)), "Assets use the " + typeof(T).Name.Substring(12).ToLower() + ".");
            Delete<T>(GetID(item));
        }

        public DOFixedAssetType CreateFixedAssetType() => New<DOFixedAssetType>();

        /// <summary>
        /// Returns null instead of the saved type when ValidateUnique rejects the description as
        /// clashing with another type's.
        /// </summary>
        public DOFixedAssetType SaveFixedAssetType(DOFixedAssetType assetType, bool suppressExceptions) => ValidateUnique(assetType, "Description", suppressExceptions) ? Save(assetType) : null;

        public void SaveFixedAssetTypes(List<DOFixedAssetType> types) => Run(null, s => types.ForEach(t => SaveFixedAssetType(t, false)));

        public List<DOFixedAssetType> GetFixedAssetTypesLite(bool includeInactive) => List<DOFixedAssetType>(t => t.IsActive || includeInactive);

        /// <summary>
        /// Full and Lite return the same list.
        /// </summary>
        public List<DOFixedAssetType> GetFixedAssetTypesFull(bool includeInactive) => GetFixedAssetTypesLite(includeInactive);

        public DOFixedAssetType GetFixedAssetTypeByID(int typeID, bool basicOnly) => Get<DOFixedAssetType>(typeID);

        public bool IsFixedAssetTypeDescriptionUnique(string description, int fixedAssetTypeID) => IsUnique<DOFixedAssetType>("Description", description, fixedAssetTypeID);

        /// <summary>
        /// Guarded while any asset's FixedAssetTypeID holds this type's ID.
        /// </summary>
        public void PurgeFixedAssetType(DOFixedAssetType fixedAssetType) => Purge(fixedAssetType, "DOFixedAsset.FixedAssetTypeID");

        public DOFixedAssetLocation CreateFixedAssetLocation() => New<DOFixedAssetLocation>();

        public DOFixedAssetLocation SaveFixedAssetLocation(DOFixedAssetLocation assetLocation) => ValidateUnique(assetLocation, "Description", false) ? Save(assetLocation) : null;

        public void SaveFixedAssetLocations(List<DOFixedAssetLocation> locs) => Run(null, s => locs.ForEach(l => SaveFixedAssetLocation(l)));

        public List<DOFixedAssetLocation> GetFixedAssetLocationsLite(bool includeInactive) => List<DOFixedAssetLocation>(l => l.IsActive || includeInactive);

        public List<DOFixedAssetLocation> GetFixedAssetLocationsFull(bool includeInactive) => GetFixedAssetLocationsLite(includeInactive);

        public bool IsFixedAssetLocationDescriptionUnique(string description, int fixedAssetLocationID) => IsUnique<DOFixedAssetLocation>("Description", description, fixedAssetLocationID);

        /// <summary>
        /// Guarded while any asset's FixedAssetLocationID holds this location's ID.
        /// </summary>
        public void PurgeFixedAssetLocation(DOFixedAssetLocation fixedAssetLocation) => Purge(fixedAssetLocation, "DOFixedAsset.FixedAssetLocationID");

        public List<DOFixedAssetTypeLoc> GetFixedAssetTypeLocations(int typeID) => List<DOFixedAssetTypeLoc>(l => l.FixedAssetTypeID == typeID);

        public DOFixedAssetTypeLoc SaveFixedAssetTypeLocation(DOFixedAssetTypeLoc typeLoc) => Save(typeLoc);

        #endregion

        #region Assets

        /// <summary>
        /// New assets take today as purchase date, the date ProcessDepreciation compares with each
        /// month end.
        /// </summary>
        public DOFixedAsset CreateFixedAsset() => New<DOFixedAsset>(a => a.PurchaseDate = DateTime.Today);

        public DOFixedAsset SaveFixedAsset(DOFixedAsset asset, bool recalculateDepreciation)
        {
            ValidateUnique(asset, "AssetCode", false);
            // With recalculation, AccumulatedDepn becomes the sum of every book-0 Depreciation
            // transaction with no date limit, and BookValue is the purchase value less that sum. A
            // purchase of 10000 with 300 depreciated gives 300 and 9700. Without it, the stored
            // figures are saved as they stand.
            if (recalculateDepreciation)
                asset.BookValue = asset.PurchaseValue - (asset.AccumulatedDepn = Depreciated(asset.FixedAssetID, 0, DateTime.MaxValue));
            return Save(asset);
        }

        public DOFixedAsset GetFixedAssetByAssetCode(string code) => First<DOFixedAsset>(a => a.AssetCode == code);

        public bool IsAssetCodeUnique(string assetCode) => !Exists<DOFixedAsset>(a => a.AssetCode == assetCode);

        /// <summary>
        /// Sold assets are dropped in the query unless includeSold is set. The active and inactive
        /// switches are then applied in memory through IsShown, and rows are ordered by asset code
        /// before being cut down to the result fields.
        /// </summary>
        public List<DOFixedAssetResult> SearchFixedAssets(FixedAssetGridViewDef viewDef, bool includeActive, bool includeInactive, bool includeSold) =>
            List<DOFixedAsset>(a => !a.IsSold || includeSold).Where(a => IsShown(a.IsActive, includeActive, includeInactive)).OrderBy(a => a.AssetCode)
                .Select(a => new DOFixedAssetResult { FixedAssetID = a.FixedAssetID, AssetCode = a.AssetCode, Description = a.Description, BookValue = a.BookValue, IsActive = a.IsActive, IsSold = a.IsSold }).ToList();

        // The assets counted by type.
        public List<DOFixedAssetGroup> GetFixedAssetGroups() =>
            List<DOFixedAsset>().GroupBy(a => a.FixedAssetTypeID).Select(g => new DOFixedAssetGroup { GroupID = g.Key, Description = Get<DOFixedAssetType>(g.Key)?.Description, AssetCount = g.Count() }).ToList();

        // An unsaved copy without code or history.
        public DOFixedAsset DuplicateFixedAssetByAssetCode(string assetCode, bool shallow)
        {
            var copy = Duplicate(GetFixedAssetByAssetCode(assetCode));
            // With a null code, the copy must be given its own code before it can pass
            // SaveFixedAsset's code check.
            copy.AssetCode = null;
            copy.IsSold = false;
            // With no depreciation carried over, the book value goes back to the full purchase
            // value, as SaveFixedAsset would compute for an asset with no transactions.
            copy.AccumulatedDepn = 0;
            copy.BookValue = copy.PurchaseValue;
            return copy;
        }

        public void DeleteFixedAsset(int fixedAssetID)
        {
            // A transaction of any type and book that names the asset blocks the delete, so no
            // transaction is left pointing at a missing asset.
            Require(!IsUsed("DOFixedAssetTransaction.FixedAssetID", fixedAssetID), "The asset has transactions.");
            Delete<DOFixedAsset>(fixedAssetID);
        }

        /// <summary>
        /// A department, type or location ID of zero or less turns that filter off. The code range
        /// is applied in memory by InRange after the query.
        /// </summary>
        public List<DOFixedAsset> GetFixedAssets(int departmentID, string assetCodeFrom, string assetCodeTo, int typeID, int locationID) =>
            List<DOFixedAsset>(a => (departmentID <= 0 || a.DepartmentID == departmentID) && (typeID <= 0 || a.FixedAssetTypeID == typeID) && (locationID <= 0 || a.FixedAssetLocationID == locationID))
                .Where(a => InRange(a.AssetCode, assetCodeFrom, assetCodeTo)).ToList();

        /// <summary>
        /// Each matched asset is loaded again through the Run session s, and its department is
        /// changed on that instance. No Save is called, so the change depends on s writing its
        /// loaded objects back.
        /// </summary>
        public void SwapDepartments(int sourceDepartmentID, string assetCodeFrom, string assetCodeTo, int typeID, int locationID, int destinationDepartmentID) =>
            Run(null, s => GetFixedAssets(sourceDepartmentID, assetCodeFrom, assetCodeTo, typeID, locationID).ForEach(a => s.Get<DOFixedAsset>(a.FixedAssetID).DepartmentID = destinationDepartmentID));

        #endregion

        #region Depreciation

        /// <summary>
        /// The extra books are the Depreciation lookups, active and inactive, ordered by
        /// description. Their LookupExternalID is the DepreciationID on transactions.
        /// </summary>
        public List<DOLookupExternal> GetDepreciations() => new BRLookup().GetLookupExternals(LookupExternal.Depreciation);

        /// <summary>
        /// Compares exact descriptions against every book, inactive ones included.
        /// </summary>
        public bool CheckDepreciationNameUnique(string description) => !GetDepreciations().Any(d => d.Description == description);

        public DOLookupExternal SaveDepreciation(DOLookupExternal dep, bool removeTransactions) => Run(null, s =>
        {
            // With removeTransactions, every transaction of this book, whatever its type, is
            // deleted through s before the lookup itself is saved.
            if (removeTransactions)
                s.Query<DOFixedAssetTransaction>().Where(t => t.DepreciationID == dep.LookupExternalID).ToList().ForEach(s.Delete);
            return new BRLookup().SaveLookupExternal(dep, LookupExternal.Depreciation);
        });

        /// <summary>
        /// Sums only Depreciation transactions of one asset in one book up to and including
        /// asAtDate. DepreciationID 0 is the asset's own book, and no matching rows give 0.
        /// </summary>
        private double Depreciated(int assetID, int depreciationID, DateTime asAtDate, ISession session = null) =>
            List<DOFixedAssetTransaction>(t => t.FixedAssetID == assetID && t.DepreciationID == depreciationID && t.TransactionType == "Depreciation" && t.TransactionDate <= asAtDate, session).Sum(t => t.Amount);

        // A month's depreciation of every active asset in each book (0 is the asset's own), once: its type's yearly rate of
        // the purchase value (straight line) or of the book value (diminishing value).
        public void ProcessDepreciation(DateTime monthToProcess, ISession session) => Run(session, s =>
        {
            // end is the month's last day: the first of the month, plus one month, minus one day.
            // Any day of a 30-day month gives its 30th. The purchase cutoff, the book value and
            // the new transaction all use it.
            var end = new DateTime(monthToProcess.Year, monthToProcess.Month, 1).AddMonths(1).AddDays(-1);
            // Book 0 comes first, then every Depreciation lookup, inactive ones included.
            var books = new[] { 0 }.Concat(GetDepreciations().Select(d => d.LookupExternalID)).ToList();
            // Assets bought on or before the month end qualify, so one bought on the last day is
            // depreciated for that whole month.
            foreach (var asset in s.Query<DOFixedAsset>().Where(a => a.IsActive && !a.IsSold && a.PurchaseDate <= end).ToList())
                foreach (var book in books)
                {
                    var type = s.Get<DOFixedAssetType>(asset.FixedAssetTypeID);
                    // The book value is taken as at end, so transactions dated after the processed
                    // month are left out.
                    var value = CalculateBookValue(asset.FixedAssetID, book, s, end);
                    // DepreciationRate is a yearly percentage, so dividing by 1200 gives one
                    // month. Straight line on cost 12000 at 10 gives 100; diminishing value on a
                    // book value of 5000 at 24 also gives 100. The amount is rounded to two places
                    // and capped at the remaining book value, so a book never drops below zero.
                    var amount = Math.Min(value.BookValue, Math.Round((type.DiminishingValue ? value.BookValue : value.Cost) * type.DepreciationRate / 1200, 2));
                    // A zero amount, as on a fully depreciated book, skips the book. So does an
                    // existing Depreciation row for this asset, book and month end, which makes a
                    // second run for the same month add nothing. Passing s lets the check see rows
                    // saved earlier in this run.
                    if (amount <= 0 || Exists<DOFixedAssetTransaction>(t => t.FixedAssetID == asset.FixedAssetID && t.DepreciationID == book && t.TransactionType == "Depreciation" && t.TransactionDate == end, s))
                        continue;
                    Save(New<DOFixedAssetTransaction>(t => { t.FixedAssetID = asset.FixedAssetID; t.DepreciationID = book; t.TransactionDate = end; t.TransactionType = "Depreciation"; t.Amount = amount; }), s);
                    // Only book 0 changes the asset's own totals, by adding the new amount. The
                    // asset was loaded through s, and it is not saved separately here.
                    if (book == 0)
                        asset.BookValue = asset.PurchaseValue - (asset.AccumulatedDepn += amount);
                }
        });

        // The purchase value, the depreciation to the date (all of it at the minimum date) and what is left.
        public DOFixedAssetBookValue CalculateBookValue(int assetID, int lookupDepreciationID, ISession session, DateTime asAtDate)
        {
            // Cost is the asset's purchase value in every book. The session is passed so the call
            // also works inside ProcessDepreciation's run.
            var cost = Get<DOFixedAsset>(assetID, session).PurchaseValue;
            // GlobalConstants.MinimumDate is turned into DateTime.MaxValue, so that date means no
            // limit rather than an empty ledger.
            var depreciated = Depreciated(assetID, lookupDepreciationID, asAtDate == GlobalConstants.MinimumDate ? DateTime.MaxValue : asAtDate, session);
            return new DOFixedAssetBookValue { FixedAssetID = assetID, DepreciationID = lookupDepreciationID, Cost = cost, AccumulatedDepn = depreciated, BookValue = cost - depreciated };
        }

        /// <summary>
        /// Unlike Depreciated, this returns transactions of every type, with both dates inclusive.
        /// </summary>
        public List<DOFixedAssetTransaction> GetFixedAssetTransactions(int assetID, int lookupDepreciationID, DateTime startDate, DateTime endDate) =>
            List<DOFixedAssetTransaction>(t => t.FixedAssetID == assetID && t.DepreciationID == lookupDepreciationID && t.TransactionDate >= startDate && t.TransactionDate <= endDate);

        /// <summary>
        /// Rebuilds AccumulatedDepn and BookValue of every asset, sold or inactive too, from its
        /// book-0 ledger.
        /// </summary>
        public void UpdateFixedAssetBookValueAll() => Run(null, s => s.Query<DOFixedAsset>().ToList().ForEach(a => SaveFixedAsset(a, true)));

        /// <summary>
        /// Does the same work as UpdateFixedAssetBookValueAll.
        /// </summary>
        public void UpdateFixedAssetAccumulatedDepn() => UpdateFixedAssetBookValueAll();

        public void ReverseAndDeleteTransactions(DOFixedAssetTransaction tran) => Run(null, s =>
        {
            // The transaction is deleted before the asset is recalculated, so its amount can drop
            // out of AccumulatedDepn and BookValue.
            Delete<DOFixedAssetTransaction>(tran.FixedAssetTransactionID, s);
            SaveFixedAsset(s.Get<DOFixedAsset>(tran.FixedAssetID), true);
        });

        #endregion

        #region Reconciliation

        // Every active asset, where it is registered; one count at a time.
        public DOFixedAssetReconciliation CreateFixedAssetReconciliation(bool isSingle) => Run(null, s =>
        {
            // A count is open while it is neither committed nor cancelled, and only one may be
            // open at a time.
            Require(GetCurrentReconciliation() == null, "An asset count is already open.");
            // The count is saved first so its FixedAssetReconciliationID exists for the rows added
            // below.
            var rec = Save(New<DOFixedAssetReconciliation>(r => { r.IsSingle = isSingle; r.StartDate = DateTime.Today; }), s);
            // Each active asset gets one row whose FixedAssetLocationID is its registered
            // location, the place counters expect to find it.
            s.Query<DOFixedAsset>().Where(a => a.IsActive).ToList().ForEach(a =>
                s.Save(New<DOFixedAssetRecAsset>(r => { r.FixedAssetReconciliationID = rec.FixedAssetReconciliationID; r.FixedAssetID = a.FixedAssetID; r.FixedAssetLocationID = a.FixedAssetLocationID; })));
            return rec;
        });

        public DOFixedAssetReconciliation SaveReconciliation(DOFixedAssetReconciliation rec) => Save(rec);

        public DOFixedAssetReconciliation GetCurrentReconciliation() => First<DOFixedAssetReconciliation>(r => !r.IsCommitted && !r.IsCancelled);

        // A finalised location is reopened only when forced.
        public DOFixedAssetRecUser ReconciliationEnrolUser(DOFixedAssetLocation loc, DOFixedAssetReconciliation rec, DOStaffMember staff, bool forceRecReopen) => Run(null, s =>
        {
            // All enrolments for this count at this location, for any staff member.
            var users = s.Query<DOFixedAssetRecUser>().Where(u => u.FixedAssetReconciliationID == rec.FixedAssetReconciliationID && u.FixedAssetLocationID == loc.FixedAssetLocationID).ToList();
            Require(forceRecReopen || !users.Any(u => u.IsFinalised), "The location is finalised.");
            // Enrolling reopens the location for every counter there, not just the caller, by
            // clearing IsFinalised on the instances loaded through s.
            users.ForEach(u => u.IsFinalised = false);
            // An existing enrolment of this staff member is returned as it is; otherwise a new one
            // is saved, so enrolling twice still leaves one row.
            return users.FirstOrDefault(u => u.StaffMemberID == staff.StaffMemberID) ?? Save(New<DOFixedAssetRecUser>(u =>
                { u.FixedAssetReconciliationID = rec.FixedAssetReconciliationID; u.StaffMemberID = staff.StaffMemberID; u.FixedAssetLocationID = loc.FixedAssetLocationID; }), s);
        });

        /// <summary>
        /// Filters the count's enrolments in memory, giving null when the staff member is not
        /// enrolled at that location.
        /// </summary>
        public DOFixedAssetRecUser GetCurrentRecUser(DOFixedAssetReconciliation rec, DOStaffMember staff, DOFixedAssetLocation loc) => GetEnrolledRecUsers(rec).FirstOrDefault(u => u.StaffMemberID == staff.StaffMemberID && u.FixedAssetLocationID == loc.FixedAssetLocationID);

        public List<DOFixedAssetRecUser> GetEnrolledRecUsers(DOFixedAssetReconciliation rec) => List<DOFixedAssetRecUser>(u => u.FixedAssetReconciliationID == rec.FixedAssetReconciliationID);

        public DOFixedAssetRecUser SaveReconciliationUser(DOFixedAssetRecUser recUser) => Save(recUser);

        public void ReconciliationRemoveUser(DOFixedAssetRecUser recUser) => Delete<DOFixedAssetRecUser>(recUser.FixedAssetRecUserID);

        public List<DOFixedAssetLocation> GetRecNonFinalisedLocations(DOFixedAssetReconciliation rec, bool includeNonCountedLocs)
        {
            // A location counts as finalised as soon as any one of its counters has finalised it.
            var finalised = GetEnrolledRecUsers(rec).Where(u => u.IsFinalised).Select(u => u.FixedAssetLocationID).ToList();
            // Only active locations are listed. Without includeNonCountedLocs, a location must
            // have at least one asset expected or found there, which costs one GetRecAssets query
            // per location.
            return GetFixedAssetLocationsLite(false).Where(l => !finalised.Contains(l.FixedAssetLocationID) && (includeNonCountedLocs || GetRecAssets(rec, l).Any())).ToList();
        }

        /// <summary>
        /// An asset matches a location by its registered location or by FoundLocationID, so one
        /// found elsewhere shows under both.
        /// </summary>
        public List<DOFixedAssetRecAsset> GetRecAssets(DOFixedAssetReconciliation rec, DOFixedAssetLocation loc) =>
            List<DOFixedAssetRecAsset>(r => r.FixedAssetReconciliationID == rec.FixedAssetReconciliationID && (r.FixedAssetLocationID == loc.FixedAssetLocationID || r.FoundLocationID == loc.FixedAssetLocationID));

        /// <summary>
        /// All rows are saved through one Run session.
        /// </summary>
        public void SaveReconciliationAssets(List<DOFixedAssetRecAsset> recAssets) => Run(null, s => recAssets.ForEach(r => Save(r, s)));

        #endregion

        public DOFixedAssetRecAsset TransferRecAssetToLoc(string assetCode, DOFixedAssetLocation transferToLoc, DOFixedAssetReconciliation rec) => throw new NotImplementedException();

        public List<DOFixedAsset> GetMissingAssetsForRec(DOFixedAssetReconciliation rec) => throw new NotImplementedException();

        public void ReconciliationCommit(DOFixedAssetReconciliation rec, List<DOFixedAsset> assetsToWriteOff) => throw new NotImplementedException();

        public void ReconciliationCancel(DOFixedAssetReconciliation rec, DOFixedAssetRecUser recUser) => throw new NotImplementedException();

        public DOFixedAsset AdjustFixedAssetValue(DOFixedAsset asset) => throw new NotImplementedException();

        public DOFixedAssetSaleValue CalculateSaleValue(int assetID, double saleValue, DateTime sellDate) => throw new NotImplementedException();

        public DOFixedAssetSaleValue CreateFixedAssetSaleValue() => throw new NotImplementedException();

        public string ExportJournals(JournalExportTypes exportType, int exportID) => throw new NotImplementedException();

        public DOFixedAssetGLCode GetFixedAssetGLCodes(DOFixedAsset asset, ISession session, bool suppressExceptions) => throw new NotImplementedException();

        public DOFixedAssetGLCode GetFixedAssetGLCodesByType(DOFixedAssetType type) => throw new NotImplementedException();

        public List<DOFixedAsset> GetFixedAssetLabels(IList<DOReportParameter> parameters) => throw new NotImplementedException();

        public List<DOFixedAssetJournalExport> GetJournalExports() => throw new NotImplementedException();

        public void IncreaseAssetValue(int assetID, double value, DateTime purchaseDate, string note, string assetCode) => throw new NotImplementedException();

        public void ReverseAssetSale(int fixedAssetID) => throw new NotImplementedException();

        public void SaveFixedAssetLabels(IList<DOFixedAsset> assets) => throw new NotImplementedException();

        public void SellFixedAsset(int assetID, DOFixedAssetSaleValue sv, string notes) => throw new NotImplementedException();

        public bool ValidateAdjustFixedAsset(DOApplicationSettingContext appContext, bool supressExceptions, DOFixedAsset asset) => throw new NotImplementedException();

        public bool ValidateSaleAccountCodes(bool supressExceptions, DOFixedAsset asset) => throw new NotImplementedException();
    }
}
