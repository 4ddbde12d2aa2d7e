/*
 * Sets up the warehouse margin report on top of the article category engine. Read puts the company
 * default warehouse into the entity. GetRecordSelections adds an article code range and a
 * production type filter. GetLocations fills the temporary report table through a stored
 * procedure. CheckEntity rejects registration dates that fall in different fiscal years, and the
 * header echoes every filter that is set.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;

namespace Pellarex.Magazzino
{
	public class MarginiMagazzinoEngine : CategorieArticoliRptEngine
	{
		protected MarginiMagazzinoEngine(string itemName)
			: base(itemName)
		{
			mItemName = itemName;
		}

		protected new MarginiMagazzinoEntity Entity => mEntity as MarginiMagazzinoEntity;

		/// <summary>
		/// Calls base.Read before assigning Deposito, so the company default warehouse replaces
		/// whatever value the base read left in the entity.
		/// </summary>
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);
			var parametriAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
			Entity.Deposito = parametriAzienda.DepositoDefault;
			return mEntity;
		}

		protected override DataParameters GetRecordSelections()
		{
			var dataParameters = base.GetRecordSelections();

			var rangeValori =
				CreateDataLayer<UtilityGestionaleDataLayer>(nameof(UtilityGestionaleDataLayer)).CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute(nameof(Entity.ArticoloDa)),
					false,
					TablesName.MAGAnagraficaArticoli, "CodArt");

			if (rangeValori.Count > 0)
			{
				dataParameters.Add(new DataParameter("CodArt", "CodArt", TablesName.MAGAnagraficaArticoli, DataType.String, Operator.Between, rangeValori));
			}

			// The filter is added only when a production type other than NoProduzione is chosen.
			// With NoProduzione, articles of every production type stay in the selection.
			if (Entity.TipoArticoloProduzione != TipoArticoloProduzione.NoProduzione)
			{
				dataParameters.Add(new DataParameter(ArticoliPropertyName.TipoArticoloProduzione, ArticoliPropertyName.TipoArticoloProduzione, TablesName.MAGAnagraficaArticoli, DataType.Int, Operator.Equal,
					Entity.TipoArticoloProduzione));
			}

			return dataParameters;
		}

		protected override List<Location> GetLocations(DataParameters parameters)
		{
			var listLocations = base.GetLocations(parameters);

			// This call passes true as its fourth argument, where the record selection passes
			// false. The first and second items of the result are then sent to the stored
			// procedure as @ArticoloDa and @ArticoloA.
			var rangeValori =
				CreateDataLayer<UtilityGestionaleDataLayer>(nameof(UtilityGestionaleDataLayer)).CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute(nameof(Entity.ArticoloDa)),
					true,
					TablesName.MAGAnagraficaArticoli, "CodArt");

			// These three parameters are added to the parameters object the caller passed in, so
			// they remain in that object after this method returns.
			parameters.Add(new DataParameter("@ArticoloDa", DataType.String, rangeValori[0]));
			parameters.Add(new DataParameter("@ArticoloA", DataType.String, rangeValori[1]));
			parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, false));

			// FillReportTable is a deferred action. The stored procedure runs only when the lambda
			// is invoked, and it uses the parameters object captured here, including any entries
			// added to it before that moment.
			listLocations.Add(new Location
			{
				ReportTable = "_RPTTMPMagIndici",
				FillReportTable = () =>
				{
					DataDBFactory.DBCreate().ExecuteStoredProc("MAGRPTMarginiMagazzino", parameters);
				}
			});
			return listLocations;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			var list = new List<TextItem>();
			// The format data from the current user context sets how the two registration dates
			// are written in the header.
			var formatInfo = CurrentUserContext.Data(UserContext.Current);

			if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
				list.Add(new TextItem("Dall'Articolo:{0}", Entity.ArticoloDa));
			if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
				list.Add(new TextItem("All'Articolo:{0}", Entity.ArticoloA));
			if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
				list.Add(new TextItem("Descrizione:{0}", Entity.Descrizione));
			// Dates are tested with IsNullDate rather than for blanks, and each date filter
			// appears in the header only when it is set.
			if (!Entity.DataRegistrazioneDa.IsNullDate())
				list.Add(new TextItem("Dalla Data:{0}", Entity.DataRegistrazioneDa.ToString(formatInfo)));
			if (!Entity.DataRegistrazioneA.IsNullDate())
				list.Add(new TextItem("Alla Data:{0}", Entity.DataRegistrazioneA.ToString(formatInfo)));
			if (!string.IsNullOrWhiteSpace(Entity.Deposito))
				list.Add(new TextItem("Deposito:{0}", Entity.Deposito));
			if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
				list.Add(new TextItem("Cat. Merc.:{0}", Entity.CategoriaMerceologica));
			if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
				list.Add(new TextItem("Cat. Stat.:{0}", Entity.CategoriaStatistica));
			if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
				list.Add(new TextItem("Fam.:{0}", Entity.Famiglia));
			if (!string.IsNullOrWhiteSpace(Entity.Classe))
				list.Add(new TextItem("Classe:{0}", Entity.Classe));
			if (!string.IsNullOrWhiteSpace(Entity.Natura))
				list.Add(new TextItem("Natura:{0}", Entity.Natura));
			if (!string.IsNullOrWhiteSpace(Entity.Marca))
				list.Add(new TextItem("Marca:{0}", Entity.Marca));
			if (!string.IsNullOrWhiteSpace(Entity.Modello))
				list.Add(new TextItem("Mod.:{0}", Entity.Modello));
			if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
				list.Add(new TextItem("Cat. Prov.:{0}", Entity.CategoriaProvvigioni));
			if (!string.IsNullOrWhiteSpace(Entity.Reparto))
				list.Add(new TextItem("Cat. Val.:{0}", Entity.Reparto));

			return list;
		}
		
		protected override DataParameters GetFormulas()
		{
			var formulas = base.GetFormulas();
			Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
			
			return formulas;
		}

		/// <summary>
		/// Each registration date is mapped to its fiscal year through GetEsercizio. If the two
		/// CodiceEsercizio values differ, an error message is added to the list.
		/// </summary>
		protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
		{
			var esercizioDa = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazioneDa);
			var esercizioA = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazioneA);

			if (esercizioDa.CodiceEsercizio != esercizioA.CodiceEsercizio)
				messageList.Add(new MessageItem("Le Date Registrazione impostate non appartengono allo stesso esercizio"));

		}

	}
}
