/*
 * Declares the WCF contract for custom fields and their values, keyed by MellelixEntity and, for
 * fixed assets, by fixedAssetTypeID. Several results are declared as IList<T>, so callers receive
 * whatever implementation the serializer builds and should not assume List<T>.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;

namespace Mellelix.BFProxy
{
    [ServiceContract]
    public interface IBFCustomField
    {
        [OperationContract] IList<DOCustomFieldValue> GetFixedAssetCustomFieldValues(int entityID, int fixedAssetTypeID);
        [OperationContract] IList<DOCustomField> GetCustomFields(MellelixEntity entity, int fixedAssetTypeID);
        [OperationContract] DOCustomField SaveCustomField(DOCustomField customField);
        [OperationContract] DOCustomField CreateCustomField(MellelixEntity entity, int fixedAssetTypeID);
        [OperationContract] void PurgeCustomField(DOCustomField customField);
        [OperationContract] void Ping();
        [OperationContract] IList<DOCustomFieldValue> GetCustomFieldValues(int entityID, MellelixEntity entity);
        [OperationContract] DOCustomField GetCustomField(int fieldID);
        [OperationContract] IList<DOCustomField> GetCustomFieldsDisplayable(MellelixEntity entityType);
    }
}
