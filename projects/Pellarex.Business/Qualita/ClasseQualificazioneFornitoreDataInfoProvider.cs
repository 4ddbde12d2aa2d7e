/*
 * Reads one supplier qualification class row from QLTClasseQualFornitori into a
 * ClasseQualificazioneFornitore entity.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita
{
	public class ClasseQualificazioneFornitoreDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(ClasseQualificazioneFornitore);
		}

		protected override Type? GetGenericParameterType(string ediName)
		{
			return null;
		}


		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			var ediParameters = Parameters;

			var db = DataDBFactory.DBCreate();

			string query = @"SELECT *  
                                FROM QLTClasseQualFornitori WHERE CodClasse = @CodClasseQualificazioneFornitore";
			// The caller's parameter is named CodClasseQualificazioneFornitore, but it is matched
			// against the CodClasse column.
			return db.ExecuteRead<ClasseQualificazioneFornitore>(query, this.Parameters);
		}
	}
}
