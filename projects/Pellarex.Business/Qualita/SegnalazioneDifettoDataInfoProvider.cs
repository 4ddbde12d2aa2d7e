/*
 * Reads the defect and nonconformity report linked to one report row into a
 * SegnalazioneDifettiNonConformita entity.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita
{
	public class SegnalazioneDifettoDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(SegnalazioneDifettiNonConformita);
		}

		protected override Type? GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			var ediParameters = Parameters;

			var db = DataDBFactory.DBCreate();

			// The record is found by the linked report id and row id together, so Parameters must
			// contain both IdRapportoLink and IdRigaRapportoLink.
			string query = @"SELECT * FROM QLTSegnalazioneDifettiNonConformita WHERE IdRapportoLink = @IdRapportoLink AND IdRigaRapportoLink = @IdRigaRapportoLink";
			return db.ExecuteRead<SegnalazioneDifettiNonConformita>(query, this.Parameters);
		}
	}
}
