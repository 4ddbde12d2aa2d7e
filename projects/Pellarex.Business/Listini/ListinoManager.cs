/*
 * Drives the price-list card: it sets read-only flags, hidden columns and hidden combo values from
 * the list type and price type, and keeps the validity-date rows and their product rows numbered
 * and flagged for saving as they are edited. OnInit creates the server command and hooks the
 * product grid and lookup callbacks; OnDataLoaded then configures the card, and OnDataChanged and
 * OnDataSlaveChanged re-apply the same rules whenever a header field or grid cell changes. Product
 * rows take their ids from the validity row currently selected in RigheDateValidita, so that
 * selection must point at the right period while products are entered. Actions open modal dialogs
 * for quantity scales, spreadsheet import and period duplication, and write their results back
 * into the entity's tables.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Listini {
	public class ListinoManager : UIManagerBase {

		/// <summary>
		/// Created in OnInit and used for every server lookup here (currency, products, import
		/// entity, table refresh), so it is null until OnInit has run.
		/// </summary>
		protected ActiveCardCommand mServerCommand;

		public ListinoManager() {
		}

		/// <summary>
		/// The result is null if the loaded entity is not a ListinoEntity, and every handler below
		/// dereferences it without checking.
		/// </summary>
		public ListinoEntity Entity {
			get { return this.mEntity as ListinoEntity; }
		}

		/// <summary>
		/// These descriptors are only assigned from outside this class; OnInit dereferences
		/// RigheProdotti, RigheProdotti_Prodotto, Anagrafica and TipoProdotto, so they must be set
		/// before it runs.
		/// </summary>
		public ControlDescriptor DescrizioneListino {
			get; protected set;
		}

		public ControlDescriptor ConvertiInDivisaDocumento {
			get; protected set;
		}

		public ControlDescriptor MaggiorazioneConversioneInValuta {
			get; protected set;
		}

		public ControlDescriptor Ricarico {
			get; protected set;
		}

		public CodeControlDescriptor Anagrafica {
			get; protected set;
		}

		public GridControlDescriptor RigheProdotti {
			get; protected set;
		}

		public GridControlDescriptor RigheDateValidita {
			get; protected set;
		}

		public CodeControlDescriptor RigheProdotti_Prodotto {
			get; protected set;
		}

		public ComboControlDescriptor TipologiaPrezzoListino {
			get; protected set;
		}

		public GraphicComboControlDescriptor TipoProdotto {
			get; protected set;
		}

		public override void OnInit() {
			// Created before anything else because the data and action handlers below call through
			// it.
			this.mServerCommand = this.CreateCommand<ActiveCardCommand>();

			this.RigheProdotti.BeforeDataEdit = this.RigheProdotti_BeforeDataEdit;
			this.RigheProdotti.CurrentPositionChanged = this.RigheProdotti_CurrentPositionChanged;
			this.RigheProdotti.AfterDelete = this.RigheProdotti_AfterDelete;
			this.RigheProdotti_Prodotto.BrowserFilter = this.RigheProdotti_Prodotto_BrowserFilter;
			this.Anagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

			// If neither the sales nor the purchases module is licensed, the Lavorazione product
			// type cannot be chosen in the grid.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Vendite) == false && LicenseHelper.IsEnabled(ModuliGestionali.Acquisti) == false) {
				this.TipoProdotto.HiddenValues.Add((int)TipoArticolo.Lavorazione);
			}
		}

		protected override void OnDataLoaded() {
			base.OnDataLoaded();

			switch (this.Entity.TipoListino) {
				case TipoListino.AnagraficoCliente:
				this.Anagrafica.ViewName = "AnagraficaClienti";
				// The counterpart can be chosen only while the card is being created; on an
				// existing list it is locked.
				this.Anagrafica.IsReadOnly = this.Entity.EntityState != CardEntityState.Added;
				break;

				case TipoListino.AnagraficoFornitore:
				case TipoListino.AziendaleFornitore:
				this.Anagrafica.ViewName = "AnagraficaFornitori";
				// Supplier lists never convert into the document currency or apply a markup, so
				// these three fields are locked whatever the other settings are.
				this.ConvertiInDivisaDocumento.IsReadOnly = true;
				this.MaggiorazioneConversioneInValuta.IsReadOnly = true;
				this.Ricarico.IsReadOnly = true;

				// Only the per-supplier list ties the counterpart to the card; the company-wide
				// supplier list leaves Anagrafica editable.
				if (this.Entity.TipoListino != TipoListino.AziendaleFornitore) {
					this.Anagrafica.IsReadOnly = this.Entity.EntityState != CardEntityState.Added;
				}

				// Commission-type prices apply only to customer lists, so supplier lists cannot
				// pick them.
				this.TipologiaPrezzoListino.HiddenValues.Add((int)TipoPrezzoListino.Provvigione);
				this.TipologiaPrezzoListino.HiddenValues.Add((int)TipoPrezzoListino.Commissione);

				break;

				case TipoListino.AziendaleCliente:
				break;
			}

			// Nessuno is hidden for every list type, so a price type must always be chosen
			// explicitly.
			this.TipologiaPrezzoListino.HiddenValues.Add((int)TipoPrezzoListino.Nessuno);

			if (this.Entity.TipologiaPrezzo == TipoPrezzoListino.PrezzoDefinito) {
				this.Ricarico.IsReadOnly = true;
			}

			this.RigheProdotti_Prodotto.ViewName = "AnagraficaArticoli";

			// Column visibility, the price-type lock, currency formats and the conversion fields
			// are recomputed in this order from the freshly loaded entity.
			this.GestisciColonneGrid();

			this.GestisciTipologiaPrezzo();

			this.ImpostaValuta();

			this.AbilitaPercMaggiorazioneEDivisa();
		}

		protected override void OnDataChanged(DataChangedEventArgs e) {
			base.OnDataChanged(e);

			switch (e.Property) {
				case "ConvertiDocumentoInValuta":

				this.AbilitaPercMaggiorazioneEDivisa();

				break;

				case "Divisa":

				// A blank currency falls back to the user's base currency before the conversion
				// flags and the Valuta record are derived from it.
				if (String.IsNullOrWhiteSpace(this.Entity.Divisa)) {
					this.Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
				}

				this.AbilitaPercMaggiorazioneEDivisa();

				// Valuta is reloaded from the server for the new code, and only then can
				// ImpostaValuta read its format settings.
				this.Entity.Valuta = AlbeTorCommon.GetValuta(this.mServerCommand.AlbeTor, this.Entity.Divisa);
				this.ImpostaValuta();

				break;

				case "TipologiaPrezzo":

				// A defined price carries no markup, so all four markup values are cleared as well
				// as locked.
				if (this.Entity.TipologiaPrezzo == TipoPrezzoListino.PrezzoDefinito) {
					this.Ricarico.IsReadOnly = true;
					this.Entity.Ricarico1 = 0;
					this.Entity.Ricarico2 = 0;
					this.Entity.Ricarico3 = 0;
					this.Entity.Ricarico4 = 0;
				}
				else {
					this.Ricarico.IsReadOnly = false;
				}

				// This block overrides the flag set above: Ricarico ends up read-only for any
				// supplier list or for PrezzoDefinito, e.g. a customer list switching to a
				// non-defined price becomes editable.
				if (this.Entity.TipoListino == TipoListino.AnagraficoFornitore || this.Entity.TipoListino == TipoListino.AziendaleFornitore) {
					this.Ricarico.IsReadOnly = true;
				}
				else {
					this.Ricarico.IsReadOnly = this.Entity.TipologiaPrezzo == TipoPrezzoListino.PrezzoDefinito ? true : false;
				}

				// Provvigione and Commissione hide the price and discount columns, so the grid is
				// rebuilt whenever the price type changes.
				this.GestisciColonneGrid();

				break;

				case "TipoListino":

				// The same markup rule as for TipologiaPrezzo, but the grid columns are not
				// recomputed here.
				if (this.Entity.TipoListino == TipoListino.AnagraficoFornitore || this.Entity.TipoListino == TipoListino.AziendaleFornitore) {
					this.Ricarico.IsReadOnly = true;
				}
				else {
					this.Ricarico.IsReadOnly = this.Entity.TipologiaPrezzo == TipoPrezzoListino.PrezzoDefinito ? true : false;
				}

				break;
			}
		}


		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e) {
			// Writes which grid and property changed to the diagnostic trace.
			Trace.WriteLine(e.DataSlave + " " + e.Property);
			base.OnDataSlaveChanged(e);

			switch (e.DataSlave) {
				case "RigheListinoMSMaster":
				// The row is cast with "as" and then used without a null check.
				RigaValiditaListino riga = e.CurrentItem as RigaValiditaListino;
				// A row added to a list that already exists takes the list's id; on a new card the
				// id is left at zero.
				if (riga.IdListino == 0 && this.Entity.EntityState != CardEntityState.Added) {
					riga.IdListino = this.Entity.IdListino;
				}

				switch (e.Property) {
					case "DataInizioValidita":
					// An invalid date is rolled back to the previous value from e.OldValue, after
					// CheckDate has shown its message.
					if (this.CheckDate(riga) == false) {
						riga.DataInizioValidita = (DateTime)e.OldValue;
					}
					break;

					case "DataFineValidita":
					if (this.CheckDate(riga) == false) {
						riga.DataFineValidita = (DateTime)e.OldValue;
					}
					break;
				}

				// A row with NrRiga 0 is new: it gets the next number from the entity's counter
				// (e.g. counter 3 gives NrRiga 4 and the counter becomes 4) and is marked Added.
				if (riga.NrRiga == 0) {
					riga.NrRiga = this.Entity.MaxNrRigaValidita + 1;
					this.Entity.MaxNrRigaValidita = riga.NrRiga;
					riga.StatoOperazione = TempTableColumnState.Added;
				}

				// Only unchanged rows become Modified, so a row already marked Added keeps that
				// state.
				if (riga.StatoOperazione == TempTableColumnState.Unchanged) {
					riga.StatoOperazione = TempTableColumnState.Modified;
				}

				break;

				case "RigheListinoMSSlave":

				// The first product row makes GestisciTipologiaPrezzo lock the price type; once
				// locked it is not re-checked here.
				if (this.TipologiaPrezzoListino.IsReadOnly == false) {
					this.GestisciTipologiaPrezzo();
				}

				RigaProdottoListino rigaProdotto = e.CurrentItem as RigaProdottoListino;
				if (rigaProdotto != null) {
					// A new product row is numbered from the selected validity row's counter (e.g.
					// MaxIdRigaProdotti 7 gives IdRiga 8) and is linked to that list and period.
					if (rigaProdotto.IdRiga == 0) {
						RigaValiditaListino rigaValidita = this.RigheDateValidita.CurrentItem as RigaValiditaListino;
						rigaValidita.MaxIdRigaProdotti = rigaValidita.MaxIdRigaProdotti + 1;
						rigaProdotto.IdListino = this.Entity.IdListino;
						rigaProdotto.IdValidita = rigaValidita.IdValidita;
						rigaProdotto.IdRiga = rigaValidita.MaxIdRigaProdotti;
						rigaProdotto.StatoOperazione = TempTableColumnState.Added;
					}

					// Every edit of a product row stamps the current local time on it.
					rigaProdotto.UltimaModifica = DateTime.Now;

					if (rigaProdotto.StatoOperazione == TempTableColumnState.Unchanged) {
						rigaProdotto.StatoOperazione = TempTableColumnState.Modified;
					}

					switch (e.Property) {
						case "Prodotto":

						// An emptied product code is put back to its old value, so a row cannot
						// lose its product this way.
						if (String.IsNullOrWhiteSpace(rigaProdotto.Prodotto)) {
							rigaProdotto.Prodotto = e.OldValue.ToString();
						}
						else {
							ProdottiOperativi prodotto = null;

							// Product data is fetched from the lookup that matches the row type,
							// and the entity copies it into the row; for any other type nothing is
							// fetched or copied.
							switch (rigaProdotto.TipoProdotto) {
								case TipoArticolo.Articolo:
								prodotto = AlbeTorCommon.GetProdottiArticoli(this.mServerCommand.AlbeTor, rigaProdotto.Prodotto);
								this.Entity.SetRigaArticolo(rigaProdotto, prodotto);
								break;

								case TipoArticolo.Servizio:
								prodotto = AlbeTorCommon.GetProdottiServizi(this.mServerCommand.AlbeTor, rigaProdotto.Prodotto);
								this.Entity.SetRigaServizio(rigaProdotto, prodotto);
								break;

								case TipoArticolo.Lavorazione:
								prodotto = AlbeTorCommon.GetProdottiLavorazioni(this.mServerCommand.AlbeTor, rigaProdotto.Prodotto);
								this.Entity.SetRigaLavorazione(rigaProdotto, prodotto);
								break;
							}
						}

						// Re-pointing the lookup view keeps the product browser matched to the
						// row's type after the change.
						this.ImpostaViewNameProdotto(rigaProdotto);
						break;

						case "TipoProdotto":

						this.ImpostaViewNameProdotto(rigaProdotto);
						break;

						case "UtilizzaScalaQta":
						// The list of quantity-scale entries to delete is created on first use.
						if (this.Entity.ScalaQtaDaRimuovere == null) {
							this.Entity.ScalaQtaDaRimuovere = new List<ScalaQta>();
						}

						// Se mi segno un articolo che ha scala quantità e metto spunta o voglio annullare la spunta, se c'è inserimento lo rimuovo cosi
						// non toglie righe a vuoto dalla tabella di scala quantità.
						ScalaQta scalaQta = this.Entity.ScalaQtaDaRimuovere.Where(a => a.IdRiga == rigaProdotto.IdRiga && a.IdValidita == rigaProdotto.IdValidita).FirstOrDefault();

						// Any pending deletion for this row, matched on IdRiga and IdValidita, is
						// dropped first, so each row has at most one entry.
						if (scalaQta != null) {
							this.Entity.ScalaQtaDaRimuovere.Remove(scalaQta);
						}

						// Only a change from checked to unchecked queues a deletion; checking the
						// box again removes it, so toggling on, off and on leaves nothing queued.
						if (rigaProdotto.UtilizzaScalaQta == false && (bool)e.OldValue == true) {
							scalaQta = new ScalaQta();
							scalaQta.IdValidita = rigaProdotto.IdValidita;
							scalaQta.IdRiga = rigaProdotto.IdRiga;
							this.Entity.ScalaQtaDaRimuovere.Add(scalaQta);
						}

						break;
					}
				}

				break;
			}
		}

		/// <summary>
		/// An end date equal to DBHelper.NullDateValue means an open period and always passes;
		/// otherwise the end must not precede the start, and equal dates are accepted.
		/// </summary>
		private bool CheckDate(RigaValiditaListino riga) {
			if (riga.DataFineValidita != DBHelper.NullDateValue) {
				if (riga.DataFineValidita < riga.DataInizioValidita) {
					this.ClientCommand.ShowUserMessage(new MessageItem("La data di fine validità deve essere successiva alla data di inizio", -1, MessageType.Info));
					return false;
				}

				return true;
			}

			return true;
		}

		protected override void OnAction(string action) {
			base.OnAction(action);

			// May be null when no validity row is selected; the import and duplicate branches
			// check for that.
			RigaValiditaListino validita = this.RigheDateValidita.CurrentItem as RigaValiditaListino;
			ResultEntity result = new ResultEntity();

			switch (action) {
				case "CMScalaQta":
				case "PopUpScalaQta":
				// The selected product row is used without a null check; OnAllowAction enables
				// these actions only when a row is selected.
				RigaProdottoListino rigaListino = this.RigheProdotti.CurrentItem as RigaProdottoListino;
				ListinoQuantitaParamEntity param = new ListinoQuantitaParamEntity();
				param.TabellaValidita = this.Entity.ValiditaTableName;
				param.TabellaProdotti = this.Entity.ProdottiTableName;
				param.TabellaQuantita = this.Entity.QuantitaTableName;
				param.CodListino = rigaListino.CodListino;
				param.IdListino = rigaListino.IdListino;
				param.IdValidita = rigaListino.IdValidita;
				param.IdRiga = rigaListino.IdRiga;
				param.Prodotto = rigaListino.Prodotto;

				// Customer lists use the sales discount count, and both supplier types use the
				// purchases count.
				if (this.Entity.TipoListino == TipoListino.AnagraficoCliente || this.Entity.TipoListino == TipoListino.AziendaleCliente) {
					param.NumeroSconti = (Int32)this.Entity.NumeroScontiVendite;
				}
				else {
					param.NumeroSconti = (Int32)this.Entity.NumeroScontiAcquisti;
				}

				// Each list type opens its own quantity-scale view; an unmatched type leaves the
				// name empty.
				string viewName = String.Empty;

				switch (this.Entity.TipoListino) {
					case TipoListino.AziendaleCliente:
					viewName = "ListinoQuantitaAziendaleCliente";
					break;

					case TipoListino.AziendaleFornitore:
					viewName = "ListinoQuantitaAziendaleFornitore";
					break;

					case TipoListino.AnagraficoCliente:
					viewName = "ListinoQuantitaAnagraficoCliente";
					break;

					case TipoListino.AnagraficoFornitore:
					viewName = "ListinoQuantitaAnagraficoFornitore";
					break;
				}

				this.ClientCommand.ShowModal<string>(viewName, null, null, param, this.Entity.EntityState == CardEntityState.None);
				break;

				case "CMImportXls":
				if (validita != null) {
					this.ImportaRigheDaFile(validita.IdListino, validita.IdValidita);
				}
				break;

				case "CMDuplicaValidita":
				if (validita != null) {
					ListinoDuplicaValiditaParamEntity paramValidita = new ListinoDuplicaValiditaParamEntity();
					paramValidita.IdListino = validita.IdListino;
					paramValidita.IdValidita = validita.IdValidita;
					// The copied period starts the day after the current one ends and ends on the
					// value DateHelper.LastDayOfTheYear returns for that start date.
					paramValidita.DataInizioValidita = validita.DataFineValidita.AddDays(1);
					paramValidita.DataFineValidita = DateHelper.LastDayOfTheYear(validita.DataFineValidita.AddDays(1));

					paramValidita.TabellaListino = this.Entity.RigheListinoMS;
					paramValidita.TabellaQuantita = this.Entity.RigheQuantita;
					paramValidita.MaxIdRigaProdotti = validita.MaxIdRigaProdotti;

					result = this.ClientCommand.ShowModal<ResultEntity>("DuplicaValiditaListino", null, null, paramValidita, false);

					// When the dialog returns a result, both working tables are replaced by the
					// ones it carries, which hold the duplicated rows.
					if (result != null) {
						this.Entity.RigheListinoMS = result.Data.Get<AbstractPagedData1N>("RigheListinoMS");
						this.Entity.RigheQuantita = result.Data.Get<AbstractPagedData>("RigheQuantita");
					}
				}
				break;
			}
		}

		protected override bool OnAllowAction(string action) {
			RigaValiditaListino validita = this.RigheDateValidita.CurrentItem as RigaValiditaListino;

			switch (action) {
				case "CMScalaQta":
				case "PopUpScalaQta":
				// The quantity scale is available only for a selected row that uses the scale, and
				// never when the price type is Provvigione.
				RigaProdottoListino riga = this.RigheProdotti.CurrentItem as RigaProdottoListino;

				if (riga != null) {
					if (riga.UtilizzaScalaQta) {
						return this.Entity.TipologiaPrezzo != TipoPrezzoListino.Provvigione;
					}
				}

				return false;

				case "CMImportXls":
				// Import needs a card being created or edited and a selected period with at least
				// one date set.
				if (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified) {
					return validita != null && (DBHelper.IsNullDate(validita.DataInizioValidita) == false || DBHelper.IsNullDate(validita.DataFineValidita) == false);
				}

				return false;

				case "CMDuplicaValidita":
				// Duplication is allowed only on a saved list being edited, not on a new card, and
				// again needs a period with a date.
				if (this.Entity.EntityState == CardEntityState.Modified) {
					if (validita != null) {
						if (DBHelper.IsNullDate(validita.DataInizioValidita) == false || DBHelper.IsNullDate(validita.DataFineValidita) == false) {
							return true;
						}

						return false;
					}

					return false;
				}

				return false;
			}

			// Every action not listed above is left to the base class to decide.
			return base.OnAllowAction(action);
		}

		/// <summary>
		/// Keeps the product lookup view in line with the type of the row the user moves to.
		/// </summary>
		protected virtual void RigheProdotti_CurrentPositionChanged(CurrentPositionArg arg) {
			RigaProdottoListino riga = arg.CurrentItem as RigaProdottoListino;

			if (riga != null) {
				this.ImpostaViewNameProdotto(riga);
			}
		}

		protected virtual void RigheProdotti_BeforeDataEdit(BeforeDataEditArg arg) {
			RigaProdottoListino riga = arg.CurrentItem as RigaProdottoListino;

			// Descrizione and FineValidita are always blocked; the discount and scale fields are
			// blocked only on service rows flagged RAEE.
			switch (arg.Property) {
				case "Descrizione":
				case "FineValidita":
				arg.CancelMessage = new TextItem("Campo non editabile");
				break;

				case "ImportoSconto":
				case "Sconto1":
				case "Sconto2":
				case "Sconto3":
				case "Sconto4":
				case "UtilizzaScalaQta":
				if (riga.TipoProdotto == TipoArticolo.Servizio && riga.IsContributoRaee == true) {
					arg.CancelMessage = new TextItem("Campo non editabile, l'articolo è soggetto RAEE");
				}

				break;

				case "TipoProdotto":
				// The product type locks once the row has both a product code and a description.
				if (String.IsNullOrWhiteSpace(riga.Descrizione) == false && String.IsNullOrWhiteSpace(riga.Prodotto) == false) {
					arg.CancelMessage = new TextItem("Campo non editabile");
				}

				break;
			}
		}

		/// <summary>
		/// Deleting the last product row unlocks the price type again.
		/// </summary>
		protected virtual void RigheProdotti_AfterDelete(AfterDeleteArg arg) {
			this.GestisciTipologiaPrezzo();
		}

		protected virtual void RigheProdotti_Prodotto_BrowserFilter(BrowserFilterArg arg) {
			if (this.Entity.AbilitaGestioneDateValidita) {
				// The pattern refers to the two parameters added below by name, so articles pass
				// when their end date is on or after the application date or is null.
				arg.Filters.ForceWherePattern += "(DataFineValidita OR FineValiditaNulla) ";

				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));

				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
			}

			// CurrentKey is compared with list-type values; for the per-counterpart types the
			// browser is also filtered on the counterpart.
			if (arg.CurrentKey == (Int32)TipoListino.AnagraficoCliente || arg.CurrentKey == (Int32)TipoListino.AnagraficoFornitore) {
				if (this.Entity.AbilitaGestioneDateValidita) {
					// The condition is chained into the pattern only when the date pattern was
					// started above.
					arg.Filters.ForceWherePattern += "AND IdAnagrafica";
				}

				// With no counterpart chosen, the filter uses TipoAnagrafica.Nessuno instead of an
				// id.
				if (this.Entity.IdAnagrafica != 0) {
					arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDAnagrafiche", DataType.Int, Operator.Equal, this.Entity.IdAnagrafica));
				}
				else {
					arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDAnagrafiche", DataType.Int, Operator.Equal, TipoAnagrafica.Nessuno));
				}
			}
		}

		private void GestisciTipologiaPrezzo() {
			// The price type is locked as long as the product table holds any row.
			if (this.Entity.RigheListinoMS.Slave.IsEmpty == false) {
				this.TipologiaPrezzoListino.IsReadOnly = true;
			}
			else {
				this.TipologiaPrezzoListino.IsReadOnly = false;
			}
		}

		private void GestisciColonneGrid() {
			// The end-of-validity column is shown only when date management is enabled.
			if (this.Entity.AbilitaGestioneDateValidita) {
				this.RigheProdotti.HiddenColumns.Remove("FineValidita");
			}
			else {
				this.RigheProdotti.HiddenColumns.Add("FineValidita");
			}

			// Commission-type lists hide the price, discount, scale and unit columns; other types
			// show them before the discount columns are trimmed below.
			if (this.Entity.TipologiaPrezzo == TipoPrezzoListino.Provvigione || this.Entity.TipologiaPrezzo == TipoPrezzoListino.Commissione) {
				this.RigheProdotti.HiddenColumns.Add("ValoreUnitario");
				this.RigheProdotti.HiddenColumns.Add("Sconto1");
				this.RigheProdotti.HiddenColumns.Add("Sconto2");
				this.RigheProdotti.HiddenColumns.Add("Sconto3");
				this.RigheProdotti.HiddenColumns.Add("Sconto4");
				this.RigheProdotti.HiddenColumns.Add("ImportoSconto");
				this.RigheProdotti.HiddenColumns.Add("UtilizzaScalaQta");
				this.RigheProdotti.HiddenColumns.Add("UnitaMisura");
				this.RigheProdotti.HiddenColumns.Add("Action_PopUpScalaQta");
			}
			else {
				this.RigheProdotti.HiddenColumns.Remove("ValoreUnitario");
				this.RigheProdotti.HiddenColumns.Remove("Sconto1");
				this.RigheProdotti.HiddenColumns.Remove("Sconto2");
				this.RigheProdotti.HiddenColumns.Remove("Sconto3");
				this.RigheProdotti.HiddenColumns.Remove("Sconto4");
				this.RigheProdotti.HiddenColumns.Remove("ImportoSconto");
				this.RigheProdotti.HiddenColumns.Remove("UtilizzaScalaQta");
				this.RigheProdotti.HiddenColumns.Remove("Action_PopUpScalaQta");
				this.RigheProdotti.HiddenColumns.Remove("UnitaMisura");

				Int32 numeroSconti = 0;
				Int32 i = 0;

				// Nascondo tutto per poi ripristinare solo gli sconti usati
				for (i = 1; i <= 4; i++) {
					this.RigheProdotti.HiddenColumns.Add("Sconto" + i);
				}

				// E.g. with two sales discounts on a customer list, Sconto1 and Sconto2 are shown
				// and Sconto3 and Sconto4 stay hidden.
				if (this.Entity.TipoListino == TipoListino.AnagraficoCliente || this.Entity.TipoListino == TipoListino.AziendaleCliente) {
					numeroSconti = this.Entity.NumeroScontiVendite;
				}
				else {
					numeroSconti = this.Entity.NumeroScontiAcquisti;
				}

				for (i = 1; i <= numeroSconti; i++) {
					this.RigheProdotti.HiddenColumns.Remove("Sconto" + i);
				}
			}
		}

		private void ImpostaViewNameProdotto(RigaProdottoListino riga) {
			// Any type other than the three listed uses the combined lookup view.
			switch (riga.TipoProdotto) {
				case TipoArticolo.Servizio:
				this.RigheProdotti_Prodotto.ViewName = "AnagraficaServizi";
				break;

				case TipoArticolo.Articolo:
				this.RigheProdotti_Prodotto.ViewName = "AnagraficaArticoli";
				break;

				case TipoArticolo.Lavorazione:
				this.RigheProdotti_Prodotto.ViewName = "AnagraficaFasi";
				break;

				default:
				this.RigheProdotti_Prodotto.ViewName = "AnagraficaArticoliServiziLav";
				break;
			}
		}



		private void AbilitaPercMaggiorazioneEDivisa() {
			// Conversion into the document currency can be set only when the list is in the base
			// currency.
			this.ConvertiInDivisaDocumento.IsReadOnly = (this.Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current));

			// The surcharge is editable only for a base-currency list that also converts documents
			// into foreign currency.
			if (this.Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current) && this.Entity.ConvertiDocumentoInValuta) {
				this.MaggiorazioneConversioneInValuta.IsReadOnly = false;
			}
			else {
				this.MaggiorazioneConversioneInValuta.IsReadOnly = true;
			}
		}

		// Se la valuta è valida imposto le variabili di formattazione da utilizzare nelle grids
		private void ImpostaValuta() {
			// ImportoSconto uses the same format as Valuta; with an invalid currency the formats
			// already set are kept.
			if (((EntityDataInfoBase)this.Entity.Valuta).IsValid) {
				this.FormatInfoList["Valuta"] = this.Entity.Valuta.FormatInfoValuta;
				this.FormatInfoList["ValoreUnitario"] = this.Entity.Valuta.FormatInfoValoreUnitario;
				this.FormatInfoList["ImportoSconto"] = this.Entity.Valuta.FormatInfoValuta;
			}
		}

		private void ImportaRigheDaFile(Int32 idListino, Int32 idValidita) {
			ImportazioneListinoXlsParamEntity param = new ImportazioneListinoXlsParamEntity();
			// The dialog's parameters carry the list's working product table so the import can
			// write into it.
			param.TemporaneoListino = (TempTable1N)this.Entity.RigheListinoMS;
			// The import entity comes from the server and is then filled with the target list,
			// period, counterpart, schema and currency.
			ImportazioneListinoXlsEntity entity = this.mServerCommand.GetEntity<ImportazioneListinoXlsEntity>("ImportazioneListinoXls", param);
			entity.IdListino = idListino;
			entity.IdValidita = idValidita;
			entity.TipoListino = this.Entity.TipoListino;
			entity.IdAnagrafica = this.Entity.IdAnagrafica;
			entity.TemporaneoArticoli = this.Entity.RigheListinoMS.Slave.TableName;
			entity.CodSchemaImportazione = this.Entity.CodSchemaImportazione;
			entity.Divisa = this.Entity.Divisa;

			entity = this.ClientCommand.ShowModal<ImportazioneListinoXlsEntity>("ImportazioneListinoXls", entity, null, null, false);

			// A non-null result means the import ran: the chosen schema is kept on the list and
			// the working table is refreshed from the server so the imported rows appear.
			if (entity != null) {
				this.Entity.CodSchemaImportazione = entity.CodSchemaImportazione;
				this.Entity.SchemaImportazione = entity.SchemaImportazione;

				this.mServerCommand.Refresh((TempTable1N)this.Entity.RigheListinoMS);

				// Infos, errors and warnings are checked in turn, and each one found shows the
				// whole message list, so it can appear up to three times.
				if (entity.MessageList.HasInfos) {
					this.ClientCommand.ShowUserMessage(new TextItem("Attenzione! "), entity.MessageList);
				}

				if (entity.MessageList.HasErrors) {
					this.ClientCommand.ShowUserMessage(new TextItem("Errore importazione:"), entity.MessageList);
				}

				if (entity.MessageList.HasWarnings) {
					this.ClientCommand.ShowUserMessage(new TextItem("Errore importazione:"), entity.MessageList);
				}
			}
		}
	}
}
