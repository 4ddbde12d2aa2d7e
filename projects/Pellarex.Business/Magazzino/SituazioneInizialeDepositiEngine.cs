/*
 * Prepares an opening-stock-by-deposit report. Read sets the company's default deposit and the
 * fiscal year returned by a lookup without a date. ReadFromTemplate restores the year from the
 * CodiceEsercizio saved in the template. GetRecordSelections narrows rows to an article-code range
 * on MAGAnagraficaArticoli. GetHeaderSelection lists the filters that are set. Every member reads
 * the entity through the Entity cast, so mEntity must be a SituazioneInizialeDepositiEntity.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Magazzino
{
	internal class SituazioneInizialeDepositiEngine : CategorieArticoliRptEngine
	{
		protected SituazioneInizialeDepositiEngine(string itemName)
			: base(itemName)
		{
			this.mItemName = itemName;
		}

		protected SituazioneInizialeDepositiEntity Entity
		{
			get => this.mEntity as SituazioneInizialeDepositiEntity;
		}

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);

			ParametriAziendaMagazzino parametri = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
			this.Entity.Deposito = parametri.DepositoDefault;
			// No date is passed here, unlike the movement card engine, which looks up the year by
			// the registration start date.
			Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.AlbeTor);
			this.Entity.SetEsercizio(esercizio);

			return this.mEntity;
		}

		protected override AbstractReportEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);

			// The year comes from the code saved in the entity rather than from a date. The
			// template's deposit is kept because Deposito is not reset here.
			Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.AlbeTor, this.Entity.CodiceEsercizio);
			this.Entity.SetEsercizio(esercizio);

			return this.mEntity;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters mParam = base.GetRecordSelections();

			// Unlike the movement card engine, this call passes false as the fourth argument.
			List<string> codici = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(this.Entity.ArticoloDa,
				this.Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(this.Entity, "ArticoloDa"), false, "MAGAnagraficaArticoli", "CodArt");
			// An empty result adds no article-code restriction at this level, leaving only the
			// base selections.
			if (codici.Count > 0)
				mParam.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.Between, codici));
			return mParam;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> mSelezioni = new List<TextItem>();

			if (!string.IsNullOrWhiteSpace(this.Entity.ArticoloDa))
				mSelezioni.Add(new TextItem("Dall'Articolo:{0}", -1, this.Entity.ArticoloDa));

			if (!String.IsNullOrWhiteSpace(this.Entity.ArticoloA))
				mSelezioni.Add(new TextItem("All'Articolo:{0}", -1, this.Entity.ArticoloA));

			if (!string.IsNullOrWhiteSpace(this.Entity.Descrizione))
				mSelezioni.Add(new TextItem("Descrizione:{0}", -1, this.Entity.Descrizione));

			if (!String.IsNullOrWhiteSpace(this.Entity.Deposito))
				mSelezioni.Add(new TextItem("Deposito:{0}", -1, this.Entity.Deposito));

			// An Esercizio of 0 is treated as unset and gets no header line.
			if (this.Entity.Esercizio != 0)
				mSelezioni.Add(new TextItem("Esercizio:{0}", -1, this.Entity.Esercizio.ToString()));

			if (!string.IsNullOrWhiteSpace(this.Entity.CategoriaMerceologica))
				mSelezioni.Add(new TextItem("Cat. Merc.:{0}", -1, this.Entity.CategoriaMerceologica));

			if (!string.IsNullOrWhiteSpace(this.Entity.CategoriaStatistica))
				mSelezioni.Add(new TextItem("Cat. Stat.:{0}", -1, this.Entity.CategoriaStatistica));

			if (!string.IsNullOrWhiteSpace(this.Entity.Famiglia))
				mSelezioni.Add(new TextItem("Fam.:{0}", -1, this.Entity.Famiglia));

			if (!string.IsNullOrWhiteSpace(this.Entity.Classe))
				mSelezioni.Add(new TextItem("Classe:{0}", -1, this.Entity.Classe));

			if (!string.IsNullOrWhiteSpace(this.Entity.Natura))
				mSelezioni.Add(new TextItem("Natura:{0}", -1, this.Entity.Natura));

			if (!string.IsNullOrWhiteSpace(this.Entity.Marca))
				mSelezioni.Add(new TextItem("Marca:{0}", -1, this.Entity.Marca));

			if (!string.IsNullOrWhiteSpace(this.Entity.Modello))
				mSelezioni.Add(new TextItem("Mod.:{0}", -1, this.Entity.Modello));

			if (!string.IsNullOrWhiteSpace(this.Entity.CategoriaProvvigioni))
				mSelezioni.Add(new TextItem("Cat. Prov.:{0}", -1, this.Entity.CategoriaProvvigioni));

			if (!string.IsNullOrWhiteSpace(this.Entity.Reparto))
				mSelezioni.Add(new TextItem("Cat. Val.:{0}", -1, this.Entity.Reparto));

			return mSelezioni;
		}
	}
}
