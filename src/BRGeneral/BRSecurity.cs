using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Customers;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.DataObjects.ImportExport;
using Mellelix.DataObjects.Interfaces;
using Mellelix.DataObjects.Products;
using Mellelix.DataObjects.Reporting;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.Transient;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using NHibernate;

namespace Mellelix.BRGeneral
{
    public class BRSecurity : BRBase
    {
        #region Sessions

        private static readonly ConcurrentDictionary<Guid, DOUserSession> _sessions = new ConcurrentDictionary<Guid, DOUserSession>();

        // The operations a client calls before it has a session.
        private static readonly HashSet<string> _publicActions = new HashSet<string>
        {
            "Login", "GetDatabases", "Ping", "GetServiceVersion", "GetDatabaseVersion", "CheckDatabaseUpgradeRequired", "UpgradeDatabaseWithLogin", "SetDatabaseVersion"
        };

        internal static DOUserSession FindSession(Guid key)
        {
            DOUserSession session;
            return _sessions.TryGetValue(key, out session) ? session : null;
        }

        public void ValidateRequest(Message request)
        {
            var action = request.Headers.Action ?? "";
            if (_publicActions.Contains(action.Substring(action.LastIndexOf('/') + 1)))
                return;
            if (CurrentUserSession == null)
                throw new FaultException("The session is not valid. Please log in again.");
        }

        public static string HashPassword(string password)
        {
            var salt = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(new Rfc2898DeriveBytes(password ?? "", salt, 10000).GetBytes(32));
        }

        private static bool CheckPassword(string password, string hash)
        {
            var parts = (hash ?? ":").Split(':');
            var expected = new Rfc2898DeriveBytes(password ?? "", Convert.FromBase64String(parts[0]), 10000).GetBytes(32);
            return Convert.ToBase64String(expected) == parts[1];
        }

        public List<DODatabase> GetDatabases()
        {
            var folder = GetConfigPath("DataFolder");
            if (!Directory.Exists(folder) || !Directory.GetFiles(folder, "Company*.db").Any())
                GetSessionFactory(int.Parse(GetConfigSetting("DefaultDatabaseKey")));
            return Directory.GetFiles(folder, "Company*.db")
                .Select(f => int.Parse(Path.GetFileNameWithoutExtension(f).Substring(7)))
                .OrderBy(k => k)
                .Select(k => new DODatabase { DatabaseKey = k, DatabaseName = "Company" + k })
                .ToList();
        }

        public DOUserSession Login(DOEnvironment environment, ApplicationType appType, int databaseKey, string username, string password)
        {
            if (!GetDatabases().Any(d => d.DatabaseKey == databaseKey))
                throw new InvalidOperationException("The company database " + databaseKey + " does not exist.");
            var user = Run(null, s => s.Query<DOUser>().FirstOrDefault(u => u.UserName == username && u.IsActive), databaseKey);
            if (user == null || !CheckPassword(password, user.Password))
                throw new FaultException("The user name or password is not correct.");
            var session = new DOUserSession
            {
                SessionKey = Guid.NewGuid(), UserID = user.UserID, UserName = user.UserName, DatabaseKey = databaseKey,
                AppType = appType, LoginTime = DateTime.Now, Messages = new List<string>()
            };
            _sessions[session.SessionKey] = session;
            return session;
        }

        public void Logout(DOUserSession userSession)
        {
            DOUserSession removed;
            _sessions.TryRemove(userSession.SessionKey, out removed);
        }

        public void CheckSessionValid()
        {
            if (CurrentUserSession == null)
                throw new FaultException("The session is not valid. Please log in again.");
        }

        #endregion

        public void BroadcastMessage(String message)
        {
            throw new NotImplementedException();
        }

        public DOUser ChangePassword(DOUser user)
        {
            throw new NotImplementedException();
        }


        public DOContactDetail CreateContactDetail()
        {
            throw new NotImplementedException();
        }

        public String CreateDemoLicence(DOLicence licence)
        {
            throw new NotImplementedException();
        }

        public DOSecurityGroup CreateSecurityGroup()
        {
            throw new NotImplementedException();
        }

        public void DummyLoop()
        {
            throw new NotImplementedException();
        }

        public DOApplicationSetting GetApplicationSetting(String appSettingConst)
        {
            throw new NotImplementedException();
        }

        public DOApplicationSettingContext GetApplicationSettingsContext()
        {
            throw new NotImplementedException();
        }

