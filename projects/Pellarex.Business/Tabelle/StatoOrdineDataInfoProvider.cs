/*
 * Reads one order state from STDStatoOrdine, matched only on @IdStato from Parameters. The
 * IdStato, Descrizione and TipoOrdine columns are mapped onto a StatoOrdine.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class StatoOrdineDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// The name argument is not used; this provider always declares StatoOrdine.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(StatoOrdine);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = this.Parameters;
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("SELECT IdStato, Descrizione, TipoOrdine FROM STDStatoOrdine WHERE IdStato = @IdStato");

            return dataDB.ExecuteRead<StatoOrdine>(sbQuery.ToString(), parameters);
        }
    }
}
