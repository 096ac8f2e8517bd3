using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.ImportExport;

namespace Mellelix.BRGeneral
{
    public class BRAdmin : BRBase
    {
        #region Audit numbers and year end

        public int GetNextAuditNumAndUpdate(AuditNumType type) => NextAuditNum(type);

        public int GetCurrentAuditNum(AuditNumType type) => GetAuditNum(type);

        public void UpdateAuditNum(AuditNumType type, int auditNumber, bool allowNumberReduction)
        {
            Require(allowNumberReduction || auditNumber >= GetAuditNum(type), "The audit number cannot be reduced.");
            SetSetting("AuditNum." + type, auditNumber);
        }

        // Gives the number back only when it is the last one handed out.
        public void AttemptAuditNumRollback(AuditNumType type, int auditNumToRollBack)
        {
            Run(null, s =>
            {
                if (GetAuditNum(type, s) == auditNumToRollBack)
                    SetSetting("AuditNum." + type, auditNumToRollBack - 1, s);
            });
        }

        // Closes the income and expense balances of the financial year that starts at finYear to retained earnings.
        public bool CloseFinancialYear(bool closeConfirmed, bool forceRecloseOfLastYear, DateTime finYear)
        {
            if (!closeConfirmed)
                return false;
            var financial = new BRFinancial();
            Run(null, s =>
            {
                var closed = s.Query<DOFinJournal>().Where(j => j.Source == FinJournalSource.YearEnd && j.TransactionDate == finYear.AddYears(1).AddDays(-1)).ToList();
                Require(!closed.Any() || forceRecloseOfLastYear, "The financial year is already closed.");
                closed.ForEach(s.Delete);
                s.Flush();
                var journals = new List<DOFinJournal>();
                foreach (var account in s.Query<DOFinAccountGL>().Where(a => !a.IsGroup && (a.AccountType == GLAccountType.Income || a.AccountType == GLAccountType.Expense)).ToList())
                {
                    var balance = financial.GetAccountBalanceByYear(account.FinAccountGLID, 0, finYear, s).Movement;
                    if (balance != 0)
                        journals.Add(financial.Journal(account, -balance, finYear.AddYears(1).AddDays(-1), FinJournalSource.YearEnd, "Year end"));
                }
                if (journals.Any())
                {
                    journals.Add(financial.Journal(financial.GetControlAccount("RetainedEarnings", s), journals.Sum(j => j.Credit - j.Debit), finYear.AddYears(1).AddDays(-1), FinJournalSource.YearEnd, "Year end"));
                    financial.PostJournals(journals, AuditNumType.Journal, s);
                }
            });
            return true;
        }

        // The rate in force on the date of the country's tax regions, or of the tax group without a region.
        public double GetCurrentTaxRate(DateTime date, DOCountry country)
        {
            var financial = new BRFinancial();
            var region = List<DOFinTaxRegion>(r => r.CountryID == country.CountryID).FirstOrDefault();
            return financial.GetTaxGroups(false).Select(g => financial.GetTaxRateByTaxGroupIDAndTaxRegionID(g.FinTaxGroupID, date, region?.FinTaxRegionID ?? 0)).FirstOrDefault(r => r != null)?.Rate ?? 0;
        }

        #endregion

        public DOAdminBackupSchedule AddAdminBackupSchedule(DOAdminBackupSchedule adminBackupSchedule) => throw new NotImplementedException();

        public void AddDatabase() => throw new NotImplementedException();

        public string CheckServiceUpdates() => throw new NotImplementedException();

        public DOImportExportRoutine CreateNewImportExportRoutine(ImportExportType importExportType, ImportExportFileType fileType, int dataType, string routineName) => throw new NotImplementedException();

        public string DatabaseBackup() => throw new NotImplementedException();

        public string DatabaseBackup(string fileName) => throw new NotImplementedException();

        public void DatabaseRestore(string fileName) => throw new NotImplementedException();

        public void DatabaseRestoreFromStream(MemoryStream backupStream, string fileName) => throw new NotImplementedException();

        public bool DeleteAdminBackupSchedule(DOAdminBackupSchedule adminBackupSchedule, bool isSystem) => throw new NotImplementedException();

