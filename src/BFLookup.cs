using System.Collections.Generic;

using System.ServiceModel;
using Mellelix.DataObjects;
using Mellelix.CommonUtilities;
using Mellelix.BRGeneral;
using Mellelix.BFProxy;


namespace Mellelix.BFImplementation
{
    /// <summary>
    /// PerCall gives each call a new instance, so the cached business object lasts for one call
    /// only.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    [System.Diagnostics.DebuggerStepThrough]
    public class BFLookup : BFBase, IBFLookup
    {
        private BRLookup _currentBRLookup;
        /// <summary>
        /// Built on first use. No lock is needed because PerCall gives each instance a single call.
        /// </summary>
        BRLookup CurrentBRLookup
        {
            get
            {
                if (_currentBRLookup == null)
                {
                    _currentBRLookup = new BRLookup();
                }

                return _currentBRLookup;
            }
        }

        public void Ping()
        {
            CurrentBRLookup.Ping();
        }

        /// <summary>
        /// Creates a new Standard Note.
        /// </summary>
        /// <param name="entity">The entity type of a the standard note.</param>
        /// <returns>The standard note object.</returns>
        public DONoteValue CreateStandardNote(MellelixEntity entity)
        {
            return CurrentBRLookup.CreateStandardNote(entity);
        }

        /// <summary>
        /// Gets a list of all standard notes.
        /// </summary>
        /// <param name="entity">The entity type of a the standard note.</param>
        /// <returns>The list of standard notes.</returns>
        public List<DONoteValue> GetStandardNotes(MellelixEntity entity)
        {
            return CurrentBRLookup.GetStandardNotes(entity);
        }

        /// <summary>
        /// Gets a standard note.
        /// </summary>
        /// <param name="noteValueId">The unique identifier of a standard note.</param>
        /// <returns>The standard note object.</returns>
        public DONoteValue GetStandardNote(int noteValueId)
        {
            return CurrentBRLookup.GetStandardNote(noteValueId);
        }

        /// <summary>
        /// Saves a standard note.
        /// </summary>
        /// <param name="noteValue">The DONoteValue object to save.</param>
        public void SaveStandardNote(DONoteValue noteValue)
        {
            CurrentBRLookup.SaveStandardNote(noteValue);
        }

       
        /// <summary>
        /// Deletes a standard note.
        /// </summary>
        /// <param name="noteValue">The standard note to delete.</param>
        public void DeleteStandardNote(DONoteValue noteValue)
        {
            CurrentBRLookup.DeleteStandardNote(noteValue);
        }

        /// <summary>
        /// Gets a list of countries.
        /// </summary>
        /// <returns></returns>
        public List<DOCountry> GetCountries()
        {
            return CurrentBRLookup.GetCountries();
        }

        /// <summary>
        /// Creates a new external lookup.
        /// </summary>
        /// <param name="collectionType">The lookup type.</param>
        /// <returns>The external lookup object.</returns>
        public DOLookupExternal CreateLookupExternal(LookupExternal collectionType)
        {
            return CurrentBRLookup.CreateLookupExternal(collectionType);
        }

        /// <summary>
        /// Gets an external lookup by its code
        /// </summary>
        /// <param name="lookupType">The external lookup type.</param>
        /// <param name="code">The external lookup code.</param>
        /// <param name="fromCache">Indicates whether lookup list should be retrieved from cache.</param>
        /// <param name="includeInactive">Indicates whether inactive lookups should be included in the list.</param>
        /// <returns></returns>
        public DOLookupExternal GetLookupExternalByCode(LookupExternal lookupType, string code, bool fromCache, bool includeInactive)
        {
            // fromCache and includeInactive are passed through unchanged and decide where the
            // lookup is read from and which entries are considered.
            return CurrentBRLookup.GetLookupExternalByCode(lookupType, code, fromCache, includeInactive);
        }

        /// <summary>
        /// Gets an external lookup by its identity.
        /// </summary>
        /// <param name="lookupExternalID">The unique identifier of an external lookup.</param>
        /// <param name="fromCache">Indicates whether lookup list should be retrieved from cache.</param>
        /// <returns></returns>
        public DOLookupExternal GetLookupExternalByID(int lookupExternalID, bool fromCache)
        {
            return CurrentBRLookup.GetLookupExternalByID(lookupExternalID, fromCache);
        }

        /// <summary>
        /// Gets an external lookup by its identity.
        /// </summary>
        /// <param name="collectionType">The lookup type.</param>
        /// <param name="description">The description.</param>
        /// <returns></returns>
        public DOLookupExternal GetLookupExternal(LookupExternal collectionType, string description)
        {
            // Looks the entry up by description rather than by ID or code.
            return CurrentBRLookup.GetLookupExternal(collectionType, description);
        }

        /// <summary>
        /// Gets a list of external lookups.
        /// </summary>
        /// <param name="collectionID"></param>
        /// <returns></returns>
        public List<DOLookupExternal> GetLookupExternals(LookupExternal collectionID)
        {
            return CurrentBRLookup.GetLookupExternals(collectionID);
        }

        /// <summary>
        /// Gets a list of external lookups.
        /// </summary>
        /// <param name="collectionType">The lookup type.</param>
        /// <param name="includeInactive">Indicates whether inactive lookups should be included in the list.</param>
        /// <returns></returns>
        public List<DOLookupExternal> GetLookupExternalsCached(LookupExternal collectionType, bool includeInactive)
        {
            return CurrentBRLookup.GetLookupExternalsCached(collectionType, includeInactive);
        }

