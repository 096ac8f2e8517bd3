/*
 * Tests the security, lookup, staff and custom field services over the shared host, mostly through
 * the Admin session, opening extra sessions with Login and Channel when a case needs a second
 * user, a bad key or no key at all. Users made here get the password "pw-" plus their name, which
 * the later Login calls repeat. Some tests change state the whole run shares: the database lock is
 * undone within its own test, while the licence server address override stays in
 * BRBase.SettingOverrides once it is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Mellelix.BFProxy;
using Mellelix.BRGeneral;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.Transient;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    public class SecurityStaffTests : ServerTest
    {
        /// <summary>
        /// SaveUser's result is not used; the user is fetched again by name from the active users,
        /// so the caller gets the stored record, whose Password the next test expects to be null.
        /// </summary>
        private static DOUser NewUser(string name)
        {
            Security.SaveUser(new DOUser { UserID = int.MinValue, UserName = name, Password = "pw-" + name, IsActive = true });
            return Security.GetUsers(true).Single(u => u.UserName == name);
        }

        [Fact]
        public void LoginCallsWithoutASessionAndLogout()
        {
            // A null key sends no auth header, so even Ping is refused.
            Assert.ThrowsAny<FaultException>(() => Channel<IBFSecurity>(null).Ping());
            // A random key sends a header for a session that does not exist.
            Assert.ThrowsAny<FaultException>(() => Channel<IBFSecurity>(Guid.NewGuid()).CheckSessionValid());
            // Admin logs in with an empty password, as ServerTest does.
            var session = Login("Admin", "");
            var security = Channel<IBFSecurity>(session.SessionKey);
            security.CheckSessionValid();
            // Logout ends the session that this same channel sends, so its next call is refused.
            security.Logout(session);
            Assert.ThrowsAny<FaultException>(() => security.CheckSessionValid());
        }

        [Fact]
        public void UsersHaveHashedPasswordsThatAreNeverReturned()
        {
            var user = NewUser("sec-user1");
            Assert.Null(user.Password);
            user.Password = "changed";
            Security.ChangePassword(user);
            // After ChangePassword the old password no longer logs in and the new one does.
            Assert.ThrowsAny<FaultException>(() => Login("sec-user1", "pw-sec-user1"));
            Login("sec-user1", "changed");
        }

        [Fact]
        public void GroupRightsAddToTheUsersOwn()
        {
            var user = NewUser("sec-member");
            var group = Security.SaveSecurityGroup(new DOSecurityGroup { SecurityGroupID = int.MinValue, GroupName = "sec-group", IsActive = true });
            Security.SetUserGroups(user, new List<DOSecurityGroup> { group });
            Security.SetUserSecurityRights(user.UserID, new DOSecurityRightContext { Rights = new List<string> { "Customers" } });
            Security.SetGroupSecurityRights(group.SecurityGroupID, new DOSecurityRightContext { Rights = new List<string> { "Ledger" } });
            var session = Login("sec-member", "pw-sec-member");
            // The session's rights are the user's own "Customers" plus the group's "Ledger";
            // OrderBy makes the check independent of the order the server returns.
            Assert.Equal(new[] { "Customers", "Ledger" }, Channel<IBFSecurity>(session.SessionKey).RefreshSecurityRightContext().Rights.OrderBy(r => r));
        }

        [Fact]
        public void SessionsLocksAndBroadcasts()
        {
            // Database key 1 is the key that Login passes in ServerTest, so this is the database
            // the sessions use.
            var database = Security.GetDatabases().Single(d => d.DatabaseKey == 1);
            NewUser("sec-other");
            var other = Channel<IBFSecurity>(Login("sec-other", "pw-sec-other").SessionKey);
            Assert.Contains("sec-other", Security.GetCurrentDatabaseUsers(database));
            Security.BroadcastMessage("Closing at five");
            // The broadcast reaches the other session and is read back in its refreshed right
            // context.
            Assert.Equal(new[] { "Closing at five" }, other.RefreshSecurityRightContext().Messages);
            Security.LockDatabase(database);
            // While the database is locked, new logins are refused; it is unlocked again before
            // the test ends.
            Assert.ThrowsAny<FaultException>(() => Login("sec-other", "pw-sec-other"));
            Security.UnlockDatabase(database);
            // Logging out the database ends the other session, yet the last line checks that the
            // Admin session used by the remaining tests still works.
            Security.LogoutDatabase(database, false);
            Assert.ThrowsAny<FaultException>(() => other.CheckSessionValid());
            Security.CheckSessionValid();
        }

        [Fact]
        public void SettingsAndPreferences()
        {
            Security.UpdateApplicationSettingValue("SecTest", "one");
            Assert.Equal("one", Security.GetApplicationSetting("SecTest").SettingValue);
            // Preferences are saved for the Admin user and read back through GetUser.
            Security.SaveUserPreferences(new DOUserPreferenceContext { UserID = Session.UserID, Preferences = "grid=compact" });
            Assert.Equal("grid=compact", Security.GetUser(Session.UserID).Preferences);
        }

        [Fact]
        public void LicenceRequestsAreRefusedByTheStandIn()
        {
            // The override is set before the script starts, so RegisterProduct calls the local
            // port, and the script gets that same port as its argument.
            var port = FreePort();
            BRBase.SettingOverrides["LicenceServerAddress"] = "http://localhost:" + port + "/";
            WithPython(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/licence_server.py") + " " + port,
                () => Assert.Contains("refused", Assert.ThrowsAny<FaultException>(() => Security.RegisterProduct("CODE-1")).Message));
            // The refusal leaves the licence unregistered; this check runs after the script has
            // been stopped.
            Assert.False(Security.GetLicence().IsRegistered);
        }

        [Fact]
        public void ExternalLookupsAreCachedAndKeptWhileInUse()
        {
            var north = Lookup.SaveLookupExternalNew("Lookup North", LookupExternal.StaffDepartment);
            var south = Lookup.SaveLookupExternalNew("Lookup South", LookupExternal.StaffDepartment);
            // The cached list already includes the lookup saved just before.
            Assert.Contains(Lookup.GetLookupExternalsCached(LookupExternal.StaffDepartment, false), l => l.Description == "Lookup South");
            Staff.SaveStaffMember(new DOStaffMember { StaffMemberID = int.MinValue, StaffCode = "LK-STAFF", DepartmentID = south.LookupExternalID });
            // South is now the department of staff member LK-STAFF, so CanDeleteLookupExternal
            // faults, while the unused North can be deleted.
            Assert.ThrowsAny<FaultException>(() => Lookup.CanDeleteLookupExternal(LookupExternal.StaffDepartment, south));
            Lookup.DeleteLookupExternalByLookupID(north.LookupExternalID);
            Assert.DoesNotContain(Lookup.GetLookupExternals(LookupExternal.StaffDepartment), l => l.Description == "Lookup North");
        }

        [Fact]
        public void StaffMembersWithContactsBudgetsAndPurge()
        {
            var staff = Staff.CreateStaffMember();
            staff.StaffCode = "ST-1";
            var contact = Staff.CreateStaffEmergencyContact(0);
            contact.Name = "Ben";
            staff.EmergencyContacts.Add(contact);
            staff = Staff.SaveStaffMember(staff);
            Assert.Equal("Ben", Staff.GetStaffMember(staff.StaffMemberID).EmergencyContacts.Single().Name);
            // Clearing the contacts and saving again removes them on the server.
            staff.EmergencyContacts.Clear();
            Assert.Empty(Staff.SaveStaffMember(staff).EmergencyContacts);
            // A second staff member with the code ST-1 must be refused.
            Assert.ThrowsAny<FaultException>(() => Staff.SaveStaffMember(new DOStaffMember { StaffMemberID = int.MinValue, StaffCode = "ST-1" }));

            var year = new DateTime(2026, 4, 1);
            // A budget is keyed by the year value and the staff member ID, and Month12 is read
            // back through the same pair.
            var budget = Staff.CreateStaffMemberBudget(year, staff.StaffMemberID);
            budget.Month12 = 1200m;
            Staff.SaveStaffMemberBudget(budget);
            Assert.Equal(1200m, Staff.GetStaffMemberBudget(year, staff.StaffMemberID).Month12);
            // Purging by code removes the member, so the lookup by code then returns null.
            Staff.PurgeStaffMember("ST-1");
            Assert.Null(Staff.GetStaffMemberByCode("ST-1"));
        }

        [Fact]
        public void CustomFieldsAndTheirValues()
        {
            var fields = Channel<IBFCustomField>();
            var colour = fields.CreateCustomField(MellelixEntity.FixedAsset, 3);
            colour.FieldName = "Colour";
            colour = fields.SaveCustomField(colour);
            // A field saved with no FieldName set is expected to fault.
            Assert.ThrowsAny<FaultException>(() => fields.SaveCustomField(fields.CreateCustomField(MellelixEntity.FixedAsset, 3)));
            var size = fields.CreateCustomField(MellelixEntity.FixedAsset, 3);
            size.FieldName = "Size";
            fields.SaveCustomField(size);
            // Values come back one per field, in the order Colour then Size.
            Assert.Equal(new[] { "Colour", "Size" }, fields.GetFixedAssetCustomFieldValues(11, 3).Select(v => v.FieldName));
            fields.PurgeCustomField(colour);
            // After Colour is purged, only Size is left for that entity and number.
            Assert.Single(fields.GetCustomFields(MellelixEntity.FixedAsset, 3));
        }
    }
}
