/*
 * Builds the report of distinte in progress from a DistinteInCorsoEntity. It produces a header
 * naming the subject, partita, cash account and chosen state, record filters on UsaContoCassa and
 * StatoDistinta in COGDistinte, and an Intestazione formula. The record filters follow the same
 * rules as in ElencoDistinteEngine, but with no number range and no date condition.
 */
using System;
using System.Collections.Generic;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
	public class IncPagInCorsoEngine : InvioMailBaseReportEngine
	{
		protected IncPagInCorsoEngine(String itemName) : base(itemName) { }

		protected DistinteInCorsoEntity Entity { get { return this.mEntity as DistinteInCorsoEntity; } }

		/// <summary>
		/// Sets Intestazione to Cliente for every document type except RicevutaBancaria; for that
		/// type the formula stays as the base produced it.
		/// </summary>
		protected override DataParameters GetFormulas()
		{
			var dataParams = base.GetFormulas();

			if (!Entity.TipoDocumento.Equals(TipologiaDocumento.RicevutaBancaria))
			{
				dataParams.Add(new DataParameter("Intestazione", DataType.String, "Cliente"));
			}
			return dataParams;
		}

		/// <summary>
		/// Starts from an empty list, not the base header; a zero IdAnagrafica and a blank Partita
		/// or ContoCassa add no line.
		/// </summary>
		protected override List<TextItem> GetHeaderSelection()
		{
			var list = new List<TextItem>();

			if (this.Entity.IdAnagrafica != 0)
				list.Add(new TextItem("Soggetto: {0}", -1, Entity.RagioneSociale));
			if (!string.IsNullOrWhiteSpace(Entity.Partita))
				list.Add(new TextItem("Partita: {0}", -1, Entity.Partita));
			if (!String.IsNullOrWhiteSpace(this.Entity.ContoCassa))
				list.Add(new TextItem("Conto Cassa: {0}", -1, this.Entity.ContoCassa));

			// Unlike GetRecordSelections, an unmatched state adds no header line here, although
			// the default branch there still restricts the records to the five states.
			switch ((Pellarex.Enum.TipoStatoDistinteIncassiPagamenti)this.Entity.StatoDistinta)
			{
				case Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.Nuova: // 0
					list.Add(new TextItem("Distinte Numerate", -1));
					break;

				case Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataDefinitiva: // 1
					list.Add(new TextItem("Distinte Contabilizzate in Definitivo", -1));
					break;

				case Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataProvvisoria: // 2
					list.Add(new TextItem("Distinte Contabilizzate in Provvisorio", -1));
					break;

				case Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataParziale: //4
					list.Add(new TextItem("Distinte Contabilizzate Parzialmente", -1));
					break;

				case Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataTotaleMista: //5
					list.Add(new TextItem("Distinte Contabilizzate Totalmente con Prime Note Definitive e Provvisorie", -1));
					break;

				//Numerate e Contabilizzate
				case Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.NumerataEContabilizzata:
					list.Add(new TextItem("Distinte Numerate e Contabilizzate", -1));
					break;
			}
			return list;
		}

		protected override DataParameters GetRecordSelections()
		{
			// The base selections come first and the conditions below are appended to them.
			DataParameters dataParams = base.GetRecordSelections();

			// With both a bank and a cash account set, only the bank branch applies (UsaContoCassa
			// false); with neither, no condition is added.
			if (this.Entity.BancheDitta != 0) //Passato un valore diverso da quello neutro
			{
				dataParams.Add(new DataParameter("UsaContoCassa", "UsaContoCassa", "COGDistinte", DataType.Boolean, Operator.Equal, false));
			}
			else if (!String.IsNullOrWhiteSpace(this.Entity.ContoCassa))
			{
				dataParams.Add(new DataParameter("UsaContoCassa", "UsaContoCassa", "COGDistinte", DataType.Boolean, Operator.Equal, true));
			}

			//Stato Distinte
			switch ((Pellarex.Enum.TipoStatoDistinteIncassiPagamenti)this.Entity.StatoDistinta)
			{
				//Numerate
				case Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.Nuova: // 0
					dataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.In, new Int32[] { 0 }));
					break;

				case Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataDefinitiva: // 1
					dataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.In, new Int32[] { 1 }));
					break;
				case Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataProvvisoria: // 2
					dataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.In, new Int32[] { 2 }));
					break;
				case Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataParziale: //4
					dataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.In, new Int32[] { 4 }));
					break;
				case Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataTotaleMista: //5
					dataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.In, new Int32[] { 5 }));
					break;

				//Numerate e Contabilizzate

				case Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.NumerataEContabilizzata: // 0 1 2 4 5
					// NumerataEContabilizzata and the default produce the same five-value list, so
					// any other StatoDistinta never passes.
					dataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.In,
						new[] { 
							(int)Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.Nuova, 
							(int)Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataDefinitiva,
							(int)Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataProvvisoria,
							(int)Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataParziale,
							(int)Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataTotaleMista,
						}));
					break;

				//Default
				default:
					dataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.In,
						new[] {  
							(int)Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.Nuova, 
							(int)Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataDefinitiva,
							(int)Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataProvvisoria,
							(int)Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataParziale,
							(int)Pellarex.Enum.TipoStatoDistinteIncassiPagamenti.ContabilizzataTotaleMista,
						}));
					break;
			}
			return dataParams;
		}
	}
}
