/*
 * Drives a bulk product-editing screen. The user sets the filter controls (TipoProdotto, CodUnMis,
 * CodIva) and runs Refresh, which sends the entity through mServerCommand, loads the returned rows
 * into Entity.ProdottidaModificare and locks the filters. Grid edits mark rows as selected and
 * reset dependent fields. Righe_BeforeDataEdit decides per cell whether editing is allowed. Save
 * asks for confirmation in OnBeforeAction before the server call, then unlocks the filters and
 * clears the rows, while ReplicaValore sends the current row's value of one column to the server.
 * Lookup views and hidden columns follow TipoProdotto; they are recomputed after load and whenever
 * TipoProdotto changes.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.Servizi
{
	#region " Class ModificheMassiveProdottiManager "
	public class ModificheMassiveProdottiManager : UIManagerBase
	{
		#region " Variables "
		/// <summary>
		/// Created in OnInit and used for every server round-trip (Refresh, Save, ReplicaValore),
		/// so OnInit must run before OnAction.
		/// </summary>
		protected ActionViewCommand mServerCommand;

		#endregion

		#region " Properties "
		/// <summary>
		/// Filter combo whose value drives ImpostaViewNameProdotto, ImpostaViewNameFornitori and
		/// ImpostaVisibilitaColonne; it is locked together with CodUnMis and CodIva while rows are
		/// loaded.
		/// </summary>
		public ComboControlDescriptor TipoProdotto { get; protected set; }

		public CodeControlDescriptor CodUnMis { get; protected set; }

		public CodeControlDescriptor CodIva { get; protected set; }

		/// <summary>
		/// Column editors of the Righe grid; OnInit assigns their lookup views, while
		/// Righe_Prodotto and Righe_IdFornitore get theirs from the current TipoProdotto.
		/// </summary>
		public CodeControlDescriptor Righe_Prodotto { get; protected set; }
		public CodeControlDescriptor Righe_CodUnMis { get; protected set; }
		public CodeControlDescriptor Righe_CodIva { get; protected set; }
		public CodeControlDescriptor Righe_Famiglia { get; protected set; }
		public CodeControlDescriptor Righe_Classe { get; protected set; }
		public CodeControlDescriptor Righe_Natura { get; protected set; }
		public CodeControlDescriptor Righe_Marca { get; protected set; }
		public CodeControlDescriptor Righe_Modello { get; protected set; }
		public CodeControlDescriptor Righe_Merceologica { get; protected set; }
		public CodeControlDescriptor Righe_Statistica { get; protected set; }
		public CodeControlDescriptor Righe_CatValorizzazione { get; protected set; }
		public CodeControlDescriptor Righe_Provvigioni { get; protected set; }
		public CodeControlDescriptor Righe_Reparto { get; protected set; }
		public CodeControlDescriptor Righe_Servizi { get; protected set; }
		public CodeControlDescriptor Righe_CatScontoCli { get; protected set; }
		public CodeControlDescriptor Righe_CatScontoFor { get; protected set; }
		public CodeControlDescriptor Righe_ContropartitaVend { get; protected set; }
		public CodeControlDescriptor Righe_ContropartitaAcq { get; protected set; }
		public CodeControlDescriptor Righe_IdFornitore { get; protected set; }
		/// <summary>
		/// Sales discounts 1–4 and their purchase counterparts below are toggled in pairs by
		/// ControlloSconto and limited to 0–100 by ImpostaLimitiPercentuali.
		/// </summary>
		public NumericControlDescriptor PercSconto1 { get; protected set; }
		public NumericControlDescriptor PercSconto2 { get; protected set; }
		public NumericControlDescriptor PercSconto3 { get; protected set; }
		public NumericControlDescriptor PercSconto4 { get; protected set; }
		public NumericControlDescriptor PercSconto1Acq { get; protected set; }
		public NumericControlDescriptor PercSconto2Acq { get; protected set; }
		public NumericControlDescriptor PercSconto3Acq { get; protected set; }
		public NumericControlDescriptor PercSconto4Acq { get; protected set; }
		public CodeControlDescriptor Righe_CodContoAnaComDefault { get; protected set; }
		public CodeControlDescriptor Righe_CodContoANACdc { get; protected set; }
		public CodeControlDescriptor Righe_CodIvaAlMargineVen { get; protected set; }
		public CodeControlDescriptor Righe_CodIvaAlMargineAcq { get; protected set; }
		public CodeControlDescriptor Righe_CodMaterialeConai { get; protected set; }
		public CodeControlDescriptor Righe_CentroDiCostoCosti { get; protected set; }
		public CodeControlDescriptor Righe_CodSottoCDCAcq { get; protected set; }
		public CodeControlDescriptor Righe_CentroDiCostoRicavi { get; protected set; }
		public CodeControlDescriptor Righe_CodSottoCDCVen { get; protected set; }
		public CodeControlDescriptor Righe_CodUnMisVend { get; protected set; }
		public CodeControlDescriptor Righe_CodUnMisAcq { get; protected set; }
		/// <summary>
		/// Editable only on rows where EsplodiNoteInAutomatico is true, as enforced in
		/// Righe_BeforeDataEdit.
		/// </summary>
		public ControlDescriptor Righe_NonStampareNoteEsplose { get; protected set; }
		public NumericControlDescriptor Righe_Imballaggio { get; protected set; }
		public NumericControlDescriptor Righe_PercScarto { get; protected set; }
		public NumericControlDescriptor Righe_PercSfrido { get; protected set; }
		public ControlDescriptor Righe_TipoArticoloProduzione { get; protected set; }
		/// <summary>
		/// Its HiddenValues list is changed by AbilitaProvenienzaETipoValorizzazione after the
		/// production type of a row changes.
		/// </summary>
		public ComboControlDescriptor Righe_Provenienza { get; protected set; }
		/// <summary>
		/// The three standard lot quantities are zeroed and locked on a row unless the matching
		/// fabbisogno type is TuttiIPeriodi.
		/// </summary>
		public ControlDescriptor Righe_QuantitaLottoStandardAcquisto { get; protected set; }
		public ControlDescriptor Righe_QuantitaLottoStandardProduzione { get; protected set; }
		public ControlDescriptor Righe_QuantitaLottoStandardTerzista { get; protected set; }
		/// <summary>
		/// Grid whose items are handled as ProdottidaModificare throughout; CurrentItem is cast
		/// with "as", so a missing row yields null.
		/// </summary>
		public GridControlDescriptor Righe { get; protected set; }

		/// <summary>
		/// Typed view of the base entity; the cast throws if mEntity is of another type.
		/// </summary>
		public new ModificheMassiveProdottiEntity Entity => (ModificheMassiveProdottiEntity)mEntity;

		#endregion


		#region " Overrides "
		public override void OnInit()
		{
			mServerCommand = CreateCommand<ActionViewCommand>();

			// Removes these product types from the combo choices, so only the remaining ones can
			// be picked as a filter.
			TipoProdotto.HiddenValues.Add((int)TipoArticolo.Assemblaggio);
			TipoProdotto.HiddenValues.Add((int)TipoArticolo.Sottofase);
			TipoProdotto.HiddenValues.Add(5);
			TipoProdotto.HiddenValues.Add(6);

			// Rows come only from the server on Refresh; the user can edit them but cannot add or
			// remove any.
			Righe.AllowAddNew = false;
			Righe.AllowDelete = false;

			CodUnMis.ViewName = "UnitaMisura";
			CodIva.ViewName = "AliquoteIvaNonIndetraibili";

			//Slave
			Righe.BeforeDataEdit = this.Righe_BeforeDataEdit;
			Righe_CodUnMis.ViewName = "UnitaMisura";
			Righe_CodIva.ViewName = "AliquoteIvaNonIndetraibili";
			Righe_Famiglia.ViewName = "Famiglie";
			Righe_Classe.ViewName = "ClasseArticoli";
			Righe_Marca.ViewName = "Marche";
			Righe_Modello.ViewName = "Modelli";
			Righe_Natura.ViewName = "NaturaArticoli";
			Righe_Merceologica.ViewName = "CategorieMerceologiche";
			Righe_Statistica.ViewName = "CategorieStatistiche";
			Righe_Provvigioni.ViewName = "CategorieProvvArticolo";
			Righe_CatValorizzazione.ViewName = "CategorieValorizzazione";
			Righe_Reparto.ViewName = "Reparti";
			Righe_Servizi.ViewName = "CategorieServizi";
			Righe_CatScontoCli.ViewName = "CategorieScontoArticolo";
			Righe_CatScontoFor.ViewName = "CategorieScontoArtFornitore";
			// Both counterpart-account columns use the same account mask taken from the current
			// user context.
			Righe_ContropartitaVend.Mask = CurrentUserContext.MaskConto(UserContext.Current);
			Righe_ContropartitaAcq.Mask = CurrentUserContext.MaskConto(UserContext.Current);
			Righe_ContropartitaVend.ViewName = "PianoDeiContiSoloSottoconti";
			Righe_ContropartitaVend.BrowserStart = UIUtility.BrowserStartPDC;
			Righe_ContropartitaAcq.ViewName = "PianoDeiContiSoloSottoconti";
			Righe_ContropartitaAcq.BrowserStart = UIUtility.BrowserStartPDC;

			Righe_IdFornitore.ViewName = "AnagraficaFornitori";
			Righe_IdFornitore.BrowserStart = UIUtility.BrowserStartAnagrafiche;

			Righe_CodContoAnaComDefault.ViewName = "PianoContiAnaliticoSottCom";
			Righe_CodContoAnaComDefault.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			Righe_CodContoAnaComDefault.BrowserStart = UIUtility.BrowserStartPDCA;
			// Both analytic-account columns share one filter, which restricts by validity date
			// only when date management is on.
			Righe_CodContoAnaComDefault.BrowserFilter = CodContoANADefault_BrowserFilter;

			Righe_CodContoANACdc.ViewName = "PianoContiAnaliticoSottCdc";
			Righe_CodContoANACdc.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			Righe_CodContoANACdc.BrowserStart = UIUtility.BrowserStartPDCA;
			Righe_CodContoANACdc.BrowserFilter = CodContoANADefault_BrowserFilter;

			Righe_CodIvaAlMargineVen.ViewName = "AliquoteIva";
			Righe_CodIvaAlMargineAcq.ViewName = "AliquoteIva";
			// The two margin-VAT lookups use different filters: the sales one also requires a zero
			// non-deductible percentage.
			Righe_CodIvaAlMargineAcq.BrowserFilter = Righe_CodIvaAlMargineAcq_BrowserFilter;
			Righe_CodIvaAlMargineVen.BrowserFilter = Righe_CodIvaAlMargineVen_BrowserFilter;

			Righe_CodMaterialeConai.ViewName = "ContributiConai";

			Righe_CentroDiCostoCosti.ViewName = "CentriCosto";
			// Cost-centre lookups filter by allocation type; sub-centre lookups filter by the cost
			// centre already set on the current row.
			Righe_CentroDiCostoCosti.BrowserFilter = Righe_CentroDiCostoCosti_BrowserFilter;
			Righe_CodSottoCDCAcq.ViewName = "SottoCentriDiCosto";
			Righe_CodSottoCDCAcq.BrowserFilter = Righe_CodSottoCDCAcq_BrowserFilter;
			Righe_CentroDiCostoRicavi.ViewName = "CentriCosto";
			Righe_CentroDiCostoRicavi.BrowserFilter = Righe_CentroDiCostoRicavi_BrowserFilter;
			Righe_CodSottoCDCVen.ViewName = "SottoCentriDiCosto";
			Righe_CodSottoCDCVen.BrowserFilter = Righe_CodSottoCDCVen_BrowserFilter;

			Righe_CodUnMisVend.ViewName = "UnitaMisura";
			Righe_CodUnMisAcq.ViewName = "UnitaMisura";
		}

		protected override void OnDataLoaded()
		{
			// Base runs first so the entity is loaded before NumeroSconti and TipoProdotto are
			// read below.
			base.OnDataLoaded();
			// Order matters only in that all of these read the freshly loaded entity; column
			// visibility and view names repeat what OnDataChanged does on a type change.
			AbilitaSconti();
			ImpostaLimitiPercentuali();
			ImpostaViewNameProdotto();
			ImpostaVisibilitaColonne();
			ImpostaViewNameFornitori();

			// Fixed ranges: packaging from 0 to 99999999999, scrap and waste percentages from 0 to
			// 100.
			Righe_Imballaggio.MinValue = 0;
			Righe_Imballaggio.MaxValue = 99999999999;
			Righe_PercScarto.MinValue = 0;
			Righe_PercScarto.MaxValue = 100;
			Righe_PercSfrido.MinValue = 0;
			Righe_PercSfrido.MaxValue = 100;
		}

		protected override MessageList OnBeforeAction(string action)
		{
			// Only Save asks for confirmation; every other action returns null without calling the
			// base method.
			if (action == Globals.ActionSave)
			{
				UserMessageResult messageResult = ClientCommand.ShowUserMessage(new TextItem("Si vuole procedere con l'aggiornamento massivo ?"), UserMessageButton.YesNo);
				// Answering No returns a one-message list, "Operazione Annullata"; answering Yes
				// defers to the base check.
				if (messageResult == UserMessageResult.No)
				{
					var messageList = new MessageList();
					messageList.Add(new MessageItem("Operazione Annullata"));
					return messageList;
				}

				return base.OnBeforeAction(action);
			}
			else
			{
				return null;
			}
		}

		protected override bool OnAllowAction(string action)
		{
			// Read before the action test; null when there is no current row.
			ProdottidaModificare riga = Righe.CurrentItem as ProdottidaModificare;
			// Replicating a value needs a current row that the user has selected, and a column
			// other than GestitoMatricole or ProdottoMovimentato, which Righe_BeforeDataEdit never
			// lets the user edit.
			if (action == Globals.CMReplicaValore)
			{
				if (riga is null)
				{
					return false;
				}

				if (riga.IsSelected == TempTableColumnIsSelected.Unselected)
				{
					return false;
				}

				// The target column name comes from the client through the "ReplicaValore" custom
				// command.
				string column = ClientCommand.CustomCommand<string>("ReplicaValore");
				if (column == ColumnModificheMassive.GestitoMatricole || column == ColumnModificheMassive.ProdottoMovimentato)
				{
					return false;
				}

				return true;
			}

			// Every action other than ReplicaValore is always allowed here.
			return true;
		}


		protected override void OnAction(string action)
		{
			DataParameters parameters = new();
			ResultEntity result = null;
			if (action == Globals.ActionRefresh)
			{
				// The server returns the filtered rows, which are read back by name into the
				// entity; the filters are then locked so they keep matching the loaded rows.
				result = mServerCommand.ExecuteAction(Globals.ActionRefresh, Entity);
				Entity.ProdottidaModificare = result.Data.Get<TempTable>(nameof(Entity.ProdottidaModificare));
				ImpostaReadOnlyFiltri(true);
			}
			else if (action == Globals.ActionSave)
			{
				// After saving, the filters are unlocked and the rows dropped, so a new Refresh is
				// needed before further edits.
				result = mServerCommand.ExecuteAction(Globals.ActionSave, Entity);
				ImpostaReadOnlyFiltri(false);
				Entity.ProdottidaModificare = null;
			}
			else if (action == Globals.ActionClean || action == Globals.ActionCancel)
			{
				// Clean and Cancel make no server call; they only unlock the filters and drop the
				// loaded rows.
				ImpostaReadOnlyFiltri(false);
				Entity.ProdottidaModificare = null;
			}
			else if (action == Globals.CMReplicaValore)
			{
				//Solo le properties specifiche possono essere impostate allo stesso valore
				Entity.NomeProprietaDaModificare = ClientCommand.CustomCommand<string>("ReplicaValore");
				// Proceeds only for a non-null column name that is not the selection checkbox,
				// since replicating the selection flag is not handled here.
				if (Entity.NomeProprietaDaModificare is object and not ColumnModificheMassive.IsSelected)
				{
					ProdottidaModificare riga = Righe.CurrentItem as ProdottidaModificare;
					if (riga is not null)
					{
						switch (Entity.NomeProprietaDaModificare)
						{
							// The supplier name is a display column, so its key column IdFornitore
							// and that key's value travel alongside the name for the server to
							// copy.
							case ColumnModificheMassive.RagioneSocialeFornitore:
								Entity.NomeLinkDataValueDaModificare = ColumnModificheMassive.IdFornitore;
								Entity.ValoreLinkDataValueDaModificare = riga.Field<object>(Entity.NomeLinkDataValueDaModificare);
								Entity.ValoreProprietaDaModificare = riga.Field<object>(Entity.NomeProprietaDaModificare);
								break;
							// These columns are read as int rather than object before being stored
							// in ValoreProprietaDaModificare.
							case ColumnModificheMassive.UnitaMisuraFattoreCorrezioneLeadTime:
							case ColumnModificheMassive.Provenienza:
							case ColumnModificheMassive.TipoFabbisognoAcquisto:
							case ColumnModificheMassive.TipoFabbisognoTerzista:
							case ColumnModificheMassive.TipoArticoloProduzione:
							case ColumnModificheMassive.TipoFabbisognoProduzione:
							case ColumnModificheMassive.UnitaMisuraLeadTime:
								Entity.ValoreProprietaDaModificare = riga.Field<int>(Entity.NomeProprietaDaModificare);
								break;
							default:
								Entity.ValoreProprietaDaModificare = riga.Field<object>(Entity.NomeProprietaDaModificare);
								break;
						}
					}

					// The entity now carries the column name, the value and, for the supplier, the
					// key pair used by the server-side replication.
					result = mServerCommand.ExecuteAction("ReplicaValore", Entity);
				}
			}
		}


		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			// Only a change of TipoProdotto recomputes visible columns and lookup views; other
			// filter changes trigger nothing extra.
			if (e.Property == nameof(ModificheMassiveProdottiEntity.TipoProdotto))
			{
				this.ImpostaVisibilitaColonne();
				this.ImpostaViewNameProdotto();
				this.ImpostaViewNameFornitori();
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			ProdottidaModificare riga = e.CurrentItem as ProdottidaModificare;
			// Editing any cell except the selection checkbox marks the row Selected, so a changed
			// row is included without the user ticking it; editing the checkbox itself keeps the
			// user's choice.
			if (e.Property != ColumnModificheMassive.IsSelected)
			{
				riga.IsSelected = TempTableColumnIsSelected.Selected;
			}

			switch (e.Property)
			{
				// Toggling SoggettoConai clears MaterialeConai, which Righe_BeforeDataEdit also
				// locks while SoggettoConai is false.
				case ColumnModificheMassive.SoggettoConai:
					riga.MaterialeConai = string.Empty;
					break;
				// Changing the production type resets Provenienza to Nessuno and adjusts the
				// values the Provenienza combo offers.
				case ColumnModificheMassive.TipoArticoloProduzione:
					riga.Provenienza = TipoProvenienza.Nessuno;
					AbilitaProvenienzaETipoValorizzazione(riga.TipoArticoloProduzione);
					break;
				case ColumnModificheMassive.TipoFabbisognoAcquisto:
					// Example: switching purchase fabbisogno away from TuttiIPeriodi sets
					// QuantitaLottoStandardAcquisto to 0, the same field Righe_BeforeDataEdit then
					// locks; production and subcontractor follow the same rule.
					if (riga.TipoFabbisognoAcquisto != TipoFabbisogno.TuttiIPeriodi)
					{
						riga.QuantitaLottoStandardAcquisto = decimal.Zero;
					}

					break;
				case ColumnModificheMassive.TipoFabbisognoProduzione:
					if (riga.TipoFabbisognoProduzione != TipoFabbisogno.TuttiIPeriodi)
					{
						riga.QuantitaLottoStandardProduzione = decimal.Zero;
					}

					break;
				case ColumnModificheMassive.TipoFabbisognoTerzista:
					if (riga.TipoFabbisognoTerzista != TipoFabbisogno.TuttiIPeriodi)
					{
						riga.QuantitaLottoStandardTerzista = decimal.Zero;
					}

					break;
				case ColumnModificheMassive.NonGenerareDatiIntrastat:
					this.OnDataSlaveChanged_NonGenerareDatiIntrastat();
					break;
			}
		}

		/// <summary>
		/// Sets CancelMessage to "Campo non editabile" for the cases below; in every other case it
		/// leaves CancelMessage untouched.
		/// </summary>
		protected virtual void Righe_BeforeDataEdit(BeforeDataEditArg arg)
		{
			TextItem cancelMessage = new("Campo non editabile");
			ProdottidaModificare riga = arg.CurrentItem as ProdottidaModificare;
			switch (arg.Property)
			{
				// Margin-VAT codes can be edited only on rows flagged IvaAlMargine.
				case ColumnModificheMassive.CodIvaAlMargineAcq:
				case ColumnModificheMassive.CodIvaAlMargineVen:
					if (!riga.IvaAlMargine)
					{
						arg.CancelMessage = cancelMessage;
					}

					break;
				case ColumnModificheMassive.MaterialeConai:
					if (!riga.SoggettoConai)
					{
						arg.CancelMessage = cancelMessage;
					}

					break;
				case ColumnModificheMassive.SottocentroCostoAcquisti:
					// A sub-centre needs its cost centre first, because its lookup filter uses
					// that cost centre.
					if (string.IsNullOrWhiteSpace(riga.CentroCostoAcquisti))
					{
						arg.CancelMessage = cancelMessage;
					}

					break;
				case ColumnModificheMassive.SottocentroCostoVendite:
					if (string.IsNullOrWhiteSpace(riga.CentroCostoVendite))
					{
						arg.CancelMessage = cancelMessage;
					}

					break;
				// These two columns are always blocked, matching OnAllowAction, which refuses
				// ReplicaValore on them.
				case ColumnModificheMassive.GestitoMatricole:
				case ColumnModificheMassive.ProdottoMovimentato:
					arg.CancelMessage = cancelMessage;
					break;
				case ColumnModificheMassive.UnitaMisuraVendite:
				case ColumnModificheMassive.UnitaMisuraAcquisto:
					// Sales and purchase units of measure are blocked on serial-number managed
					// products.
					if (riga.GestitoMatricole)
					{
						arg.CancelMessage = cancelMessage;
					}

					break;
				case ColumnModificheMassive.NonStampareNoteEsplose:
					if (!riga.EsplodiNoteInAutomatico)
					{
						arg.CancelMessage = cancelMessage;
					}

					break;
				case ColumnModificheMassive.TipoArticoloProduzione:
					// Example: a row with movements whose type is NoProduzione can still be
					// edited; once its type is anything else, it is blocked.
					if (riga.TipoArticoloProduzione != TipoArticoloProduzione.NoProduzione && riga.ProdottoMovimentato)
					{
						arg.CancelMessage = cancelMessage;
					}

					break;
				case ColumnModificheMassive.Provenienza:
					// Provenienza can be set only when the row has a production type other than
					// NoProduzione.
					if (riga.TipoArticoloProduzione == TipoArticoloProduzione.NoProduzione)
					{
						arg.CancelMessage = cancelMessage;
					}

					break;
				case ColumnModificheMassive.QuantitaLottoStandardAcquisto:
					if (riga.TipoFabbisognoAcquisto != TipoFabbisogno.TuttiIPeriodi)
					{
						arg.CancelMessage = cancelMessage;
					}

					break;
				case ColumnModificheMassive.QuantitaLottoStandardProduzione:
					if (riga.TipoFabbisognoProduzione != TipoFabbisogno.TuttiIPeriodi)
					{
						arg.CancelMessage = cancelMessage;
					}

					break;
				case ColumnModificheMassive.QuantitaLottoStandardTerzista:
					if (riga.TipoFabbisognoTerzista != TipoFabbisogno.TuttiIPeriodi)
					{
						arg.CancelMessage = cancelMessage;
					}

					break;
				case ColumnModificheMassive.CodServizioCPA:
				case ColumnModificheMassive.RapportoPesoKGMassaNetta:
				case ColumnModificheMassive.ProvOrigine:
				case ColumnModificheMassive.CodNomenclatura:
				case ColumnModificheMassive.CodPaeseOrigine:
				case ColumnModificheMassive.CodUnMisSupp:
					// Intrastat fields are blocked while NonGenerareDatiIntrastat is set;
					// OnDataSlaveChanged_NonGenerareDatiIntrastat clears them when the flag is
					// turned on.
					if (riga.NonGenerareDatiIntrastat)
					{
						arg.CancelMessage = cancelMessage;
					}

					break;
			}
		}

		private void OnDataSlaveChanged_NonGenerareDatiIntrastat()
		{
			// Reads the grid's current row rather than the event item; it clears the Intrastat
			// fields only when the flag is true, so turning the flag off restores nothing.
			ProdottidaModificare riga = Righe.CurrentItem as ProdottidaModificare;
			if (riga is object && riga.NonGenerareDatiIntrastat)
			{
				riga.CodNomenclatura = string.Empty;
				riga.CodPaeseOrigine = string.Empty;
				riga.ProvOrigine = string.Empty;
				riga.CodUnMisSupp = string.Empty;
				riga.RapportoPesoKGMassaNetta = decimal.Zero;
				riga.CodServizioCPA = string.Empty;
			}
		}

		private void ImpostaViewNameProdotto()
		{
			// For types other than these three, Righe_Prodotto keeps whatever view it had before.
			switch (this.Entity.TipoProdotto)
			{
				case TipoArticolo.Articolo:
					this.Righe_Prodotto.ViewName = "AnagraficaArticoli";
					break;
				case TipoArticolo.Servizio:
					this.Righe_Prodotto.ViewName = "AnagraficaServizi";
					break;
				case TipoArticolo.InputModificaFasiOutput:
					this.Righe_Prodotto.ViewName = "AnagraficaFasi";
					break;
			}
		}

		private void ImpostaViewNameFornitori()
		{
			// Phase products look up subcontractors; every other type looks up suppliers.
			if (this.Entity.TipoProdotto == TipoArticolo.InputModificaFasiOutput)
			{
				this.Righe_IdFornitore.ViewName = "AnagraficaTerzisti";
			}
			else
			{
				this.Righe_IdFornitore.ViewName = "AnagraficaFornitori";
			}
		}


		private void ControlloSconto(int numeroSconto, bool isReadOnly)
		{
			// Each number toggles the sales and purchase discount of the same index; numbers
			// outside 1–4 change nothing.
			switch (numeroSconto)
			{
				case 1:
					PercSconto1.IsReadOnly = isReadOnly;
					PercSconto1Acq.IsReadOnly = isReadOnly;
					break;
				case 2:
					PercSconto2.IsReadOnly = isReadOnly;
					PercSconto2Acq.IsReadOnly = isReadOnly;
					break;
				case 3:
					PercSconto3.IsReadOnly = isReadOnly;
					PercSconto3Acq.IsReadOnly = isReadOnly;
					break;
				case 4:
					PercSconto4.IsReadOnly = isReadOnly;
					PercSconto4Acq.IsReadOnly = isReadOnly;
					break;
			}
		}

		private void ImpostaReadOnlyFiltri(bool value)
		{
			// Locks or unlocks all three filter controls together; true after Refresh, false after
			// Save, Clean or Cancel.
			TipoProdotto.IsReadOnly = value;
			CodUnMis.IsReadOnly = value;
			CodIva.IsReadOnly = value;
		}

		private void CodContoANADefault_BrowserFilter(BrowserFilterArg arg)
		{
			// With date management on, accounts are limited to those whose FineValidita is on or
			// after the application date, or is null; ForceWherePattern joins the two named
			// parameters with OR.
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
			}
		}

		private void Righe_CodIvaAlMargineVen_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				// With date management on, the pattern combines the validity pair with the two
				// conditions added below it, which are added in every case.
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND PercIndetraibile AND IvaAlMargine";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
			}

			// Sales margin VAT also requires a zero non-deductible percentage; the purchase filter
			// below omits this condition.
			arg.Filters.Add(new DataParameter("PercIndetraibile", "PercIndetraibile", "STDIva", DataType.Double, Operator.Equal, decimal.Zero));
			arg.Filters.Add(new DataParameter("IvaAlMargine", "IvaAlMargine", "STDIva", DataType.Boolean, Operator.Equal, true));
		}

		private void Righe_CodIvaAlMargineAcq_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND IvaAlMargine";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
			}

			arg.Filters.Add(new DataParameter("IvaAlMargine", "IvaAlMargine", "STDIva", DataType.Boolean, Operator.Equal, true));
		}

		private void Righe_CentroDiCostoCosti_BrowserFilter(BrowserFilterArg arg)
		{
			// Cost-side centres are those allocated to Costi or to Entrambi; the revenue filter
			// below uses Ricavi or Entrambi.
			arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
			arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Costi));
			arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
		}

		private void Righe_CentroDiCostoRicavi_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
			arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Ricavi));
			arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
		}

		private void Righe_CodSottoCDCAcq_BrowserFilter(BrowserFilterArg arg)
		{
			ProdottidaModificare riga = Righe.CurrentItem as ProdottidaModificare;
			// Restricts sub-centres to the cost centre on the current row, which
			// Righe_BeforeDataEdit requires to be non-blank before this column can be edited.
			arg.Filters.Add(new DataParameter("CodCDC", "CodCDC", null, DataType.String, Operator.Equal, riga.CentroCostoAcquisti));
		}

		private void Righe_CodSottoCDCVen_BrowserFilter(BrowserFilterArg arg)
		{
			ProdottidaModificare riga = Righe.CurrentItem as ProdottidaModificare;
			arg.Filters.Add(new DataParameter("CodCDC", "CodCDC", null, DataType.String, Operator.Equal, riga.CentroCostoVendite));
		}
		#endregion

		#region "altre routine"

		protected void ImpostaLimitiPercentuali()
		{
			// Every discount field, sales and purchase, accepts only values from 0 to 100.
			this.PercSconto1.MinValue = decimal.Zero;
			this.PercSconto1.MaxValue = 100;
			this.PercSconto2.MinValue = decimal.Zero;
			this.PercSconto2.MaxValue = 100;
			this.PercSconto3.MinValue = decimal.Zero;
			this.PercSconto3.MaxValue = 100;
			this.PercSconto4.MinValue = decimal.Zero;
			this.PercSconto4.MaxValue = 100;

			this.PercSconto1Acq.MinValue = decimal.Zero;
			this.PercSconto1Acq.MaxValue = 100;
			this.PercSconto2Acq.MinValue = decimal.Zero;
			this.PercSconto2Acq.MaxValue = 100;
			this.PercSconto3Acq.MinValue = decimal.Zero;
			this.PercSconto3Acq.MaxValue = 100;
			this.PercSconto4Acq.MinValue = decimal.Zero;
			this.PercSconto4Acq.MaxValue = 100;
		}

		protected void AbilitaSconti()
		{
			int i;
			// Example: NumeroSconti = 2 makes discounts 1 and 2 editable and leaves 3 and 4 as
			// they were; 0 makes none editable; values above 4 add nothing, since ControlloSconto
			// ignores them.
			for (i = 1; i <= this.Entity.NumeroSconti; i++)
			{
				this.ControlloSconto(i, false);
			}
		}

		protected void ImpostaVisibilitaColonne()
		{
			// Cleared first so that switching product type never keeps columns hidden for the
			// previous type.
			this.Righe.HiddenColumns.Clear();
			switch (this.Entity.TipoProdotto)
			{
				// Goods hide only the two service-specific columns; types not listed in this
				// switch hide nothing.
				case TipoArticolo.Articolo:
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CodCatServizi);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CodServizioCPA);
					break;
				case TipoArticolo.Servizio:
				// Services and phases hide goods-related columns: classification, margin VAT,
				// CONAI, cost centres, units, lead time, costs, weights, planning and Intrastat.
				case TipoArticolo.InputModificaFasiOutput:
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.Famiglia);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.Classe);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.Natura);

					this.Righe.HiddenColumns.Add(ColumnModificheMassive.Marca);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.Modello);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CatMerc);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CatVal);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.Reparto);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.DepositoProvenienza);

					this.Righe.HiddenColumns.Add(ColumnModificheMassive.IvaAlMargine);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CodIvaAlMargineAcq);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CodIvaAlMargineVen);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.SoggettoConai);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.MaterialeConai);

					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CentroCostoAcquisti);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.SottocentroCostoAcquisti);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CentroCostoVendite);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.SottocentroCostoVendite);

					this.Righe.HiddenColumns.Add(ColumnModificheMassive.UnitaMisuraAcquisto);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.UnitaMisuraVendite);

					this.Righe.HiddenColumns.Add(ColumnModificheMassive.MoltiplicaFabbisognoPerLeadTime);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.UnitaMisuraLeadTime);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.LeadTimeProduzione);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.UnitaMisuraFattoreCorrezioneLeadTime);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CorrezioneLT);

					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CostoAcquisto);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CostoStandard);

					this.Righe.HiddenColumns.Add(ColumnModificheMassive.EsplodiNoteInAutomatico);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.NonStampareNoteEsplose);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.PesoNetto);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.PercentualeScarto);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.PesoLordo);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.PercentualeSfrido);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.ProdottoMovimentato);

					this.Righe.HiddenColumns.Add(ColumnModificheMassive.TipoArticoloProduzione);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.Provenienza);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.TipoFabbisognoAcquisto);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.QuantitaLottoStandardAcquisto);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.TipoFabbisognoProduzione);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.QuantitaLottoStandardProduzione);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.TipoFabbisognoTerzista);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.QuantitaLottoStandardTerzista);

					this.Righe.HiddenColumns.Add(ColumnModificheMassive.RapportoPesoKGMassaNetta);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CodNomenclatura);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CodPaeseOrigine);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.ProvOrigine);
					this.Righe.HiddenColumns.Add(ColumnModificheMassive.CodUnMisSupp);

					// Phases hide further category, discount and Intrastat columns on top of the
					// ones hidden for services.
					if (this.Entity.TipoProdotto == TipoArticolo.InputModificaFasiOutput)
					{
						this.Righe.HiddenColumns.Add(ColumnModificheMassive.CatStat);
						this.Righe.HiddenColumns.Add(ColumnModificheMassive.CatProvv);
						this.Righe.HiddenColumns.Add(ColumnModificheMassive.CodCatServizi);
						this.Righe.HiddenColumns.Add(ColumnModificheMassive.CatScontoCliente);
						this.Righe.HiddenColumns.Add(ColumnModificheMassive.CatScontoFornitore);
						this.Righe.HiddenColumns.Add(ColumnModificheMassive.NonGenerareDatiIntrastat);
						this.Righe.HiddenColumns.Add(ColumnModificheMassive.CodServizioCPA);
					}

					break;
			}
		}

		private void AbilitaProvenienzaETipoValorizzazione(TipoArticoloProduzione tipoArticoloProduzione)
		{
			// Fase clears every hidden value so all Provenienza choices show; InputModifica hides
			// one more value; any other type leaves the list unchanged.
			switch (tipoArticoloProduzione)
			{
				case TipoArticoloProduzione.Fase:
					this.Righe_Provenienza.HiddenValues.Clear();
					break;
				case TipoArticoloProduzione.InputModifica:
					this.Righe_Provenienza.HiddenValues.Add(5);
					break;
			}
		}
		#endregion
	}
	#endregion
}
