/*
 * Exposes administration operations as a per-call WCF service. Each public method forwards its
 * arguments to one lazily created BRAdmin and hands back that object's result. GetDataTable is the
 * only method that changes the result, by naming the table. The operations cover database backup,
 * restore, creation and deletion, backup schedules, chunked file reads, import and export
 * routines, purges, audit numbers, cashbook imports, data conversion and raw SQL. No state
 * survives between requests, because each call gets its own instance and the BRAdmin it builds
 * goes away with it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using Mellelix.BFProxy;
using Mellelix.DataObjects.Financials;
using Mellelix.BRGeneral;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.ImportExport;
using Mellelix.DataObjects.Transient;

namespace Mellelix.BFImplementation
{
    /// <summary>
    /// PerCall gives each incoming call a fresh instance, so the cached BRAdmin field never
    /// outlives one request. Reentrant lets that instance accept a call that re-enters it while it
    /// is making an outbound call. DebuggerStepThrough makes the debugger step over these
    /// forwarding bodies instead of stopping in them.
    /// </summary>
    [DebuggerStepThrough]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class BFAdmin : BFBase, IBFAdmin
    {
        #region "Business References"

        /// <summary>
        /// Backing field for CurrentBRAdmin; it is null until the first read and is then reused for
        /// the rest of the call.
        /// </summary>
        private BRAdmin _currentBRAdmin;

        private BRAdmin CurrentBRAdmin
        {
            get
            {
                // Construction happens on the first read only. Each public method reads the
                // property once and each instance serves one call, so exactly one BRAdmin is built
                // per request.
                if(_currentBRAdmin == null)
                    _currentBRAdmin = new BRAdmin();

                return _currentBRAdmin;
            }
        }
        #endregion "Business References"

        #region "Public Methods"
        /// <summary>
        /// Performs a database backup
        /// </summary>
        public string DatabaseBackup()
        {
            // The returned string is whatever BRAdmin.DatabaseBackup produces; no file name or
            // location is chosen at this level.
            return CurrentBRAdmin.DatabaseBackup();
        }

        /// <summary>
        /// Performs a database backup to the specified file name
        /// </summary>
        /// <param name="fileName"></param>
        public string DatabaseBackupFileName(string fileName)
        {
            // Reaches the fileName overload of BRAdmin.DatabaseBackup under a separate service
            // method name, since overloads would clash as WCF operation names.
            return CurrentBRAdmin.DatabaseBackup(fileName);
        }

        /// <summary>
        /// Performs a database restore
        /// </summary>
        public void DatabaseRestore(string fileName)
        {
            CurrentBRAdmin.DatabaseRestore(fileName);
        }

        /// <summary>
        /// The whole backup arrives as one MemoryStream together with a file name, and both are
        /// passed to the business layer without inspection.
        /// </summary>
        public void DatabaseRestoreFromStream(MemoryStream backupStream, string fileName)
        {
            CurrentBRAdmin.DatabaseRestoreFromStream(backupStream, fileName);
        }

        /// <summary>
        /// Takes only a file extension and returns the business layer's string; no stream is read
        /// or written here.
        /// </summary>
        public string StartDatabaseRestoreFromStream(string fileExtension)
        {
            return CurrentBRAdmin.StartDatabaseRestoreFromStream(fileExtension);
        }

        public string GetDefaultBackupFolder()
        {
            return CurrentBRAdmin.GetDefaultBackupFolder();
        }
        /// <summary>
        /// The path is written through SaveConfigDefaultBackupPath rather than kept in this object,
        /// which is discarded when the call ends.
        /// </summary>
        public void SetDefaultBackupFolder(string path)
        {
            CurrentBRAdmin.SaveConfigDefaultBackupPath(path);
        }

        /// <summary>
        /// Pairs with GetBackupFileFromStream so a caller can learn a file's size and then read it
        /// in pieces by chunk size and offset. For example, a 2500-byte file read with a chunksize
        /// of 1000 takes offsets 0, 1000 and 2000.
        /// </summary>
        public long GetBackupFileLength(string fileName)
        {
            return CurrentBRAdmin.GetBackupFileLength(fileName);
        }

        public MemoryStream GetBackupFileFromStream(string backupFile, int chunksize, long offset)
        {
            return CurrentBRAdmin.GetBackupFileFromStream(backupFile, chunksize, offset);
        }

        public void DatabaseDelete(DODatabase myDbo)
        {
            // Always passes true as DeleteDatabase's second argument, so service callers cannot
            // choose the other value.
            CurrentBRAdmin.DeleteDatabase(myDbo, true);
        }

        public void DatabaseAdd()
        {
            CurrentBRAdmin.AddDatabase();
        }

        /// <summary>
        /// Returns server database name (not the client one)
        /// </summary>
        /// <returns></returns>
        public string GetCurrentDatabaseName()
        {
            return CurrentBRAdmin.GetCurrentDatabaseName();
        }

        /// <summary>
        /// Get a list of back up files in the specifed Folder
        /// </summary>
        /// <param name="myFolderPath"></param>
        /// <returns></returns>
        public List<string> GetBackupFiles(string myFolderPath)
        {
            return CurrentBRAdmin.GetBackupFiles(myFolderPath);
        }

        /// <summary>
        /// Adds an AdminBackupSchedule
        /// </summary>
        /// <param name="adminBackupSchedule"></param>
        /// <returns></returns>
        public DOAdminBackupSchedule AddAdminBackupSchedule(DOAdminBackupSchedule adminBackupSchedule)
        {
            return CurrentBRAdmin.AddAdminBackupSchedule(adminBackupSchedule);
        }
       
        /// <summary>
        /// Gets all AdminBackupSchedules
        /// </summary>
        /// <returns></returns>
        public List<DOAdminBackupSchedule> GetAdminBackupScheduleAll()
        {
            return CurrentBRAdmin.GetAdminBackupScheduleAll();
        }

        /// <summary>
        /// Gets AdminBackupSchedules relating to person
        /// </summary>
        /// <returns></returns>
        public List<DOAdminBackupSchedule> GetAdminBackupSchedulesByUser()
        {
            return CurrentBRAdmin.GetAdminBackupScheduleByUser();
        }

        /// <summary>
        /// Deletes AdminBackupSchedule passed in
        /// </summary>
        /// <param name="adminBackupSchedule"></param>
        /// <param name="isSystem">System task will be run under local system rather then installed user's domain account</param>
        /// <returns></returns>
        public bool DeleteAdminBackupSchedule(DOAdminBackupSchedule adminBackupSchedule, bool isSystem)
        {
            return CurrentBRAdmin.DeleteAdminBackupSchedule(adminBackupSchedule, isSystem);
        }

        /// <summary>
        /// Uses the same chunksize and offset parameters as GetBackupFileFromStream, but names the
        /// folder and file separately instead of a backup file.
        /// </summary>
        public MemoryStream GetFileFromStream(string folderPath, string file, int chunksize, long offset)
        {
            return CurrentBRAdmin.GetFileFromStream(folderPath, file, chunksize, offset);
        }

        public string GetServerMachineName()
        {
            return CurrentBRAdmin.GetServerMachineName();
        }

        public string GetServerInstallPath()
        {
            return CurrentBRAdmin.GetServerInstallPath();
        }
        #region "Import Export routines"

        public DOImportExportRoutine CreateNewImportExportRoutine(ImportExportType importExportType, ImportExportFileType fileType, int dataType, string routineName)
        {
            return CurrentBRAdmin.CreateNewImportExportRoutine(importExportType, fileType, dataType, routineName);
        }

        public List<DOImportExportRoutine> GetImportExportRoutines(ImportExportType type)
        {
            return CurrentBRAdmin.GetImportExportRoutines(type);
        }

        public List<DOLookupInternal> GetImportExportDataTypes(ImportExportType type)
        {
            return CurrentBRAdmin.GetImportExportDataTypes(type);
        }

        public List<DOImportExportField> GetImportExportAvailableFields(ImportExportType type, int routineDataTypeID)
        {
            return CurrentBRAdmin.GetImportExportAvailableFields(type, routineDataTypeID);
        }

        public void SaveImportExportRoutine(DOImportExportRoutine routine)
        {
            CurrentBRAdmin.SaveImportExportRoutine(routine);
        }

        public string ImportData(DOImportExportRoutine routine, MemoryStream data)
        {
            return CurrentBRAdmin.ImportData(routine, data);
        }

        public void PurgeStaffMember()
        {
            CurrentBRAdmin.PurgeStaffMember();
        }
        
        /// <summary>
        /// The two fixed-asset purges return a bool from the business layer, while PurgeStaffMember
        /// returns nothing; both results are forwarded as they are.
        /// </summary>
        public bool PurgeFixedAssetValues()
        {
            return CurrentBRAdmin.PurgeFixedAssetValues();
        }
        
        public bool PurgeFixedAssetAll()
        {
            return CurrentBRAdmin.PurgeFixedAssetAll();
        }

        public List<DOImportExportParameter> GetImportExportAvailableParameters(int routineDataTypeID, List<DOImportExportField> selectedFields)
        {
            // The currently selected fields are sent along with the data type id, so the business
            // call sees both when it builds the parameter list.
            return CurrentBRAdmin.GetImportExportAvailableParameters(routineDataTypeID, selectedFields);
        }

        public List<DOImportExportParameter> GetImportExportRoutineParameters(int routineID)
        {
            return CurrentBRAdmin.GetImportExportRoutineParameters(routineID);
        }

        public string ExportData(DOImportExportRoutine routine)
        {
            return CurrentBRAdmin.ExportData(routine);
        }

        public void DeleteImportExportRoutine(DOImportExportRoutine routine)
        {
            CurrentBRAdmin.DeleteImportExportRoutine(routine);
        }

        public double GetCurrentTaxRate(DateTime date, DOCountry country)
        {
            return CurrentBRAdmin.GetCurrentTaxRate(date, country);
        }

        public Version GetServiceVersion()
        {
            return CurrentBRAdmin.GetServiceVersion();
        }

        public bool CloseFinancialYear(bool closeConfirmed, bool forceRecloseOfLastYear, DateTime finYear)
        {
            // Both confirmation flags and the financial-year date go to the business layer
            // unchanged, and its bool result is returned as is.
            return CurrentBRAdmin.CloseFinancialYear(closeConfirmed, forceRecloseOfLastYear, finYear);
        }

        #endregion
        /// <summary>
        /// Simple ping
        /// </summary>
        public void Ping()
        {
            CurrentBRAdmin.Ping();
        }

        public string CheckServiceUpdates()
        {
            return CurrentBRAdmin.CheckServiceUpdates();
        }

        public string UpdateService()
        {
            return CurrentBRAdmin.UpdateService();
        }

        /// <summary>
        /// Returns the settings file location for the core business service
        /// </summary>
        /// <returns></returns>
        public string GetDefaultFactorySettingsFilename()
        {
            return CurrentBRAdmin.GetDefaultFactorySettingsFilename();
        }

        public void RestoreDatabaseFactoryDefaults(string databaseName)
        {
            CurrentBRAdmin.RestoreDatabaseFactoryDefaults(databaseName);
        }

        public DOImportExportRoutine GetImportExportRoutineByID(int routineID)
        {
            return CurrentBRAdmin.GetImportExportRoutineByID(routineID);
        }

        public int GetNextAuditNum(AuditNumType type)
        {
            // Calls GetNextAuditNumAndUpdate, while GetCurrentAuditNum below calls a different
            // business method, so the two wrappers are not interchangeable.
            return CurrentBRAdmin.GetNextAuditNumAndUpdate(type);
        }

        public int GetCurrentAuditNum(AuditNumType type)
        {
            return CurrentBRAdmin.GetCurrentAuditNum(type);
        }

        public void UpdateAuditNum(AuditNumType type, int auditNumber, bool allowNumberReduction)
        {
            // allowNumberReduction is forwarded unchanged, so any check against lowering the
            // number lies in BRAdmin.
            CurrentBRAdmin.UpdateAuditNum(type, auditNumber, allowNumberReduction);
        }

        public void ImportCashbookCSV(MemoryStream data, CashbookCSVBank bank, DOFinAccountGL bankAccount)
        {
            // Each of the three cashbook importers takes the whole file as one MemoryStream plus
            // the target GL account; only the CSV variant also takes a CashbookCSVBank value.
            CurrentBRAdmin.ImportCashbookCSV(data, bank, bankAccount);
        }

        public void ImportCashbookQIF(MemoryStream data, DOFinAccountGL bankAccount)
        {
            CurrentBRAdmin.ImportCashbookQIF(data, bankAccount);
        }

        public void ImportCashbookOFX(MemoryStream data, DOFinAccountGL bankAccount)
        {
            CurrentBRAdmin.ImportCashbookOFX(data, bankAccount);
        }

        public void PurgeCashbookBankRec()
        {
            CurrentBRAdmin.PurgeCashbookBankRec();
        }

        public void PurgeCashbookImportRules()
        {
            CurrentBRAdmin.PurgeCashbookImportRules();
        }

        public void PurgeCashbookSavedTrans()
        {
            CurrentBRAdmin.PurgeCashbookSavedTrans();
        }

        public void PurgeCashbookTax()
        {
            CurrentBRAdmin.PurgeCashbookTax();
        }

        public void PurgeFinancialTransactions()
        {
            CurrentBRAdmin.PurgeFinancialTransactions();
        }

        public void PurgeFinancialBudgets()
        {
            CurrentBRAdmin.PurgeFinancialBudgets();
        }

        public void TestCleanUp(string securityCode)
        {
            // The security code is passed straight through, and no check on it happens at this
            // level.
            CurrentBRAdmin.TestCleanUp(securityCode);
        }

        /// <summary>
        /// Performs specified data conversion as defined in "DataConverterType" enumeration
        /// </summary>
        /// <param name="type"></param>
        /// <param name="connectionString"> Source connection string</param>
        /// <param name="parameters">Additional set of parameters, specific to conversion type</param>
        /// <param name="dataSource"> Reference to some additional file which is required to pass from client to server</param>
        /// <param name="userData">Any user processing information (optional)</param>
        /// <returns>Memory stream that data conversion returns</returns>
        public MemoryStream PerformDataConversion(DataConverterType type, string connectionString
            , List<object> parameters, string dataSource, out object userData)
        {
            // userData is assigned by the business call through the same out parameter, so
            // whatever it sets reaches the service caller unchanged.
            return CurrentBRAdmin.PerformDataConversion(type, connectionString, parameters, dataSource, out userData);
        }

        public void AttemptAuditNumRollback(AuditNumType type, int auditNumToRollBack)
        {
            CurrentBRAdmin.AttemptAuditNumRollback(type, auditNumToRollBack);
        }

        /// <summary>
        /// Returns data from the sql
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DataTable GetDataTable(string sql)
        {
            var res = CurrentBRAdmin.GetDataTable(sql);
            // A DataTable without a TableName cannot be serialized, so the result is named before
            // it is returned over the service. If the business call returned null, this assignment
            // would throw a NullReferenceException.
            res.TableName = "Data";
            return res;
        }

        public int ExecuteNonQueryInfAdmins(string sql)
        {
            return CurrentBRAdmin.ExecuteNonQueryInfAdmins(sql);
        }
        #endregion
    }
}
