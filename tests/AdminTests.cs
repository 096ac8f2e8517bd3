/*
 * Integration tests for company database administration, backup schedules, CSV import and export
 * routines, and audit events, locks and change history. They go through the ServerTest members
 * (Admin, Security, Customers, Common and Channel<T>), and a refused call shows up as a
 * FaultException.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Mellelix.BFProxy;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Customers;
using Mellelix.DataObjects.Transient;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    public class AdminTests : ServerTest
    {
        [Fact]
        public void CompanyDatabasesAreAddedQueriedBackedUpRestoredUpgradedAndDeleted()
        {
            Admin.DatabaseAdd();
            // Takes the highest key as the database just added.
            var key = Security.GetDatabases().Max(d => d.DatabaseKey);
            // Logging in with Guid.Empty comes before any session exists; the lambda is kept so
            // the test can log in again after the restore ends the first session.
            Func<Guid> login = () => Channel<IBFSecurity>(Guid.Empty).Login(new DOEnvironment(), ApplicationType.Client, key, "Admin", "").SessionKey;
            var session = login();
            var admin = Channel<IBFAdmin>(session);
            Assert.Equal("Company" + key, admin.GetCurrentDatabaseName());
            // The new company database starts with more than one Country row. Clearing it here
            // leaves the default database untouched, as the next two asserts show.
            Assert.True(admin.ExecuteNonQueryInfAdmins("delete from Country") > 1);
            Assert.Empty(admin.GetDataTable("select * from Country").Rows);
            Assert.NotEmpty(Admin.GetDataTable("select * from Country").Rows);
            var backup = admin.DatabaseBackupFileName("restore-test.db");
            Assert.Contains(backup, admin.GetBackupFiles(admin.GetDefaultBackupFolder()));
            // Reads 15 bytes from offset 0, which is the text at the start of every SQLite
            // database file.
            Assert.Equal("SQLite format 3", Encoding.ASCII.GetString(admin.GetBackupFileFromStream("restore-test.db", 15, 0).ToArray()));
            var lookups = Channel<IBFLookup>(session);
            // This lookup is added after the backup, and the cached read loads it into the cache.
            // The empty result after the restore shows that both the row and the cached copy are
            // gone.
            lookups.SaveLookupExternalNew("AdminTest", LookupExternal.StaffDepartment);
            lookups.GetLookupExternalsCached(LookupExternal.StaffDepartment, false);
            admin.DatabaseRestore("restore-test.db");
            // The restore ends the current session, so the old channel now faults and a fresh
            // login is needed.
            Assert.ThrowsAny<FaultException>(() => admin.GetCurrentDatabaseName());
            session = login();
            Assert.Empty(Channel<IBFLookup>(session).GetLookupExternalsCached(LookupExternal.StaffDepartment, false));
            var upgrade = Channel<IBFUpgrade>(session);
            // A wrong password is refused. The right one marks the database as version 0.9, so the
            // upgrade check faults until the upgrade runs.
            Assert.ThrowsAny<FaultException>(() => upgrade.SetDatabaseVersion(new DOEnvironment(), ApplicationType.Client, key, "Admin", "wrong", "0.9"));
            upgrade.SetDatabaseVersion(new DOEnvironment(), ApplicationType.Client, key, "Admin", "", "0.9");
            Assert.ThrowsAny<FaultException>(() => upgrade.CheckDatabaseUpgradeRequired(false));
            upgrade.UpgradeDatabaseWithLogin(new DOEnvironment(), ApplicationType.Client, key, "Admin", "");
            Assert.False(upgrade.CheckDatabaseUpgradeRequired(false));
            admin = Channel<IBFAdmin>(session);
            // Dropping Country and then running the dev upgrade is expected to recreate the table,
            // empty.
            admin.ExecuteNonQueryInfAdmins("drop table Country");
            upgrade.RunDevUpgrade();
            Assert.Empty(admin.GetDataTable("select * from Country").Rows);
            admin.DatabaseDelete(new DODatabase { DatabaseKey = key });
            Assert.DoesNotContain(Security.GetDatabases(), d => d.DatabaseKey == key);
        }

        [Fact]
        public void BackupSchedulesNeedAnIntervalAndKeepTheirSystemOnes()
        {
            // A schedule without IntervalHours is refused. Throughout these tests int.MinValue is
            // passed as the ID of each new record.
            Assert.ThrowsAny<FaultException>(() => Admin.AddAdminBackupSchedule(new DOAdminBackupSchedule { AdminBackupScheduleID = int.MinValue }));
            var schedule = Admin.AddAdminBackupSchedule(new DOAdminBackupSchedule { AdminBackupScheduleID = int.MinValue, IntervalHours = 24, IsSystem = true });
            Assert.Contains(Admin.GetAdminBackupSchedulesByUser(), b => b.AdminBackupScheduleID == schedule.AdminBackupScheduleID);
            // A system schedule is not deleted when the flag is false. It is only deleted when the
            // flag is true, after which no schedules remain.
            Assert.False(Admin.DeleteAdminBackupSchedule(schedule, false));
            Assert.True(Admin.DeleteAdminBackupSchedule(schedule, true));
            Assert.Empty(Admin.GetAdminBackupScheduleAll());
        }

        [Fact]
        public void RoutinesImportCsvRowsThroughMappingsAndExportThem()
        {
            var routine = Admin.CreateNewImportExportRoutine(ImportExportType.Import, ImportExportFileType.CSV, 0, "IE customers");
            // Keeps only the CustomerCode and CreditLimit fields. After reloading, Fields[1] is
            // used as the CreditLimit column for the mapping.
            routine.Fields = Admin.GetImportExportAvailableFields(ImportExportType.Import, 0).Where(f => f.FieldName == "CustomerCode" || f.FieldName == "CreditLimit").ToList();
            Admin.SaveImportExportRoutine(routine);
            // A second save of the same routine is expected to fault.
            Assert.ThrowsAny<FaultException>(() => Admin.SaveImportExportRoutine(routine));
            routine = Admin.GetImportExportRoutineByID(Admin.GetImportExportRoutines(ImportExportType.Import).Single().ImportExportRoutineID);
            // Maps the source text "big" in the CreditLimit column to 5000.
            Common.SaveImportExportMapping(new DOImportExportMapping { ImportExportMappingID = int.MinValue, ImportExportFieldID = routine.Fields[1].ImportExportFieldID, ImportExportRoutineID = routine.ImportExportRoutineID, SourceValue = "big", TargetValue = "5000" });
            // Row 1 adds IE-1 with limit 70. Row 2 changes IE-1 through the mapping, so its limit
            // becomes 5000. Row 3 is refused because "x" has no mapping. The log lists one line
            // per row in that order.
            var log = Admin.ImportData(routine, new MemoryStream(Encoding.UTF8.GetBytes("IE-1,70\nIE-1,big\nIE-2,x")));
            Assert.StartsWith("Row 1 added" + Environment.NewLine + "Row 2 changed" + Environment.NewLine + "Row 3 refused", log);
            Assert.Equal(5000m, Customers.GetCustomerByCustomerCode("IE-1").CreditLimit);
            Assert.True(Customers.GetCustomerByCustomerCode("IE-1").IsActive);
            // The export is expected to quote both values of the row.
            Assert.Contains("\"IE-1\",\"5000\"", File.ReadAllText(Admin.ExportData(routine)));
        }

        [Fact]
        public void EventsLocksAndChangeHistory()
        {
            var audit = Channel<IBFAudit>();
            audit.LogEvent(EventLogEntryTypeMellelix.Warning, EventCategory.Admin, "Audit test", "logged");
            Assert.Contains(audit.GetEventLogs(DateTime.Today, DateTime.Today), e => e.Title == "Audit test");
            // A type-1 lock on Invoice 7 is taken first.
            Assert.True(audit.AcquireLockByType1("Invoice", 7, false));
            // While the type-1 lock is held, the type-2 request is refused when its last argument
            // is false and granted when it is true. Once the type-1 lock is released, the request
            // is granted with both flags false.
            Assert.False(audit.AcquireLockByType2("Invoice", 7, true, false));
            Assert.True(audit.AcquireLockByType2("Invoice", 7, true, true));
            audit.ReleaseLockByType1("Invoice", 7);
            Assert.True(audit.AcquireLockByType2("Invoice", 7, false, false));
            var customer = Customers.SaveCustomer(new DOCustomer { CustomerID = int.MinValue, CustomerCode = "AU-1" });
            customer.CustomerName = "Renamed";
            // Saving the renamed customer leaves one change record for CustomerName, whose
            // NewValue is the new name.
            Customers.SaveCustomer(customer);
            Assert.Equal("Renamed", audit.GetAuditChangesByKey(MellelixEntity.Customer, customer.CustomerID, AuditChangeEntityKey.CustomerName).Single().NewValue);
        }
    }
}
