/*
 * Exposes login and logout, database locking, users, security groups and rights, application
 * settings, contact details and licensing as a WCF service. Every operation hands its arguments
 * unchanged to a BRSecurity business object and returns its result, so validation, persistence and
 * exceptions all come from BRSecurity. WCF creates a new service instance per call, and that
 * instance creates its BRSecurity lazily on first use, so session data such as the DOUserSession
 * from Login must be passed back in by the caller rather than kept here.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.Transient;
using Mellelix.BRGeneral;
using Mellelix.BFProxy;

namespace Mellelix.BFImplementation
{
    /// <summary>
    /// The debugger steps over these forwarding methods; to follow the logic, break inside
    /// BRSecurity instead.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class BFSecurity : BFBase, IBFSecurity
    {
        /// <summary>
        /// Null until CurrentBRSecurity is first read; it belongs to one per-call instance and is
        /// discarded with it.
        /// </summary>
        private BRSecurity _currentBRSecurity;
        BRSecurity CurrentBRSecurity
        {
            get
            {
                // The null check builds BRSecurity on first use, so each call creates at most one
                // instance and reuses it for the rest of that call.
                if (_currentBRSecurity == null)
                {
                    _currentBRSecurity = new BRSecurity();
                }

                return _currentBRSecurity;
            }
        }
        #region User and Database Management

        public List<DODatabase> GetDatabases()
        {
            return CurrentBRSecurity.GetDatabases();
        }

        public List<String> GetCurrentDatabaseUsers(DODatabase myDBO)
        {
            return CurrentBRSecurity.GetCurrentDatabaseUsers(myDBO);
        }

        /// <summary>
        /// The database key, user name and password reach BRSecurity as given; the returned
        /// DOUserSession is what Logout later expects.
        /// </summary>
        public DOUserSession Login(DOEnvironment environment, ApplicationType appType, int databaseKey, string username,
                                   string password)
        {
            return CurrentBRSecurity.Login(environment, appType, databaseKey, username, password);
        }

        public void Logout(DOUserSession userSession)
        {
            CurrentBRSecurity.Logout(userSession);
        }

        /// <summary>
        /// includeCurrentUser is forwarded so BRSecurity can decide whether the caller's own
        /// session is logged out along with the others.
        /// </summary>
        public void LogoutDatabase(DODatabase database, bool includeCurrentUser)
        {
            CurrentBRSecurity.LogoutDatabase(database, includeCurrentUser);
        }

        /// <summary>
        /// LockDatabase, UnlockDatabase and IsLockedDatabase share the same DODatabase argument, so
        /// all three act on whatever database the caller identifies.
        /// </summary>
        public void LockDatabase(DODatabase database)
        {
            CurrentBRSecurity.LockDatabase(database);
        }

        public void UnlockDatabase(DODatabase database)
        {
            CurrentBRSecurity.UnlockDatabase(database);
        }

        public bool IsLockedDatabase(DODatabase database)
        {
            return CurrentBRSecurity.IsLockedDatabase(database);
        }

        /// <summary>
        /// User and group rights travel as a whole DOSecurityRightContext, so a caller reads a
        /// context, edits it and hands the full object back to the matching setter.
        /// </summary>
        public DOSecurityRightContext GetUserSecurityRights(Int32 userID)
        {
            return CurrentBRSecurity.GetUserSecurityRights(userID);
        }

        public DOSecurityRightContext GetGroupSecurityRights(Int32 securityGroupID)
        {
            return CurrentBRSecurity.GetGroupSecurityRights(securityGroupID);
        }


        public void SetUserSecurityRights(Int32 userID, DOSecurityRightContext securityContext)
        {
            CurrentBRSecurity.SetUserSecurityRights(userID, securityContext);
        }

        public void SetGroupSecurityRights(Int32 securityGroupID, DOSecurityRightContext securityContext)
        {
            CurrentBRSecurity.SetGroupSecurityRights(securityGroupID, securityContext);
        }


        public List<DOUser> GetUsers(bool includeInactive)
        {
            return CurrentBRSecurity.GetUsers(includeInactive);
        }

        public void SaveUser(DOUser user)
        {
            CurrentBRSecurity.SaveUser(user);
        }

        public List<DOUser> GetUsersByGroupID(int securityGroupID)
        {
            return CurrentBRSecurity.GetUsersByGroupID(securityGroupID);
        }

        /// <summary>
        /// The "available" queries ask BRSecurity for the other side of the membership lists
        /// returned by GetUsersByGroupID and GetGroupsByUserID.
        /// </summary>
        public List<DOUser> GetAvailableUsersByGroupID(int securityGroupID)
        {
            return CurrentBRSecurity.GetAvailableUsersByGroupID(securityGroupID);
        }

        #endregion

        #region Security Group Management

        public List<DOSecurityGroup> GetSecurityGroups()
        {
            return CurrentBRSecurity.GetSecurityGroups();
        }

        public DOSecurityGroup SaveSecurityGroup(DOSecurityGroup securityGroup)
        {
            return CurrentBRSecurity.SaveSecurityGroup(securityGroup);
        }

        /// <summary>
        /// A whole list of groups is purged in one call; forceAction is handed to BRSecurity
        /// unchanged.
        /// </summary>
        public void PurgeSecurityGroup(List<DOSecurityGroup> securityGroups, Boolean forceAction)
        {
            CurrentBRSecurity.PurgeSecurityGroup(securityGroups, forceAction);
        }

        public DOSecurityGroup CreateSecurityGroup()
        {
            return CurrentBRSecurity.CreateSecurityGroup();
        }

        #endregion

        #region UserGroup Management

        public List<DOSecurityGroup> GetGroupsByUserID(int userID)
        {
            return CurrentBRSecurity.GetGroupsByUserID(userID);
        }

        public List<DOSecurityGroup> GetAvailableGroupsByUserID(int userID)
        {
            return CurrentBRSecurity.GetAvailableGroupsByUserID(userID);
        }

        /// <summary>
        /// SetUserGroups takes a user and groups, while SetGroupUsers takes a group and staff
        /// members rather than DOUser objects.
        /// </summary>
        public void SetUserGroups(DOUser user, List<DOSecurityGroup> securityGroups)
        {
            CurrentBRSecurity.SetUserGroups(user, securityGroups);
        }

        public void SetGroupUsers(DOSecurityGroup securityGroup, List<DOStaffMember> staffMembers)
        {
            CurrentBRSecurity.SetGroupUsers(securityGroup, staffMembers);
        }
        #endregion

        #region Default Settings Management

        public void SaveUserPreferences(DOUserPreferenceContext userPreferenceContext)
        {
            CurrentBRSecurity.SaveUserPreferences(userPreferenceContext);
        }

        public DOApplicationSettingContext GetApplicationSettingsContext()
        {
            return CurrentBRSecurity.GetApplicationSettingsContext();
        }

        public void SaveApplicationSettings(DOApplicationSettingContext applicationSettingContext)
        {
            CurrentBRSecurity.SaveApplicationSettings(applicationSettingContext);
        }

        /// <summary>
        /// The setting is looked up by the constant string the caller supplies;
        /// UpdateApplicationSettingValue uses the same kind of constant to change one value.
        /// </summary>
        public DOApplicationSetting GetApplicationSetting(String appSettingConst)
        {
            return CurrentBRSecurity.GetApplicationSetting(appSettingConst);
        }

        #endregion

        #region Contact Management

        public DOContactDetail CreateContactDetail()
        {
            return CurrentBRSecurity.CreateContactDetail();
        }

        #endregion

        #region General

        public void SaveApplicationSetting(DOApplicationSetting appSetting)
        {
            CurrentBRSecurity.SaveApplicationSetting(appSetting);
        }

        public void UpdateApplicationSettingValue(String appSettingConstant, String appSettingValue)
        {
            CurrentBRSecurity.UpdateApplicationSettingValue(appSettingConstant, appSettingValue);
        }

        public DOUser GetUser(int userID)
        {
            return CurrentBRSecurity.GetUser(userID);
        }

        public DOCountry GetDefaultCountry()
        {
            return CurrentBRSecurity.GetDefaultCountry();
        }

        #endregion

        public void RegisterProduct(String registrationCode)
        {
            CurrentBRSecurity.RegisterProduct(registrationCode);
        }

        /// <summary>
        /// RegisterProduct2 passes a licence document string to BRSecurity along with the
        /// registration code that RegisterProduct sends alone.
        /// </summary>
        public void RegisterProduct2(String registrationCode, String licenceDocString)
        {
            CurrentBRSecurity.RegisterProduct2(registrationCode, licenceDocString);
        }

        public void RenewProduct()
        {
            CurrentBRSecurity.RenewProduct();
        }

        public DOLicence GetLicence()
        {
            return CurrentBRSecurity.GetLicence();
        }

        /// <summary>
        /// Both demo-licence calls return the string BRSecurity produces from the given DOLicence.
        /// </summary>
        public String CreateDemoLicence(DOLicence licence)
        {
            return CurrentBRSecurity.CreateDemoLicence(licence);
        }

        public String UpdateDemoLicence(DOLicence licence)
        {
            return CurrentBRSecurity.UpdateDemoLicence(licence);
        }

        public List<String> GetLicenceServerCountries()
        {
            return CurrentBRSecurity.GetLicenceServerCountries();
        }

        public List<String> GetLicenceServerPartners()
        {
            return CurrentBRSecurity.GetLicenceServerPartners();
        }

        #region IBFBase Members

        /// <summary>
        /// Forwarding the ping means a successful call has reached the business layer, not just
        /// this service host.
        /// </summary>
        public void Ping()
        {
            CurrentBRSecurity.Ping();
        }

        #endregion

        /// <summary>
        /// The updated DOUser returned by BRSecurity should replace the caller's copy.
        /// </summary>
        public DOUser ChangePassword(DOUser user)
        {
            return CurrentBRSecurity.ChangePassword(user);
        }

        public String GetServiceVersion()
        {
            return CurrentBRSecurity.GetServiceVersion();
        }

        public DOSecurityRightContext RefreshSecurityRightContext()
        {
            return CurrentBRSecurity.RefreshSecurityRightContext();
        }

        /// <summary>
        /// Any failure of the session check surfaces as the exception BRSecurity throws, since this
        /// method returns nothing.
        /// </summary>
        public void CheckSessionValid()
        {
            CurrentBRSecurity.CheckSessionValid();
        }

        public void DummyLoop()
        {
            CurrentBRSecurity.DummyLoop();
        }

        public DOContactDetail GetContactDetail(int id)
        {
            return CurrentBRSecurity.GetContactDetail(id);
        }

        public int SaveContactDetail(DOContactDetail contactDetail)
        {
            return CurrentBRSecurity.SaveContactDetail(contactDetail);
        }

        /// <summary>
        /// The database version comes back as a System.Version, unlike the string from
        /// GetServiceVersion.
        /// </summary>
        public Version GetDatabaseVersion()
        {
            return CurrentBRSecurity.GetDatabaseVersion();
        }

        /// <summary>
        /// The message text goes to BRSecurity as given.
        /// </summary>
        public void BroadcastMessage(String message)
        {
            CurrentBRSecurity.BroadcastMessage(message);
        }
    }
}
