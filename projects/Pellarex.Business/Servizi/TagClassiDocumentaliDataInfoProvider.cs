/*
 * Supplies entity data info for document-class tags, reporting one fixed type and building each
 * instance from the DMSTag row matching @IdTag.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
    public class TagClassiDocumentaliDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            // The name is ignored, so every entity name maps to this type.
            return typeof(TagClassiDocumentaliEntityDataInfo);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = Parameters;
            DataDB db = DataDBFactory.DBCreate();

            TagClassiDocumentaliEntityDataInfo classeEDI = new TagClassiDocumentaliEntityDataInfo();
            string sql = "SELECT TipoDato, TipoControllo, Descrizione FROM DMSTag WHERE IdTag = @IdTag";

            // The @IdTag value is taken from the provider's Parameters, which are passed unchanged
            // to the query.
            return db.ExecuteRead<TagClassiDocumentaliEntityDataInfo>(sql, parameters);
        }
    }
}
