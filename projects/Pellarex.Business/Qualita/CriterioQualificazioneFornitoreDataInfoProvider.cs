/*
 * Reads one supplier qualification criterion, with its price, punctuality and quality index
 * points, into a CriterioQualificazioneFornitore entity.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita
{
	public class CriterioQualificazioneFornitoreDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(CriterioQualificazioneFornitore);
		}

		protected override Type? GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			var db = DataDBFactory.DBCreate();

			string query = @"select CodClasse,Descrizione,PuntiIndicePrezzo,PuntiIndicePuntualita,PuntiIndiceQualita,QuestionariAnagrafici,CodCatFornitore from QLTCriteriQualFornitori where CodClasse = @CriterioQualificazione";
            // The key comes from a parameter named CriterioQualificazione, which is compared with
            // CodClasse.
            return db.ExecuteRead<CriterioQualificazioneFornitore>(query, this.Parameters);
		}
	}
}
