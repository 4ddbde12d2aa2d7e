/*
 * Loads a discount category by code. It picks between two tables according to the TipoAnagrafica
 * parameter. Both queries select the same column list and bind @CategoriaSconto, so either branch
 * maps onto CategoriaSconto.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Tabelle
{
    public class CategoriaScontoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CategoriaSconto);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = this.Parameters;
            DataDB dataDB = DataDBFactory.DBCreate();
            string query = "";

            // The TipoAnagrafica parameter must be present and hold a TipoAnagrafica value, or the
            // cast fails. Cliente reads STDCategorieSconti; every other value reads
            // STDCategorieScontiFornitore.
            if ((TipoAnagrafica)parameters["TipoAnagrafica"].Value == TipoAnagrafica.Cliente)
            {
                query = "SELECT CodCatSconto, Descrizione, PercSconto1, TipoSconto1, PercSconto2, TipoSconto2, PercSconto3, TipoSconto3, PercSconto4, TipoSconto4, ScontoAValore, TipoScontoAValore FROM STDCategorieSconti WHERE CodCatSconto = @CategoriaSconto";
            }
            else
            {
                query = "SELECT CodCatSconto, Descrizione, PercSconto1, TipoSconto1, PercSconto2, TipoSconto2, PercSconto3, TipoSconto3, PercSconto4, TipoSconto4, ScontoAValore, TipoScontoAValore FROM STDCategorieScontiFornitore WHERE CodCatSconto = @CategoriaSconto";
            }

            return dataDB.ExecuteRead<CategoriaSconto>(query, parameters);
        }
    }
}
