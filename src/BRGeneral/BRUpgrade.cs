/*
 * Detects and applies company database upgrades. A database needs an upgrade when the version
 * stored for it differs from the service version. Upgrading first writes
 * GlobalConstants.ServiceVersion as the DatabaseVersion setting, then closes the database and gets
 * its session factory again.
 */
using System;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Transient;

namespace Mellelix.BRGeneral
{
    public class BRUpgrade : BRBase
    {
        /// <summary>
        /// Returns true only when the two versions differ and Fail(suppressExceptions, …) returns
        /// false.
        /// </summary>
        public bool CheckDatabaseUpgradeRequired(bool suppressExceptions) =>
            new BRSecurity().GetDatabaseVersion() != new BRAdmin().GetServiceVersion() && !Fail(suppressExceptions, "The company database needs an upgrade.");

        public void ClearCache()
        {
            ClearCache(null);
        }

        public void RunDevUpgrade() => UpdateSchema(CurrentDatabaseKey);

        // Reopening a company database runs its schema update.
        private static void UpdateSchema(int databaseKey)
        {
            CloseDatabase(databaseKey);
            GetSessionFactory(databaseKey);
        }

        public void SetDatabaseVersion(DOEnvironment environment, ApplicationType appType, int databaseKey, string username, string password, string version)
        {
            var security = new BRSecurity();
            // The setting is written only after this login and logout return.
            security.Logout(security.Login(environment, appType, databaseKey, username, password));
            Run(null, s => SetSetting("DatabaseVersion", version, s), databaseKey);
        }

        public void UpgradeDatabaseWithLogin(DOEnvironment environment, ApplicationType appType, int databaseKey, string username, string password)
        {
            // The version is recorded before the schema update runs.
            SetDatabaseVersion(environment, appType, databaseKey, username, password, GlobalConstants.ServiceVersion);
            UpdateSchema(databaseKey);
        }
    }
}
