/*
 * Declares the WCF contract for fixed assets: types, locations and their links, asset records and
 * codes, depreciation and book values, value increases, adjustments and sales, journal exports,
 * labels, department moves and reconciliation. The reconciliation operations pass
 * DOFixedAssetReconciliation, location, staff and user objects back and forth, so a client keeps
 * the objects returned by earlier calls and sends them to later ones. Objects come back as new
 * deserialized copies, so changes the service makes show up only in returned values.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.DataObjects.Reporting;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.Transient;

namespace Mellelix.BFProxy
{
    [ServiceContract]
    public interface IBFFixedAsset
    {
        [OperationContract] DOFixedAsset CreateFixedAsset();
        [OperationContract] List<DOFixedAssetType> GetFixedAssetTypes(bool includeInactive);
        [OperationContract] DOFixedAssetType CreateFixedAssetType();
        [OperationContract] DOFixedAssetType SaveFixedAssetType(DOFixedAssetType assetType, bool suppressExceptions);
        /// <summary>
        /// SaveFixedAssetType returns the saved type, while this batch form returns nothing, and
        /// the location saves follow the same split. Only the single-item call gives the caller the
        /// service's copy back.
        /// </summary>
        [OperationContract] void SaveFixedAssetTypes(List<DOFixedAssetType> types);
        [OperationContract] bool IsFixedAssetTypeDescriptionUnique(string description, int fixedAssetTypeID);
        [OperationContract] List<DOFixedAssetLocation> GetFixedAssetLocations(bool includeInactive);
        [OperationContract] DOFixedAssetLocation CreateFixedAssetLocation();
        [OperationContract] DOFixedAssetLocation SaveFixedAssetLocation(DOFixedAssetLocation assetLocation);
        [OperationContract] void SaveFixedAssetLocations(List<DOFixedAssetLocation> locs);
        [OperationContract] bool IsFixedAssetLocationDescriptionUnique(string description, int fixedAssetLocationID);
        [OperationContract] void PurgeFixedAssetType(DOFixedAssetType fixedAssetType);
        [OperationContract] void PurgeFixedAssetLocation(DOFixedAssetLocation fixedAssetLocation);
        [OperationContract] DOFixedAsset SaveFixedAsset(DOFixedAsset asset, bool recalculateDepreciation);
        [OperationContract] List<DOFixedAssetGroup> GetFixedAssetGroups();
        [OperationContract] List<DOFixedAssetResult> SearchFixedAssets(FixedAssetGridViewDef viewDef, bool includeActive, bool includeInactive, bool includeSold);
        [OperationContract] DOFixedAsset GetFixedAssetByAssetCode(string code);
        [OperationContract] bool IsAssetCodeUnique(string assetCode);
        /// <summary>
        /// Both this call and GetFixedAssetTransactions are keyed by asset ID together with
        /// lookupDepreciationID, so values are asked for one depreciation ID at a time.
        /// </summary>
        [OperationContract] DOFixedAssetBookValue CalculateBookValue(int assetID, int lookupDepreciationID);
        [OperationContract] List<DOFixedAssetTransaction> GetFixedAssetTransactions(int assetID, int lookupDepreciationID, DateTime startDate, DateTime endDate);
        [OperationContract] void ProcessDepreciation(DateTime monthToProcess);
        [OperationContract] void IncreaseAssetValue(int assetID, double value, DateTime purchaseDate, string note, string assetCode);
        [OperationContract] DOFixedAssetSaleValue CalculateSaleValue(int assetID, double saleValue, DateTime sellDate);
        /// <summary>
        /// Takes the DOFixedAssetSaleValue type that CalculateSaleValue returns and
        /// CreateFixedAssetSaleValue creates, so a computed sale value can be passed straight in.
        /// </summary>
        [OperationContract] void SellFixedAsset(int assetID, DOFixedAssetSaleValue sv, string notes);
        [OperationContract] List<DOFixedAssetTypeLoc> GetFixedAssetTypeLocations(int typeID);
        [OperationContract] DOFixedAssetTypeLoc SaveFixedAssetTypeLocation(DOFixedAssetTypeLoc typeLoc);
        [OperationContract] DOFixedAsset DuplicateFixedAssetByAssetCode(string assetCode, bool shallow);
        [OperationContract] DOFixedAsset AdjustFixedAssetValue(DOFixedAsset asset);
        /// <summary>
        /// Parameters declared as IList&lt;T&gt; reach the service as whatever implementation the
        /// serializer builds, not necessarily the caller's List&lt;T&gt;.
        /// </summary>
        [OperationContract] List<DOFixedAsset> GetFixedAssetLabels(IList<DOReportParameter> parameters);
        [OperationContract] void SaveFixedAssetLabels(IList<DOFixedAsset> assets);
        [OperationContract] List<DOLookupExternal> GetDepreciations();
        [OperationContract] bool CheckDepreciationNameUnique(string description);
        [OperationContract] DOLookupExternal SaveDepreciation(DOLookupExternal dep, bool removeTransactions);
        [OperationContract] string ExportJournals(JournalExportTypes exportType, int exportID);
        [OperationContract] List<DOFixedAssetJournalExport> GetJournalExports();
        [OperationContract] DOFixedAssetReconciliation SaveReconciliation(DOFixedAssetReconciliation rec);
        [OperationContract] DOFixedAssetReconciliation CreateFixedAssetReconciliation(bool isSingle);
        [OperationContract] DOFixedAssetReconciliation GetCurrentReconciliation();
        [OperationContract] DOFixedAssetRecUser ReconciliationEnrolUser(DOFixedAssetLocation loc, DOFixedAssetReconciliation rec, DOStaffMember staff, bool forceRecReopen);
        [OperationContract] DOFixedAssetRecUser GetCurrentRecUser(DOFixedAssetReconciliation rec, DOStaffMember staff, DOFixedAssetLocation loc);
        [OperationContract] List<DOFixedAssetRecUser> GetEnrolledRecUsers(DOFixedAssetReconciliation rec);
        [OperationContract] List<DOFixedAssetLocation> GetRecNonFinalisedLocations(DOFixedAssetReconciliation rec, bool includeNonCountedLocs);
        [OperationContract] List<DOFixedAssetRecAsset> GetRecAssets(DOFixedAssetReconciliation rec, DOFixedAssetLocation loc);
        [OperationContract] void SaveReconciliationAssets(List<DOFixedAssetRecAsset> recAssets);
        [OperationContract] DOFixedAssetRecUser SaveReconciliationUser(DOFixedAssetRecUser recUser);
        [OperationContract] void ReconciliationRemoveUser(DOFixedAssetRecUser recUser);
        [OperationContract] void ReconciliationCancel(DOFixedAssetReconciliation rec, DOFixedAssetRecUser recUser);
        [OperationContract] DOFixedAssetRecAsset TransferRecAssetToLoc(string assetCode, DOFixedAssetLocation transferToLoc, DOFixedAssetReconciliation rec);
        [OperationContract] List<DOFixedAsset> GetMissingAssetsForRec(DOFixedAssetReconciliation rec);
        /// <summary>
        /// assetsToWriteOff has the same type as the result of GetMissingAssetsForRec, so that
        /// list, or a subset of it, can be passed in.
        /// </summary>
        [OperationContract] void ReconciliationCommit(DOFixedAssetReconciliation rec, List<DOFixedAsset> assetsToWriteOff);
        [OperationContract] DOFixedAssetSaleValue CreateFixedAssetSaleValue();
        [OperationContract] void Ping();
        [OperationContract] void DeleteFixedAsset(int fixedAssetID);
        [OperationContract] void ReverseAssetSale(int fixedAssetID);
        /// <summary>
        /// Takes the application settings as a DOApplicationSettingContext argument, the type
        /// IBFSecurity.GetApplicationSettingsContext returns.
        /// </summary>
        [OperationContract] bool ValidateAdjustFixedAsset(DOApplicationSettingContext appContext, bool supressExceptions, DOFixedAsset asset);
        [OperationContract] bool ValidateAssetSaleAccountCodes(bool supressExceptions, DOFixedAsset asset);
        [OperationContract] DOFixedAssetType GetFixedAssetTypeByID(int typeID);
        /// <summary>
        /// Takes a DOFixedAssetTransaction, the element type that GetFixedAssetTransactions
        /// returns.
        /// </summary>
        [OperationContract] void ReverseAndDeleteTransactions(DOFixedAssetTransaction tran);
        [OperationContract] List<DOFixedAssetType> GetFixedAssetTypesFull(bool includeInactive);
        [OperationContract] List<DOFixedAssetLocation> GetFixedAssetLocationsFull(bool includeInactive);
        [OperationContract] void UpdateFixedAssetBookValueAll();
        [OperationContract] void UpdateFixedAssetAccumulatedDepn();
        [OperationContract] DOFixedAssetGLCode GetFixedAssetGLCodes(DOFixedAsset asset);
        [OperationContract] DOFixedAssetGLCode GetFixedAssetGLCodesByType(DOFixedAssetType type);
        [OperationContract] List<DOFixedAsset> GetFixedAssets(int departmentID, string assetCodeFrom, string assetCodeTo, int typeID, int locationID);
        /// <summary>
        /// Its first five parameters repeat those of GetFixedAssets in name and order, followed by
        /// destinationDepartmentID, so the same filter values can be sent to both calls.
        /// </summary>
        [OperationContract] void SwapDepartments(int sourceDepartmentID, string assetCodeFrom, string assetCodeTo, int typeID, int locationID, int destinationDepartmentID);
    }
}
