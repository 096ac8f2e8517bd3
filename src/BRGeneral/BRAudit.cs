using System;
using System.Collections.Generic;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;

namespace Mellelix.BRGeneral
{
    public class BRAudit : BRBase
    {
        public bool AcquireLock(DOBase target, object key, bool currentUserSafe) => throw new NotImplementedException();

        public bool AcquireLock(DOBase target, object key, bool currentUserSafe, bool supressExceptions) => throw new NotImplementedException();

        public bool AcquireLock(String typeName, object key, bool currentUserSafe) => throw new NotImplementedException();

        public bool AcquireLock(String typeName, object key, bool currentUserSafe, bool supressExceptions) => throw new NotImplementedException();

        public List<DOEventLog> GetAllEventLogs() => throw new NotImplementedException();

        public List<DOLookupInternal> GetAuditChangeEntityKeys(MellelixEntity entity) => throw new NotImplementedException();

        public List<DOAuditChange> GetAuditChanges(MellelixEntity entity, int entityID) => throw new NotImplementedException();

        public List<DOAuditChange> GetAuditChangesByKey(MellelixEntity entity, int entityID, AuditChangeEntityKey key) => throw new NotImplementedException();

        public List<DOEventLog> GetEventLogs(DateTime startDate, DateTime endDate) => throw new NotImplementedException();

        public void LogEvent(CommonUtilities.EventLogEntryTypeMellelix level, EventCategory category, String title, string description) => throw new NotImplementedException();

        public void LogException(Exception ex, EventCategory category, string source) => throw new NotImplementedException();

        public void ReleaseLock(DOBase target, object key) => throw new NotImplementedException();

        public void ReleaseLock(String typeName, object key) => throw new NotImplementedException();

        public void ReleaseLock(String typeName, object key, int userID) => throw new NotImplementedException();
    }
}
