/*
 * Loads one offer state from STDStatoOfferta. The state is matched on both IdStatoOfferta and
 * TipoOfferta, so Parameters must supply @IdStatoOfferta and @TipoOfferta together. The
 * IdStatoOfferta, Descrizione and TipoOfferta columns are mapped onto a StatoOfferta.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class StatoOffertaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(StatoOfferta);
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

            sbQuery.Append("SELECT IdStatoOfferta, Descrizione, TipoOfferta FROM STDStatoOfferta WHERE IdStatoOfferta = @IdStatoOfferta AND TipoOfferta = @TipoOfferta");

            return dataDB.ExecuteRead<StatoOfferta>(sbQuery.ToString(), parameters);
        }
    }
}
