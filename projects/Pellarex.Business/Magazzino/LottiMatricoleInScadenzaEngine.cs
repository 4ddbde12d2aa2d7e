/*
 * Builds a report of expiring lots or serial numbers on top of the article-category report engine.
 * Read picks lot or serial mode from the item name, presets the deposit and registration date from
 * the company warehouse settings and the current application date, and derives the esercizio from
 * that date; ReadFromTemplate derives it again after a template is loaded. GetLocations turns the
 * article and lot/serial bounds and the validity-date setting into parameters and registers a
 * location that fills _RPTTMPQtaLottiMatricole through MAGRPTLottiMatricoleInScadenza.
 * GetHeaderSelection prints the non-blank filters, including date and deposit.
 */
using System;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
	public class LottiMatricoleInScadenzaEngine : CategorieArticoliRptEngine
	{
		/// <summary>
		/// Typed view of the base entity: it is null when mEntity is of another type, and the
		/// members below dereference it without checking.
		/// </summary>
		protected LottiMatricoleInScadenzaEntity Entity { get { return mEntity as LottiMatricoleInScadenzaEntity; } }

		protected LottiMatricoleInScadenzaEngine(string itemName) : base(itemName) { }

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			// The base read runs first, so the mode, deposit and date set below overwrite whatever
			// it loaded.
			base.Read(param);

			// Only these two exact names set the mode; any other name leaves TipoDettaglio
			// unchanged, and later code then treats anything that is not Lotti as serial numbers.
			if (mItemName == "RptLottiInScadenza") Entity.TipoDettaglio = Pellarex.Enum.TipoDettaglio.Lotti;
			if (mItemName == "RptMatricoleInScadenza") Entity.TipoDettaglio = Pellarex.Enum.TipoDettaglio.Matricole;

			//Impostazione campi di inizializzazione da parametri di azienda magazzino (da quanto è stata fatta la stampa)
			var parametriAziendaMagazzino = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
			// These presets are applied on every Read, replacing any Deposito or DataRegistrazione
			// the base read supplied.
			Entity.Deposito = parametriAziendaMagazzino.DepositoDefault;
			Entity.DataRegistrazione = UserContext.Current.DataApplicazione;

			// This must come after DataRegistrazione is assigned, because the esercizio is looked
			// up for that date; moving it earlier would tie the entity to the previous date's
			// esercizio.
			var esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
			this.Entity.SetEsercizio(esercizio);

			// mEntity is the same object that Entity exposes, so the values set above are
			// returned.
			return mEntity;
		}

		protected override AbstractReportEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);

			// The template may load a DataRegistrazione different from the one Read set, so the
			// esercizio is looked up again to match the loaded date.
			var esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
			this.Entity.SetEsercizio(esercizio);

			return Entity;
		}

		protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
		{
			// Validation is left entirely to the base class; this report adds no checks of its
			// own.
			base.CheckEntity(entity, messageList);
		}

		protected override List<Location> GetLocations(DataParameters parameters)
		{
			var locations = base.GetLocations(parameters);

			//Parametri per aggiornamento tabella di sistema.
			//Valori del between relativi all'articolo letti da GetRecordSelections.
			var codArticoli = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute("ArticoloDa"), true, /*daTabSys*/"MAGAnagraficaArticoli", "CodArt");
			// The result is read by position, index 0 as the lower article bound and index 1 as
			// the upper, so it must hold at least two entries. The lines that follow add the
			// AbilitaGestioneDateValidita setting as @ConsideraDateValidita and take the
			// IdFornitore entry out of the collection before it reaches the procedure.
			parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArticoli[0]));
			parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArticoli[1]));
			//Parametri per consentire il blocco dell'inserimento con lo stesso sistema utilizzato per le richieste di evasione
			parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));

			//------------ Inizio lato " Matricola/Lotto Inizio"-------------------------
			parameters.Remove(parameters["IdFornitore"]);
			List<string> codDettagli = null;
			// Any mode other than Lotti takes the else branch and looks up serial-number records;
			// the records are dereferenced without a null check.
			if (Entity.TipoDettaglio == Pellarex.Enum.TipoDettaglio.Lotti)
			{
				var lottoDa = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(AlbeTor, Entity.IdDettaglioDa);
				var lottoA = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(AlbeTor, Entity.IdDettaglioA);
				// The resulting list is read by position: index 0 becomes @DettaglioDa and index 1
				// becomes @DettaglioA.
				codDettagli = UtilityGestionale.CodiciDaA(lottoDa.Lotto, lottoA.Lotto, 50, true);
			}
			else
			{
				var matricolaDa = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, Entity.IdDettaglioDa);
				var matricolaA = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, Entity.IdDettaglioA);
				codDettagli = UtilityGestionale.CodiciDaA(matricolaDa.Matricola, matricolaA.Matricola, 50, true);
			}

			parameters.Add(new DataParameter("@DettaglioDa", DataType.String, codDettagli[0]));
			parameters.Add(new DataParameter("@DettaglioA", DataType.String, codDettagli[1]));
			//------------ Fine lato " Matricola/Lotto"-------------------------

			locations.Add(new Location()
			{
				ReportTable = "_RPTTMPQtaLottiMatricole",
				FillReportTable = () =>
				{
					// This runs only when FillReportTable is invoked. The lambda captures the same
					// parameters collection, so the flag, the bounds and the IdFornitore removal
					// made above all apply.
					DataDBFactory.DBCreate().ExecuteStoredProc("MAGRPTLottiMatricoleInScadenza", parameters);
				}
			});

			return locations;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> selections = new List<TextItem>();

			string daLottoMatricola = string.Empty;
			string aLottoMatricola = string.Empty;
			// The header resolves the ids to codes again, using the same lookups as GetLocations.
			if (Entity.TipoDettaglio == Pellarex.Enum.TipoDettaglio.Lotti)
			{
				var daLL = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(AlbeTor, Entity.IdDettaglioDa);
				var aLL = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(AlbeTor, Entity.IdDettaglioA);
				daLottoMatricola = daLL.Lotto;
				aLottoMatricola = aLL.Lotto;
			}
			else
			{
				var daMM = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, Entity.IdDettaglioDa);
				var aMM = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, Entity.IdDettaglioA);
				daLottoMatricola = daMM.Matricola;
				aLottoMatricola = aMM.Matricola;
			}

			// Each filter is printed only when it has a non-blank value, in the order of these Add
			// calls.
			if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa)) selections.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));
			if (!string.IsNullOrWhiteSpace(Entity.ArticoloA)) selections.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));
			if (Entity.TipoDettaglio == Pellarex.Enum.TipoDettaglio.Lotti)
			{
				if (!string.IsNullOrWhiteSpace(daLottoMatricola)) selections.Add(new TextItem("Dal Lotto:{0}", -1, daLottoMatricola));
				if (!string.IsNullOrWhiteSpace(aLottoMatricola)) selections.Add(new TextItem("Al Lotto:{0}", -1, aLottoMatricola));
			}
			else
			{
				if (!string.IsNullOrWhiteSpace(daLottoMatricola)) selections.Add(new TextItem("Dalla Matricola:{0}", -1, daLottoMatricola));
				if (!string.IsNullOrWhiteSpace(aLottoMatricola)) selections.Add(new TextItem("Alla Matricola:{0}", -1, aLottoMatricola));
			}
			// The date line is printed only when DBHelper.IsNullDate rejects the value, and it is
			// formatted with the format returned by UserContext.Current.Data().
			if (!DBHelper.IsNullDate(Entity.DataRegistrazione)) selections.Add(new TextItem("Alla Data:{0}", -1, TypeExtensions.ToString(Entity.DataRegistrazione, UserContext.Current.Data())));
			// Deposito normally holds the DepositoDefault preset in Read, unless a template
			// replaced it; it is skipped when blank.
			if (!string.IsNullOrWhiteSpace(Entity.Deposito)) selections.Add(new TextItem("Deposito:{0}", -1, Entity.Deposito));
			if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica)) selections.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
			if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica)) selections.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
			if (!string.IsNullOrWhiteSpace(Entity.Famiglia)) selections.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
			if (!string.IsNullOrWhiteSpace(Entity.Classe)) selections.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
			if (!string.IsNullOrWhiteSpace(Entity.Natura)) selections.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
			if (!string.IsNullOrWhiteSpace(Entity.Marca)) selections.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
			if (!string.IsNullOrWhiteSpace(Entity.Modello)) selections.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
			if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni)) selections.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
			if (!string.IsNullOrWhiteSpace(Entity.Reparto)) selections.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));

			return selections;
		}
	}
}
