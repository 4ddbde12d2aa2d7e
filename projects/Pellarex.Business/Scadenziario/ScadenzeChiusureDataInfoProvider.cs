/*
 * Builds a Scadenze result of closing items. It collects the document type, document id and
 * deadline id from optional parameters and hands them to ScadenzeDataLayer.ReadChiusure.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Scadenziario
{
    public class ScadenzeChiusureDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(Scadenze);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // A parameter that is absent keeps its default: AltriDocumenti as the document type
            // and zero for both ids. ReadChiusure receives them in the order type, document,
            // deadline.
            TipologiaDocumento tipologiaDocumento = TipologiaDocumento.AltriDocumenti;
            int idDocumento = 0;
            int idScadenza = 0;

            Scadenze scadenze = new Scadenze();
            ScadenzeDataLayer dl = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");

            if (Parameters.FindByName("tipoDocumento") !=null)
                tipologiaDocumento = (TipologiaDocumento)Parameters["tipoDocumento"].Value;
            if (Parameters.FindByName("idDocumento") != null)
                idDocumento = (int)Parameters["idDocumento"].Value;
            if (Parameters.FindByName("idScadenza") != null)
                idScadenza = (int)Parameters["idScadenza"].Value;

            return dl.ReadChiusure(tipologiaDocumento, idDocumento, idScadenza);
        }
    }
}
