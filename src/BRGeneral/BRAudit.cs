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
    public class BRAudit : BRBase
    {
        public bool AcquireLock(DOBase target, object key, bool currentUserSafe)
        {
            throw new NotImplementedException();
        }

        public bool AcquireLock(DOBase target, object key, bool currentUserSafe, bool supressExceptions)
        {
            throw new NotImplementedException();
        }

        public bool AcquireLock(String typeName, object key, bool currentUserSafe)
        {
            throw new NotImplementedException();
        }

        public bool AcquireLock(String typeName, object key, bool currentUserSafe, bool supressExceptions)
        {
            throw new NotImplementedException();
        }

        public List<DOEventLog> GetAllEventLogs()
        {
            throw new NotImplementedException();
        }

        public List<DOLookupInternal> GetAuditChangeEntityKeys(MellelixEntity entity)
        {
            throw new NotImplementedException();
        }

        public List<DOAuditChange> GetAuditChanges(MellelixEntity entity, int entityID)
        {
            throw new NotImplementedException();
        }

        public List<DOAuditChange> GetAuditChangesByKey(MellelixEntity entity, int entityID, AuditChangeEntityKey key)
        {
            throw new NotImplementedException();
        }

        public List<DOEventLog> GetEventLogs(DateTime startDate, DateTime endDate)
        {
            throw new NotImplementedException();
        }

        public void LogEvent(CommonUtilities.EventLogEntryTypeMellelix level, EventCategory category, String title, string description)
        {
            throw new NotImplementedException();
        }

        public void LogException(Exception ex, EventCategory category, string source)
        {
            throw new NotImplementedException();
        }

        public void ReleaseLock(DOBase target, object key)
        {
            throw new NotImplementedException();
        }

        public void ReleaseLock(String typeName, object key)
        {
            throw new NotImplementedException();
        }

        public void ReleaseLock(String typeName, object key, int userID)
        {
            throw new NotImplementedException();
        }
    }
}
