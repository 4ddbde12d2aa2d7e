/*
 * Reads one Intrastat delivery condition from STDCondConsegnaIntra. It matches idCondConsegna
 * against @idCondConsegna from the provider's Parameters and maps every column onto a
 * CondizioniConsegnaIntrastat, using a fresh DataDB from DataDBFactory.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class CondizioniConsegnaIntrastatDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CondizioniConsegnaIntrastat);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = this.Parameters;
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT * FROM STDCondConsegnaIntra WHERE idCondConsegna = @idCondConsegna ");

            return DataDBFactory.DBCreate().ExecuteRead<CondizioniConsegnaIntrastat>(sb.ToString(), parameters);
        }
    }
}
