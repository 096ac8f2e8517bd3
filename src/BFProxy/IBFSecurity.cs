using System;
using System.Collections.Generic;
using System.ServiceModel;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.Transient;

namespace Mellelix.BFProxy
{
    /// <summary>
    /// Declares the WCF contract for databases, sessions, users, security groups and rights,
    /// application settings, contact details, licensing and service status. Login returns a
    /// DOUserSession that Logout takes back. Every call to this service passes through the
    /// AuthTokenServiceBehavior that BFHost adds to each host.
    /// </summary>
    [ServiceContract]
    public interface IBFSecurity
    {
        [OperationContract] List<DODatabase> GetDatabases();
        [OperationContract] List<String> GetCurrentDatabaseUsers(DODatabase myDBO);
        /// <summary>
        /// Picks the database by an int key, while the other database operations here take a
        /// DODatabase of the kind GetDatabases returns.
        /// </summary>
        [OperationContract] DOUserSession Login(DOEnvironment environment, ApplicationType appType, int databaseKey, string username, string password);
        [OperationContract] void Logout(DOUserSession userSession);
        [OperationContract] void LogoutDatabase(DODatabase database, bool includeCurrentUser);
        [OperationContract] void LockDatabase(DODatabase database);
        [OperationContract] void UnlockDatabase(DODatabase database);
        [OperationContract] bool IsLockedDatabase(DODatabase database);
        /// <summary>
        /// Int32 and int are the same type, so these IDs match the int IDs used elsewhere.
        /// </summary>
        [OperationContract] DOSecurityRightContext GetUserSecurityRights(Int32 userID);
        [OperationContract] DOSecurityRightContext GetGroupSecurityRights(Int32 securityGroupID);
        [OperationContract] void SetUserSecurityRights(Int32 userID, DOSecurityRightContext securityContext);
        [OperationContract] void SetGroupSecurityRights(Int32 securityGroupID, DOSecurityRightContext securityContext);
        [OperationContract] List<DOUser> GetUsers(bool includeInactive);
        [OperationContract] void SaveUser(DOUser user);
        [OperationContract] List<DOUser> GetUsersByGroupID(int securityGroupID);
        [OperationContract] List<DOUser> GetAvailableUsersByGroupID(int securityGroupID);
        [OperationContract] List<DOSecurityGroup> GetSecurityGroups();
        [OperationContract] DOSecurityGroup SaveSecurityGroup(DOSecurityGroup securityGroup);
        [OperationContract] void PurgeSecurityGroup(List<DOSecurityGroup> securityGroups, Boolean forceAction);
        [OperationContract] DOSecurityGroup CreateSecurityGroup();
        [OperationContract] List<DOSecurityGroup> GetGroupsByUserID(int userID);
        [OperationContract] List<DOSecurityGroup> GetAvailableGroupsByUserID(int userID);
        /// <summary>
        /// SetUserGroups takes a DOUser, while SetGroupUsers takes DOStaffMember items, so the two
        /// directions use different types for the member side.
        /// </summary>
        [OperationContract] void SetUserGroups(DOUser user, List<DOSecurityGroup> securityGroups);
        [OperationContract] void SetGroupUsers(DOSecurityGroup securityGroup, List<DOStaffMember> staffMembers);
        [OperationContract] void SaveUserPreferences(DOUserPreferenceContext userPreferenceContext);
        [OperationContract] DOApplicationSettingContext GetApplicationSettingsContext();
        [OperationContract] void SaveApplicationSettings(DOApplicationSettingContext applicationSettingContext);
        [OperationContract] DOApplicationSetting GetApplicationSetting(String appSettingConst);
        [OperationContract] DOContactDetail CreateContactDetail();
        [OperationContract] void SaveApplicationSetting(DOApplicationSetting appSetting);
        [OperationContract] void UpdateApplicationSettingValue(String appSettingConstant, String appSettingValue);
        [OperationContract] DOUser GetUser(int userID);
        [OperationContract] DOCountry GetDefaultCountry();
        /// <summary>
        /// RegisterProduct2 adds a licence document string. WCF needs distinct operation names, so
        /// the variant carries a suffix rather than being an overload.
        /// </summary>
        [OperationContract] void RegisterProduct(String registrationCode);
        [OperationContract] void RegisterProduct2(String registrationCode, String licenceDocString);
        [OperationContract] void RenewProduct();
        [OperationContract] DOLicence GetLicence();
        [OperationContract] String CreateDemoLicence(DOLicence licence);
        [OperationContract] String UpdateDemoLicence(DOLicence licence);
        [OperationContract] List<String> GetLicenceServerCountries();
        [OperationContract] List<String> GetLicenceServerPartners();
        [OperationContract] void Ping();
        [OperationContract] DOUser ChangePassword(DOUser user);
        [OperationContract] String GetServiceVersion();
        [OperationContract] DOSecurityRightContext RefreshSecurityRightContext();
        /// <summary>
        /// Returns void, so its only signal to the caller is whether it completes or faults.
        /// </summary>
        [OperationContract] void CheckSessionValid();
        [OperationContract] void DummyLoop();
        [OperationContract] DOContactDetail GetContactDetail(int id);
        [OperationContract] int SaveContactDetail(DOContactDetail contactDetail);
        [OperationContract] Version GetDatabaseVersion();
        [OperationContract] void BroadcastMessage(String message);
    }
}