        public void DeleteDatabase(DODatabase myDbo, bool deleteFile) => throw new NotImplementedException();

        public void DeleteImportExportRoutine(DOImportExportRoutine routine) => throw new NotImplementedException();

        public int ExecuteNonQueryInfAdmins(string sql) => throw new NotImplementedException();

        public string ExportData(DOImportExportRoutine routine) => throw new NotImplementedException();

        public List<DOAdminBackupSchedule> GetAdminBackupScheduleAll() => throw new NotImplementedException();

        public List<DOAdminBackupSchedule> GetAdminBackupScheduleByUser() => throw new NotImplementedException();

        public MemoryStream GetBackupFileFromStream(string backupFile, int chunksize, long offset) => throw new NotImplementedException();

        public long GetBackupFileLength(string fileName) => throw new NotImplementedException();

        public List<string> GetBackupFiles(string myFolderPath) => throw new NotImplementedException();

        public string GetCurrentDatabaseName() => throw new NotImplementedException();

        public DataTable GetDataTable(string sql) => throw new NotImplementedException();

        public string GetDefaultBackupFolder() => throw new NotImplementedException();

        public string GetDefaultFactorySettingsFilename() => throw new NotImplementedException();

        public MemoryStream GetFileFromStream(string folderPath, string file, int chunksize, long offset) => throw new NotImplementedException();

        public List<DOImportExportField> GetImportExportAvailableFields(ImportExportType type, int routineDataTypeID) => throw new NotImplementedException();

        public List<DOImportExportParameter> GetImportExportAvailableParameters(int routineDataTypeID, List<DOImportExportField> selectedFields) => throw new NotImplementedException();

        public List<DOLookupInternal> GetImportExportDataTypes(ImportExportType type) => throw new NotImplementedException();

        public DOImportExportRoutine GetImportExportRoutineByID(int routineID) => throw new NotImplementedException();

        public List<DOImportExportParameter> GetImportExportRoutineParameters(int routineID) => throw new NotImplementedException();

        public List<DOImportExportRoutine> GetImportExportRoutines(ImportExportType type) => throw new NotImplementedException();

        public string GetServerInstallPath() => throw new NotImplementedException();

        public string GetServerMachineName() => throw new NotImplementedException();

        public Version GetServiceVersion() => throw new NotImplementedException();

        public void ImportCashbookCSV(MemoryStream data, CashbookCSVBank bank, DOFinAccountGL bankAccount) => throw new NotImplementedException();

        public void ImportCashbookOFX(MemoryStream data, DOFinAccountGL bankAccount) => throw new NotImplementedException();

        public void ImportCashbookQIF(MemoryStream data, DOFinAccountGL bankAccount) => throw new NotImplementedException();

        public string ImportData(DOImportExportRoutine routine, MemoryStream data) => throw new NotImplementedException();

        public MemoryStream PerformDataConversion(DataConverterType type, string connectionString, List<object> parameters, string dataSource, out object userData) => throw new NotImplementedException();

        public void PurgeCashbookBankRec() => throw new NotImplementedException();

        public void PurgeCashbookImportRules() => throw new NotImplementedException();

        public void PurgeCashbookSavedTrans() => throw new NotImplementedException();

        public void PurgeCashbookTax() => throw new NotImplementedException();

        public void PurgeFinancialBudgets() => throw new NotImplementedException();

        public void PurgeFinancialTransactions() => throw new NotImplementedException();

        public bool PurgeFixedAssetAll() => throw new NotImplementedException();

        public bool PurgeFixedAssetValues() => throw new NotImplementedException();

        public void PurgeStaffMember() => throw new NotImplementedException();

        public void RestoreDatabaseFactoryDefaults(string databaseName) => throw new NotImplementedException();

        public void SaveConfigDefaultBackupPath(string path) => throw new NotImplementedException();

        public void SaveImportExportRoutine(DOImportExportRoutine routine) => throw new NotImplementedException();

        public string StartDatabaseRestoreFromStream(string fileExtension) => throw new NotImplementedException();

        public void TestCleanUp(string securityCode) => throw new NotImplementedException();

        public string UpdateService() => throw new NotImplementedException();
    }
}
