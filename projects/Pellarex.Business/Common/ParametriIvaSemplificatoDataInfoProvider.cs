/*
 * Returns the rows of COGParametriIva, each with its year and quarterly-VAT flag, as an array of
 * ParametriIvaSemplificato. Unlike the single-row providers, it overrides CreateEDIArray, so
 * callers get one entity per stored year.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
	public class ParametriIvaSemplificatoDataInfoProvider : EntityDataInfoProviderBase
	{
        #region Specifica provider
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ParametriIvaSemplificato);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            StringBuilder query = new StringBuilder();

            // The query has no WHERE clause, so every year on file is returned and Parameters
            // filter nothing.
            query.Append("SELECT Anno, IVATrimestrale FROM COGParametriIva ");
            // The typed list is converted to an EntityDataInfoBase array so that it fits the base
            // class's array contract.
            EntityDataInfoBase[] ediArray = DataDBFactory.DBCreate().ExecuteRead<System.Collections.Generic.List<ParametriIvaSemplificato>>(query.ToString(), Parameters).ToArray();

            return ediArray;
        }

		#endregion
	}
}
