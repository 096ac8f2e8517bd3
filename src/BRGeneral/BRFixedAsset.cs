using System;
using System.Collections.Generic;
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
        public DOFixedAsset AdjustFixedAssetValue(DOFixedAsset asset) => throw new NotImplementedException();

        public DOFixedAssetBookValue CalculateBookValue(int assetID, int lookupDepreciationID, ISession session, DateTime asAtDate) => throw new NotImplementedException();

        public DOFixedAssetSaleValue CalculateSaleValue(int assetID, double saleValue, DateTime sellDate) => throw new NotImplementedException();

        public bool CheckDepreciationNameUnique(string description) => throw new NotImplementedException();

        public DOFixedAsset CreateFixedAsset() => throw new NotImplementedException();

        public DOFixedAssetLocation CreateFixedAssetLocation() => throw new NotImplementedException();

        public DOFixedAssetReconciliation CreateFixedAssetReconciliation(bool isSingle) => throw new NotImplementedException();

        public DOFixedAssetSaleValue CreateFixedAssetSaleValue() => throw new NotImplementedException();

        public DOFixedAssetType CreateFixedAssetType() => throw new NotImplementedException();

        public void DeleteFixedAsset(int fixedAssetID) => throw new NotImplementedException();

        public DOFixedAsset DuplicateFixedAssetByAssetCode(string assetCode, bool shallow) => throw new NotImplementedException();

        public string ExportJournals(JournalExportTypes exportType, int exportID) => throw new NotImplementedException();

        public DOFixedAssetRecUser GetCurrentRecUser(DOFixedAssetReconciliation rec, DOStaffMember staff, DOFixedAssetLocation loc) => throw new NotImplementedException();

        public DOFixedAssetReconciliation GetCurrentReconciliation() => throw new NotImplementedException();

        public List<DOLookupExternal> GetDepreciations() => throw new NotImplementedException();

        public List<DOFixedAssetRecUser> GetEnrolledRecUsers(DOFixedAssetReconciliation rec) => throw new NotImplementedException();

        public DOFixedAsset GetFixedAssetByAssetCode(string code) => throw new NotImplementedException();

        public DOFixedAssetGLCode GetFixedAssetGLCodes(DOFixedAsset asset, ISession session, bool suppressExceptions) => throw new NotImplementedException();

        public DOFixedAssetGLCode GetFixedAssetGLCodesByType(DOFixedAssetType type) => throw new NotImplementedException();

        public List<DOFixedAssetGroup> GetFixedAssetGroups() => throw new NotImplementedException();

        public List<DOFixedAsset> GetFixedAssetLabels(IList<DOReportParameter> parameters) => throw new NotImplementedException();

        public List<DOFixedAssetLocation> GetFixedAssetLocationsFull(bool includeInactive) => throw new NotImplementedException();

        public List<DOFixedAssetLocation> GetFixedAssetLocationsLite(bool includeInactive) => throw new NotImplementedException();

        public List<DOFixedAssetTransaction> GetFixedAssetTransactions(int assetID, int lookupDepreciationID, DateTime startDate, DateTime endDate) => throw new NotImplementedException();

        public DOFixedAssetType GetFixedAssetTypeByID(int typeID, bool basicOnly) => throw new NotImplementedException();

        public List<DOFixedAssetTypeLoc> GetFixedAssetTypeLocations(int typeID) => throw new NotImplementedException();

        public List<DOFixedAssetType> GetFixedAssetTypesFull(bool includeInactive) => throw new NotImplementedException();

        public List<DOFixedAssetType> GetFixedAssetTypesLite(bool includeInactive) => throw new NotImplementedException();

        public List<DOFixedAsset> GetFixedAssets(int departmentID, string assetCodeFrom, string assetCodeTo, int typeID, int locationID) => throw new NotImplementedException();

        public List<DOFixedAssetJournalExport> GetJournalExports() => throw new NotImplementedException();

        public List<DOFixedAsset> GetMissingAssetsForRec(DOFixedAssetReconciliation rec) => throw new NotImplementedException();

        public List<DOFixedAssetRecAsset> GetRecAssets(DOFixedAssetReconciliation rec, DOFixedAssetLocation loc) => throw new NotImplementedException();

        public List<DOFixedAssetLocation> GetRecNonFinalisedLocations(DOFixedAssetReconciliation rec, bool includeNonCountedLocs) => throw new NotImplementedException();

        public void IncreaseAssetValue(int assetID, double value, DateTime purchaseDate, string note, string assetCode) => throw new NotImplementedException();

        public bool IsAssetCodeUnique(string assetCode) => throw new NotImplementedException();

        public bool IsFixedAssetLocationDescriptionUnique(string description, int fixedAssetLocationID) => throw new NotImplementedException();

        public bool IsFixedAssetTypeDescriptionUnique(string description, int fixedAssetTypeID) => throw new NotImplementedException();

        public void ProcessDepreciation(DateTime monthToProcess, ISession session) => throw new NotImplementedException();

        public void PurgeFixedAssetLocation(DOFixedAssetLocation fixedAssetLocation) => throw new NotImplementedException();

        public void PurgeFixedAssetType(DOFixedAssetType fixedAssetType) => throw new NotImplementedException();

        public void ReconciliationCancel(DOFixedAssetReconciliation rec, DOFixedAssetRecUser recUser) => throw new NotImplementedException();

        public void ReconciliationCommit(DOFixedAssetReconciliation rec, List<DOFixedAsset> assetsToWriteOff) => throw new NotImplementedException();

        public DOFixedAssetRecUser ReconciliationEnrolUser(DOFixedAssetLocation loc, DOFixedAssetReconciliation rec, DOStaffMember staff, bool forceRecReopen) => throw new NotImplementedException();

        public void ReconciliationRemoveUser(DOFixedAssetRecUser recUser) => throw new NotImplementedException();

        public void ReverseAndDeleteTransactions(DOFixedAssetTransaction tran) => throw new NotImplementedException();

        public void ReverseAssetSale(int fixedAssetID) => throw new NotImplementedException();

        public DOLookupExternal SaveDepreciation(DOLookupExternal dep, bool removeTransactions) => throw new NotImplementedException();

        public DOFixedAsset SaveFixedAsset(DOFixedAsset asset, bool recalculateDepreciation) => throw new NotImplementedException();

        public void SaveFixedAssetLabels(IList<DOFixedAsset> assets) => throw new NotImplementedException();

        public DOFixedAssetLocation SaveFixedAssetLocation(DOFixedAssetLocation assetLocation) => throw new NotImplementedException();

        public void SaveFixedAssetLocations(List<DOFixedAssetLocation> locs) => throw new NotImplementedException();

        public DOFixedAssetType SaveFixedAssetType(DOFixedAssetType assetType, bool suppressExceptions) => throw new NotImplementedException();

        public DOFixedAssetTypeLoc SaveFixedAssetTypeLocation(DOFixedAssetTypeLoc typeLoc) => throw new NotImplementedException();

        public void SaveFixedAssetTypes(List<DOFixedAssetType> types) => throw new NotImplementedException();

        public DOFixedAssetReconciliation SaveReconciliation(DOFixedAssetReconciliation rec) => throw new NotImplementedException();

        public void SaveReconciliationAssets(List<DOFixedAssetRecAsset> recAssets) => throw new NotImplementedException();

        public DOFixedAssetRecUser SaveReconciliationUser(DOFixedAssetRecUser recUser) => throw new NotImplementedException();

        public List<DOFixedAssetResult> SearchFixedAssets(FixedAssetGridViewDef viewDef, bool includeActive, bool includeInactive, bool includeSold) => throw new NotImplementedException();

        public void SellFixedAsset(int assetID, DOFixedAssetSaleValue sv, string notes) => throw new NotImplementedException();

        public void SwapDepartments(int sourceDepartmentID, string assetCodeFrom, string assetCodeTo, int typeID, int locationID, int destinationDepartmentID) => throw new NotImplementedException();

        public DOFixedAssetRecAsset TransferRecAssetToLoc(string assetCode, DOFixedAssetLocation transferToLoc, DOFixedAssetReconciliation rec) => throw new NotImplementedException();

        public void UpdateFixedAssetAccumulatedDepn() => throw new NotImplementedException();

        public void UpdateFixedAssetBookValueAll() => throw new NotImplementedException();

        public bool ValidateAdjustFixedAsset(DOApplicationSettingContext appContext, bool supressExceptions, DOFixedAsset asset) => throw new NotImplementedException();

        public bool ValidateSaleAccountCodes(bool supressExceptions, DOFixedAsset asset) => throw new NotImplementedException();
    }
}