        public List<DOSecurityGroup> GetAvailableGroupsByUserID(int userID)
        {
            throw new NotImplementedException();
        }

        public List<DOUser> GetAvailableUsersByGroupID(int securityGroupID)
        {
            throw new NotImplementedException();
        }

        public DOContactDetail GetContactDetail(int id)
        {
            throw new NotImplementedException();
        }

        public List<String> GetCurrentDatabaseUsers(DODatabase myDBO)
        {
            throw new NotImplementedException();
        }

        public Version GetDatabaseVersion()
        {
            throw new NotImplementedException();
        }


        public DOCountry GetDefaultCountry()
        {
            throw new NotImplementedException();
        }

        public DOSecurityRightContext GetGroupSecurityRights(Int32 securityGroupID)
        {
            throw new NotImplementedException();
        }

        public List<DOSecurityGroup> GetGroupsByUserID(int userID)
        {
            throw new NotImplementedException();
        }

        public DOLicence GetLicence()
        {
            throw new NotImplementedException();
        }

        public List<String> GetLicenceServerCountries()
        {
            throw new NotImplementedException();
        }

        public List<String> GetLicenceServerPartners()
        {
            throw new NotImplementedException();
        }

        public List<DOSecurityGroup> GetSecurityGroups()
        {
            throw new NotImplementedException();
        }

        public String GetServiceVersion()
        {
            throw new NotImplementedException();
        }

        public DOUser GetUser(int userID)
        {
            throw new NotImplementedException();
        }

        public DOSecurityRightContext GetUserSecurityRights(Int32 userID)
        {
            throw new NotImplementedException();
        }

        public List<DOUser> GetUsers(bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public List<DOUser> GetUsersByGroupID(int securityGroupID)
        {
            throw new NotImplementedException();
        }

        public bool IsLockedDatabase(DODatabase database)
        {
            throw new NotImplementedException();
        }

        public void LockDatabase(DODatabase database)
        {
            throw new NotImplementedException();
        }



        public void LogoutDatabase(DODatabase database, bool includeCurrentUser)
        {
            throw new NotImplementedException();
        }

        public void PurgeSecurityGroup(List<DOSecurityGroup> securityGroups, Boolean forceAction)
        {
            throw new NotImplementedException();
        }

        public DOSecurityRightContext RefreshSecurityRightContext()
        {
            throw new NotImplementedException();
        }

        public void RegisterProduct(String registrationCode)
        {
            throw new NotImplementedException();
        }

        public void RegisterProduct2(String registrationCode, String licenceDocString)
        {
            throw new NotImplementedException();
        }

        public void RenewProduct()
        {
            throw new NotImplementedException();
        }

        public void SaveApplicationSetting(DOApplicationSetting appSetting)
        {
            throw new NotImplementedException();
        }

        public void SaveApplicationSettings(DOApplicationSettingContext applicationSettingContext)
        {
            throw new NotImplementedException();
        }

        public int SaveContactDetail(DOContactDetail contactDetail)
        {
            throw new NotImplementedException();
        }

        public DOSecurityGroup SaveSecurityGroup(DOSecurityGroup securityGroup)
        {
            throw new NotImplementedException();
        }

        public void SaveUser(DOUser user)
        {
            throw new NotImplementedException();
        }

        public void SaveUserPreferences(DOUserPreferenceContext userPreferenceContext)
        {
            throw new NotImplementedException();
        }

        public void SetGroupSecurityRights(Int32 securityGroupID, DOSecurityRightContext securityContext)
        {
            throw new NotImplementedException();
        }

        public void SetGroupUsers(DOSecurityGroup securityGroup, List<DOStaffMember> staffMembers)
        {
            throw new NotImplementedException();
        }

        public void SetUserGroups(DOUser user, List<DOSecurityGroup> securityGroups)
        {
            throw new NotImplementedException();
        }

        public void SetUserSecurityRights(Int32 userID, DOSecurityRightContext securityContext)
        {
            throw new NotImplementedException();
        }

        public void UnlockDatabase(DODatabase database)
        {
            throw new NotImplementedException();
        }

        public void UpdateApplicationSettingValue(String appSettingConstant, String appSettingValue)
        {
            throw new NotImplementedException();
        }

        public String UpdateDemoLicence(DOLicence licence)
        {
            throw new NotImplementedException();
        }
    }
}
