/*
 * Declares the WCF contract for event logging, record locking and audit-change history. Lock keys
 * are declared object, so a key must be a primitive or one of the operation's known types to cross
 * the wire.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;

namespace Mellelix.BFProxy
{
    [ServiceContract]
    public interface IBFAudit
    {
        [OperationContract] void Ping();
        [OperationContract] void LogEvent(CommonUtilities.EventLogEntryTypeMellelix level, EventCategory category, String title, string description);
        [OperationContract] void LogException(Exception ex, EventCategory category);
        [OperationContract] List<DOEventLog> GetAllEventLogs();
        [OperationContract] List<DOEventLog> GetEventLogs(DateTime startDate, DateTime endDate);
        /// <summary>
        /// WCF needs a distinct name for each operation in a contract, so the variants with an
        /// extra supressExceptions flag carry numeric suffixes instead of being overloads.
        /// ReleaseLockByType2 likewise adds a userID.
        /// </summary>
        [OperationContract] bool AcquireLockByObject1(DOBase target, object key, bool currentUserSafe);
        [OperationContract] bool AcquireLockByObject2(DOBase target, object key, bool supressExceptions, bool currentUserSafe);
        [OperationContract] bool AcquireLockByType1(String typeName, object key, bool currentUserSafe);
        [OperationContract] bool AcquireLockByType2(String typeName, object key, bool supressExceptions, bool currentUserSafe);
        [OperationContract] void ReleaseLockByObject1(DOBase target, object key);
        [OperationContract] void ReleaseLockByType1(String typeName, object key);
        [OperationContract] void ReleaseLockByType2(String typeName, object key, int userID);
        [OperationContract] List<DOAuditChange> GetAuditChanges(MellelixEntity entity, int entityID);
        [OperationContract] List<DOAuditChange> GetAuditChangesByKey(MellelixEntity entity, int entityID, AuditChangeEntityKey key);
        [OperationContract] List<DOLookupInternal> GetAuditChangeEntityKeys(MellelixEntity entity);
    }
}
