using System;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Transient;

namespace Mellelix.BRGeneral
{
    public class BRUpgrade : BRBase
    {
        public bool CheckDatabaseUpgradeRequired(bool suppressExceptions) => throw new NotImplementedException();

        public void ClearCache()
        {
            ClearCache(null);
        }

        public void RunDevUpgrade() => throw new NotImplementedException();

        public void SetDatabaseVersion(DOEnvironment environment, ApplicationType appType, int databaseKey, string username, string password, string version) => throw new NotImplementedException();

        public void UpgradeDatabaseWithLogin(DOEnvironment environment, ApplicationType appType, int databaseKey, string username, string password) => throw new NotImplementedException();
    }
}
