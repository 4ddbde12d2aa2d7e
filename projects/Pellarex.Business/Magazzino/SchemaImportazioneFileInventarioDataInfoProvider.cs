/*
 * Adapts the common import-schema provider for inventory files: it reports SchemaImportazioneFile
 * as the entity type, gives no generic parameter type, and leaves creation to the base provider
 * unchanged.
 */
namespace Pellarex.Magazzino
{
    public class SchemaImportazioneFileInventarioDataInfoProvider : Pellarex.Common.SchemaImportazioneFileDataInfoProvider
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof (Pellarex.Common.SchemaImportazioneFile);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            return base.CreateEDI(entityName);
        }

    }
}
