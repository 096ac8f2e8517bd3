/*
 * Event logging, in-memory record locks and the reading of field change history. Events are saved
 * as DOEventLog rows stamped with the time and the caller's user ID. Locks exist only in a static
 * dictionary shared by every instance in the process, keyed by database, type name and record key;
 * they are never stored, and each holder keeps its lock until it releases it. The history reads
 * the DOAuditChange rows that BRBase's Save writes for the fields in AuditedFields.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;

namespace Mellelix.BRGeneral
{
    public class BRAudit : BRBase
    {
        #region Event log

        public void LogEvent(EventLogEntryTypeMellelix level, EventCategory category, String title, string description) =>
            Save(New<DOEventLog>(e => { e.Level = level; e.Category = category; e.Title = title; e.Description = description; e.LoggedDate = DateTime.Now; e.UserID = CurrentUserID; }));

        /// <summary>
        /// The message becomes the title, and the source is put in front of the stack trace as the
        /// description.
        /// </summary>
        public void LogException(Exception ex, EventCategory category, string source) => LogEvent(EventLogEntryTypeMellelix.Error, category, ex.Message, source + ex.StackTrace);

        public List<DOEventLog> GetAllEventLogs() => List<DOEventLog>();

        /// <summary>
        /// The end date counts as a whole day: the range stops before midnight at the start of the
        /// next day.
        /// </summary>
        public List<DOEventLog> GetEventLogs(DateTime startDate, DateTime endDate) => List<DOEventLog>(e => e.LoggedDate >= startDate && e.LoggedDate < endDate.Date.AddDays(1));

        #endregion

        #region Record locks

        // The holder of each lock, by database, type and key.
        private static readonly ConcurrentDictionary<string, int> _locks = new ConcurrentDictionary<string, int>();

        /// <summary>
        /// The key looks like "1:DOCustomer:42", so the same record in two company databases has
        /// two separate locks.
        /// </summary>
        private static string Lock(string typeName, object key) => CurrentDatabaseKey + ":" + typeName + ":" + key;

        public bool AcquireLock(DOBase target, object key, bool currentUserSafe) => AcquireLock(target, key, currentUserSafe, false);

        public bool AcquireLock(DOBase target, object key, bool currentUserSafe, bool supressExceptions) => AcquireLock(target.GetType().Name, key, currentUserSafe, supressExceptions);

        public bool AcquireLock(String typeName, object key, bool currentUserSafe) => AcquireLock(typeName, key, currentUserSafe, false);

        // Free, or already the caller's when currentUserSafe.
        public bool AcquireLock(String typeName, object key, bool currentUserSafe, bool supressExceptions)
        {
            int holder;
            // TryAdd is atomic, so only one caller can win a free lock. A held lock still succeeds
            // when currentUserSafe is set and the holder is the caller; otherwise Fail throws, or
            // returns false when exceptions are suppressed. Outside a WCF call the holder is user
            // 0.
            return _locks.TryAdd(Lock(typeName, key), CurrentUserID) || currentUserSafe && _locks.TryGetValue(Lock(typeName, key), out holder) && holder == CurrentUserID
                || Fail(supressExceptions, "Locked.");
        }

        public void ReleaseLock(DOBase target, object key) => ReleaseLock(target.GetType().Name, key);

        /// <summary>
        /// The lock is released only when the current user holds it; removing the exact key and
        /// value pair leaves another user's lock in place.
        /// </summary>
        public void ReleaseLock(String typeName, object key) => ReleaseLock(typeName, key, CurrentUserID);

        // Only a lock that the user holds.
        public void ReleaseLock(String typeName, object key, int userID) => ((ICollection<KeyValuePair<string, int>>)_locks).Remove(new KeyValuePair<string, int>(Lock(typeName, key), userID));

        #endregion

        #region Change history

        /// <summary>
        /// Each enum name's position is its index in AuditedFields, and only the keys whose entry
        /// starts with "DO", the entity name and a dot are kept. For Customer these are the first
        /// three.
        /// </summary>
        public List<DOLookupInternal> GetAuditChangeEntityKeys(MellelixEntity entity) =>
            Enum.GetNames(typeof(AuditChangeEntityKey)).Select((n, i) => new DOLookupInternal { Value = i, Description = n }).Where(k => AuditedFields[k.Value].StartsWith("DO" + entity + ".")).ToList();

        public List<DOAuditChange> GetAuditChanges(MellelixEntity entity, int entityID) => List<DOAuditChange>(c => c.Entity == entity && c.EntityID == entityID);

        /// <summary>
        /// The changes are filtered by key in memory, after all of the entity's changes are loaded.
        /// </summary>
        public List<DOAuditChange> GetAuditChangesByKey(MellelixEntity entity, int entityID, AuditChangeEntityKey key) => GetAuditChanges(entity, entityID).Where(c => c.ChangeKey == key).ToList();

        #endregion
    }
}
