/*
 * Reads the agents-settings row whose IdParametri is 1 from ATTAgentiParametri into a
 * ParametriAgenti. The provider's Parameters are passed along, but the query text references none
 * of them.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
	public class ParametriAgentiDataInfoProvider : EntityDataInfoProviderBase
	{
		#region Specifica provider
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(ParametriAgenti);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			DataParameters dataParameters = this.Parameters;
			StringBuilder query = new StringBuilder();
			query.Append("SELECT * ");
            query.Append("FROM ATTAgentiParametri ");
            // The key is fixed in the text, so every call returns the same row whatever entityName
            // or parameters are given.
            query.Append("WHERE IdParametri = 1 ");

			return DataDBFactory.DBCreate().ExecuteRead<ParametriAgenti>(query.ToString(), dataParameters);
		}
        #endregion
    }
}
