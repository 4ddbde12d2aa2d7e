/*
 * Builds the VAT summary entity for one document. The request supplies the document family, the
 * exchange data and a serialized document footer, and the result of CastellettoIvaDataLayer.Read
 * is returned as is.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;

using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Operativi
{
    public class CastellettoIvaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName) => typeof(CastellettoIva);
        protected override Type GetGenericParameterType(string ediName) => typeof(CastellettoIvaParamEntity);

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            var entityFilter = this.EDIParam as CastellettoIvaParamEntity;
            var dl = this.CreateDataLayer<CastellettoIvaDataLayer>("CastellettoIvaDataLayer");
            // The footer arrives as a data-contract string; if it deserializes to another type,
            // the as-cast gives null and Read receives null.
            var codaDocumento = SerializeHelper.DataContractDeserialize(entityFilter.CodaDocumento) as CodaDocumentoOperativo;
            return dl.Read(entityFilter.TipoFamiglia, entityFilter.CambioDocumentoEDI, codaDocumento);
        }
    }
}
