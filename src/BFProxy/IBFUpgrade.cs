/*
 * Declares the WCF service contract through which clients ask whether a company database needs
 * upgrading, carry out or force an upgrade, set a database's version and clear the cache. The
 * calls that act on one database name it by environment, application type and key, and carry a
 * username and password.
 */
using System.ServiceModel;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Transient;

namespace Mellelix.BFProxy
{
    [ServiceContract]
    public interface IBFUpgrade
    {
        [OperationContract] bool CheckDatabaseUpgradeRequired(bool suppressExceptions);
        [OperationContract] void ClearCache();
        [OperationContract] void Ping();
        [OperationContract] void RunDevUpgrade();
        [OperationContract] void UpgradeDatabaseWithLogin(DOEnvironment environment, ApplicationType appType, int databaseKey, string username, string password);
        [OperationContract] void SetDatabaseVersion(DOEnvironment environment, ApplicationType appType, int databaseKey, string username, string password, string version);
    }
}
