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
    public class BRCustomField : BRBase
    {
        public DOCustomField CreateCustomField(MellelixEntity entity, int fixedAssetTypeID)
        {
            throw new NotImplementedException();
        }

        public DOCustomField GetCustomField(int fieldID)
        {
            throw new NotImplementedException();
        }

        public IList<DOCustomFieldValue> GetCustomFieldValues(int entityID, MellelixEntity entity, bool includeEmpty)
        {
            throw new NotImplementedException();
        }

        public IList<DOCustomField> GetCustomFields(MellelixEntity entity, int fixedAssetTypeID, bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public IList<DOCustomField> GetCustomFieldsDisplayable(MellelixEntity entityType)
        {
            throw new NotImplementedException();
        }

        public IList<DOCustomFieldValue> GetFixedAssetCustomFieldValues(int entityID, int fixedAssetTypeID, bool includeEmpty)
        {
            throw new NotImplementedException();
        }

        public void PurgeCustomField(DOCustomField customField)
        {
            throw new NotImplementedException();
        }

        public DOCustomField SaveCustomField(DOCustomField customField)
        {
            throw new NotImplementedException();
        }
    }
}
