/*
 * Exposes fixed-asset operations as a per-call WCF service; each public method forwards to one
 * lazily created BRFixedAsset and returns its result as is. The areas covered are asset types,
 * locations and their pairings, assets and their codes, depreciation and book values, sales and
 * their reversal, labels, journal exports, reconciliations and bulk department moves. A few
 * wrappers add fixed extra arguments, or call a business method whose name differs from their own,
 * so the service name does not always match the call it makes. Nothing is kept between calls, so
 * reconciliation objects must be sent back by the caller each time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using Mellelix.BFProxy;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.BRGeneral;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Reporting;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.Transient;

namespace Mellelix.BFImplementation
{
    /// <summary>
    /// PerCall gives each call a fresh instance, so the cached BRFixedAsset lives for one request
    /// only. No ConcurrencyMode is set, so WCF's default single-threaded mode applies.
    /// DebuggerStepThrough makes the debugger step over these forwarding bodies.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    [DebuggerStepThrough]
    public class BFFixedAsset : BFBase, IBFFixedAsset
    {
        #region "Business References"

        /// <summary>
        /// Backing field for CurrentBRFixedAsset; it stays null until first read and is then reused
        /// within the same call.
        /// </summary>
        private BRFixedAsset _currentBRFixedAsset;

        private BRFixedAsset CurrentBRFixedAsset
        {
            get
            {
                // Builds the business object on first access only. Each method reads it once and
                // each instance serves one call, so one BRFixedAsset is built per request.
                if(_currentBRFixedAsset == null)
                    _currentBRFixedAsset = new BRFixedAsset();

                return _currentBRFixedAsset;
            }
        }
        #endregion "Business References"

        #region "Public Methods"
        public DOFixedAsset CreateFixedAsset()
        {
            return CurrentBRFixedAsset.CreateFixedAsset();
        }

        public List<DOFixedAssetType> GetFixedAssetTypes(bool includeInactive)
        {
            // Calls the Lite variant of the type query, whereas GetFixedAssetTypesFull further
            // down calls the Full variant; choose the wrapper by which form the caller needs.
            return CurrentBRFixedAsset.GetFixedAssetTypesLite(includeInactive);
        }

        public DOFixedAssetType CreateFixedAssetType()
        {
            return CurrentBRFixedAsset.CreateFixedAssetType();
        }

        public DOFixedAssetType SaveFixedAssetType(DOFixedAssetType assetType, bool suppressExceptions)
        {
            // suppressExceptions is forwarded unchanged, so whether failures throw or are reported
            // through the result is decided in the business layer.
            return CurrentBRFixedAsset.SaveFixedAssetType(assetType, suppressExceptions);
        }

        /// <summary>
        /// Inserts/Updates a list of asset types
        /// </summary>
        /// <param name="types"></param>
        public void SaveFixedAssetTypes(List<DOFixedAssetType> types)
        {
            CurrentBRFixedAsset.SaveFixedAssetTypes(types);
        }

        public bool IsFixedAssetTypeDescriptionUnique(string description, int fixedAssetTypeID)
        {
            return CurrentBRFixedAsset.IsFixedAssetTypeDescriptionUnique(description, fixedAssetTypeID);
        }

        public List<DOFixedAssetLocation> GetFixedAssetLocations(bool includeInactive)
        {
            // Calls the Lite location query; GetFixedAssetLocationsFull in the Misc region calls
            // the Full one with the same includeInactive flag.
            return CurrentBRFixedAsset.GetFixedAssetLocationsLite(includeInactive);
        }

        public DOFixedAssetLocation CreateFixedAssetLocation()
        {
            return CurrentBRFixedAsset.CreateFixedAssetLocation();
        }

        public DOFixedAssetLocation SaveFixedAssetLocation(DOFixedAssetLocation assetLocation)
        {
            return CurrentBRFixedAsset.SaveFixedAssetLocation(assetLocation);
        }

        /// <summary>
        /// Inserts/Updates a list of fixed asset locations
        /// </summary>
        /// <param name="locs"></param>
        public void SaveFixedAssetLocations(List<DOFixedAssetLocation> locs)
        {
            CurrentBRFixedAsset.SaveFixedAssetLocations(locs);
        }

        public bool IsFixedAssetLocationDescriptionUnique(string description, int fixedAssetLocationID)
        {
            return CurrentBRFixedAsset.IsFixedAssetLocationDescriptionUnique(description, fixedAssetLocationID);
        }

        public void PurgeFixedAssetType(DOFixedAssetType fixedAssetType)
        {
            CurrentBRFixedAsset.PurgeFixedAssetType(fixedAssetType);
        }

        public void PurgeFixedAssetLocation(DOFixedAssetLocation fixedAssetLocation)
        {
            CurrentBRFixedAsset.PurgeFixedAssetLocation(fixedAssetLocation);
        }

        public DOFixedAsset SaveFixedAsset(DOFixedAsset asset, bool recalculateDepreciation)
        {
            // recalculateDepreciation travels with the asset unchanged; this wrapper does no
            // depreciation work itself.
            return CurrentBRFixedAsset.SaveFixedAsset(asset, recalculateDepreciation);
        }

        public List<DOFixedAssetGroup> GetFixedAssetGroups()
        {
            return CurrentBRFixedAsset.GetFixedAssetGroups();
        }

        /// <summary>
        /// This could potentially return a massive list !!!
        /// </summary>
        /// <returns></returns>
        public List<DOFixedAssetResult> SearchFixedAssets(FixedAssetGridViewDef viewDef, bool includeActive, bool includeInactive, bool includeSold)
        {
            // The three include flags are passed separately, so any mix of active, inactive and
            // sold assets can be requested in one search.
            return CurrentBRFixedAsset.SearchFixedAssets(viewDef, includeActive, includeInactive, includeSold);
        }

        public DOFixedAsset GetFixedAssetByAssetCode(string code)
        {
            return CurrentBRFixedAsset.GetFixedAssetByAssetCode(code);
        }

        public bool IsAssetCodeUnique(string assetCode)
        {
            return CurrentBRFixedAsset.IsAssetCodeUnique(assetCode);
        }

        public DOFixedAssetBookValue CalculateBookValue(int assetID, int lookupDepreciationID)
        {
            // Supplies null and GlobalConstants.MinimumDate as the business method's third and
            // fourth arguments. Service callers therefore choose only the asset id and
            // depreciation id.
            return CurrentBRFixedAsset.CalculateBookValue(assetID, lookupDepreciationID, null, GlobalConstants.MinimumDate);
        }

        public List<DOFixedAssetTransaction> GetFixedAssetTransactions(int assetID, int lookupDepreciationID, DateTime startDate, DateTime endDate)
        {
            // The start and end dates are forwarded as given, with no ordering or range check at
            // this level.
            return CurrentBRFixedAsset.GetFixedAssetTransactions(assetID, lookupDepreciationID, startDate, endDate);
        }

        public void ProcessDepreciation(DateTime monthToProcess)
        {
            // Supplies null as ProcessDepreciation's second argument, so service callers control
            // only the month.
            CurrentBRFixedAsset.ProcessDepreciation(monthToProcess, null);
        }

        public void IncreaseAssetValue(int assetID, double value, DateTime purchaseDate, string note, string assetCode)
        {
            CurrentBRFixedAsset.IncreaseAssetValue(assetID, value, purchaseDate, note, assetCode);
        }

        public DOFixedAssetSaleValue CalculateSaleValue(int assetID, double saleValue, DateTime sellDate)
        {
            // Returns the same DOFixedAssetSaleValue type that SellFixedAsset accepts as sv. A
            // caller can compute the figures here and then pass that object on to complete the
            // sale.
            return CurrentBRFixedAsset.CalculateSaleValue(assetID, saleValue, sellDate);
        }

        public void SellFixedAsset(int assetID, DOFixedAssetSaleValue sv, string notes)
        {
            CurrentBRFixedAsset.SellFixedAsset(assetID, sv, notes);
        }

        public List<DOFixedAssetTypeLoc> GetFixedAssetTypeLocations(int typeID)
        {
            return CurrentBRFixedAsset.GetFixedAssetTypeLocations(typeID);
        }

        public DOFixedAssetTypeLoc SaveFixedAssetTypeLocation(DOFixedAssetTypeLoc typeLoc)
        {
            return CurrentBRFixedAsset.SaveFixedAssetTypeLocation(typeLoc);
        }

        public DOFixedAsset DuplicateFixedAssetByAssetCode(string assetCode, bool shallow)
        {
            // The shallow flag is forwarded unchanged to the business duplicate routine along with
            // the source asset code.
            return CurrentBRFixedAsset.DuplicateFixedAssetByAssetCode(assetCode, shallow);
        }

        public DOFixedAsset AdjustFixedAssetValue(DOFixedAsset asset)
        {
            return CurrentBRFixedAsset.AdjustFixedAssetValue(asset);
        }

        public List<DOFixedAsset> GetFixedAssetLabels(IList<DOReportParameter> parameters)
        {
            return CurrentBRFixedAsset.GetFixedAssetLabels(parameters);
        }

        public void SaveFixedAssetLabels(IList<DOFixedAsset> assets)
        {
            CurrentBRFixedAsset.SaveFixedAssetLabels(assets);
        }

        public List<DOLookupExternal> GetDepreciations()
        {
            return CurrentBRFixedAsset.GetDepreciations();
        }

        public bool CheckDepreciationNameUnique(string description)
        {
            return CurrentBRFixedAsset.CheckDepreciationNameUnique(description);
        }

        public DOLookupExternal SaveDepreciation(DOLookupExternal dep, bool removeTransactions)
        {
            // removeTransactions is forwarded with the depreciation record, and the saved record
            // is returned.
            return CurrentBRFixedAsset.SaveDepreciation(dep, removeTransactions);
        }
        #region Journals

        // Returns file name
        public string ExportJournals(JournalExportTypes exportType, int exportID)
        {
            return CurrentBRFixedAsset.ExportJournals(exportType, exportID);
        }

        public List<DOFixedAssetJournalExport> GetJournalExports()
        {
            return CurrentBRFixedAsset.GetJournalExports();
        }

        #endregion

        #region Reconciliation
        /// <summary>
        /// The reconciliation operations below pass the same DOFixedAssetReconciliation,
        /// DOFixedAssetLocation, DOStaffMember and DOFixedAssetRecUser objects between them. This
        /// class keeps none of them, so the caller must send them on each call.
        /// </summary>
        public DOFixedAssetReconciliation SaveReconciliation(DOFixedAssetReconciliation rec)
        {
            return CurrentBRFixedAsset.SaveReconciliation(rec);
        }

        public DOFixedAssetReconciliation CreateFixedAssetReconciliation(bool isSingle)
        {
            return CurrentBRFixedAsset.CreateFixedAssetReconciliation(isSingle);
        }

        public DOFixedAssetReconciliation GetCurrentReconciliation()
        {
            return CurrentBRFixedAsset.GetCurrentReconciliation();
        }

        public DOFixedAssetRecUser ReconciliationEnrolUser(DOFixedAssetLocation loc, DOFixedAssetReconciliation rec, DOStaffMember staff, bool forceRecReopen)
        {
            // forceRecReopen is forwarded unchanged; whatever reopening it allows happens in
            // BRFixedAsset.
            return CurrentBRFixedAsset.ReconciliationEnrolUser(loc, rec, staff, forceRecReopen);
        }

        public DOFixedAssetRecUser GetCurrentRecUser(DOFixedAssetReconciliation rec, DOStaffMember staff, DOFixedAssetLocation loc)
        {
            return CurrentBRFixedAsset.GetCurrentRecUser(rec, staff, loc);
        }

        public List<DOFixedAssetRecUser> GetEnrolledRecUsers(DOFixedAssetReconciliation rec)
        {
            return CurrentBRFixedAsset.GetEnrolledRecUsers(rec);
        }

        /// <summary>
        /// Returns a list of locations that still need to be counted
        /// </summary>
        /// <param name="rec"></param>
        /// <param name="includeNonCountedLocs">When true - locations with no assets registered to it will also be included into the result.
        /// </param>
        /// <returns></returns>
        public List<DOFixedAssetLocation> GetRecNonFinalisedLocations(DOFixedAssetReconciliation rec, bool includeNonCountedLocs)
        {
            return CurrentBRFixedAsset.GetRecNonFinalisedLocations(rec, includeNonCountedLocs);
        }

        public List<DOFixedAssetRecAsset> GetRecAssets(DOFixedAssetReconciliation rec, DOFixedAssetLocation loc)
        {
            return CurrentBRFixedAsset.GetRecAssets(rec, loc);
        }

        public void SaveReconciliationAssets(List<DOFixedAssetRecAsset> recAssets)
        {
            CurrentBRFixedAsset.SaveReconciliationAssets(recAssets);
        }

        public DOFixedAssetRecUser SaveReconciliationUser(DOFixedAssetRecUser recUser)
        {
            return CurrentBRFixedAsset.SaveReconciliationUser(recUser);
        }

        public void ReconciliationRemoveUser(DOFixedAssetRecUser recUser)
        {
            CurrentBRFixedAsset.ReconciliationRemoveUser(recUser);
        }

        /// <summary>
        /// Cancels the reconciliation
        /// </summary>
        /// <param name="rec"></param>
        /// <param name="recUser"></param>
        public void ReconciliationCancel(DOFixedAssetReconciliation rec, DOFixedAssetRecUser recUser)
        {
            CurrentBRFixedAsset.ReconciliationCancel(rec, recUser);
        }

        /// <summary>
        /// Tries to transfer a rec asset to a new location
        /// </summary>
        /// <param name="assetCode"></param>
        /// <param name="transferToLoc"></param>
        /// <param name="rec"></param>
        /// <returns></returns>
        public DOFixedAssetRecAsset TransferRecAssetToLoc(string assetCode, DOFixedAssetLocation transferToLoc, DOFixedAssetReconciliation rec)
        {
            // The asset is identified by its code rather than an id, and the result is the
            // business layer's DOFixedAssetRecAsset.
            return CurrentBRFixedAsset.TransferRecAssetToLoc(assetCode, transferToLoc, rec);
        }

        public List<DOFixedAsset> GetMissingAssetsForRec(DOFixedAssetReconciliation rec)
        {
            // Returns DOFixedAsset items, the same type ReconciliationCommit takes as
            // assetsToWriteOff, so this list can be passed on whole or filtered.
            return CurrentBRFixedAsset.GetMissingAssetsForRec(rec);
        }

        public void ReconciliationCommit(DOFixedAssetReconciliation rec, List<DOFixedAsset> assetsToWriteOff)
        {
            CurrentBRFixedAsset.ReconciliationCommit(rec, assetsToWriteOff);
        }

        #endregion
        #region Misc

        public DOFixedAssetSaleValue CreateFixedAssetSaleValue()
        {
            return CurrentBRFixedAsset.CreateFixedAssetSaleValue();
        }

        public void Ping()
        {
            CurrentBRFixedAsset.Ping();
        }

        public void DeleteFixedAsset(int fixedAssetID)
        {
            CurrentBRFixedAsset.DeleteFixedAsset(fixedAssetID);
        }

        public void ReverseAssetSale(int fixedAssetID)
        {
            CurrentBRFixedAsset.ReverseAssetSale(fixedAssetID);
        }

        public bool ValidateAdjustFixedAsset(DOApplicationSettingContext appContext, bool supressExceptions, DOFixedAsset asset)
        {
            return CurrentBRFixedAsset.ValidateAdjustFixedAsset(appContext, supressExceptions, asset);
        }

        public bool ValidateAssetSaleAccountCodes(bool supressExceptions, DOFixedAsset asset)
        {
            // The service name and the business name differ here: this calls
            // ValidateSaleAccountCodes, passing the flag and asset in that order.
            return CurrentBRFixedAsset.ValidateSaleAccountCodes(supressExceptions, asset);
        }

        /// <summary>
        /// Gets basic (not polymorph) asset type by id
        /// </summary>
        /// <param name="typeID"></param>
        /// <returns></returns>
        public DOFixedAssetType GetFixedAssetTypeByID(int typeID)
        {
            // Passes true as the business method's second argument, so service callers choose only
            // the type id.
            return CurrentBRFixedAsset.GetFixedAssetTypeByID(typeID, true);
        }

        public void ReverseAndDeleteTransactions(DOFixedAssetTransaction tran)
        {
            CurrentBRFixedAsset.ReverseAndDeleteTransactions(tran);
        }

        public List<DOFixedAssetType> GetFixedAssetTypesFull(bool includeInactive)
        {
            return CurrentBRFixedAsset.GetFixedAssetTypesFull(includeInactive);
        }

        public List<DOFixedAssetLocation> GetFixedAssetLocationsFull(bool includeInactive)
        {
            return CurrentBRFixedAsset.GetFixedAssetLocationsFull(includeInactive);
        }

        /// <summary>
        /// This updates book valus in FA_Asset table by recalculating the values. This should be a hack to fix data issues.
        /// </summary>
        public void UpdateFixedAssetBookValueAll()
        {
            CurrentBRFixedAsset.UpdateFixedAssetBookValueAll();
        }

        /// <summary>
        /// This updates accumulated depreciation in the FA_Asset table according to the sum in FA_Transaction.
        /// This should be a hack to fix data issues.
        /// </summary>
        public void UpdateFixedAssetAccumulatedDepn()
        {
            CurrentBRFixedAsset.UpdateFixedAssetAccumulatedDepn();
        }

        public DOFixedAssetGLCode GetFixedAssetGLCodes(DOFixedAsset asset)
        {
            // Supplies null and false as the business method's second and third arguments, so only
            // the asset varies.
            return CurrentBRFixedAsset.GetFixedAssetGLCodes(asset, null, false);
        }
        #endregion
        #endregion
        #region Arbitrary Add Fixed Assets
        /// <summary>
        /// Arbitrary FA check is not run.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public DOFixedAssetGLCode GetFixedAssetGLCodesByType(DOFixedAssetType type)
        {
            // Takes a type instead of an asset and forwards it alone, with no extra fixed
            // arguments.
            return CurrentBRFixedAsset.GetFixedAssetGLCodesByType(type);
        }
        /// <summary>
        /// This method returns limited data about asset for quick processing by UI
        /// </summary>
        /// <param name="departmentID"></param>
        /// <param name="assetCodeFrom"></param>
        /// <param name="assetCodeTo"></param>
        /// <param name="typeID"></param>
        /// <param name="locationID"></param>
        /// <returns></returns>
        public List<DOFixedAsset> GetFixedAssets(int departmentID, string assetCodeFrom, string assetCodeTo, int typeID, int locationID)
        {
            // Its five filter arguments (department, code range, type, location) match
            // SwapDepartments. A caller can list the assets a filter selects before moving them.
            return CurrentBRFixedAsset.GetFixedAssets(departmentID, assetCodeFrom, assetCodeTo, typeID, locationID);
        }

        public void SwapDepartments(int sourceDepartmentID, string assetCodeFrom, string assetCodeTo, int typeID, int locationID, int destinationDepartmentID)
        {
            // The source filter and the destination department id go to the business layer
            // unchanged; the move itself happens there.
            CurrentBRFixedAsset.SwapDepartments(sourceDepartmentID, assetCodeFrom, assetCodeTo, typeID, locationID, destinationDepartmentID);
        }


        #endregion
    }
}
