/*
 * Prepares an article-movements report. Read and ReadFromTemplate fill the entity held in mEntity
 * and attach the fiscal year looked up from the registration start date, or from the current
 * application date when that date is empty. GetLocations adds the stored-procedure parameters and
 * registers a deferred fill of the _RPTTMPSchedaArt table. GetHeaderSelection turns the filters
 * that are set into header lines. Every override reads the entity through the Entity cast, so
 * mEntity must hold a SchedaMovimentiArticoloEntity, or Entity yields null and member access
 * throws.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Magazzino
{
	public class SchedaMovimentiArticoloEngine : CategorieArticoliRptEngine
	{
		protected SchedaMovimentiArticoloEngine(string itemName)
			: base(itemName)
		{
			this.mItemName = itemName;
		}

		protected SchedaMovimentiArticoloEntity Entity
		{
			get => this.mEntity as SchedaMovimentiArticoloEntity;
		}

		/// <summary>
		/// Runs base.Read first, so the deposit and year set here replace whatever the base left in
		/// the entity.
		/// </summary>
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);

			ParametriAziendaMagazzino parametri = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
			// Overwrites any deposit already in the entity with the company default on every Read.
			this.Entity.Deposito = parametri.DepositoDefault;

			DateTime data;
			// An empty start date falls back to the user context's application date. The year
			// lookup therefore always receives a real date.
			if (DBHelper.IsNullDate(this.Entity.DataRegistrazioneDa))
				data = UserContext.Current.DataApplicazione;
			else data = this.Entity.DataRegistrazioneDa;

			Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.AlbeTor, data);
			this.Entity.SetEsercizio(esercizio);

			return this.mEntity;
		}

		/// <summary>
		/// Repeats the year lookup from Read but leaves Deposito untouched, so the deposit stored
		/// in the template is kept.
		/// </summary>
		protected override AbstractReportEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);

			DateTime data;
			if (DBHelper.IsNullDate(this.Entity.DataRegistrazioneDa))
				data = UserContext.Current.DataApplicazione;
			else data = this.Entity.DataRegistrazioneDa;

			Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.AlbeTor, data);
			this.Entity.SetEsercizio(esercizio);

			return this.mEntity;
		}

		protected override List<Location> GetLocations(DataParameters parameters)
		{
			List<Location> locations = base.GetLocations(parameters);

			// The value is fixed at 0 for every run of this report.
			parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, 0));
			// CodBetween receives both range ends, the maximum length read from the ArticoloDa
			// attribute, and the flag true. The first two entries of its result become the lower
			// and upper bounds sent to the procedure.
			List<string> codici = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(this.Entity.ArticoloDa, this.Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(this.Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
			parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codici[0]));
			parameters.Add(new DataParameter("@ArticoloA", DataType.String, codici[1]));

			// The delegate captures the same parameters object the caller passed in, so any later
			// additions to it also reach the procedure.
			locations.Add(new Location
			{
				ReportTable = "_RPTTMPSchedaArt",
				FillReportTable = () =>
				{
					// Runs only when the report framework invokes FillReportTable, not while
					// locations are being built.
					DataDBFactory.DBCreate().ExecuteStoredProc("MAGRPTSchedaMovimentiArticolo", parameters);
				}
			});
			return locations;
		}

		/// <summary>
		/// A line is added only for a filter that is non-blank (whitespace counts as blank) or for
		/// a non-null date. The order of these checks sets the order of the header lines.
		/// </summary>
		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> mSelezioni = new List<TextItem>();
			FormatInfo format = UserContext.Current.Data();

			if (!string.IsNullOrWhiteSpace(this.Entity.ArticoloDa))
				mSelezioni.Add(new TextItem("Dall'Articolo:{0}", -1, this.Entity.ArticoloDa));

			if (!String.IsNullOrWhiteSpace(this.Entity.ArticoloA))
				mSelezioni.Add(new TextItem("All'Articolo:{0}", -1, this.Entity.ArticoloA));

			if (!string.IsNullOrWhiteSpace(this.Entity.Descrizione))
				mSelezioni.Add(new TextItem("Descrizione:{0}", -1, this.Entity.Descrizione));

			if (!DBHelper.IsNullDate(this.Entity.DataRegistrazioneDa))
				mSelezioni.Add(new TextItem("Dalla Data:{0}", -1, this.Entity.DataRegistrazioneDa.ToString(format)));

			if (!DBHelper.IsNullDate(this.Entity.DataRegistrazioneA))
				mSelezioni.Add(new TextItem("Alla Data:{0}", -1, this.Entity.DataRegistrazioneA.ToString(format)));

			if (!String.IsNullOrWhiteSpace(this.Entity.Deposito))
				mSelezioni.Add(new TextItem("Deposito:{0}", -1, this.Entity.Deposito));

			if (!String.IsNullOrWhiteSpace(this.Entity.Causale))
				mSelezioni.Add(new TextItem("Causale:{0}", -1, this.Entity.Causale));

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
