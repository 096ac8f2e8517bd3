/*
 * Declares the WCF contract for administration: database backup, restore and deletion, chunked
 * file downloads, import/export routines, purges, tax rates, audit numbers, financial-year closing
 * and service updates. No operation sets IsOneWay, so every call, void ones included, waits for a
 * reply and can receive a fault. BFHost's UseKnownTypes adds the two product-component types to
 * each operation, so a parameter or result declared as object can carry them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.ServiceModel;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.ImportExport;
using Mellelix.DataObjects.Transient;

namespace Mellelix.BFProxy
{
    /// <summary>
    /// No Name or Namespace is set, so WCF derives the contract and operation names from the
    /// interface and its methods. Renaming a method therefore changes its SOAP action and breaks
    /// clients built against the old name.
    /// </summary>
    [ServiceContract]
    public interface IBFAdmin
    {
        [OperationContract] string DatabaseBackup();
        [OperationContract] string DatabaseBackupFileName(string fileName);
        [OperationContract] void DatabaseRestore(string fileName);
        [OperationContract] void DatabaseRestoreFromStream(MemoryStream backupStream, string fileName);
        [OperationContract] string StartDatabaseRestoreFromStream(string fileExtension);
        [OperationContract] string GetDefaultBackupFolder();
        [OperationContract] void SetDefaultBackupFolder(string path);
        [OperationContract] long GetBackupFileLength(string fileName);
        /// <summary>
        /// The MemoryStream is serialized inside a buffered message rather than streamed, so each
        /// reply holds one chunk. GetBackupFileLength gives the total length to step offset
        /// against: a length of 25,000,000 with chunksize 10,000,000 is covered by offsets 0,
        /// 10,000,000 and 20,000,000.
        /// </summary>
        [OperationContract] MemoryStream GetBackupFileFromStream(string backupFile, int chunksize, long offset);
        [OperationContract] void DatabaseDelete(DODatabase myDbo);
        [OperationContract] void DatabaseAdd();
        [OperationContract] string GetCurrentDatabaseName();
        [OperationContract] List<string> GetBackupFiles(string myFolderPath);
        [OperationContract] DOAdminBackupSchedule AddAdminBackupSchedule(DOAdminBackupSchedule adminBackupSchedule);
        [OperationContract] List<DOAdminBackupSchedule> GetAdminBackupScheduleAll();
        [OperationContract] List<DOAdminBackupSchedule> GetAdminBackupSchedulesByUser();
        [OperationContract] bool DeleteAdminBackupSchedule(DOAdminBackupSchedule adminBackupSchedule, bool isSystem);
        /// <summary>
        /// Uses the same chunksize and offset pair as GetBackupFileFromStream, with the folder and
        /// file name passed separately.
        /// </summary>
        [OperationContract] MemoryStream GetFileFromStream(string folderPath, string file, int chunksize, long offset);
        [OperationContract] string GetServerMachineName();
        [OperationContract] string GetServerInstallPath();
        [OperationContract] DOImportExportRoutine CreateNewImportExportRoutine(ImportExportType importExportType, ImportExportFileType fileType, int dataType, string routineName);
        [OperationContract] List<DOImportExportRoutine> GetImportExportRoutines(ImportExportType type);
        [OperationContract] List<DOLookupInternal> GetImportExportDataTypes(ImportExportType type);
        [OperationContract] List<DOImportExportField> GetImportExportAvailableFields(ImportExportType type, int routineDataTypeID);
        [OperationContract] void SaveImportExportRoutine(DOImportExportRoutine routine);
        /// <summary>
        /// The whole import arrives in one MemoryStream, so the file must fit in a single message;
        /// CreateBinding allows up to int.MaxValue bytes.
        /// </summary>
        [OperationContract] string ImportData(DOImportExportRoutine routine, MemoryStream data);
        [OperationContract] void PurgeStaffMember();
        [OperationContract] bool PurgeFixedAssetValues();
        [OperationContract] bool PurgeFixedAssetAll();
        [OperationContract] List<DOImportExportParameter> GetImportExportAvailableParameters(int routineDataTypeID, List<DOImportExportField> selectedFields);
        [OperationContract] List<DOImportExportParameter> GetImportExportRoutineParameters(int routineID);
        [OperationContract] string ExportData(DOImportExportRoutine routine);
        [OperationContract] void DeleteImportExportRoutine(DOImportExportRoutine routine);
        [OperationContract] double GetCurrentTaxRate(DateTime date, DOCountry country);
        /// <summary>
        /// Returns System.Version, whereas IBFSecurity.GetServiceVersion returns a string. Separate
        /// contracts may share an operation name.
        /// </summary>
        [OperationContract] Version GetServiceVersion();
        [OperationContract] bool CloseFinancialYear(bool closeConfirmed, bool forceRecloseOfLastYear, DateTime finYear);
        [OperationContract] void Ping();
        [OperationContract] string CheckServiceUpdates();
        [OperationContract] string UpdateService();
        [OperationContract] string GetDefaultFactorySettingsFilename();
        [OperationContract] void RestoreDatabaseFactoryDefaults(string databaseName);
        [OperationContract] DOImportExportRoutine GetImportExportRoutineByID(int routineID);
        /// <summary>
        /// Each audit-number operation takes an AuditNumType, so reading, updating and rolling back
        /// a given number all need the same type passed.
        /// </summary>
        [OperationContract] int GetNextAuditNum(AuditNumType type);
        [OperationContract] int GetCurrentAuditNum(AuditNumType type);
        [OperationContract] void UpdateAuditNum(AuditNumType type, int auditNumber, bool allowNumberReduction);
        [OperationContract] void ImportCashbookCSV(MemoryStream data, CashbookCSVBank bank, DOFinAccountGL bankAccount);
        [OperationContract] void ImportCashbookQIF(MemoryStream data, DOFinAccountGL bankAccount);
        [OperationContract] void ImportCashbookOFX(MemoryStream data, DOFinAccountGL bankAccount);
        [OperationContract] void PurgeCashbookBankRec();
        [OperationContract] void PurgeCashbookImportRules();
        [OperationContract] void PurgeCashbookSavedTrans();
        [OperationContract] void PurgeCashbookTax();
        [OperationContract] void PurgeFinancialTransactions();
        [OperationContract] void PurgeFinancialBudgets();
        [OperationContract] void TestCleanUp(string securityCode);
        /// <summary>
        /// userData is declared object, so its runtime value must be a primitive or one of the
        /// operation's known types, or writing the reply fails. As an out parameter it comes back
        /// in the reply beside the MemoryStream.
        /// </summary>
        [OperationContract] MemoryStream PerformDataConversion(DataConverterType type, string connectionString , List<object> parameters, string dataSource, out object userData);
        [OperationContract] void AttemptAuditNumRollback(AuditNumType type, int auditNumToRollBack);
        [OperationContract] DataTable GetDataTable(string sql);
        [OperationContract] int ExecuteNonQueryInfAdmins(string sql);
    }
}
