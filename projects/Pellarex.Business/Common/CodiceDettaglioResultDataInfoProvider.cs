/*
 * Builds a CodiceDettaglioResult carrying a lot or serial code for an article at a load date,
 * delegating the code generation to NumerazioneLottiMatricoleDataLayer. The "Articolo",
 * "DataCarico" and "TipoDettaglio" parameters must all be supplied before CreateEDI runs.
 */
using System;

using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.Enum;

using Pellarex.Common;


namespace Pellarex.Common
{
    public class CodiceDettaglioResultDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(CodiceDettaglioResult);
        }

        protected override Type GetGenericParameterType(String ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            CodiceDettaglioResult codice = new CodiceDettaglioResult();

            String strArticolo = Parameters.FindByName("Articolo").Value as String;
            // Unboxing to DateTime throws on a null Value, so a load date is mandatory here.
            DateTime dataCarico = (DateTime)Parameters.FindByName("DataCarico").Value;
            TipoDettaglio tipoDettaglio = (TipoDettaglio)Parameters.FindByName("TipoDettaglio").Value;
            
            NumerazioneLottiMatricoleDataLayer DataLayer = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");

            // Lotti reads ParametriLotti; any other TipoDettaglio value reads ParametriMatricole,
            // with the same flag, article and date.
            if (tipoDettaglio == TipoDettaglio.Lotti)
            {
                codice.Codice = DataLayer.GetCodice<ParametriLotti>(true, strArticolo, dataCarico);
            }
            else
            {
                codice.Codice = DataLayer.GetCodice<ParametriMatricole>(true, strArticolo, dataCarico);
            }

            return codice;
        }
    }
}
