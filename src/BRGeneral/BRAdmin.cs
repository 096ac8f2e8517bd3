/*
 * Administrative business rules built on BRBase: audit numbers kept as settings, closing a
 * financial year through BRFinancial, file backups and restores of a company's SQLite database,
 * backup schedules, and import/export routines that map CSV rows onto customers, products or GL
 * accounts by reflection. Most methods go through BRBase's Run, so the reads and writes of one
 * call share one session and transaction. Restores and resets end the company's sessions and close
 * its session factory before the file is copied over or deleted, and the next GetSessionFactory
 * reopens it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Customers;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.ImportExport;
using Mellelix.DataObjects.Products;

namespace Mellelix.BRGeneral
{
    public class BRAdmin : BRBase
    {
        #region Audit numbers and year end

        /// <summary>
        /// NextAuditNum reads the stored number and writes it back plus one in the same
        /// transaction. For example, a stored 41 returns 42 and stores 42. A type that has no
        /// setting yet counts as 0, so its first number is 1.
        /// </summary>
        public int GetNextAuditNumAndUpdate(AuditNumType type) => NextAuditNum(type);

        public int GetCurrentAuditNum(AuditNumType type) => GetAuditNum(type);

        public void UpdateAuditNum(AuditNumType type, int auditNumber, bool allowNumberReduction)
        {
            // An equal number passes the check; only a lower number needs allowNumberReduction,
            // and otherwise InvalidOperationException is thrown.
            Require(allowNumberReduction || auditNumber >= GetAuditNum(type), "The audit number cannot be reduced.");
            // The key is "AuditNum." plus the enum name, the same key that GetAuditNum reads.
            SetSetting("AuditNum." + type, auditNumber);
        }

        // Gives the number back only when it is the last one handed out.
        public void AttemptAuditNumRollback(AuditNumType type, int auditNumToRollBack)
        {
            Run(null, s =>
            {
                // The read and the write share one session, so they fall in one transaction. With
                // the current number at 42, rolling back 42 stores 41, while rolling back 40
                // changes nothing.
                if (GetAuditNum(type, s) == auditNumToRollBack)
                    SetSetting("AuditNum." + type, auditNumToRollBack - 1, s);
            });
        }

        // Closes the income and expense balances of the financial year that starts at finYear to retained earnings.
        public bool CloseFinancialYear(bool closeConfirmed, bool forceRecloseOfLastYear, DateTime finYear)
        {
            // An unconfirmed close returns false and changes nothing.
            if (!closeConfirmed)
                return false;
            var financial = new BRFinancial();
            Run(null, s =>
            {
                // Year-end journals are found by their source and by the year's last day, which is
                // finYear plus one year minus one day, the day before the next year starts.
                var closed = s.Query<DOFinJournal>().Where(j => j.Source == FinJournalSource.YearEnd && j.TransactionDate == finYear.AddYears(1).AddDays(-1)).ToList();
                // An earlier close throws unless forceRecloseOfLastYear is set; when it is set,
                // the old year-end journals are deleted and posted again.
                Require(!closed.Any() || forceRecloseOfLastYear, "The financial year is already closed.");
                closed.ForEach(s.Delete);
                // Flushing sends the deletions to the database before any balance is read, so the
                // balance queries no longer see the old year-end journals.
                s.Flush();
                var journals = new List<DOFinJournal>();
                // Only income and expense accounts that are not groups are closed; balance-sheet
                // accounts keep their balances.
                foreach (var account in s.Query<DOFinAccountGL>().Where(a => !a.IsGroup && (a.AccountType == GLAccountType.Income || a.AccountType == GLAccountType.Expense)).ToList())
                {
                    // The year's movement is posted negated, so a movement of 500 gets a journal
                    // of -500 and the account ends the year at zero. Accounts with no movement get
                    // no journal.
                    var balance = financial.GetAccountBalanceByYear(account.FinAccountGLID, 0, finYear, s).Movement;
                    if (balance != 0)
                        journals.Add(financial.Journal(account, -balance, finYear.AddYears(1).AddDays(-1), FinJournalSource.YearEnd, "Year end"));
                }
                // When every account is already at zero, nothing is posted and retained earnings
                // stay as they are, but the method still returns true.
                if (journals.Any())
                {
                    // The retained-earnings line takes as its amount the sum of Credit minus Debit
                    // over the account lines. All the lines are posted together, under the Journal
                    // audit-number type and in the same session.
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
            // Only the country's first tax region is used; a country with no region looks up
            // region ID 0.
            var region = List<DOFinTaxRegion>(r => r.CountryID == country.CountryID).FirstOrDefault();
            // Each tax group is asked for its rate on the date, and the first group that returns a
            // rate wins. When no group has one, the result is 0.
            return financial.GetTaxGroups(false).Select(g => financial.GetTaxRateByTaxGroupIDAndTaxRegionID(g.FinTaxGroupID, date, region?.FinTaxRegionID ?? 0)).FirstOrDefault(r => r != null)?.Rate ?? 0;
        }

        #endregion

        #region Backup, restore and company databases

        /// <summary>
        /// Passes no name, so the backup gets a name made from the time.
        /// </summary>
        public string DatabaseBackup() => DatabaseBackup(null);

        // A copy of the company database in the backup folder, named by the time unless named.
        public string DatabaseBackup(string fileName)
        {
            // Path.GetFileName strips any folder from the given name, so the copy always lands in
            // the backup folder. For company 1 the default name is "Company1-" followed by the
            // yyyyMMddHHmmss time and ".db".
            var file = Path.Combine(GetDefaultBackupFolder(), Path.GetFileName(fileName ?? "Company" + CurrentDatabaseKey + "-" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".db"));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The overwrite flag is set, so a backup with the same name replaces the existing one.
            File.Copy(GetDatabaseFile(CurrentDatabaseKey), file, true);
            return file;
        }

        /// <summary>
        /// A folder stored as a setting in the company database is used as it stands; otherwise the
        /// configured folder is taken relative to the install directory.
        /// </summary>
        public string GetDefaultBackupFolder() => GetSetting("BackupFolder") ?? GetConfigPath("BackupFolder");

        public void SaveConfigDefaultBackupPath(string path) => SetSetting("BackupFolder", path);

        /// <summary>
        /// A missing folder gives an empty list. The paths are sorted, so the time-named backups of
        /// one company come out oldest first.
        /// </summary>
        public List<string> GetBackupFiles(string myFolderPath) => Directory.Exists(myFolderPath) ? Directory.GetFiles(myFolderPath, "*.db").OrderBy(f => f).ToList() : new List<string>();

        /// <summary>
        /// Lets a client size a download before fetching the file in chunks with
        /// GetBackupFileFromStream.
        /// </summary>
        public long GetBackupFileLength(string fileName) => new FileInfo(Path.Combine(GetDefaultBackupFolder(), fileName)).Length;

        /// <summary>
        /// The caller moves offset forward by each chunk; near the end ReadChunk returns a shorter
        /// stream, and past the end an empty one.
        /// </summary>
        public MemoryStream GetBackupFileFromStream(string backupFile, int chunksize, long offset) => ReadChunk(Path.Combine(GetDefaultBackupFolder(), backupFile), chunksize, offset);

        /// <summary>
        /// Unlike the backup calls, the folder here is taken as given rather than from the backup
        /// folder.
        /// </summary>
        public MemoryStream GetFileFromStream(string folderPath, string file, int chunksize, long offset) => ReadChunk(Path.Combine(folderPath, file), chunksize, offset);

        // The company's sessions end (the caller's too) and the backup replaces its database.
        public void DatabaseRestore(string fileName)
        {
            // The key is read before the logout, because CurrentDatabaseKey comes from the
            // caller's session, which DeleteDatabase ends.
            var key = CurrentDatabaseKey;
            // The file is kept but the factory is closed, so the copy can overwrite it. The next
            // access reopens it through GetSessionFactory, which runs SchemaUpdate but adds no
            // company data, since the file exists.
            DeleteDatabase(new DODatabase { DatabaseKey = key }, false);
            File.Copy(Path.Combine(GetDefaultBackupFolder(), fileName), GetDatabaseFile(key), true);
        }

        // The backup folder's file that the chunks go to; DatabaseRestore restores it.
        public string StartDatabaseRestoreFromStream(string fileExtension) => "Restore-" + Guid.NewGuid().ToString("N") + fileExtension;

        /// <summary>
        /// Each call appends one chunk to the named file, so chunks must be sent in order, starting
        /// after StartDatabaseRestoreFromStream.
        /// </summary>
        public void DatabaseRestoreFromStream(MemoryStream backupStream, string fileName) => new BRCommon().SaveFileFromStreamAppend(backupStream, GetDefaultBackupFolder(), fileName);

        // The named company database starts again with a new company's data.
        public void RestoreDatabaseFactoryDefaults(string databaseName)
        {
            // The name is "Company" followed by the key, and Substring(7) skips those seven
            // letters, so "Company3" gives 3. A name without a number after them throws
            // FormatException.
            var key = int.Parse(databaseName.Substring(7));
            // The file is deleted, so GetSessionFactory finds no file and builds a fresh schema
            // with CreateCompanyData's records.
            DeleteDatabase(new DODatabase { DatabaseKey = key }, true);
            GetSessionFactory(key);
        }

        // The lists that fill a new company.
        public string GetDefaultFactorySettingsFilename() => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lists");

        /// <summary>
        /// The new key is the highest existing key plus one, so keys 1, 2 and 5 give 6. An empty
        /// list makes Max throw InvalidOperationException.
        /// </summary>
        public void AddDatabase() => GetSessionFactory(new BRSecurity().GetDatabases().Max(d => d.DatabaseKey) + 1);

        public void DeleteDatabase(DODatabase myDbo, bool deleteFile)
        {
            // The order matters: the sessions end first, then the factory is disposed, then the
            // cache of every database is cleared, since a null key clears them all. Only after
            // that is the file deleted, once nothing holds it open.
            new BRSecurity().LogoutDatabase(myDbo, true);
            CloseDatabase(myDbo.DatabaseKey);
            ClearCache(null);
            if (deleteFile)
                File.Delete(GetDatabaseFile(myDbo.DatabaseKey));
        }

        public string GetCurrentDatabaseName() => "Company" + CurrentDatabaseKey;

        public string GetServerMachineName() => Environment.MachineName;

        public string GetServerInstallPath() => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// GlobalConstants.ServiceVersion must parse as a Version, or this throws.
        /// </summary>
        public Version GetServiceVersion() => new Version(GlobalConstants.ServiceVersion);

        public DOAdminBackupSchedule AddAdminBackupSchedule(DOAdminBackupSchedule adminBackupSchedule)
        {
            // An interval of zero or below throws InvalidOperationException.
            Require(adminBackupSchedule.IntervalHours > 0, "A backup schedule needs an interval.");
            // The owner and the database come from the caller's session and overwrite whatever the
            // client sent.
            adminBackupSchedule.UserID = CurrentUserID;
            adminBackupSchedule.DatabaseKey = CurrentDatabaseKey;
            return Save(adminBackupSchedule);
        }

        public List<DOAdminBackupSchedule> GetAdminBackupScheduleAll() => List<DOAdminBackupSchedule>();

        public List<DOAdminBackupSchedule> GetAdminBackupScheduleByUser() => List<DOAdminBackupSchedule>(b => b.UserID == CurrentUserID);

        // A system schedule only when isSystem says so.
        public bool DeleteAdminBackupSchedule(DOAdminBackupSchedule adminBackupSchedule, bool isSystem)
        {
            // A system schedule without isSystem returns false and stays in place.
            if (adminBackupSchedule.IsSystem && !isSystem)
                return false;
            // Delete ignores an ID that is not stored, but the method still returns true.
            Delete<DOAdminBackupSchedule>(adminBackupSchedule.AdminBackupScheduleID);
            return true;
        }

        #endregion

        #region Import and export routines

        // The records of each DataConverterType.
        private static readonly Type[] _dataTypes = { typeof(DOCustomer), typeof(DOProduct), typeof(DOFinAccountGL) };

        /// <summary>
        /// New gives the routine an ID of int.MinValue, so SaveImportExportRoutine will insert it;
        /// nothing is stored here.
        /// </summary>
        public DOImportExportRoutine CreateNewImportExportRoutine(ImportExportType importExportType, ImportExportFileType fileType, int dataType, string routineName) => New<DOImportExportRoutine>(r =>
        {
            r.Type = importExportType; r.FileType = fileType; r.DataType = dataType; r.RoutineName = routineName;
            r.Fields = new List<DOImportExportField>(); r.Parameters = new List<DOImportExportParameter>();
        });

        public List<DOImportExportRoutine> GetImportExportRoutines(ImportExportType type) => List<DOImportExportRoutine>(r => r.Type == type);

        public DOImportExportRoutine GetImportExportRoutineByID(int routineID)
        {
            var routine = Get<DOImportExportRoutine>(routineID);
            // The fields are sorted by SortOrder, because ImportData and ExportData use that order
            // as the column order.
            routine.Fields = List<DOImportExportField>(f => f.ImportExportRoutineID == routineID).OrderBy(f => f.SortOrder).ToList();
            routine.Parameters = GetImportExportRoutineParameters(routineID);
            return routine;
        }

        /// <summary>
        /// Each DataConverterType name is paired with its position, which is the index that
        /// _dataTypes and the routine's DataType use.
        /// </summary>
        public List<DOLookupInternal> GetImportExportDataTypes(ImportExportType type) =>
            Enum.GetNames(typeof(DataConverterType)).Select((n, i) => new DOLookupInternal { Value = i, Description = n }).ToList();

        /// <summary>
        /// Lists the writable value-type, string and byte[] properties of the record type as
        /// unsaved fields, numbered in the order that reflection returns them.
        /// </summary>
        public List<DOImportExportField> GetImportExportAvailableFields(ImportExportType type, int routineDataTypeID) =>
            _dataTypes[routineDataTypeID].GetProperties().Where(p => p.CanWrite && IsSimple(p.PropertyType)).Select((p, i) => New<DOImportExportField>(f => { f.FieldName = p.Name; f.SortOrder = i; })).ToList();

        /// <summary>
        /// One parameter per selected field, with no value set; ExportData applies no filter for a
        /// parameter with an empty value.
        /// </summary>
        public List<DOImportExportParameter> GetImportExportAvailableParameters(int routineDataTypeID, List<DOImportExportField> selectedFields) =>
            selectedFields.Select(f => New<DOImportExportParameter>(p => p.FieldName = f.FieldName)).ToList();

        public List<DOImportExportParameter> GetImportExportRoutineParameters(int routineID) => List<DOImportExportParameter>(p => p.ImportExportRoutineID == routineID);

        public void SaveImportExportRoutine(DOImportExportRoutine routine) => Run(null, s =>
        {
            // An empty or duplicate RoutineName throws before anything is saved.
            ValidateUnique(routine, "RoutineName", false);
            // The routine is saved before its children, so a new routine has its database ID by
            // the time SaveChildren copies it into them.
            Save(routine, s);
            // SaveChildren deletes the stored fields and parameters that are no longer in the
            // lists.
            SaveChildren(routine.Fields, "ImportExportRoutineID", routine.ImportExportRoutineID, s);
            SaveChildren(routine.Parameters, "ImportExportRoutineID", routine.ImportExportRoutineID, s);
        });

        public void DeleteImportExportRoutine(DOImportExportRoutine routine) => Run(null, s =>
        {
            // Emptying both lists and saving makes SaveChildren delete every stored child, which
            // happens before the routine itself is deleted. The inner Run calls join this
            // transaction, so all of it commits together.
            routine.Fields = new List<DOImportExportField>();
            routine.Parameters = new List<DOImportExportParameter>();
            SaveImportExportRoutine(routine);
            Delete<DOImportExportRoutine>(routine.ImportExportRoutineID, s);
        });

        /// <summary>
        /// Each field begins at the start of the line or after a comma, and is either a quoted run
        /// in which "" stands for one quote, or an unquoted run up to the next comma. Quoted values
        /// lose their outer quotes, and "" becomes ". For example, a,"b,""c""" gives a and b,"c".
        /// </summary>
        private static List<string> CsvValues(string line) =>
            Regex.Matches(line, "(?<=^|,)(\"(?:[^\"]|\"\")*\"|[^,]*)").Cast<Match>().Select(m => m.Value.StartsWith("\"") ? m.Value.Substring(1, m.Length - 2).Replace("\"\"", "\"") : m.Value).ToList();

        // Each CSV row, in field order and through the mappings, changes the record with its first value or adds one.
        public string ImportData(DOImportExportRoutine routine, MemoryStream data)
        {
            // The routine is reloaded so that its fields come in SortOrder and its parameters are
            // current.
            routine = GetImportExportRoutineByID(routine.ImportExportRoutineID);
            var type = _dataTypes[routine.DataType];
            var mappings = List<DOImportExportMapping>(m => m.ImportExportRoutineID == routine.ImportExportRoutineID);
            // All records of the type are loaded once. New ones are added to this list, so a later
            // row with the same first value changes the record added earlier instead of adding
            // another.
            var records = Run(null, s => s.CreateCriteria(type).List<DOBase>());
            // Lines are split on CR and LF with empty lines dropped, so blank lines don't count as
            // rows. The first line is read as data too.
            var lines = new StreamReader(data).ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join(Environment.NewLine, lines.Select((line, row) =>
            {
                try
                {
                    // Column i goes to Fields[i], and a mapping of that field whose SourceValue
                    // equals the text replaces it with its TargetValue. A row with more columns
                    // than fields throws, and that row is refused.
                    var values = CsvValues(line).Select((v, i) => mappings.FirstOrDefault(m => m.ImportExportFieldID == routine.Fields[i].ImportExportFieldID && m.SourceValue == v)?.TargetValue ?? v).ToList();
                    // The first field is the key, compared as text with each record's value.
                    var record = records.FirstOrDefault(r => Convert.ToString(Value(r, routine.Fields[0].FieldName)) == values[0]);
                    var done = record == null ? " added" : " changed";
                    if (record == null)
                        records.Add(record = New<DOBase>(null, type));
                    for (var i = 0; i < values.Count; i++)
                    {
                        var property = type.GetProperty(routine.Fields[i].FieldName);
                        // Enums parse by name; other values convert with the invariant culture, so
                        // "12.5" becomes 12.5 for a decimal. An empty text for a number throws,
                        // and the row is refused.
                        property.SetValue(record, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, values[i]) : Convert.ChangeType(values[i], property.PropertyType, CultureInfo.InvariantCulture));
                    }
                    // Each record is saved in its own transaction, so rows saved before a failing
                    // row stay saved.
                    Save(record);
                    return "Row " + (row + 1) + done;
                }
                catch (Exception ex)
                {
                    // The failure's message is returned for the row, and the rows after it are
                    // still imported.
                    return "Row " + (row + 1) + " refused: " + ex.Message;
                }
            }));
        }

        // The records that have the parameters' values (where given), as CSV rows of the fields; returns the file's path.
        public string ExportData(DOImportExportRoutine routine)
        {
            routine = GetImportExportRoutineByID(routine.ImportExportRoutineID);
            // The file goes to an Exports folder under the data folder, named by the routine and
            // the time.
            var file = Path.Combine(GetConfigPath("DataFolder"), "Exports", routine.RoutineName + DateTime.Now.ToString("-yyyyMMddHHmmss") + ".csv");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // A record is kept when every parameter either has no value or equals the record's
            // property as invariant text. Every field is written in quotes with inner quotes
            // doubled, which is the form CsvValues reads back, and no header line is written.
            File.WriteAllLines(file, Run(null, s => s.CreateCriteria(_dataTypes[routine.DataType]).List<DOBase>())
                .Where(r => routine.Parameters.All(p => string.IsNullOrEmpty(p.Value) || Convert.ToString(Value(r, p.FieldName), CultureInfo.InvariantCulture) == p.Value))
                .Select(r => string.Join(",", routine.Fields.Select(f => "\"" + Convert.ToString(Value(r, f.FieldName), CultureInfo.InvariantCulture)?.Replace("\"", "\"\"") + "\""))));
            return file;
        }

        #endregion

        public string CheckServiceUpdates() => throw new NotImplementedException();

        /// <summary>
        /// The SQL runs as given, in the call's transaction, and returns the count of affected
        /// rows.
        /// </summary>
        public int ExecuteNonQueryInfAdmins(string sql) => Execute(sql, c => c.ExecuteNonQuery());

        /// <summary>
        /// The reader is loaded into a DataTable, which Load disposes afterwards.
        /// </summary>
        public DataTable GetDataTable(string sql) => Execute(sql, c => Load(c.ExecuteReader()));

        public void ImportCashbookCSV(MemoryStream data, CashbookCSVBank bank, DOFinAccountGL bankAccount) => throw new NotImplementedException();

        public void ImportCashbookOFX(MemoryStream data, DOFinAccountGL bankAccount) => throw new NotImplementedException();

        public void ImportCashbookQIF(MemoryStream data, DOFinAccountGL bankAccount) => throw new NotImplementedException();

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

        public void TestCleanUp(string securityCode) => throw new NotImplementedException();

        public string UpdateService() => throw new NotImplementedException();
    }
}
