using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Mellelix.BFProxy;
using Mellelix.BRGeneral;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.Transient;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    [Collection("Server")]
    public class SecurityTests
    {
        private readonly ServerFixture _server;
        private IBFSecurity Security => _server.Channel<IBFSecurity>();

        public SecurityTests(ServerFixture server)
        {
            _server = server;
        }

        private DOUserSession Login(string user, string password) =>
            _server.Channel<IBFSecurity>(Guid.Empty).Login(new DOEnvironment(), ApplicationType.Client, 1, user, password);

        private DOUser NewUser(string name)
        {
            Security.SaveUser(new DOUser { UserID = int.MinValue, UserName = name, Password = "pw-" + name, IsActive = true });
            return Security.GetUsers(true).Single(u => u.UserName == name);
        }

        [Fact]
        public void UsersAreSavedWithHashedPasswordsThatAreNeverReturned()
        {
            var user = NewUser("sec-user1");
            NewUser("sec-user2");
            Assert.Null(user.Password);
            Assert.Null(Security.GetUser(user.UserID).Password);
            Assert.True(Security.GetUsers(false).Count(u => u.UserName.StartsWith("sec-user")) >= 2);
            Assert.ThrowsAny<FaultException>(() => Security.SaveUser(new DOUser { UserID = int.MinValue, UserName = "sec-user1" }));
            Assert.ThrowsAny<FaultException>(() => Security.SaveUser(new DOUser { UserID = int.MinValue, UserName = " " }));

            Login("sec-user1", "pw-sec-user1");
            user.Password = "changed";
            Assert.Null(Security.ChangePassword(user).Password);
            Assert.ThrowsAny<FaultException>(() => Login("sec-user1", "pw-sec-user1"));
            Login("sec-user1", "changed");

            user.IsActive = false;
            Security.SaveUser(user);
            Assert.DoesNotContain(Security.GetUsers(false), u => u.UserID == user.UserID);
            Assert.Contains(Security.GetUsers(true), u => u.UserID == user.UserID);
            Assert.ThrowsAny<FaultException>(() => Login("sec-user1", "changed"));
        }

        [Fact]
        public void GroupsMembersAndEffectiveRights()
        {
            var user = NewUser("sec-member");
            var group = Security.CreateSecurityGroup();
            group.GroupName = "sec-group1";
            group = Security.SaveSecurityGroup(group);
            var other = Security.CreateSecurityGroup();
            other.GroupName = "sec-group2";
            other = Security.SaveSecurityGroup(other);
            Assert.ThrowsAny<FaultException>(() => Security.SaveSecurityGroup(new DOSecurityGroup { SecurityGroupID = int.MinValue, GroupName = "sec-group1" }));
            Assert.Contains(Security.GetSecurityGroups(), g => g.GroupName == "sec-group2");

            Security.SetUserGroups(user, new List<DOSecurityGroup> { group });
            Assert.Equal(new[] { group.SecurityGroupID }, Security.GetGroupsByUserID(user.UserID).Select(g => g.SecurityGroupID));
            Assert.Contains(Security.GetAvailableGroupsByUserID(user.UserID), g => g.SecurityGroupID == other.SecurityGroupID);
            Security.SetGroupUsers(other, new List<DOStaffMember> { new DOStaffMember { UserID = user.UserID }, new DOStaffMember() });
            Assert.Equal(new[] { user.UserID }, Security.GetUsersByGroupID(other.SecurityGroupID).Select(u => u.UserID));
            Assert.DoesNotContain(Security.GetAvailableUsersByGroupID(other.SecurityGroupID), u => u.UserID == user.UserID);

            Security.SetUserSecurityRights(user.UserID, new DOSecurityRightContext { Rights = new List<string> { "Customers" } });
            Security.SetGroupSecurityRights(group.SecurityGroupID, new DOSecurityRightContext { Rights = new List<string> { "Ledger", "Stock" } });
            Assert.Equal(new[] { "Customers" }, Security.GetUserSecurityRights(user.UserID).Rights);
            Assert.Equal(new[] { "Ledger", "Stock" }, Security.GetGroupSecurityRights(group.SecurityGroupID).Rights);
            var session = Login("sec-member", "pw-sec-member");
            var rights = _server.Channel<IBFSecurity>(session.SessionKey).RefreshSecurityRightContext().Rights;
            Assert.Equal(new[] { "Customers", "Ledger", "Stock" }, rights.OrderBy(r => r));

            Assert.ThrowsAny<FaultException>(() => Security.PurgeSecurityGroup(new List<DOSecurityGroup> { group }, false));
            Security.PurgeSecurityGroup(new List<DOSecurityGroup> { group, other }, true);
            Assert.DoesNotContain(Security.GetSecurityGroups(), g => g.GroupName.StartsWith("sec-group"));
            Assert.Empty(Security.GetGroupsByUserID(user.UserID));
        }

        [Fact]
        public void DatabaseSessionsLocksAndBroadcasts()
        {
            var database = Security.GetDatabases().Single(d => d.DatabaseKey == 1);
            NewUser("sec-other");
            var other = Login("sec-other", "pw-sec-other");
            Assert.Contains("sec-other", Security.GetCurrentDatabaseUsers(database));

            Security.BroadcastMessage("Closing at five");
            var otherSecurity = _server.Channel<IBFSecurity>(other.SessionKey);
            otherSecurity.DummyLoop();
            Assert.Equal(new[] { "Closing at five" }, otherSecurity.RefreshSecurityRightContext().Messages);
            Assert.Empty(otherSecurity.RefreshSecurityRightContext().Messages);

            Security.LockDatabase(database);
            Assert.True(Security.IsLockedDatabase(database));
            Assert.ThrowsAny<FaultException>(() => Login("sec-other", "pw-sec-other"));
            Security.UnlockDatabase(database);
            Assert.False(Security.IsLockedDatabase(database));

            Security.LogoutDatabase(database, false);
            Assert.ThrowsAny<FaultException>(() => otherSecurity.CheckSessionValid());
            Security.CheckSessionValid();
            Assert.DoesNotContain("sec-other", Security.GetCurrentDatabaseUsers(database));
        }

        [Fact]
        public void SettingsPreferencesContactsAndVersions()
        {
            Security.UpdateApplicationSettingValue("SecTest", "one");
            Assert.Equal("one", Security.GetApplicationSetting("SecTest").SettingValue);
            Security.SaveApplicationSetting(new DOApplicationSetting { SettingConstant = "SecTest", SettingValue = "two" });
            var context = Security.GetApplicationSettingsContext();
            Assert.Equal("two", context.Settings.Single(s => s.SettingConstant == "SecTest").SettingValue);
            context.Settings.Add(new DOApplicationSetting { SettingConstant = "SecTest2", SettingValue = "three" });
            Security.SaveApplicationSettings(context);
            Assert.Equal("three", Security.GetApplicationSetting("SecTest2").SettingValue);

            var user = NewUser("sec-prefs");
            Security.SaveUserPreferences(new DOUserPreferenceContext { UserID = user.UserID, Preferences = "grid=compact" });

            Assert.Equal("NZ", Security.GetDefaultCountry().CountryCode);
            var contact = Security.CreateContactDetail();
            contact.Name = "Sec Contact";
            var id = Security.SaveContactDetail(contact);
            Assert.Equal("Sec Contact", Security.GetContactDetail(id).Name);

            Assert.Equal(GlobalConstants.ServiceVersion, Security.GetServiceVersion());
            Assert.Equal(new Version(GlobalConstants.ServiceVersion), _server.Channel<IBFSecurity>(Guid.Empty).GetDatabaseVersion());
        }

        [Fact]
        public void LicenceRequestsAreRefusedByTheStandIn()
        {
            Assert.False(Security.GetLicence().IsRegistered);
            var script = Path.Combine(ServerFixture.RepositoryFolder, "stubs", "licence_server.py");
            var port = ServerFixture.FreePort();
            using (var stub = Process.Start(new ProcessStartInfo("python3", script + " " + port) { UseShellExecute = false }))
            {
                try
                {
                    BRBase.SettingOverrides["LicenceServerAddress"] = "http://localhost:" + port + "/";
                    Thread.Sleep(1000);
                    var refused = Assert.ThrowsAny<FaultException>(() => Security.RegisterProduct("CODE-1"));
                    Assert.Contains("refused", refused.Message);
                    Assert.ThrowsAny<FaultException>(() => Security.RegisterProduct2("CODE-1", "doc"));
                    Assert.ThrowsAny<FaultException>(() => Security.RenewProduct());
                    Assert.ThrowsAny<FaultException>(() => Security.CreateDemoLicence(new DOLicence { CompanyName = "Sec" }));
                    Assert.ThrowsAny<FaultException>(() => Security.UpdateDemoLicence(new DOLicence { CompanyName = "Sec" }));
                    Assert.ThrowsAny<FaultException>(() => Security.GetLicenceServerCountries());
                    Assert.ThrowsAny<FaultException>(() => Security.GetLicenceServerPartners());
                    Assert.False(Security.GetLicence().IsRegistered);
                }
                finally
                {
                    stub.Kill();
                }
            }
        }
    }
}
