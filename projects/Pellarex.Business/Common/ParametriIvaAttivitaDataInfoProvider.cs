/*
 * Reads the VAT settings of one activity code for the year of a given date from
 * COGParametriIvaAttivitaRighe into a ParametriIvaAttivita. It covers the pro-rata percentage and
 * the plafond amounts. Parameters must supply @dataIva and @codAttivita.
 */
using System;
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;

namespace Pellarex.Common
{
	public class ParametriIvaAttivitaDataInfoProvider : EntityDataInfoProviderBase
	{
        #region Specifica provider
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ParametriIvaAttivita);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }
 
        protected override EntityDataInfoBase CreateEDI( string entityName)
        {
            StringBuilder query = new StringBuilder();
            //Il campo Anno sarà quello dell'anno della Data 
            query.Append("SELECT @dataIva as DataIva, Anno, PercProrata, PlafondDisponibile, PlafondUtilizzato, \r\n" +
                            "                            PlafondResiduo1, PlafondResiduo2\t                    \r\n\t                        FROM COGParametriIvaAttivitaRighe \r\n" +
                            "                            WHERE Anno = YEAR(@dataIva) AND CodAttivita = @codAttivita");

            // The requested date is echoed back as DataIva, so the result carries the date it was
            // asked for. A date in year N matches only the row with Anno = N for that activity.
            // When no such row exists, what comes back depends on ExecuteRead.
            return DataDBFactory.DBCreate().ExecuteRead<ParametriIvaAttivita>(query.ToString(), Parameters);
        }

		#endregion
	}
}