        /// <summary>
        /// Gets a list of external lookups.
        /// </summary>
        /// <param name="collectionType">The lookup type.</param>
        /// <param name="includeInactive">Indicates whether inactive lookups should be included in the list.</param>
        /// <param name="parentID">The unique identifier of the parent lookup.</param>
        /// <returns></returns>
        public List<DOLookupExternal> GetLookupExternalsCachedByParentID(LookupExternal collectionType, bool includeInactive, int parentID)
        {
            // parentID limits the cached list to entries under one parent lookup.
            return CurrentBRLookup.GetLookupExternalsCachedByParentID(collectionType, includeInactive, parentID);
        }

        /// <summary>
        /// Saves a list of external lookups.
        /// </summary>
        /// <param name="collectionType">The lookup type.</param>
        /// <param name="lookups">The list of names of lookups.</param>
        public void SaveLookupExternals(LookupExternal collectionType, List<DOLookupExternal> lookups)
        {
            // The business call takes a fourth argument that this endpoint always sends as 0.
            CurrentBRLookup.SaveLookupExternals(collectionType, lookups, 0);
        }
        /// <summary>
        /// Saves a list of external lookups.
        /// </summary>
        /// <param name="collectionType">The lookup type.</param>
        /// <param name="lookups">The list of names of lookups.</param>
        /// <param name="cacheConstant"></param>
        public void SaveLookupExternalsCache(LookupExternal collectionType, List<DOLookupExternal> lookups, string cacheConstant)
        {
            // Like SaveLookupExternals, this always sends 0 as the last argument. cacheConstant
            // names which cache entry the save applies to.
            CurrentBRLookup.SaveLookupExternalsCache(collectionType, lookups, cacheConstant, 0);
        }

        /// <summary>
        /// Saves an external lookup.
        /// </summary>
        /// <param name="lookup">The DOLookupExternal object to save.</param>
        /// <param name="lookupType">The lookup type.</param>
        /// <returns></returns>
        public DOLookupExternal SaveLookupExternal(DOLookupExternal lookup, LookupExternal lookupType)
        {
            return CurrentBRLookup.SaveLookupExternal(lookup, lookupType);
        }

        /// <summary>
        /// Saves a new external lookup.
        /// </summary>
        /// <param name="description">The description of the new external lookup.</param>
        /// <param name="lookupType">The lookup type.</param>
        /// <returns></returns>
        public DOLookupExternal SaveLookupExternalNew(string description, LookupExternal lookupType)
        {
            return CurrentBRLookup.SaveLookupExternalNew(description, lookupType);
        }

        /// <summary>
        /// Deletes an external lookup.
        /// </summary>
        /// <param name="lookupExternalID">The unique identifier of the external lookup to delete.</param>
        public void DeleteLookupExternalByLookupID(int lookupExternalID)
        {
            CurrentBRLookup.DeleteLookupExternalByLookupID(lookupExternalID);
        }

        /// <summary>
        /// Deletes an external lookup.
        /// </summary>
        /// <param name="collectionType">The lookup type.</param>
        /// <param name="description">The description.</param>
        /// <param name="invalidateCacheList">is to make sure we are flushing the cache.</param>
        /// <param name="cacheConstant">Constant for the cache - IE CacheManagement.CACHE_APPLICATIONSETTING.</param>
        public void DeleteLookupExternalByDescription(LookupExternal collectionType, string description, bool invalidateCacheList, string cacheConstant)
        {
            // invalidateCacheList and cacheConstant are passed through unchanged. Whether a cache
            // is cleared depends on what the caller sends.
            CurrentBRLookup.DeleteLookupExternalByDescription(collectionType, description, invalidateCacheList, cacheConstant);
        }

        /// <summary>
        /// Determines whether an external lookup can be deleted.
        /// </summary>
        /// <param name="lookupType">The lookup type.</param>
        /// <param name="lookup">The DOLookupExternal object to check.</param>
        public void CanDeleteLookupExternal(LookupExternal lookupType, DOLookupExternal lookup)
        {
            // Returns nothing. Any outcome comes only from what the business call does, not from a
            // return value.
            CurrentBRLookup.CanDeleteLookupExternal(lookupType, lookup);
        }

        /// <summary>
        /// Determines whether a lookup code is unique.
        /// </summary>
        /// <param name="lookupType">The lookup type.</param>
        /// <param name="codeToCheck">The unique code of the external lookup.</param>
        /// <param name="lookupID">The unique identifier of the external lookup.</param>
        /// <returns>True if the code is unique, otherwise false.</returns>
        public bool IsLookupExternalCodeUnique(LookupExternal lookupType, string codeToCheck, int lookupID)
        {
            // lookupID is passed along with the code, so the uniqueness check can tell which
            // existing entry the code belongs to.
            return CurrentBRLookup.IsLookupExternalCodeUnique(lookupType, codeToCheck, lookupID);
        }

        /// <summary>
        /// Determines whether a staff department can be deleted.
        /// </summary>
        /// <param name="departmentID">The unique identifier of a staff department.</param>
        /// <returns></returns>
        public bool CanDeleteStaffDepartment(int departmentID)
        {
            return CurrentBRLookup.CanDeleteStaffDepartment(departmentID);
        }

        #region DynamicLookup

        /// <summary>
        /// Gets a list of internal lookups.
        /// </summary>
        /// <param name="collectionID"></param>
        /// <returns></returns>
        public List<DOLookupInternal> GetLookupInternals(LookupInternal collectionID)
        {
            return CurrentBRLookup.GetLookupInternals(collectionID);
        }

        /// <summary>
        /// Gets a list of internal lookups.
        /// </summary>
        /// <param name="collectionID"></param>
        /// <returns></returns>
        public List<DOLookupInternal> GetLookupInternalsCached(LookupInternal collectionID)
        {
            // The cached version of GetLookupInternals. It takes the same argument.
            return CurrentBRLookup.GetLookupInternalsCached(collectionID);
        }

        #endregion

    }
}
