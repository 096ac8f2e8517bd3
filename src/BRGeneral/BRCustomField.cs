/*
 * Manages user-defined fields per entity, optionally narrowed to a fixed asset type, and the
 * values saved for each entity record. SaveCustomField requires a name that is unique within its
 * entity and asset type. GetValues pairs each active field with the record's saved value, or an
 * unsaved empty one. PurgeCustomField removes a field together with all its values.
 */
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;

namespace Mellelix.BRGeneral
{
    public class BRCustomField : BRBase
    {
        /// <summary>
        /// New fields start out displayable.
        /// </summary>
        public DOCustomField CreateCustomField(MellelixEntity entity, int fixedAssetTypeID) =>
            New<DOCustomField>(f => { f.Entity = entity; f.FixedAssetTypeID = fixedAssetTypeID; f.IsDisplayable = true; });

        public DOCustomField GetCustomField(int fieldID) => Get<DOCustomField>(fieldID);

        public DOCustomField SaveCustomField(DOCustomField customField)
        {
            Require(!string.IsNullOrWhiteSpace(customField.FieldName), "A custom field needs a name.");
            // The uniqueness check leaves out the field's own ID, so saving an existing field
            // again with the same name passes.
            Require(!Exists<DOCustomField>(f => f.Entity == customField.Entity && f.FixedAssetTypeID == customField.FixedAssetTypeID && f.FieldName == customField.FieldName
                && f.CustomFieldID != customField.CustomFieldID), "The custom field " + customField.FieldName + " already exists.");
            return Save(customField);
        }

        // A fixedAssetTypeID of 0 or less takes the fields of every type.
        public IList<DOCustomField> GetCustomFields(MellelixEntity entity, int fixedAssetTypeID, bool includeInactive) =>
            List<DOCustomField>(f => f.Entity == entity && (fixedAssetTypeID <= 0 || f.FixedAssetTypeID == fixedAssetTypeID) && (f.IsActive || includeInactive));

        /// <summary>
        /// Only fields that are both displayable and active are returned.
        /// </summary>
        public IList<DOCustomField> GetCustomFieldsDisplayable(MellelixEntity entityType) => List<DOCustomField>(f => f.Entity == entityType && f.IsDisplayable && f.IsActive);

        public void PurgeCustomField(DOCustomField customField)
        {
            Run(null, s =>
            {
                // The values are deleted before the field, in the same session.
                s.Query<DOCustomFieldValue>().Where(v => v.CustomFieldID == customField.CustomFieldID).ToList().ForEach(s.Delete);
                Delete<DOCustomField>(customField.CustomFieldID, s);
            });
        }

        // A value for each active field: the saved one, or (when includeEmpty) a new empty one.
        private IList<DOCustomFieldValue> GetValues(IList<DOCustomField> fields, int entityID, MellelixEntity entity, bool includeEmpty)
        {
            var saved = List<DOCustomFieldValue>(v => v.EntityID == entityID && v.Entity == entity);
            // The output follows the order of the fields list. With includeEmpty false, fields
            // with no saved value are simply dropped.
            return fields.Select(f => saved.FirstOrDefault(v => v.CustomFieldID == f.CustomFieldID) ?? (includeEmpty ? New<DOCustomFieldValue>(v =>
            {
                v.CustomFieldID = f.CustomFieldID;
                v.Entity = entity;
                v.EntityID = entityID;
                v.FieldName = f.FieldName;
            }) : null)).Where(v => v != null).ToList();
        }

        /// <summary>
        /// Passing 0 as the type takes fields of every fixed asset type.
        /// </summary>
        public IList<DOCustomFieldValue> GetCustomFieldValues(int entityID, MellelixEntity entity, bool includeEmpty) =>
            GetValues(GetCustomFields(entity, 0, false), entityID, entity, includeEmpty);

        public IList<DOCustomFieldValue> GetFixedAssetCustomFieldValues(int entityID, int fixedAssetTypeID, bool includeEmpty) =>
            GetValues(GetCustomFields(MellelixEntity.FixedAsset, fixedAssetTypeID, false), entityID, MellelixEntity.FixedAsset, includeEmpty);
    }
}
