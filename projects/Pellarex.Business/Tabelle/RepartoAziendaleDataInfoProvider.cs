/*
 * Loads one company department from STDRepartiAziendali by @CodReparto taken from Parameters. It
 * maps CodReparto, Descrizione and responsabile onto a RepartoAziendale through a fresh DataDB
 * instance.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class RepartoAziendaleDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// The type is fixed to RepartoAziendale, whatever EDIName is passed.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(RepartoAziendale);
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

            sbQuery.Append("SELECT CodReparto, Descrizione, responsabile FROM STDRepartiAziendali WHERE CodReparto = @CodReparto");

            return dataDB.ExecuteRead<RepartoAziendale>(sbQuery.ToString(), parameters);
        }
    }
}
