/*
 * Configures the civil-versus-fiscal comparison and depreciation-deductibility report for the
 * three TipoStampaCespiti kinds handled in its switches. Read sets per-kind defaults on the report
 * entity. GetHeaderSelection, GetFormulas and GetRecordSelections later read those same entity
 * values to build the printed filter summary, the report formulas and the record filters on
 * CSPCespitiInAmmortamento. Each override starts from the base result and only appends to it.
 * Every downcast of Entity depends on TipoStampa matching the concrete entity type.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Cespiti
{
	public class ConfrontoValoriCivilisticiFiscaliReportEngine : InvioMailBaseReportEngine
	{
		protected ConfrontoValoriCivilisticiFiscaliReportEngine(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// Uses as, so a mEntity of another type yields null here and the members below throw
		/// NullReferenceException rather than InvalidCastException.
		/// </summary>
		protected ConfrontoValoriCivilisticiFiscaliReportEntity Entity => mEntity as ConfrontoValoriCivilisticiFiscaliReportEntity;

		/// <summary>
		/// Sets per-report defaults after the base read. The per-year and deductibility reports
		/// start on the current fiscal year from AlbeTor.
		/// </summary>
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);

			Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);

			switch (Entity.TipoStampa)
			{
				// The per-cespite kind keeps whatever EsercizioDa it already has and only forces
				// the civil-depreciation flag on, which makes GetRecordSelections add the
				// AbilitaAmmCivilistico filter unless the user clears it.
				case TipoStampaCespiti.ConfrontoPerCespite:
					((ConfrontoValoriCivFiscCespiteReportEntity)Entity).AbilitaAmmortamentoCivilistico = true;
					break;
				case TipoStampaCespiti.ConfrontoPerEsercizio:
					Entity.EsercizioDa = esercizio.CodiceEsercizio;
					((ConfrontoValoriCivFiscEsercizioReportEntity)Entity).AbilitaAmmortamentoCivilistico = true;
					break;
				case TipoStampaCespiti.DeducibilitaQuoteAmmortamento:
					Entity.EsercizioDa = esercizio.CodiceEsercizio;
					((DeducibilitaQuoteAmmtoReportEntity)Entity).Dettagliata = true;
					break;
			}

			return Entity;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> lst = base.GetHeaderSelection();

			// Kind-specific lines come first in the header, followed by the shared cespite-range,
			// category, class, subclass and acquisition-year lines.
			switch (Entity.TipoStampa)
			{
				case TipoStampaCespiti.DeducibilitaQuoteAmmortamento:
					if (((DeducibilitaQuoteAmmtoReportEntity)Entity).SoloCespitiNonDeducibili)
					{
						lst.Add(new TextItem("Cespiti non interamente Indeducibili", TextItemStyle.Normal));
					}

					if (((DeducibilitaQuoteAmmtoReportEntity)Entity).Dettagliata)
					{
						lst.Add(new TextItem("Dettagliata", TextItemStyle.Normal));
					}
					else
					{
						lst.Add(new TextItem("Sintetica", TextItemStyle.Normal));
					}

					// For the deductibility and per-year kinds the year is printed even when it is
					// 0; only the per-cespite kind treats 0 as no bound.
					lst.Add(new TextItem("Esercizio: {0}", TextItemStyle.Normal, Entity.EsercizioDa.ToString()));
					break;
				case TipoStampaCespiti.ConfrontoPerEsercizio:
					lst.Add(new TextItem("Esercizio: {0}", TextItemStyle.Normal, Entity.EsercizioDa.ToString()));
					break;
				case TipoStampaCespiti.ConfrontoPerCespite:
					// Each bound of the per-cespite range is printed only when non-zero, so a
					// range open on one side shows a single line.
					if (Entity.EsercizioDa != 0)
					{
						lst.Add(new TextItem("Dall'Esercizio: {0}", TextItemStyle.Normal, Entity.EsercizioDa.ToString()));
					}

					if (((ConfrontoValoriCivFiscCespiteReportEntity)Entity).EsercizioA != 0)
					{
						lst.Add(new TextItem("All'Esercizio: {0}", TextItemStyle.Normal, ((ConfrontoValoriCivFiscCespiteReportEntity)Entity).EsercizioA.ToString()));
					}
					break;
			}

			if (!string.IsNullOrWhiteSpace(Entity.DalCespite))
			{
				lst.Add(new TextItem("Dal Cespite: {0}", TextItemStyle.Normal, Entity.DalCespite));
			}

			if (!string.IsNullOrWhiteSpace(Entity.AlCespite))
			{
				lst.Add(new TextItem("Al Cespite: {0}", TextItemStyle.Normal, Entity.AlCespite));
			}

			if (!string.IsNullOrWhiteSpace(Entity.Categoria))
			{
				lst.Add(new TextItem("Categoria: {0}", TextItemStyle.Normal, Entity.Categoria));
			}

			if (!string.IsNullOrWhiteSpace(Entity.Classe))
			{
				lst.Add(new TextItem("Classe: {0}", TextItemStyle.Normal, Entity.Classe));
			}

			if (!string.IsNullOrWhiteSpace(Entity.SottoClasse))
			{
				lst.Add(new TextItem("Sottoclasse: {0}", TextItemStyle.Normal, Entity.SottoClasse));
			}

			// 0 means no acquisition-year filter, matching the check in GetRecordSelections.
			if (Entity.AnnoAcquisizione != 0)
			{
				lst.Add(new TextItem("Cespiti acquistati nell'esercizio {0}", TextItemStyle.Normal, Entity.AnnoAcquisizione.ToString()));
			}

			return lst;
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters parameters = base.GetFormulas();

			if (Entity.TipoStampa == TipoStampaCespiti.DeducibilitaQuoteAmmortamento)
			{
				// Sintetica is the negation of Dettagliata, e.g. Dettagliata true gives Sintetica
				// false.
				parameters.Add(new DataParameter("Sintetica", DataType.Boolean, !((DeducibilitaQuoteAmmtoReportEntity)Entity).Dettagliata));
				parameters.Add(new DataParameter("CodEsercizio", DataType.Int, ((DeducibilitaQuoteAmmtoReportEntity)Entity).EsercizioDa));
			}

			return parameters;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters parameters = base.GetRecordSelections();

			// The year is cast to int and turned into a Between on DataAcquisto, bounded by
			// DateUtility's values for month 1 and month 12 of that year.
			if (Entity.AnnoAcquisizione != 0)
			{
				List<DateTime> dates = new List<DateTime>();
				dates.Clear();
				dates.Add(DateUtility.PrimoGiornoMese(1, (int)Entity.AnnoAcquisizione));
				dates.Add(DateUtility.UltimoGiornoMese(12, (int)Entity.AnnoAcquisizione));
				parameters.Add(new DataParameter("DataAcquisto", "DataAcquisto", "CSPCespitiInAmmortamento", DataType.Date,
					Operator.Between, dates));
			}

			// The length passed is the declared string length of AlCespite read from its
			// attribute; the returned list becomes the Between value when both bounds are set.
			var codCespiti = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCespite,
				Entity.AlCespite, EntityHelper.GetStringLenFromAttribute(Entity, "AlCespite"),
				false, "CSPCespitiInAmmortamento", "CodCespite");

			// An empty list from CodBetween adds no CodCespite filter at all. Otherwise only
			// AlCespite gives <=, only DalCespite gives >=, both give Between on the list, and
			// neither adds nothing.
			if (codCespiti.Count > 0)
			{
				if (string.IsNullOrWhiteSpace(Entity.DalCespite))
				{
					if (!string.IsNullOrWhiteSpace(Entity.AlCespite))
					{
						parameters.Add(new DataParameter("CodCespite", "CodCespite", "CSPCespitiInAmmortamento",
							DataType.String, Operator.LessEqual, Entity.AlCespite));
					}
				}
				else
				{
					if (!string.IsNullOrWhiteSpace(Entity.AlCespite))
					{
						parameters.Add(new DataParameter("CodCespite", "CodCespite",
							"CSPCespitiInAmmortamento", DataType.String,
							Operator.Between, codCespiti));
					}
					else
					{
						parameters.Add(new DataParameter("CodCespite", "CodCespite", 
							"CSPCespitiInAmmortamento", DataType.String,
							Operator.GreatEqual, Entity.DalCespite));
					}
				}
			}

			switch (Entity.TipoStampa)
			{
				case TipoStampaCespiti.DeducibilitaQuoteAmmortamento:
					if (((DeducibilitaQuoteAmmtoReportEntity)Entity).SoloCespitiNonDeducibili)
					{
						// Drops cespiti whose PercDeducibile equals
						// PERCENTUALE_TOTALMENTE_DEDUCIBILE, which is 100, leaving those not fully
						// deductible.
						parameters.Add(new DataParameter("PercDeducibile",
							"PercDeducibile",
							"CSPCespitiInAmmortamento",
							DataType.Decimal, Operator.NotEqual,
							PERCENTUALE_TOTALMENTE_DEDUCIBILE));
					}
					break;
				case TipoStampaCespiti.ConfrontoPerEsercizio:
					// The per-year and per-cespite kinds add the same equality filter; both flags
					// default to true in Read.
					if (((ConfrontoValoriCivFiscEsercizioReportEntity)Entity).AbilitaAmmortamentoCivilistico)
					{
						parameters.Add(new DataParameter("AbilitaAmmCivilistico",
							"AbilitaAmmCivilistico",
							"CSPCespitiInAmmortamento",
							DataType.Boolean, Operator.Equal, true));
					}
					break;
				case TipoStampaCespiti.ConfrontoPerCespite:
					if (((ConfrontoValoriCivFiscCespiteReportEntity)Entity).AbilitaAmmortamentoCivilistico)
					{
						parameters.Add(new DataParameter("AbilitaAmmCivilistico",
							"AbilitaAmmCivilistico",
							"CSPCespitiInAmmortamento",
							DataType.Boolean, Operator.Equal, true));
					}
					break;
			}

			return parameters;
		}


		// ReSharper disable once InconsistentNaming
		private const decimal PERCENTUALE_TOTALMENTE_DEDUCIBILE = 100;
	}
}
