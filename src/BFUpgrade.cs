/*
 * Exposes database upgrade operations as a per-call WCF service that forwards each call to one
 * lazily created BRUpgrade and returns its result unchanged. The instance holds nothing but that
 * object, which is discarded when the call ends.
 */
using System.Diagnostics;
using System.ServiceModel;
using Mellelix.BFProxy;
using Mellelix.BRGeneral;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Transient;

namespace Mellelix.BFImplementation
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    [DebuggerStepThrough]
    public class BFUpgrade :  BFBase, IBFUpgrade
    {
        #region "Business References"

        private BRUpgrade _currentBRUpgrade;

        private BRUpgrade CurrentBRUpgrade
        {
            get
            {
                if(_currentBRUpgrade == null)
                    _currentBRUpgrade = new BRUpgrade();

                return _currentBRUpgrade;
            }
        }
        #endregion "Business References"


        public bool CheckDatabaseUpgradeRequired(bool suppressExceptions)
        {
            return CurrentBRUpgrade.CheckDatabaseUpgradeRequired(suppressExceptions);
        }

        public void ClearCache()
        {
            CurrentBRUpgrade.ClearCache();
        }

        public void Ping()
        {
            CurrentBRUpgrade.Ping();
        }

        public void RunDevUpgrade()
        {
            CurrentBRUpgrade.RunDevUpgrade();
        }

        public void UpgradeDatabaseWithLogin(DOEnvironment environment, ApplicationType appType, int databaseKey, string username, string password)
        {
            CurrentBRUpgrade.UpgradeDatabaseWithLogin(environment, appType, databaseKey, username, password);
        }

       /// <summary>
       /// Takes the same environment, application type, database key and login as
       /// UpgradeDatabaseWithLogin, plus a version string, all forwarded unchanged.
       /// </summary>
       public void SetDatabaseVersion(DOEnvironment environment, ApplicationType appType, int databaseKey, string username, string password, string version)
        {
            CurrentBRUpgrade.SetDatabaseVersion(environment, appType, databaseKey, username, password, version);
        }
    }
}
