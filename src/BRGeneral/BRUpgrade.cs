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
using NHibernate;

namespace Mellelix.BRGeneral
{
    public class BRUpgrade : BRBase
    {
        public bool CheckDatabaseUpgradeRequired(bool suppressExceptions)
        {
            throw new NotImplementedException();
        }

        public void ClearCache()
        {
            ClearCache(null);
        }

        public void RunDevUpgrade()
        {
            throw new NotImplementedException();
        }

        public void SetDatabaseVersion(DOEnvironment environment, ApplicationType appType, int databaseKey, string username, string password, string version)
        {
            throw new NotImplementedException();
        }

        public void UpgradeDatabaseWithLogin(DOEnvironment environment, ApplicationType appType, int databaseKey, string username, string password)
        {
            throw new NotImplementedException();
        }
    }
}
