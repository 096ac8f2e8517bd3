/*
 * Keeps logged-in sessions in a process-wide dictionary and handles login, user and security-group
 * records, rights, settings, contact defaults and licence calls. Login checks that the company
 * database file exists and is not locked, then verifies a salted PBKDF2 password hash and adds a
 * new session keyed by a fresh Guid. ValidateRequest and CheckSessionValid reject non-public calls
 * that arrive without a current session. Each session's message list collects BroadcastMessage
 * text until RefreshSecurityRightContext drains it, together with the merged user and group
 * rights. Database work goes through the base class's Run, Get, List, Save and Delete helpers,
 * while licence operations post to a configured licence server and store its answer in the first
 * licence record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.Transient;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Mellelix.BRGeneral
{
    public class BRSecurity : BRBase
    {
        #region Sessions

        /// <summary>
        /// Static, so every BRSecurity instance sees the same sessions; they live only in this
        /// process's memory and are keyed by the Guid handed out at login.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, DOUserSession> _sessions = new ConcurrentDictionary<Guid, DOUserSession>();

        // The operations a client calls before it has a session.
        private static readonly HashSet<string> _publicActions = new HashSet<string>
        {
            "Login", "GetDatabases", "Ping", "GetServiceVersion", "GetDatabaseVersion", "CheckDatabaseUpgradeRequired", "UpgradeDatabaseWithLogin", "SetDatabaseVersion"
        };

        /// <summary>
        /// Returns null when the key has no session, for example after Logout or LogoutDatabase
        /// removed it.
        /// </summary>
        internal static DOUserSession FindSession(Guid key)
        {
            DOUserSession session;
            return _sessions.TryGetValue(key, out session) ? session : null;
        }

        public void ValidateRequest(Message request)
        {
            // A missing Action header is treated as an empty name, which is not public, so the
            // session check below still applies.
            var action = request.Headers.Action ?? "";
            // Only the text after the last slash is compared, so an action ending in "/Login"
            // matches "Login"; with no slash, LastIndexOf gives -1 and the whole action is
            // compared.
            if (_publicActions.Contains(action.Substring(action.LastIndexOf('/') + 1)))
                return;
            if (CurrentUserSession == null)
                throw new FaultException("The session is not valid. Please log in again.");
        }

        public static string HashPassword(string password)
        {
            // Each call makes a new random 16-byte salt, so hashing the same password twice gives
            // different strings.
            var salt = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            // The stored form is the base64 salt, a colon, then the base64 of 32 bytes of PBKDF2
            // output at 10000 iterations. Base64 never contains a colon, so CheckPassword can
            // split on it. A null password is hashed as an empty string.
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(new Rfc2898DeriveBytes(password ?? "", salt, 10000).GetBytes(32));
        }

        private static bool CheckPassword(string password, string hash)
        {
            // Recomputes the derivation with the salt taken from the stored string and compares
            // the base64 results. The iteration count and output length must match HashPassword,
            // or no stored password will match.
            var parts = (hash ?? ":").Split(':');
            var expected = new Rfc2898DeriveBytes(password ?? "", Convert.FromBase64String(parts[0]), 10000).GetBytes(32);
            return Convert.ToBase64String(expected) == parts[1];
        }

        public List<DODatabase> GetDatabases()
        {
            var folder = GetConfigPath("DataFolder");
            // When the data folder is missing or holds no company file, GetSessionFactory is
            // called for the configured default key before the folder is listed.
            if (!Directory.Exists(folder) || !Directory.GetFiles(folder, "Company*.db").Any())
                GetSessionFactory(int.Parse(GetConfigSetting("DefaultDatabaseKey")));
            // Keys come from the file names: "Company12.db" loses its extension and its first
            // seven characters, "Company", to give 12. The list is sorted by key number.
            return Directory.GetFiles(folder, "Company*.db")
                .Select(f => int.Parse(Path.GetFileNameWithoutExtension(f).Substring(7)))
                .OrderBy(k => k)
                .Select(k => new DODatabase { DatabaseKey = k, DatabaseName = "Company" + k })
                .ToList();
        }

        public DOUserSession Login(DOEnvironment environment, ApplicationType appType, int databaseKey, string username, string password)
        {
            // The checks run in order: the database file must exist, the database must not be
            // locked, and then an active user must exist with a matching password. Each failure
            // throws before any session is made.
            if (!GetDatabases().Any(d => d.DatabaseKey == databaseKey))
                throw new InvalidOperationException("The company database " + databaseKey + " does not exist.");
            if (IsLockedDatabase(new DODatabase { DatabaseKey = databaseKey }))
                throw new InvalidOperationException("The company database " + databaseKey + " is locked.");
            // Inactive users are never found, so they fail with the same message as a wrong
            // password.
            var user = Run(null, s => s.Query<DOUser>().FirstOrDefault(u => u.UserName == username && u.IsActive), databaseKey);
            if (user == null || !CheckPassword(password, user.Password))
                throw new FaultException("The user name or password is not correct.");
            var session = new DOUserSession
            {
                SessionKey = Guid.NewGuid(), UserID = user.UserID, UserName = user.UserName, DatabaseKey = databaseKey,
                AppType = appType, LoginTime = DateTime.Now, Messages = new List<string>()
            };
            // From here on the session is visible to FindSession, to broadcasts and to
            // GetCurrentDatabaseUsers.
            _sessions[session.SessionKey] = session;
            return session;
        }

        public void Logout(DOUserSession userSession)
        {
            DOUserSession removed;
            // Removing a key that is not present does not throw, so logging out twice is allowed.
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
            // Every session except the caller's gets the message. When the caller has no session,
            // the lifted Guid comparison is true for all sessions, so every session gets it. The
            // lock matches the one RefreshSecurityRightContext takes.
            foreach (var session in _sessions.Values.Where(x => x.SessionKey != CurrentUserSession?.SessionKey))
                lock (session.Messages)
                    session.Messages.Add(message);
        }

        /// <summary>
        /// Does no work beyond the session check, so it throws FaultException when the caller has
        /// no session.
        /// </summary>
        public void DummyLoop() => CheckSessionValid();

        #region Company databases

        /// <summary>
        /// Static and shared by all instances; every access locks the set because HashSet is not
        /// thread-safe. Locking a database only blocks new logins, and existing sessions stay.
        /// </summary>
        private static readonly HashSet<int> _lockedDatabases = new HashSet<int>();

        public List<String> GetCurrentDatabaseUsers(DODatabase myDBO) => _sessions.Values.Where(x => x.DatabaseKey == myDBO.DatabaseKey).Select(x => x.UserName).ToList();

        /// <summary>
        /// With includeCurrentUser false, the caller stays logged in while every other session on
        /// that database is removed.
        /// </summary>
        public void LogoutDatabase(DODatabase database, bool includeCurrentUser)
        {
            DOUserSession removed;
            foreach (var session in _sessions.Values.Where(x => x.DatabaseKey == database.DatabaseKey && (includeCurrentUser || x.SessionKey != CurrentUserSession?.SessionKey)))
                _sessions.TryRemove(session.SessionKey, out removed);
        }

        public void LockDatabase(DODatabase database)
        {
            lock (_lockedDatabases)
                _lockedDatabases.Add(database.DatabaseKey);
        }

        public void UnlockDatabase(DODatabase database)
        {
            lock (_lockedDatabases)
                _lockedDatabases.Remove(database.DatabaseKey);
        }

        public bool IsLockedDatabase(DODatabase database)
        {
            lock (_lockedDatabases)
                return _lockedDatabases.Contains(database.DatabaseKey);
        }

        public String GetServiceVersion() => GlobalConstants.ServiceVersion;

        /// <summary>
        /// Version.Parse throws if the stored DatabaseVersion text is not a version string such as
        /// "1.4.2".
        /// </summary>
        public Version GetDatabaseVersion() => Version.Parse(GetApplicationSetting("DatabaseVersion").SettingValue);

        #endregion

        #region Users

        /// <summary>
        /// Clears the password on the object itself and returns that same object; null passes
        /// through.
        /// </summary>
        private static DOUser WithoutPassword(DOUser user)
        {
            if (user != null)
                user.Password = null;
            return user;
        }

        /// <summary>
        /// The password is blanked on every returned user, so stored hashes are not handed out.
        /// </summary>
        public List<DOUser> GetUsers(bool includeInactive) => List<DOUser>(u => u.IsActive || includeInactive).Select(WithoutPassword).ToList();

        public DOUser GetUser(int userID) => WithoutPassword(Get<DOUser>(userID));

        // A new user's password is stored hashed; an existing user keeps its password (see ChangePassword).
        public void SaveUser(DOUser user)
        {
            if (string.IsNullOrWhiteSpace(user.UserName))
                throw new InvalidOperationException("A user needs a user name.");
            Run(null, s =>
            {
                // The name check leaves out the user's own ID, so re-saving a user under an
                // unchanged name passes.
                if (s.Query<DOUser>().Any(u => u.UserName == user.UserName && u.UserID != user.UserID))
                    throw new InvalidOperationException("The user name " + user.UserName + " is already in use.");
                // A UserID above zero means an existing user: the stored hash is copied back, so
                // any password sent with the record is ignored. Otherwise the sent password is
                // hashed.
                user.Password = user.UserID > 0 ? s.Get<DOUser>(user.UserID).Password : HashPassword(user.Password);
                Save(user, s);
            });
            // Blanks the password on the caller's object after the save.
            WithoutPassword(user);
        }

        public DOUser ChangePassword(DOUser user)
        {
            // The passed user's plain password is hashed into the stored record, and the returned
            // object has its password cleared.
            Run(null, s => s.Get<DOUser>(user.UserID).Password = HashPassword(user.Password));
            return WithoutPassword(user);
        }

        public List<DOUser> GetUsersByGroupID(int securityGroupID)
        {
            var ids = GetGroupMemberIDs(securityGroupID);
            // Only active users are included, because GetUsers is asked to leave out inactive
            // ones.
            return GetUsers(false).Where(u => ids.Contains(u.UserID)).ToList();
        }

        public List<DOUser> GetAvailableUsersByGroupID(int securityGroupID)
        {
            var ids = GetGroupMemberIDs(securityGroupID);
            // The complement of GetUsersByGroupID among active users.
            return GetUsers(false).Where(u => !ids.Contains(u.UserID)).ToList();
        }

        #endregion

        #region Security groups

        /// <summary>
        /// Starts a new active group with int.MinValue as its ID.
        /// </summary>
        public DOSecurityGroup CreateSecurityGroup() => new DOSecurityGroup { SecurityGroupID = int.MinValue, IsActive = true };

        public List<DOSecurityGroup> GetSecurityGroups() => List<DOSecurityGroup>();

        public DOSecurityGroup SaveSecurityGroup(DOSecurityGroup securityGroup)
        {
            if (string.IsNullOrWhiteSpace(securityGroup.GroupName))
                throw new InvalidOperationException("A security group needs a name.");
            // The group's own ID is left out, so re-saving a group under its current name is not
            // treated as a duplicate.
            if (List<DOSecurityGroup>(g => g.GroupName == securityGroup.GroupName && g.SecurityGroupID != securityGroup.SecurityGroupID).Any())
                throw new InvalidOperationException("The security group " + securityGroup.GroupName + " already exists.");
            return Save(securityGroup);
        }

        public void PurgeSecurityGroup(List<DOSecurityGroup> securityGroups, Boolean forceAction)
        {
            Run(null, s =>
            {
                foreach (var group in securityGroups)
                {
                    // Memberships are deleted before the group itself. With forceAction false, a
                    // group that still has members throws, and groups earlier in the list have
                    // already been handled in the same Run call.
                    var members = s.Query<DOSecurityUserGroup>().Where(x => x.SecurityGroupID == group.SecurityGroupID).ToList();
                    if (members.Any() && !forceAction)
                        throw new InvalidOperationException("The security group " + group.GroupName + " still has members.");
                    members.ForEach(s.Delete);
                    Delete<DOSecurityGroup>(group.SecurityGroupID, s);
                }
            });
        }

        private List<int> GetUserGroupIDs(int userID) => List<DOSecurityUserGroup>(x => x.UserID == userID).Select(x => x.SecurityGroupID).ToList();

        public List<DOSecurityGroup> GetGroupsByUserID(int userID)
        {
            var ids = GetUserGroupIDs(userID);
            return List<DOSecurityGroup>(g => ids.Contains(g.SecurityGroupID));
        }

        public List<DOSecurityGroup> GetAvailableGroupsByUserID(int userID)
        {
            var ids = GetUserGroupIDs(userID);
            // Only active groups are offered, while GetGroupsByUserID also returns memberships in
            // inactive groups.
            return List<DOSecurityGroup>(g => g.IsActive && !ids.Contains(g.SecurityGroupID));
        }

        public void SetUserGroups(DOUser user, List<DOSecurityGroup> securityGroups)
        {
            Run(null, s =>
            {
                // Replaces the user's memberships: all existing rows are deleted first, then one
                // row is added per listed group, so an empty list removes the user from every
                // group.
                s.Query<DOSecurityUserGroup>().Where(x => x.UserID == user.UserID).ToList().ForEach(s.Delete);
                foreach (var group in securityGroups)
                    s.Save(new DOSecurityUserGroup { UserID = user.UserID, SecurityGroupID = group.SecurityGroupID });
            });
        }

        // The staff members stand for their users; a staff member without a user is left out.
        public void SetGroupUsers(DOSecurityGroup securityGroup, List<DOStaffMember> staffMembers)
        {
            Run(null, s =>
            {
                // The same replace-all as SetUserGroups but keyed by the group, so an empty list
                // empties the group.
                s.Query<DOSecurityUserGroup>().Where(x => x.SecurityGroupID == securityGroup.SecurityGroupID).ToList().ForEach(s.Delete);
                foreach (var staff in staffMembers.Where(x => x.UserID > 0))
                    s.Save(new DOSecurityUserGroup { UserID = staff.UserID, SecurityGroupID = securityGroup.SecurityGroupID });
            });
        }

        #endregion

        #region Rights

        /// <summary>
        /// Rights are kept as one comma-separated string. Empty pieces are dropped, so "A,,B" gives
        /// [A, B], and null or empty gives an empty list.
        /// </summary>
        private static List<string> SplitRights(string rights) => (rights ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();

        public DOSecurityRightContext GetUserSecurityRights(Int32 userID) => new DOSecurityRightContext { Rights = SplitRights(Get<DOUser>(userID).Rights) };

        public DOSecurityRightContext GetGroupSecurityRights(Int32 securityGroupID) => new DOSecurityRightContext { Rights = SplitRights(Get<DOSecurityGroup>(securityGroupID).Rights) };

        public void SetUserSecurityRights(Int32 userID, DOSecurityRightContext securityContext)
        {
            // Joins with commas, the inverse of SplitRights; the list replaces the stored rights
            // entirely.
            Run(null, s => s.Get<DOUser>(userID).Rights = string.Join(",", securityContext.Rights));
        }

        public void SetGroupSecurityRights(Int32 securityGroupID, DOSecurityRightContext securityContext)
        {
            Run(null, s => s.Get<DOSecurityGroup>(securityGroupID).Rights = string.Join(",", securityContext.Rights));
        }

        // The caller's own rights with its groups' rights, and the broadcast messages that are waiting for it.
        public DOSecurityRightContext RefreshSecurityRightContext()
        {
            var session = CurrentUserSession;
            // Group rights come from every group the user is in, inactive ones included, because
            // GetGroupsByUserID does not filter. Distinct below removes rights granted more than
            // once.
            var rights = GetUserSecurityRights(session.UserID).Rights.Concat(GetGroupsByUserID(session.UserID).SelectMany(g => SplitRights(g.Rights)));
            // Copying and clearing happen under the same lock BroadcastMessage takes, so each
            // message is returned once, either in this call or in a later one.
            lock (session.Messages)
            {
                var context = new DOSecurityRightContext { Rights = rights.Distinct().ToList(), Messages = session.Messages.ToList() };
                session.Messages.Clear();
                return context;
            }
        }

        #endregion

        #region Settings

        public DOApplicationSettingContext GetApplicationSettingsContext() => new DOApplicationSettingContext { Settings = List<DOApplicationSetting>() };

        public void SaveApplicationSettings(DOApplicationSettingContext applicationSettingContext) => applicationSettingContext.Settings.ForEach(SaveApplicationSetting);

        public DOApplicationSetting GetApplicationSetting(String appSettingConst) => First<DOApplicationSetting>(x => x.SettingConstant == appSettingConst);

        public void SaveApplicationSetting(DOApplicationSetting appSetting) => UpdateApplicationSettingValue(appSetting.SettingConstant, appSetting.SettingValue);

        public void UpdateApplicationSettingValue(String appSettingConstant, String appSettingValue) => SetSetting(appSettingConstant, appSettingValue);

        public void SaveUserPreferences(DOUserPreferenceContext userPreferenceContext)
        {
            // A UserID of zero or less falls back to the caller's own user.
            Run(null, s => s.Get<DOUser>(userPreferenceContext.UserID > 0 ? userPreferenceContext.UserID : CurrentUserID).Preferences = userPreferenceContext.Preferences);
        }

        #endregion

        #region Contacts

        /// <summary>
        /// When no default country is found, CountryID is 0.
        /// </summary>
        public DOContactDetail CreateContactDetail() => new DOContactDetail { ContactDetailID = int.MinValue, CountryID = GetDefaultCountry()?.CountryID ?? 0 };

        public DOContactDetail GetContactDetail(int id) => Get<DOContactDetail>(id);

        public int SaveContactDetail(DOContactDetail contactDetail) => Save(contactDetail).ContactDetailID;

        public DOCountry GetDefaultCountry()
        {
            // Falls back to "NZ" when GetSetting gives null.
            var code = GetSetting("DefaultCountry") ?? "NZ";
            return First<DOCountry>(c => c.CountryCode == code);
        }

        #endregion

        #region Licence

        // Sends a request to the licence server and returns its answer; a refusal comes back as an exception.
        private static string AskLicenceServer(string request, string content)
        {
            using (var client = new System.Net.WebClient())
            {
                try
                {
                    // The request name is appended to the configured address, and the content is
                    // sent with UploadString, which posts by default. A null content is sent as
                    // empty.
                    return client.UploadString(GetConfigSetting("LicenceServerAddress") + request, content ?? "");
                }
                catch (System.Net.WebException ex)
                {
                    // Network and HTTP errors surface as InvalidOperationException carrying the
                    // WebException's message.
                    throw new InvalidOperationException("The licence server refused the request: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Without a stored licence, a new unregistered one with ID int.MinValue is returned, and
        /// StoreLicence saves that one.
        /// </summary>
        public DOLicence GetLicence() => First<DOLicence>(l => true) ?? new DOLicence { LicenceID = int.MinValue, IsRegistered = false };

        private void StoreLicence(string registrationCode, string licenceDoc, bool isDemo)
        {
            var licence = GetLicence();
            licence.RegistrationCode = registrationCode;
            licence.LicenceDoc = licenceDoc;
            // Registered and demo are always opposite, so a demo licence is never marked
            // registered.
            licence.IsRegistered = !isDemo;
            licence.IsDemo = isDemo;
            Save(licence);
        }

        public void RegisterProduct(String registrationCode) => StoreLicence(registrationCode, AskLicenceServer("register", registrationCode), false);

        /// <summary>
        /// The registration code and the licence document go to the server on two lines.
        /// </summary>
        public void RegisterProduct2(String registrationCode, String licenceDocString) => StoreLicence(registrationCode, AskLicenceServer("register", registrationCode + "\n" + licenceDocString), false);

        public void RenewProduct()
        {
            var licence = GetLicence();
            // Renewal keeps the stored registration code and demo flag; only the licence document
            // changes.
            StoreLicence(licence.RegistrationCode, AskLicenceServer("renew", licence.RegistrationCode), licence.IsDemo);
        }

        private string RequestDemoLicence(string request, DOLicence licence)
        {
            // The company name and email are sent on two lines. StoreLicence writes only the
            // registration code and the server's answer, so these two fields of the passed licence
            // are not saved here.
            var answer = AskLicenceServer(request, licence.CompanyName + "\n" + licence.Email);
            StoreLicence(licence.RegistrationCode, answer, true);
            return answer;
        }

        public String CreateDemoLicence(DOLicence licence) => RequestDemoLicence("demo/create", licence);

        public String UpdateDemoLicence(DOLicence licence) => RequestDemoLicence("demo/update", licence);

        /// <summary>
        /// One entry per line of the answer; an empty answer gives a list with one empty string.
        /// </summary>
        public List<String> GetLicenceServerCountries() => AskLicenceServer("countries", "").Split('\n').ToList();

        public List<String> GetLicenceServerPartners() => AskLicenceServer("partners", "").Split('\n').ToList();

        #endregion
    }
}
