/*
 * Reads a response set: the header from QLTRispostaTesta and its scoring rows from
 * QLTRispostaRighe, both keyed by @CodRisposta from the caller's Parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita
{
	public class RispostaDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(Risposta);
		}

		protected override Type? GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			var ediParameters = Parameters;

			StringBuilder sql = new StringBuilder();
			sql.Append("SELECT CodRisposta, Descrizione, PunteggioMassimo, UsaPunteggio ");
			sql.Append("FROM QLTRispostaTesta ");
			sql.Append("WHERE CodRisposta = @CodRisposta ");

			var db = DataDBFactory.DBCreate();

			Risposta result = db.ExecuteRead<Risposta>(sql.ToString(), ediParameters);

			//Righe
			sql.Clear();
			sql.Append("SELECT CodRisposta, IdRiga, Punteggio, Semaforo, BloccaChiusura FROM QLTRispostaRighe WHERE CodRisposta = @CodRisposta");

			// The builder was cleared and reused, and the same Parameters bind CodRisposta, so the
			// rows always belong to the header just read.
			result.Righe = db.ExecuteRead<List<RigaRispostaEDI>>(sql.ToString(), ediParameters);

			return result;
		}
	}
}
