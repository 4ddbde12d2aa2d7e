/*
 * Builds the check list of distinte from a ListaSpuntaDistinteEntity. Read fixes the payment type
 * and its description, and the header lists the date, number, bank, presentation, grouping and
 * state choices. GetRecordSelections turns presentation type, grouping, state and the number range
 * into conditions on COGDistinte. For each enum filter, the value covering every case (Nessuno,
 * TutteAccorpate, Tutte) adds no record condition. Nessuno and TutteAccorpate still print a header
 * line, while Tutte prints none.
 */
using System;
using System.Collections.Generic;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Distinte
{
	public class ListaSpuntaDistinteEngine : InvioMailBaseReportEngine
	{
		/// <summary>
		/// Payment type code that Read writes into the entity, whatever the caller supplied.
		/// </summary>
		private const Int16 RICEVUTA_BANCARIA = 4;

		protected ListaSpuntaDistinteEngine(String itemName) : base(itemName)
		{ }

		protected ListaSpuntaDistinteEntity Entity { get { return mEntity as ListaSpuntaDistinteEntity; } }

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			// The base read runs first, so the two assignments below override whatever it set.
			base.Read(param);

			this.Entity.TipologiePagamento = RICEVUTA_BANCARIA;
			// The description is fetched for the same code, so code and description agree after
			// Read.
			this.Entity.DescrizioneTipologiaPagamento = this.AlbeTor.GetTipologiaPagamento(RICEVUTA_BANCARIA).Descrizione;

			return Entity;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			var list = new List<TextItem>();
			FormatInfo format = UserContext.Current.Data();
			// Distinta dates appear only as a full range; presentation dates also cover an open
			// start or an open end.
			if (!this.Entity.DataDistintaDa.IsNullDate() && !this.Entity.DataDistintaA.IsNullDate())
				list.Add(new TextItem("Distinte Dal: {0} Al: {1}", -1, this.Entity.DataDistintaDa.ToString(format), this.Entity.DataDistintaA.ToString(format)));

			if (!this.Entity.DataPresentazioneDa.IsNullDate() && !this.Entity.DataPresentazioneA.IsNullDate())
				list.Add(new TextItem("Presentate Dal: {0} Al: {1}", -1, this.Entity.DataPresentazioneDa.ToString(format), this.Entity.DataPresentazioneA.ToString(format)));
			else
			{
				if (!this.Entity.DataPresentazioneDa.IsNullDate())
					list.Add(new TextItem("Presentate Dal: {0}", -1, this.Entity.DataPresentazioneDa.ToString(format)));
				if (!this.Entity.DataPresentazioneA.IsNullDate())
					list.Add(new TextItem("Presentate Fino Al: {0}", -1, this.Entity.DataPresentazioneA.ToString(format)));
			}

			// The number range is printed only when both ends are set, while GetRecordSelections
			// passes either bound to CodBetween regardless.
			if (!String.IsNullOrWhiteSpace(this.Entity.NumeroDistintaDa) && !String.IsNullOrWhiteSpace(this.Entity.NumeroDistintaA))
				list.Add(new TextItem("Da Distinta Numero: {0} a Distinta Numero: {1}", -1, this.Entity.NumeroDistintaDa, this.Entity.NumeroDistintaA));

			if (this.Entity.BancheDitta != 0)
				list.Add(new TextItem("Banca di Presentazione: {0}", -1, this.Entity.DescrizioneBanca));

			switch (this.Entity.TipoPresentazione)
			{
				case TipoAccreditoEffetti.Nessuno:
					list.Add(new TextItem("Sbf e allo Sconto", -1));
					break;

				case TipoAccreditoEffetti.Sbf:
					list.Add(new TextItem("Sbf", -1));
					break;

				case TipoAccreditoEffetti.Sconto:
					list.Add(new TextItem("allo Sconto", -1));
					break;
			}

			switch (this.Entity.TipoAccorpamento)
			{
				case Pellarex.Enum.TipoAccorpamentoDistinta.TutteAccorpate:
					list.Add(new TextItem("Accorpate e Non Accorpate", -1));
					break;
				case Pellarex.Enum.TipoAccorpamentoDistinta.Accorpate:
					list.Add(new TextItem("Accorpate", -1));
					break;
				case Pellarex.Enum.TipoAccorpamentoDistinta.NonAccorpate:
					list.Add(new TextItem("Non Accorpate", -1));
					break;
			}

			// The state is printed as the enum member name from ToString.
			if (Entity.TipoDistinte != TipologieDistinte.Tutte)
			{
				list.Add(new TextItem("Stato Distinte: {0}", -1, this.Entity.TipoDistinte.ToString()));
			}
			return list;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters dataParams = base.GetRecordSelections();

			// Nessuno, or any other unmatched value, adds no condition, so both Sbf and Sconto
			// distinte pass.
			switch (this.Entity.TipoPresentazione)
			{
				case TipoAccreditoEffetti.Sbf:
					dataParams.Add(new DataParameter("TipoPresentazione", "TipoPresentazione", "COGDistinte", DataType.Int, Operator.Equal, TipoAccreditoEffetti.Sbf));
					break;

				case TipoAccreditoEffetti.Sconto:
					dataParams.Add(new DataParameter("TipoPresentazione", "TipoPresentazione", "COGDistinte", DataType.Int, Operator.Equal, TipoAccreditoEffetti.Sconto));
					break;
			}

			// TutteAccorpate adds no condition, so grouped and ungrouped distinte both pass.
			switch (this.Entity.TipoAccorpamento)
			{
				case Pellarex.Enum.TipoAccorpamentoDistinta.Accorpate:
					dataParams.Add(new DataParameter("DistintaAccorpata", "DistintaAccorpata", "COGDistinte", DataType.Boolean, Operator.Equal, true));
					break;

				case Pellarex.Enum.TipoAccorpamentoDistinta.NonAccorpate:
					dataParams.Add(new DataParameter("DistintaAccorpata", "DistintaAccorpata", "COGDistinte", DataType.Boolean, Operator.Equal, false));
					break;
			}

			// The enum member itself is passed as the value of an Int parameter; Tutte adds no
			// condition.
			switch (this.Entity.TipoDistinte)
			{
				case TipologieDistinte.Numerata:
					dataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.Equal, TipologieDistinte.Numerata));
					break;

				case TipologieDistinte.Emessa:
					dataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.Equal, TipologieDistinte.Emessa));
					break;

				case TipologieDistinte.Presentata:
					dataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.Equal, TipologieDistinte.Presentata));
					break;

				case TipologieDistinte.SospesaSolvibilita:
					dataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.Equal, TipologieDistinte.SospesaSolvibilita));
					break;

				case TipologieDistinte.SospesaInsoluti:
					dataParams.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinte", DataType.Int, Operator.Equal, TipologieDistinte.SospesaInsoluti));
					break;
			}

			// Same number-range lookup as in ElencoDistinteEngine: an empty result leaves the
			// number unfiltered.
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
