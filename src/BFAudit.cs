/*
 * Exposes audit, event-log, record-lock and change-history operations as a WCF service by handing
 * each call straight to a BRAudit business object. The service attributes make WCF build a new
 * instance for every call, and that instance creates its BRAudit on first use, so no business
 * object or state is carried from one call to the next. The methods add no logic of their own
 * beyond filling or reordering a few arguments, so results and exceptions come from BRAudit.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.BRGeneral;
using Mellelix.BFProxy;


namespace Mellelix.BFImplementation
{
    /// <summary>
    /// The debugger steps over these forwarding methods, so breakpoints for this behaviour belong
    /// in BRAudit.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public class BFAudit : BFBase, IBFAudit
    {
        /// <summary>
        /// Null until CurrentBRAudit is first read; it lives only as long as this per-call service
        /// instance.
        /// </summary>
        private BRAudit _currentBRAudit;
        BRAudit CurrentBRAudit
        {
            get
            {
                // Creating on demand means a call that never touches BRAudit never builds one, and
                // a call that does builds exactly one.
                if (_currentBRAudit == null)
                {
                    _currentBRAudit = new BRAudit();
                }

                return _currentBRAudit;
            }
        }

        #region IBFBase Members

        public void Ping()
        {
            CurrentBRAudit.Ping();
        }

        #endregion

        public void  LogEvent(CommonUtilities.EventLogEntryTypeMellelix level, EventCategory category, String title, string description)
        {
            CurrentBRAudit.LogEvent(level, category, title, description);
        }

        public void LogException(Exception ex, EventCategory category)
        {
            // The empty string fills BRAudit's third parameter, which this service does not expose
            // to its callers.
            CurrentBRAudit.LogException(ex, category, ""); 
        }

        public List<DOEventLog> GetAllEventLogs()
        {
            return CurrentBRAudit.GetAllEventLogs();
        }


        public List<DOEventLog> GetEventLogs(DateTime startDate, DateTime endDate)
        {
            return CurrentBRAudit.GetEventLogs(startDate, endDate);
        }



        #region Lock/Release Members
        // Lock/Release Lock - record pair (target is DOBase)
        public bool AcquireLockByObject1(DOBase target, object key, bool currentUserSafe)
        {
            return CurrentBRAudit.AcquireLock(target, key, currentUserSafe);
        }

        /// <summary>
        /// This signature takes supressExceptions before currentUserSafe.
        /// </summary>
        public bool AcquireLockByObject2(DOBase target, object key, bool supressExceptions, bool currentUserSafe)
        {
            // BRAudit expects currentUserSafe before supressExceptions, so the two flags are
            // deliberately swapped here; keep this mapping if either signature changes.
            return CurrentBRAudit.AcquireLock(target, key, currentUserSafe, supressExceptions);
        }


        // Lock/Release Lock - record pair (target is Type)
        public bool AcquireLockByType1(String typeName, object key, bool currentUserSafe)
        {
            return CurrentBRAudit.AcquireLock(typeName, key, currentUserSafe);
        }

        public bool AcquireLockByType2(String typeName, object key, bool supressExceptions, bool currentUserSafe)
        {
            // The same flag swap as in AcquireLockByObject2 applies for locks named by type.
            return CurrentBRAudit.AcquireLock(typeName, key, currentUserSafe, supressExceptions);
        }

        // Release Lock (target is DOBase)
        public void  ReleaseLockByObject1(DOBase target, object key)
        {
            CurrentBRAudit.ReleaseLock(target, key);
        }
 
        // Release Lock (target is Type)
        public void ReleaseLockByType1(String typeName, object key)
        {
            CurrentBRAudit.ReleaseLock(typeName, key);
        }

        /// <summary>
        /// Unlike ReleaseLockByType1, this passes an explicit user id to BRAudit along with the
        /// type name and key.
        /// </summary>
        public void ReleaseLockByType2(String typeName, object key, int userID)
        {
            CurrentBRAudit.ReleaseLock(typeName, key, userID);
        }


       #endregion

        #region Audit

        public List<DOAuditChange> GetAuditChanges(MellelixEntity entity, int entityID)
        {
            return CurrentBRAudit.GetAuditChanges(entity, entityID);
        }

        public List<DOAuditChange> GetAuditChangesByKey(MellelixEntity entity, int entityID, AuditChangeEntityKey key)
        {
            return CurrentBRAudit.GetAuditChangesByKey(entity, entityID, key);
        }

        public List<DOLookupInternal> GetAuditChangeEntityKeys(MellelixEntity entity)
        {
            return CurrentBRAudit.GetAuditChangeEntityKeys(entity);
        }

        #endregion
    }
}
