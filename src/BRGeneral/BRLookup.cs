/*
 * Serves lookup data: standard note texts per entity, the country list, external lookups stored as
 * DOLookupExternal rows split by LookupType, and internal lookups read from enumerations. External
 * lookups are read either straight from storage or from one cache entry, "LookupExternal", that
 * holds rows of every type, active or not. Saving or deleting a lookup here clears that entry, so
 * the next cached read reloads it. Deletion is guarded while child lookups or the records listed
 * in _lookupUses still point at the lookup. Internal lookups come from the enum named after the
 * LookupInternal value in the Mellelix.CommonUtilities namespace of GlobalConstants' assembly,
 * each member giving its int value and its name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;

namespace Mellelix.BRGeneral
{
    public class BRLookup : BRBase
    {
        #region Standard notes

        public DONoteValue CreateStandardNote(MellelixEntity entity) => New<DONoteValue>(n => { n.Entity = entity; n.IsStandard = true; });

        public List<DONoteValue> GetStandardNotes(MellelixEntity entity) => List<DONoteValue>(n => n.IsStandard && n.Entity == entity);

        public DONoteValue GetStandardNote(int noteValueId) => Get<DONoteValue>(noteValueId);

        public void SaveStandardNote(DONoteValue noteValue)
        {
            // Blank or whitespace-only text is refused before saving.
            Require(!string.IsNullOrWhiteSpace(noteValue.Note), "A standard note needs a text.");
            Save(noteValue);
        }

        public void DeleteStandardNote(DONoteValue noteValue) => Delete<DONoteValue>(noteValue.NoteValueID);

        /// <summary>
        /// Sorted by name, not by ID.
        /// </summary>
        public List<DOCountry> GetCountries() => List<DOCountry>().OrderBy(c => c.CountryName).ToList();

        #endregion

        #region External lookups

        // The records that point at a lookup of each type, as "class.property".
        private static readonly Dictionary<LookupExternal, string[]> _lookupUses = new Dictionary<LookupExternal, string[]>
        {
            { LookupExternal.Branch, new[] { "DOFinJournal.BranchID", "DOFinAccountBudget.BranchID" } },
            { LookupExternal.Department, new[] { "DOFixedAsset.DepartmentID" } },
            { LookupExternal.StaffDepartment, new[] { "DOStaffMember.DepartmentID" } },
            { LookupExternal.CustomerGroup, new[] { "DOCustomer.CustomerGroupID" } },
            { LookupExternal.CustomerType, new[] { "DOCustomer.CustomerTypeID" } },
            { LookupExternal.PaymentMethod, new[] { "DOFinDailyBanking.PaymentMethodID" } },
            { LookupExternal.PaymentGroup, new[] { "DOFinDailyBanking.PaymentGroupID" } },
            { LookupExternal.Depreciation, new[] { "DOFixedAssetTransaction.DepreciationID" } },
            { LookupExternal.BudgetType, new[] { "DOFinAccountBudget.BudgetTypeID" } }
        };

        /// <summary>
        /// SaveLookupExternal sets the type again, overwriting this one.
        /// </summary>
        public DOLookupExternal CreateLookupExternal(LookupExternal collectionType) => New<DOLookupExternal>(l => l.LookupType = collectionType);

        /// <summary>
        /// The cached path filters by type and activity itself; the direct path filters activity
        /// here. Either way the first match in description order is returned, or null. Empty codes
        /// are not checked for uniqueness, so several lookups can share one.
        /// </summary>
        public DOLookupExternal GetLookupExternalByCode(LookupExternal lookupType, string code, bool fromCache, bool includeInactive) =>
            (fromCache ? GetLookupExternalsCached(lookupType, includeInactive) : GetLookupExternals(lookupType).Where(l => l.IsActive || includeInactive)).FirstOrDefault(l => l.Code == code);

        /// <summary>
        /// The cache holds every lookup of every type, inactive ones too, so both paths can return
        /// an inactive lookup.
        /// </summary>
        public DOLookupExternal GetLookupExternalByID(int lookupExternalID, bool fromCache) =>
            fromCache ? Cached("LookupExternal", () => List<DOLookupExternal>()).FirstOrDefault(l => l.LookupExternalID == lookupExternalID) : Get<DOLookupExternal>(lookupExternalID);

        public DOLookupExternal GetLookupExternal(LookupExternal collectionType, string description) => First<DOLookupExternal>(l => l.LookupType == collectionType && l.Description == description);

        /// <summary>
        /// Inactive lookups are included.
        /// </summary>
        public List<DOLookupExternal> GetLookupExternals(LookupExternal collectionID) => List<DOLookupExternal>(l => l.LookupType == collectionID).OrderBy(l => l.Description).ToList();

        public List<DOLookupExternal> GetLookupExternalsCached(LookupExternal collectionType, bool includeInactive) =>
            Cached("LookupExternal", () => List<DOLookupExternal>()).Where(l => l.LookupType == collectionType && (l.IsActive || includeInactive)).OrderBy(l => l.Description).ToList();

        /// <summary>
        /// ParentID is matched after the active filter, so inactive children are dropped unless
        /// includeInactive is set.
        /// </summary>
        public List<DOLookupExternal> GetLookupExternalsCachedByParentID(LookupExternal collectionType, bool includeInactive, int parentID) =>
            GetLookupExternalsCached(collectionType, includeInactive).Where(l => l.ParentID == parentID).ToList();

        public void SaveLookupExternals(LookupExternal collectionType, List<DOLookupExternal> lookups, int parentID)
        {
            foreach (var lookup in lookups)
            {
                // A parentID of zero or less keeps each lookup's own ParentID.
                if (parentID > 0)
                    lookup.ParentID = parentID;
                SaveLookupExternal(lookup, collectionType);
            }
        }

        public void SaveLookupExternalsCache(LookupExternal collectionType, List<DOLookupExternal> lookups, string cacheConstant, int parentID)
        {
            // SaveLookupExternal already clears "LookupExternal" for each lookup. This also clears
            // the caller's own cache key once, after all are saved.
            SaveLookupExternals(collectionType, lookups, parentID);
            ClearCache(cacheConstant);
        }

        public DOLookupExternal SaveLookupExternal(DOLookupExternal lookup, LookupExternal lookupType)
        {
            // The type is set before the code check, so uniqueness is tested within the type being
            // saved, whatever type the object held.
            lookup.LookupType = lookupType;
            Require(!string.IsNullOrWhiteSpace(lookup.Description), "A lookup needs a description.");
            // Codes must be unique only within one type, and only when present. The lookup's own
            // ID is excluded, so resaving it keeps its code.
            Require(string.IsNullOrEmpty(lookup.Code) || IsLookupExternalCodeUnique(lookupType, lookup.Code, lookup.LookupExternalID), "The code " + lookup.Code + " is already in use.");
            Save(lookup);
            ClearCache("LookupExternal");
            return lookup;
        }

        public DOLookupExternal SaveLookupExternalNew(string description, LookupExternal lookupType) => SaveLookupExternal(New<DOLookupExternal>(l => l.Description = description), lookupType);

        public void DeleteLookupExternalByLookupID(int lookupExternalID)
        {
            var lookup = Get<DOLookupExternal>(lookupExternalID);
            // The stored type, not one from a caller, selects which uses to check.
            CanDeleteLookupExternal(lookup.LookupType, lookup);
            Delete<DOLookupExternal>(lookupExternalID);
            ClearCache("LookupExternal");
        }

        public void DeleteLookupExternalByDescription(LookupExternal collectionType, string description, bool invalidateCacheList, string cacheConstant)
        {
            DeleteLookupExternalByLookupID(GetLookupExternal(collectionType, description).LookupExternalID);
            // The extra key is cleared only when asked; "LookupExternal" is already cleared by the
            // delete.
            if (invalidateCacheList)
                ClearCache(cacheConstant);
        }

        // Throws when a record or a child lookup still uses the lookup.
        public void CanDeleteLookupExternal(LookupExternal lookupType, DOLookupExternal lookup)
        {
            string[] uses;
            // && binds tighter than ||, so child lookups are checked first and the use list only
            // when there are none. A type absent from _lookupUses is checked for children only.
            // For example, Depreciation lookup 5 is in use while any DOFixedAssetTransaction has
            // DepreciationID 5.
            var inUse = Exists<DOLookupExternal>(l => l.ParentID == lookup.LookupExternalID) || _lookupUses.TryGetValue(lookupType, out uses) && uses.Any(use => IsUsed(use, lookup.LookupExternalID));
            Require(!inUse, "The lookup " + lookup.Description + " is in use and cannot be deleted.");
        }

        /// <summary>
        /// The lookup's own ID is left out, so its current code counts as unique.
        /// </summary>
        public bool IsLookupExternalCodeUnique(LookupExternal lookupType, string codeToCheck, int lookupID) =>
            !Exists<DOLookupExternal>(l => l.LookupType == lookupType && l.Code == codeToCheck && l.LookupExternalID != lookupID);

        /// <summary>
        /// Looks only at staff members' DepartmentID.
        /// </summary>
        public bool CanDeleteStaffDepartment(int departmentID) => !Exists<DataObjects.Staff.DOStaffMember>(s => s.DepartmentID == departmentID);

        #endregion

        #region Internal lookups

        // The values of the enumeration that the LookupInternal value names.
        public List<DOLookupInternal> GetLookupInternals(LookupInternal collectionID) =>
            Enum.GetValues(typeof(GlobalConstants).Assembly.GetType("Mellelix.CommonUtilities." + collectionID)).Cast<object>()
                .Select(v => new DOLookupInternal { Value = (int)v, Description = v.ToString() }).ToList();

        /// <summary>
        /// Each collection is cached under its own key, "LookupInternal." plus its name, so
        /// collections do not overwrite one another.
        /// </summary>
        public List<DOLookupInternal> GetLookupInternalsCached(LookupInternal collectionID) => Cached("LookupInternal." + collectionID, () => GetLookupInternals(collectionID));

        #endregion
    }
}
