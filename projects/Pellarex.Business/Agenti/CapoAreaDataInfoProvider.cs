/*
 * Loads the area-manager link of one agent: CreateEDI reads IdCapoArea and PercProvvCapoArea from
 * STDAnagraficaAgenti and maps the row to a CapoAreaAgente, whatever entity name is requested.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Agenti
{
	public class CapoAreaDataInfoProvider : EntityDataInfoProviderBase
	{
		#region EntityProviderBase
		protected override Type GetEDIType(string EDIName)
		{
		    return typeof(CapoAreaAgente);
		}
		protected override Type GetGenericParameterType(string ediName)
		{
            return null;
		}
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
            StringBuilder sq = new StringBuilder();

            sq.Append("SELECT IdCapoArea, PercProvvCapoArea FROM STDAnagraficaAgenti ");
            sq.Append("WHERE IdAnagrafica = @IdAgente ");

            // The inherited Parameters collection is passed unchanged, so it must supply @IdAgente
            // for the WHERE clause.
            return DataDBFactory.DBCreate().ExecuteRead<CapoAreaAgente>(sq.ToString(), Parameters);
        }
        #endregion
    }
}
