/*
 * Extension methods on EDIAbstractFactoryBase that fetch quality entities. Each method names an
 * entity as a string, wraps its lookup key in DataParameter values, and returns the result of
 * GetEntityDataInfo<T> for that name without further processing. Single-key lookups pass one
 * DataParameter directly, and two-key lookups build a DataParameters collection. The collaudo
 * detail lookup instead sends a whole parameter entity through the ediParam argument. Because
 * these are extensions, callers invoke them directly on a factory instance.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Qualita
{
    public static class AlbeTorGestioneQualita
    {
		public static Risposta GetRisposta(this EDIAbstractFactoryBase instance, string codice)
		{
			return instance.GetEntityDataInfo<Risposta>("Risposta"
				, new DataParameter("CodRisposta", DataType.String, codice));
		}

		public static Modulo GetModulo(this EDIAbstractFactoryBase instance, int id)
		{
			return instance.GetEntityDataInfo<Modulo>("Modulo"
				, new DataParameter("IdModulo", DataType.String, id));
		}

		/// <summary>
		/// Two-argument overloads pass a DataParameters collection through the named parameters
		/// argument. The entity name stays "Modulo" in every overload, so only the parameter names
		/// (IdModulo, CodModulo, NoRighe, LivelloIspezione) tell the lookups apart.
		/// </summary>
		public static Modulo GetModulo(this EDIAbstractFactoryBase instance, int id, bool noRighe)
		{
			return instance.GetEntityDataInfo<Modulo>("Modulo"
				, parameters: new DataParameters
				{
					new DataParameter("IdModulo", DataType.String, id)
					,new DataParameter("NoRighe", DataType.Boolean, noRighe)
				});
		}

		public static Modulo GetModulo(this EDIAbstractFactoryBase instance, string codice)
		{
			return instance.GetEntityDataInfo<Modulo>("Modulo"
				, new DataParameter("CodModulo", DataType.String, codice));
		}

		/// <summary>
		/// Combines the id with an inspection level code, the same kind of string that
		/// GetLivelloIspezione sends as CodLivelloIspezione.
		/// </summary>
		public static Modulo GetModulo(this EDIAbstractFactoryBase instance, int id, string livelloIspezione)
		{
			return instance.GetEntityDataInfo<Modulo>("Modulo"
				, parameters: new DataParameters
				{
					new DataParameter("IdModulo", DataType.String, id)
					,new DataParameter("LivelloIspezione", DataType.String, livelloIspezione)
				});
		}

		public static Modulo GetModulo(this EDIAbstractFactoryBase instance, string codice, string livelloIspezione)
		{
			return instance.GetEntityDataInfo<Modulo>("Modulo"
				, parameters: new DataParameters
				{
					new DataParameter("CodModulo", DataType.String, codice)
					,new DataParameter("LivelloIspezione", DataType.String, livelloIspezione)
				});
		}

		/// <summary>
		/// The entity name here is "ClasseCollaudo" while the returned type is ClasseCollaudi, so
		/// the name string, not the type name, is what reaches GetEntityDataInfo.
		/// </summary>
		public static ClasseCollaudi GetClasseCollaudo(this EDIAbstractFactoryBase instance, int idClasseCollaudo)
		{
			return instance.GetEntityDataInfo<ClasseCollaudi>("ClasseCollaudo"
				, new DataParameter("IdClasseCollaudo", DataType.Int, idClasseCollaudo));
		}

		public static ClasseQualificazioneFornitore GetClasseQualificazioneFornitore(this EDIAbstractFactoryBase instance, string codClasseQualificazioneFornitore)
		{
			return instance.GetEntityDataInfo<ClasseQualificazioneFornitore>("ClasseQualificazioneFornitore"
				, new DataParameter("CodClasseQualificazioneFornitore", DataType.String, codClasseQualificazioneFornitore));
		}

		/// <summary>
		/// Builds a parameter entity from one selected row and sends it as ediParam rather than as
		/// DataParameter values. Some members are renamed on the way: IdMovMag becomes IdDocumento,
		/// and the inspection fields gain a LivelloIspezione_ prefix, so GradoSeverita lands in
		/// LivelloIspezione_GradoSeverita. A null rigaSelezione throws NullReferenceException at
		/// the first assignment, before any lookup runs.
		/// </summary>
		public static Qualita.DettagliRigaGenerazioneRapportiCollaudoResult GetRigheDettagliRigaGenerazioneRapportiCollaudoResult(this EDIAbstractFactoryBase instance, RigaSelezioneGenerazioneRapportiCollaudo rigaSelezione, DettagliRigaGenerazioneRapportiCollaudoResult dettagliModificatiRighe)
		{
			var paramEntity = new DettagliRigaGenerazioneRapportiCollaudoParamEntity();

			paramEntity.IdDocumento = rigaSelezione.IdMovMag;
			paramEntity.IdRiga = rigaSelezione.IdRiga;
			paramEntity.Quantita = rigaSelezione.Quantita;
			paramEntity.QuantitaBase = rigaSelezione.QuantitaBase;
			paramEntity.LivelloIspezione = rigaSelezione.LivelloIspezione;
			paramEntity.LivelloIspezione_GradoSeverita = rigaSelezione.GradoSeverita;
			paramEntity.LivelloIspezione_TipoCampionamento = rigaSelezione.TipoCampionamento;
			paramEntity.LivelloIspezione_PercCampionamento = rigaSelezione.PercCampionamento;
			paramEntity.LivelloIspezione_NumeroCampioni = rigaSelezione.NumeroCampioni;
			paramEntity.LivelloIspezione_UnitaMisisuraUnita = rigaSelezione.UnitaMisura;
			paramEntity.LivelloIspezione_QuantitaUnita = rigaSelezione.QuantitaUnita;
			paramEntity.LivelloIspezione_PercDifettiRifiuto = rigaSelezione.PercDifettiRifiuto;
			paramEntity.LivelloIspezione_PercDifettiAccettazione = rigaSelezione.PercDifettiAccettazione;
			paramEntity.LivelloIspezione_TipoQuantitaApplicazioneRegole = rigaSelezione.TipoQuantitaApplicazioneRegole;
			// dettagliModificatiRighe is attached as given, and it has the same type this method
			// returns, so a caller can pass back a result it received earlier.
			paramEntity.DettagliModificati = dettagliModificatiRighe;		

			return instance.GetEntityDataInfo<DettagliRigaGenerazioneRapportiCollaudoResult>("DettagliRigaGenerazioneRapportiCollaudoResult"
				, ediParam: paramEntity
				);
		}

		public static LivelloIspezione GetLivelloIspezione(this EDIAbstractFactoryBase instance, string codLivelloIspezione)
		{
			return instance.GetEntityDataInfo<LivelloIspezione>("LivelloIspezione"
				, new DataParameter("CodLivelloIspezione", DataType.String, codLivelloIspezione));
		}

		/// <summary>
		/// Looks the record up by report id and row id together, under the names of the
		/// IdRapportoLink and IdRigaRapportoLink columns of SegnalazioneDifettiNonConformita.
		/// </summary>
		public static SegnalazioneDifettiNonConformita GetSegnalazioneDifettiNonConformita(this EDIAbstractFactoryBase instance, int idRapporto, int idRiga)
		{
			var parameters = new DataParameters();
			parameters.Add(new DataParameter("IdRapportoLink", DataType.Int, idRapporto));
			parameters.Add(new DataParameter("IdRigaRapportoLink", DataType.Int, idRiga));

			return instance.GetEntityDataInfo<SegnalazioneDifettiNonConformita>("SegnalazioneDifettiNonConformita"
				, parameters);
		}

		public static CategoriaFasiCollaudo GetCategoriaFasiCollaudo(this EDIAbstractFactoryBase instance, string categoriaFasiCollaudo)
		{
			var parameters = new DataParameters();
			parameters.Add(new DataParameter("CodCategoriaFasiCollaudo", DataType.String, categoriaFasiCollaudo));
			return instance.GetEntityDataInfo<CategoriaFasiCollaudo>("CategoriaFasiCollaudo"
				, parameters);
		}

		/// <summary>
		/// The key goes under the name CriterioQualificazione, which matches no Column name
		/// declared on CriterioQualificazioneFornitore.
		/// </summary>
		public static CriterioQualificazioneFornitore GetCriterioQualificazioneFornitore(this EDIAbstractFactoryBase instance, string criterioQualificazione)
		{
			var parameters = new DataParameters();
			parameters.Add(new DataParameter("CriterioQualificazione", DataType.String, criterioQualificazione));
			return instance.GetEntityDataInfo<CriterioQualificazioneFornitore>("CriterioQualificazioneFornitore"
				, parameters);
		}
	}
}
