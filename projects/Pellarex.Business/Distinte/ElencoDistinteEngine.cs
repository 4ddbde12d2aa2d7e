/*
 * Builds the list report of distinte over COGDistinte. The header shows the number range, the date
 * range and the cash account, and the record filters act on UsaContoCassa, StatoDistinta and
 * NumeroDistinta. Read and GetLocations are inherited unchanged. The number filter is a list of
 * codes that UtilityGestionaleDataLayer.CodBetween computes from the two range bounds.
 */
using System;
using System.Collections.Generic;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Distinte
{
	public class ElencoDistinteEngine : InvioMailBaseReportEngine
	{
		protected ElencoDistinteEngine(String itemName) : base(itemName) { }

		protected ElencoDistinteEntity Entity { get { return this.mEntity as ElencoDistinteEntity; } }

		/// <summary>
		/// Each bound gets its own line, so an open-ended range shows only the side that is set,
		/// and whitespace-only numbers count as empty. No line is written for the state or the
		/// bank.
		/// </summary>
		protected override List<TextItem> GetHeaderSelection()
		{
			var list = new List<TextItem>();
			FormatInfo format = UserContext.Current.Data();

			if (!String.IsNullOrWhiteSpace(this.Entity.NumeroDistintaDa))
				list.Add(new TextItem("Dalla Distinta: {0}", -1, this.Entity.NumeroDistintaDa));

			if (!String.IsNullOrWhiteSpace(this.Entity.NumeroDistintaA))
				list.Add(new TextItem("Fino Alla Distinta: {0}", -1, this.Entity.NumeroDistintaA));

			if (!this.Entity.DataDistintaDa.IsNullDate())
				list.Add(new TextItem("Dalla Data Distinta: {0}", -1, this.Entity.DataDistintaDa.ToString(format)));

			if (!this.Entity.DataDistintaA.IsNullDate())
				list.Add(new TextItem("Alla Data Distinta: {0}", -1, this.Entity.DataDistintaA.ToString(format)));

			if (!String.IsNullOrWhiteSpace(this.Entity.ContoCassa))
				list.Add(new TextItem("Conto Cassa {0}", -1, this.Entity.ContoCassa));

			return list;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters dataParams = base.GetRecordSelections();

			// The bank takes precedence over the cash account: with both set only UsaContoCassa
			// false is added, and with neither no condition is added.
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
					// Numerate e Contabilizzate and any unmatched value both select the same five
					// states, so a StatoDistinta outside those five never appears in this report.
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

			// CodBetween receives both bounds, the length declared on the NumeroDistintaA
			// attribute, and the table and column names. When it returns an empty list, no
			// NumeroDistinta condition is added and every number passes.
			List<String> distinte = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(
				this.Entity.NumeroDistintaDa, this.Entity.NumeroDistintaA, this.Entity.GetStringLenFromAttribute("NumeroDistintaA"),
				false, "COGDistinte", "NumeroDistinta");
			if (distinte.Count > 0)
			{
				dataParams.Add(new DataParameter("NumeroDistinta", "NumeroDistinta", "COGDistinte", DataType.String, Operator.In, distinte));
			}
			return dataParams;
		}
	}
}
