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
    public class BRLookup : BRBase
    {
        public void CanDeleteLookupExternal(LookupExternal lookupType, DOLookupExternal lookup)
        {
            throw new NotImplementedException();
        }

        public bool CanDeleteStaffDepartment(int departmentID)
        {
            throw new NotImplementedException();
        }

        public DOLookupExternal CreateLookupExternal(LookupExternal collectionType)
        {
            throw new NotImplementedException();
        }

        public DONoteValue CreateStandardNote(MellelixEntity entity)
        {
            throw new NotImplementedException();
        }

        public void DeleteLookupExternalByDescription(LookupExternal collectionType, string description, bool invalidateCacheList, string cacheConstant)
        {
            throw new NotImplementedException();
        }

        public void DeleteLookupExternalByLookupID(int lookupExternalID)
        {
            throw new NotImplementedException();
        }

        public void DeleteStandardNote(DONoteValue noteValue)
        {
            throw new NotImplementedException();
        }

        public List<DOCountry> GetCountries()
        {
            throw new NotImplementedException();
        }

        public DOLookupExternal GetLookupExternal(LookupExternal collectionType, string description)
        {
            throw new NotImplementedException();
        }

        public DOLookupExternal GetLookupExternalByCode(LookupExternal lookupType, string code, bool fromCache, bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public DOLookupExternal GetLookupExternalByID(int lookupExternalID, bool fromCache)
        {
            throw new NotImplementedException();
        }

        public List<DOLookupExternal> GetLookupExternals(LookupExternal collectionID)
        {
            throw new NotImplementedException();
        }

        public List<DOLookupExternal> GetLookupExternalsCached(LookupExternal collectionType, bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public List<DOLookupExternal> GetLookupExternalsCachedByParentID(LookupExternal collectionType, bool includeInactive, int parentID)
        {
            throw new NotImplementedException();
        }

        public List<DOLookupInternal> GetLookupInternals(LookupInternal collectionID)
        {
            throw new NotImplementedException();
        }

        public List<DOLookupInternal> GetLookupInternalsCached(LookupInternal collectionID)
        {
            throw new NotImplementedException();
        }

        public DONoteValue GetStandardNote(int noteValueId)
        {
            throw new NotImplementedException();
        }

        public List<DONoteValue> GetStandardNotes(MellelixEntity entity)
        {
            throw new NotImplementedException();
        }

        public bool IsLookupExternalCodeUnique(LookupExternal lookupType, string codeToCheck, int lookupID)
        {
            throw new NotImplementedException();
        }

        public DOLookupExternal SaveLookupExternal(DOLookupExternal lookup, LookupExternal lookupType)
        {
            throw new NotImplementedException();
        }

        public DOLookupExternal SaveLookupExternalNew(string description, LookupExternal lookupType)
        {
            throw new NotImplementedException();
        }

        public void SaveLookupExternals(LookupExternal collectionType, List<DOLookupExternal> lookups, int parentID)
        {
            throw new NotImplementedException();
        }

        public void SaveLookupExternalsCache(LookupExternal collectionType, List<DOLookupExternal> lookups, string cacheConstant, int parentID)
        {
            throw new NotImplementedException();
        }

        public void SaveStandardNote(DONoteValue noteValue)
        {
            throw new NotImplementedException();
        }
    }
}
