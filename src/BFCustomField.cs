using System.Collections.Generic;

using System.ServiceModel;

using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.BRGeneral;
using Mellelix.BFProxy;


namespace Mellelix.BFImplementation
{
    /// <summary>
    /// PerCall gives each call a new instance, so the cached business object lives for one call
    /// only.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    [System.Diagnostics.DebuggerStepThrough]
    public class BFCustomField : BFBase, IBFCustomField
    {
        private BRCustomField _currentBRCustomField;
        /// <summary>
        /// Built on first use. No lock is needed because PerCall gives each instance a single call.
        /// </summary>
        BRCustomField CurrentBRCustomField
        {
            get
            {
                if (_currentBRCustomField == null)
                {
                    _currentBRCustomField = new BRCustomField();
                }

                return _currentBRCustomField;
            }
        }

        /// <summary>
        /// Gets a list of all fixed asset custom field values.
        /// </summary>
        /// <param name="entityID">The unique identifier of a transaction line.</param>
        /// <param name="fixedAssetTypeID">The unique identifier of the mellelix entity type.</param>
        /// <returns></returns>
        public IList<DOCustomFieldValue> GetFixedAssetCustomFieldValues(int entityID, int fixedAssetTypeID)
        {
            // The business call takes a third argument that this endpoint always sets to true.
            // Callers cannot change it.
            return CurrentBRCustomField.GetFixedAssetCustomFieldValues(entityID, fixedAssetTypeID, true);
        }

        /// <summary>
        /// Gets a list of all custom fields.
        /// </summary>
        /// <param name="entity">The entity type.</param>
        /// <param name="fixedAssetTypeID">The unique identifier of the mellelix entity type.</param>
        /// <returns></returns>
        public IList<DOCustomField> GetCustomFields(MellelixEntity entity, int fixedAssetTypeID)
        {
            // The third argument is always true here, as in the other custom field reads.
            return CurrentBRCustomField.GetCustomFields(entity, fixedAssetTypeID, true);
        }

        /// <summary>
        /// Saves a custom field.
        /// </summary>
        /// <param name="customField">The DOCustomField object to save.</param>
        /// <returns>The saved DOCustomField object.</returns>
        public DOCustomField SaveCustomField(DOCustomField customField)
        {
            return CurrentBRCustomField.SaveCustomField(customField);
        }

        /// <summary>
        /// Creates a new custom field.
        /// </summary>
        /// <param name="entity">The entity type.</param>
        /// <param name="fixedAssetTypeID">The unique identifier of the fixed asset type.</param>
        /// <returns>A DOCustomField object.</returns>
        public DOCustomField CreateCustomField(MellelixEntity entity, int fixedAssetTypeID)
        {
            return CurrentBRCustomField.CreateCustomField(entity, fixedAssetTypeID);
        }


        /// <summary>
        /// Deletes a custom field.
        /// </summary>
        /// <param name="customField">The custom field to delete.</param>
        public void PurgeCustomField(DOCustomField customField)
        {
            CurrentBRCustomField.PurgeCustomField(customField);
        }

        #region IBFBase Members

        public void Ping()
        {
            CurrentBRCustomField.Ping();
        }

        #endregion


        /// <summary>
        /// Gets a list of all custom field values.
        /// </summary>
        /// <param name="entityID">The unique identifier of a transaction line.</param>
        /// <param name="entity">The mellelix entity type.</param>
        /// <returns></returns>
        public IList<DOCustomFieldValue> GetCustomFieldValues(int entityID, MellelixEntity entity)
        {
            // The business call gets a constant true third argument, as in
            // GetFixedAssetCustomFieldValues.
            return CurrentBRCustomField.GetCustomFieldValues(entityID, entity, true);
        }

        public DOCustomField GetCustomField(int fieldID)
        {
            return CurrentBRCustomField.GetCustomField(fieldID);
        }

        public IList<DOCustomField> GetCustomFieldsDisplayable(MellelixEntity entityType)
        {
            return CurrentBRCustomField.GetCustomFieldsDisplayable(entityType);
        }
    }
}
