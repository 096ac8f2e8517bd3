/*
 * Declares the WCF contract for lookup lists: standard notes, countries, external lookups grouped
 * by LookupExternal type, and internal lookups grouped by LookupInternal. Several reads come in
 * both cached and uncached forms, chosen through fromCache flags or Cached suffixes. Some saves
 * and deletes take a cacheConstant string as well.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;

namespace Mellelix.BFProxy
{
    [ServiceContract]
    public interface IBFLookup
    {
        [OperationContract] void Ping();
        [OperationContract] DONoteValue CreateStandardNote(MellelixEntity entity);
        [OperationContract] List<DONoteValue> GetStandardNotes(MellelixEntity entity);
        [OperationContract] DONoteValue GetStandardNote(int noteValueId);
        [OperationContract] void SaveStandardNote(DONoteValue noteValue);
        [OperationContract] void DeleteStandardNote(DONoteValue noteValue);
        [OperationContract] List<DOCountry> GetCountries();
        [OperationContract] DOLookupExternal CreateLookupExternal(LookupExternal collectionType);
        [OperationContract] DOLookupExternal GetLookupExternalByCode(LookupExternal lookupType, string code, bool fromCache, bool includeInactive);
        /// <summary>
        /// The fromCache flag lets one operation serve both paths, because WCF forbids overloads
        /// and a second form would need its own name.
        /// </summary>
        [OperationContract] DOLookupExternal GetLookupExternalByID(int lookupExternalID, bool fromCache);
        [OperationContract] DOLookupExternal GetLookupExternal(LookupExternal collectionType, string description);
        [OperationContract] List<DOLookupExternal> GetLookupExternals(LookupExternal collectionID);
        [OperationContract] List<DOLookupExternal> GetLookupExternalsCached(LookupExternal collectionType, bool includeInactive);
        [OperationContract] List<DOLookupExternal> GetLookupExternalsCachedByParentID(LookupExternal collectionType, bool includeInactive, int parentID);
        [OperationContract] void SaveLookupExternals(LookupExternal collectionType, List<DOLookupExternal> lookups);
        [OperationContract] void SaveLookupExternalsCache(LookupExternal collectionType, List<DOLookupExternal> lookups, string cacheConstant);
        [OperationContract] DOLookupExternal SaveLookupExternal(DOLookupExternal lookup, LookupExternal lookupType);
        [OperationContract] DOLookupExternal SaveLookupExternalNew(string description, LookupExternal lookupType);
        [OperationContract] void DeleteLookupExternalByLookupID(int lookupExternalID);
        [OperationContract] void DeleteLookupExternalByDescription(LookupExternal collectionType, string description, bool invalidateCacheList, string cacheConstant);
        /// <summary>
        /// Returns void, so a refusal can only reach the caller as a fault, whereas
        /// CanDeleteStaffDepartment answers with a bool.
        /// </summary>
        [OperationContract] void CanDeleteLookupExternal(LookupExternal lookupType, DOLookupExternal lookup);
        [OperationContract] bool IsLookupExternalCodeUnique(LookupExternal lookupType, string codeToCheck, int lookupID);
        [OperationContract] bool CanDeleteStaffDepartment(int departmentID);
        [OperationContract] List<DOLookupInternal> GetLookupInternals(LookupInternal collectionID);
        [OperationContract] List<DOLookupInternal> GetLookupInternalsCached(LookupInternal collectionID);
    }
}
