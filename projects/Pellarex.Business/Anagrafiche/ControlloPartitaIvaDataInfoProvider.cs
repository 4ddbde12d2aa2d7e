/*
 * Checks whether a VAT number (PartitaIva) is already registered. It passes the search value, the
 * current IdAnagrafica and the registry type to AnagraficheDataLayer.EsisteAnagrafica and wraps
 * the answer in a ControlloPartitaIva.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Web;

namespace Pellarex.Anagrafiche
{
    public class ControlloPartitaIvaDataInfoProvider : EntityDataInfoProviderBase
    {

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ControlloPartitaIva);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // The casts require IdAnagrafica to hold an int, ValoreCampoRicerca a string and
            // TipoAnagrafica a TipoAnagrafica value; any other type makes the cast throw.
            int idAnagrafica = (int)Parameters["IdAnagrafica"].Value;
            string valoreCampoRicerca = (string)Parameters["ValoreCampoRicerca"].Value;
            Pellarex.Enum.TipoAnagrafica tipoAnagrafica = (Pellarex.Enum.TipoAnagrafica)Parameters["TipoAnagrafica"].Value;

            // EsistePartitaIva is only ever set to true here; otherwise it keeps the value the new
            // object starts with.
            ControlloPartitaIva ritorno = new ControlloPartitaIva();

            if (CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer").EsisteAnagrafica("PartitaIva", idAnagrafica, valoreCampoRicerca, tipoAnagrafica))
            {
                ritorno.EsistePartitaIva = true;
            }
            return ritorno;
        }

    }
}
