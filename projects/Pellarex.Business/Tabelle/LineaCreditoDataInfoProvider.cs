/*
 * Loads one credit line from STDLineeCredito by @idLineaCredito taken from Parameters. It maps
 * IdLineaCredito, TipoRapporto, IdBanca and ImportoCastelletto onto a LineaCredito through a new
 * DataDB instance.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class LineaCreditoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(LineaCredito);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = this.Parameters;
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT IdLineaCredito, TipoRapporto, IdBanca, ImportoCastelletto FROM STDLineeCredito WHERE idLineaCredito = @idLineaCredito ");

            return DataDBFactory.DBCreate().ExecuteRead<LineaCredito>(sb.ToString(), parameters);
        }
    }
}
