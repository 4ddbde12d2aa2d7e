/*
 * Drives a wizard that turns customer estimates into billing orders: it sets up the lookups and
 * grids, and pre-fills the filter ranges from the opening parameters. It then reacts to each phase
 * reached with NextPhase (Simulazione, ListaControllo, Esito). While the user moves between
 * simulated document heads, it keeps each document's editable fields in step with the shared input
 * fields, and at the end it prints the generated orders. mServerCommand is created in OnInit and
 * every lookup and report here goes through it, so OnInit must run first. mLeggiDatiModificabili
 * links LeggiDatiTrasporto to the ProprietaInput change handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
	public class GenerazioneOrdiniFatturazionePreventiviManager : Pellarex.EstroAF.UIManagerBase
	{
		#region Proprietà

		/// <summary>
		/// OnInit uses these descriptors without assigning them, so they must already be set when
		/// it runs.
		/// </summary>
		public Pellarex.EstroAF.CodeControlDescriptor ClassePreventivo { get; protected set; }
		public Pellarex.EstroAF.CodeControlDescriptor CodPagamento { get; protected set; }
		public Pellarex.EstroAF.CodeControlDescriptor ArticoloDa { get; protected set; }
		public Pellarex.EstroAF.CodeControlDescriptor ArticoloA { get; protected set; }
		public Pellarex.EstroAF.CodeControlDescriptor Cliente { get; protected set; }
		public Pellarex.EstroAF.CodeControlDescriptor CategoriaCliente { get; protected set; }
		public Pellarex.EstroAF.CodeControlDescriptor ProprietaOrdineNonIvato { get; protected set; }
		public Pellarex.EstroAF.CodeControlDescriptor ProprietaOrdineIvato { get; protected set; }
		public Pellarex.EstroAF.CodeControlDescriptor ProprietaDestinazioneInput { get; protected set; }
		public Pellarex.EstroAF.CodeControlDescriptor ClasseNumerazioneDefault { get; protected set; }
		public Pellarex.EstroAF.CodeControlDescriptor ClasseNumerazioneDefaultInput { get; protected set; }
		public Pellarex.EstroAF.ControlDescriptor GeneraDocumento { get; protected set; }
		public Pellarex.EstroAF.ControlDescriptor NumeraDocumento { get; protected set; }
		public Pellarex.EstroAF.ControlDescriptor RegistraDocumento { get; protected set; }
		public Pellarex.EstroAF.ControlDescriptor StampaDocumento { get; protected set; }
		public Pellarex.EstroAF.GridControlDescriptor TestePreventivi { get; protected set; }
		public Pellarex.EstroAF.GridControlDescriptor RighePianoFatturazione { get; protected set; }
		public Pellarex.EstroAF.ListViewControlDescriptor TesteSimulazione { get; protected set; }
		public Pellarex.EstroAF.ListViewControlDescriptor RigheSimulazione { get; protected set; }
		public Pellarex.EstroAF.OperationResultControlDescriptor EsitoResult { get; protected set; }
		public Pellarex.EstroAF.OperationResultControlDescriptor ListaControlloResult { get; protected set; }
		public Pellarex.EstroAF.CodeControlDescriptor SottoCommessa { get; protected set; }

		public Pellarex.EstroAF.CodeControlDescriptor AliquotaIvaDefault { get; protected set; }

		#endregion

		/// <summary>
		/// Holds the last property record read by GetNumerazioneDaProprieta;
		/// ProprietaDestinazione_BrowserFilter only filters once this is non-null.
		/// </summary>
		protected ProprietaDocumentoVendita mProprietaDocumento;
		protected WizardCommand mServerCommand;
		/// <summary>
		/// Set by LeggiDatiTrasporto when it loads a property different from the current input, and
		/// read and cleared by the ProprietaInput case of OnDataChanged.
		/// </summary>
		protected bool mLeggiDatiModificabili;

		#region Costruttori

		public GenerazioneOrdiniFatturazionePreventiviManager() : base()
		{
		}

		#endregion

		/// <summary>
		/// Typed view of the base entity; it is null if the base entity is of another type.
		/// </summary>
		public new GenerazioneOrdiniFatturazionePreventiviEntity Entity { get { return mEntity as GenerazioneOrdiniFatturazionePreventiviEntity; } }

		public override void OnInit()
		{
			base.OnInit();

			// This command supplies the AlbeTor for lookups and the report entity used for
			// printing.
			mServerCommand = CreateCommand<Pellarex.EstroAF.WizardCommand>();

			// Both ends of the article range use the same view and filter, so they offer the same
			// set of articles.
			ArticoloDa.ViewName = "AnagraficaSemilavorati1";
			ArticoloDa.BrowserFilter = Articoli_BrowserFilter;

			ArticoloA.ViewName = "AnagraficaSemilavorati1";
			ArticoloA.BrowserFilter = Articoli_BrowserFilter;

			ClassePreventivo.ViewName = "CodClassePreventiviCommessa";

			Cliente.ViewName = "AnagraficaClienti";
			Cliente.BrowserStart = Pellarex.Common.UIUtility.BrowserStartAnagrafiche;

			CategoriaCliente.ViewName = "CategorieClienti";

			CodPagamento.ViewName = "CondizioniPagamento";

			ProprietaOrdineNonIvato.ViewName = "ProprietaOrdineDaCliente";
			ProprietaOrdineIvato.ViewName = "ProprietaOrdineDaCliente";
			// The two order properties share one view; only their filters split them into non-VAT
			// and VAT-inclusive unit values.
			ProprietaOrdineNonIvato.BrowserFilter = ProprietaOrdineNonIvato_BrowserFilter;
			ProprietaOrdineIvato.BrowserFilter = ProprietaOrdineIvato_BrowserFilter;
			ProprietaDestinazioneInput.ViewName = "ProprietaOrdineDaCliente";

			ClasseNumerazioneDefault.ViewName = "CodClasseOrdiniAttivi";
			ClasseNumerazioneDefault.BrowserFilter = ClasseNumerazione_BrowserFilter;

			ClasseNumerazioneDefaultInput.ViewName = "CodClasseOrdiniAttivi";
			ClasseNumerazioneDefaultInput.BrowserFilter = ClasseNumerazione_BrowserFilter;
			AliquotaIvaDefault.ViewName = "AliquoteIvaNonIndetraibili";

			// Rows in these grids come from the data; the user may edit them but cannot add or
			// remove any.
			TestePreventivi.AllowAddNew = false;
			TestePreventivi.AllowDelete = false;

			RighePianoFatturazione.AllowAddNew = false;
			RighePianoFatturazione.AllowDelete = false;

			// Moving to another simulated head reloads the editable fields for that document.
			TesteSimulazione.CurrentPositionChanged = TesteSimulazione_CurrentPositionChanged;

			EsitoResult.PositiveControlDescriptor.UserSelect = this.PositiveControlDescriptor_UserSelect;

			OnInit_Commesse();
		}

		/// <summary>
		/// When the window is opened with ClientParam, both ends of the number and date ranges get
		/// the same value, so an estimate number 57 gives the range 57 to 57.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			if (ClientParam != null)
			{
				ParametriAperturaGenerazioneOrdiniFatturazionePreventivi parametriAperturaManager = ClientParam as ParametriAperturaGenerazioneOrdiniFatturazionePreventivi;

				Entity.IdAnagrafica = parametriAperturaManager.IdAnagrafica;
				Entity.NumeroPreventivoDa = parametriAperturaManager.NumeroPreventivo;
				Entity.NumeroPreventivoA = parametriAperturaManager.NumeroPreventivo;
				Entity.DataRegistrazioneDa = parametriAperturaManager.DataRegistrazione;
				Entity.DataRegistrazioneA = parametriAperturaManager.DataRegistrazione;
				Entity.ClassePreventivo = parametriAperturaManager.ClassePreventivo;
			}

			// Runs after loading because it depends on Entity.NumeroSconti.
			ImpostaVisibilitaColonneDocumento();

			// The sub-job stays read-only until a job code is present.
			SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
		}

		/// <summary>
		/// LastPhase is always refused, so the wizard can reach the last phase only step by step.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			if (action == "LastPhase") 
				return false;

			return base.OnAllowAction(action);
		}

		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);

			if (action == "NextPhase")
			{
				switch (Entity.CurrentState)
				{
					case "Simulazione":
						// In the Simulazione phase the editable per-document data arrives as a
						// serialized string; once it is deserialized, the first document (index 0)
						// is shown in the input fields.
						Entity.DatiModificabili = SerializeHelper.DataContractDeserialize(Entity.DatiCreazioneDocumentoGenerazioneOrdiniFatturazionePreventivi) as List<GenerazioneOrdiniFatturazionePreventiviDatiModificabili>;
						LeggiDatiTrasporto(0);
						break;

					case "ListaControllo":
						// When the negative list is null or empty, an info message reports that
						// the check found no errors.
						ListaControlloResult.ShowPositiveResult = false;
						if (Entity.ListaControlloNegativo == null || Entity.ListaControlloNegativo.Master.IsEmpty)
						{
							EstroAF.MessageList messageList = new EstroAF.MessageList();

							messageList.Add(new EstroAF.MessageItem("Lista di Controllo eseguita senza errori.", -1, EstroAF.MessageType.Info));
							ClientCommand.ShowUserMessage(new EstroAF.TextItem("Generazione Ordini Fatturazione da Preventivi", -1), messageList);
						}
						break;

					case "Esito":
						if (Entity.EsitoPositivo != null)
							EsitoResult.PositiveControlDescriptor.AllowFilterBar = true;

						// The negative panel is shown only when it has at least one row.
						if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
							EsitoResult.ShowNegativeResult = false;
						else
							EsitoResult.ShowNegativeResult = true;

						// The generated document ids arrive serialized; if the list is not empty,
						// it is turned back into a string and the orders are printed at once.
						if (!string.IsNullOrWhiteSpace(Entity.ElencoIdDocGenerati))
						{
							Entity.ElencoIdDocDaStampare = Pellarex.EstroAF.SerializeHelper.DataContractDeserialize(Entity.ElencoIdDocGenerati) as List<ElencoDocumentiDaStampare>;
						}

						if (Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0)
						{
							StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
						}
						break;
				}
			}
		}

		protected override EstroAF.MessageList OnBeforeAction(string action)
		{
			EstroAF.MessageList messageList = base.OnBeforeAction(action);

			return messageList;
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);

			// Opens the card of the estimate under the cursor in TestePreventivi, and does nothing
			// when no row is current.
			if (action == "CMVisualizzaPreventivo")
			{
				TestaPreventivoGenerazioneOrdiniFatturazionePreventivi testaPreventivo = this.TestePreventivi.CurrentItem as TestaPreventivoGenerazioneOrdiniFatturazionePreventivi;

				if (testaPreventivo != null)
				{
					VisualizzaDocumento(testaPreventivo.IdPreventivo, TipologiaDocumento.Preventivo);
				}
			}
		}

		protected override void OnDataChanged(EstroAF.DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			int i = 0;

			if (this.TesteSimulazione.CurrentItem != null)
			{
				// Maps the head to its DatiModificabili entry: IdDocRelationInfo 3 selects
				// DatiModificabili[2], so the list order must match these ids counted from 1.
				i = (this.TesteSimulazione.CurrentItem as TestaSimulazioneOrdineFatturazionePreventivi).IdDocRelationInfo - 1;

				switch (e.Property)
				{
					case "DataDocumentoInput":
						Entity.DatiModificabili[i].DataDocumento = Entity.DataDocumentoInput;
						break;

					case "ClasseNumerazioneInput":
						Entity.DatiModificabili[i].ClasseNumerazione = Entity.ClasseNumerazioneInput;
						break;

					case "ProprietaInput":
						{
							// A property typed by the user (flag false) re-derives the numbering
							// class from the property's ClasseOrdine. A property loaded by
							// LeggiDatiTrasporto (flag true) leaves the stored class alone. The
							// flag is reset in both cases.
							if (!mLeggiDatiModificabili)
								Entity.ClasseNumerazioneInput = GetNumerazioneDaProprieta(Entity.ProprietaInput);

							mLeggiDatiModificabili = false;

							Entity.DatiModificabili[i].Proprieta = Entity.ProprietaInput;
						}
						break;
				}
			}

			switch (e.Property)
			{
				// Fills the numbering class from the chosen property only when the property record
				// is valid and has an order class; otherwise the class is left as it was.
				case "ProprietaOrdineFatturazioneNonIvato":
					if (!string.IsNullOrWhiteSpace(Entity.ProprietaOrdineFatturazioneNonIvato))
					{
						ProprietaDocumentoVendita propDoc = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.ProprietaOrdineFatturazioneNonIvato);

						if (propDoc.IsValid && !string.IsNullOrWhiteSpace(propDoc.ClasseOrdine))
						{
							Entity.ClasseNumerazioneNonIvato = propDoc.ClasseOrdine;
							break;
						}
					}
					break;

				// Looks up the VAT-inclusive property the same way and, when it has an order
				// class, stores it in ClasseNumerazioneNonIvato.
				case "ProprietaOrdineFatturazioneIvato":
					if (!string.IsNullOrWhiteSpace(Entity.ProprietaOrdineFatturazioneIvato))
					{
						ProprietaDocumentoVendita propDoc = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.ProprietaOrdineFatturazioneIvato);

						if (propDoc.IsValid && !string.IsNullOrWhiteSpace(propDoc.ClasseOrdine))
						{
							Entity.ClasseNumerazioneNonIvato = propDoc.ClasseOrdine;
							break;
						}
					}
					break;

				// Unchecking GeneraDocumento locks and clears the numbering, posting and printing
				// options; checking it only unlocks them, without setting their values.
				case "GeneraDocumento":
					if (Entity.GeneraDocumento)
					{
						this.NumeraDocumento.IsReadOnly = false;
						this.RegistraDocumento.IsReadOnly = false;
						this.StampaDocumento.IsReadOnly = false;
					}
					else
					{
						this.NumeraDocumento.IsReadOnly = true;
						Entity.NumeraDocumento = false;

						this.RegistraDocumento.IsReadOnly = true;
						Entity.RegistraDocumento = false;

						this.StampaDocumento.IsReadOnly = true;
						Entity.StampaDocumento = false;
					}
					break;

				case "RegistraDocumento":
					// Recomputes the document operations from the current flags, then
					// ImpostaReadOnlyValue applies the read-only list that results.
					Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.RegistraDocumento);
					Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
					ImpostaReadOnlyValue();
					break;

				case "StampaDocumento":
					Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.StampaDocumento);
					Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
					ImpostaReadOnlyValue();
					break;

				case "Commessa":
					// A job change toggles the sub-job lock and either loads the job's default
					// sub-job or clears it.
					SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
					if (!string.IsNullOrWhiteSpace(Entity.Commessa))
					{
						Pellarex.Analitica.Commessa commessa = Pellarex.Analitica.AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa) as Pellarex.Analitica.Commessa;
						OnDataChanged_Commessa(commessa);
					}
					else
					{
						Entity.Sottocommessa = string.Empty;
					}
					break;
			}
		}

		protected override void OnDataSlaveChanged(EstroAF.DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			// Keeps the percentage and the amount consistent on estimate rows, and marks any
			// edited row as selected.
			if (e.DataSlave == "TabellaPreventiviSlave")
			{
				RigaPianoFatturazionePreventivoGenerazioneOrdiniFatturazionePreventivi rigaPianoFatturazione = e.CurrentItem as RigaPianoFatturazionePreventivoGenerazioneOrdiniFatturazionePreventivi;

				switch (e.Property)
				{
					case "PercentualeOrdinabile":
						// With Ricavo 2000, a percentage of 25 gives an amount of 500.
						rigaPianoFatturazione.ImportoOrdinabile = rigaPianoFatturazione.PercentualeOrdinabile * rigaPianoFatturazione.Ricavo / 100;
						rigaPianoFatturazione.IsSelected = EstroAF.TempTableColumnIsSelected.Selected;
                        break;

                    case "ImportoOrdinabile":
						// With Ricavo 2000, an amount of 300 gives 15.00 percent, rounded to two
						// decimals; with Ricavo 0 the percentage stays unchanged.
						if (rigaPianoFatturazione.Ricavo != 0)
							rigaPianoFatturazione.PercentualeOrdinabile = Math.Round(rigaPianoFatturazione.ImportoOrdinabile * 100 / rigaPianoFatturazione.Ricavo, 2);
						rigaPianoFatturazione.IsSelected = EstroAF.TempTableColumnIsSelected.Selected;
						break;
				}
			}
		}

		/// <summary>
		/// Uses the job's default sub-job, or an empty string when the job has none.
		/// </summary>
		private void OnDataChanged_Commessa(Pellarex.Analitica.Commessa commessa)
		{
			if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
			{
				Entity.Sottocommessa = commessa.SottoCommessaDefault;
			}
			else
			{
				Entity.Sottocommessa = string.Empty;
			}
		}

        private void OnInit_Commesse()
        {
            // The sub-job lookup gets its view and filter only when the Analitica module is
            // licensed.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                SottoCommessa.ViewName = "SottoCommesse";
                SottoCommessa.BrowserFilter = Sottocommessa_BrowserFilter;
            }
        }

        /// <summary>
        /// Hides all four discount columns, then shows again the first NumeroSconti of them; for
        /// example, NumeroSconti 2 leaves Sconto1 and Sconto2 visible.
        /// </summary>
        private void ImpostaVisibilitaColonneDocumento()
		{
			for (int i = 1; i <= 4; i++)
				this.RigheSimulazione.HiddenColumns.Add("Sconto" + i);

			for (int i = 1; i <= Entity.NumeroSconti; i++)
				this.RigheSimulazione.HiddenColumns.Remove("Sconto" + i);
		}

		/// <summary>
		/// Describes a deferred accompanying invoice that is not yet issued, posted or printed;
		/// only the user's three choices come from the entity.
		/// </summary>
		private OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
		{
			return new OperazioniDocumentiParamEntity
			{
				TipoDocumento = TipologiaDocumento.FatturaAccompagnatoriaDifferita,
				DocumentoEmesso = false,
				DocumentoRegistrato = false,
				DocumentoRegistratoMagazzino = false,
				DocumentoStampato = false,
				AggiornaValoriMagazzino = false,
                NumeraDocumento = Entity.NumeraDocumento,
                RegistraDocumento = Entity.RegistraDocumento,
				StampaDocumento = Entity.StampaDocumento,
                FromPickingFatturazione = true,
				FromOperazioniDifferite = false,
			};
		}

		/// <summary>
		/// Unlocks all three options and then locks those named in ReadOnlyValues, so each call
		/// fully replaces the previous lock state.
		/// </summary>
		private void ImpostaReadOnlyValue()
		{
			RegistraDocumento.IsReadOnly = false;
			NumeraDocumento.IsReadOnly = false;
			StampaDocumento.IsReadOnly = false;

			foreach (string readOnlyValue in Entity.OperazioniDocumenti.ReadOnlyValues)
			{
				switch (readOnlyValue)
				{
					case "RegistraDocumento":
						RegistraDocumento.IsReadOnly = true;
						break;

					case "NumeraDocumento":
						NumeraDocumento.IsReadOnly = true;
						break;

					case "StampaDocumento":
						StampaDocumento.IsReadOnly = true;
						break;
				}
			}
		}

		private void VisualizzaAnagrafica(int idAnagrafica)
		{
			this.ClientCommand.ShowCard("AnagraficaClienti", idAnagrafica);
		}

		/// <summary>
		/// The card name comes from the ItemName mapping of the document type.
		/// </summary>
		private void VisualizzaDocumento(int idDocumento, TipologiaDocumento tipoDocumento)
		{
            ClientCommand.ShowCard(ItemName.GetItemName(tipoDocumento), idDocumento);
		}

		/// <summary>
		/// Copies the stored values for one document into the shared input fields; callers pass
		/// IdDocRelationInfo minus one, or 0 for the first document.
		/// </summary>
		private void LeggiDatiTrasporto(int index)
		{
			if (Entity.DatiModificabili != null)
			{
				// Null and empty are treated as equal. The flag is set before ProprietaInput
				// changes, so the ProprietaInput case of OnDataChanged sees it.
				mLeggiDatiModificabili = (Entity.ProprietaInput ?? string.Empty) != (Entity.DatiModificabili[index].Proprieta ?? string.Empty);

				Entity.ProprietaInput = Entity.DatiModificabili[index].Proprieta;
				// Assigned after ProprietaInput, so the stored class is the last value written to
				// this field.
				Entity.ClasseNumerazioneInput = Entity.DatiModificabili[index].ClasseNumerazione;
				Entity.DataDocumentoInput = Entity.DatiModificabili[index].DataDocumento;
			}
		}

		/// <summary>
		/// Also keeps the fetched record in mProprietaDocumento.
		/// </summary>
		private string GetNumerazioneDaProprieta(string proprieta)
		{
			mProprietaDocumento = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, proprieta);

			return mProprietaDocumento.ClasseOrdine;
		}

		/// <summary>
		/// Passes the id list to the order report entity and shows the RptStampaOrdiniCliente
		/// report.
		/// </summary>
		private void StampaElencoDocumentiEsito(string elencoIdDocGenerati)
		{
			FincatoOrdineDaClienteEntity fincatoOrdineCliente = mServerCommand.GetEntity<FincatoOrdineDaClienteEntity>("RptStampaOrdiniCliente");

			fincatoOrdineCliente.ElencoIdDocumento = elencoIdDocGenerati;

			this.ClientCommand.ShowReport("RptStampaOrdiniCliente", fincatoOrdineCliente);
		}

		/// <summary>
		/// Limits the article lookup to finished products with a base bill of materials. When
		/// validity dates are enabled, it also requires an end of validity on or after the
		/// registration date, or no end date; ForceWherePattern combines the parameters by their
		/// first names.
		/// </summary>
		protected void Articoli_BrowserFilter(EstroAF.BrowserFilterArg arg)
		{
			if(Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione AND TipoDistinta ";
				arg.Filters.Add(new EstroAF.DataParameter("DataFineValidita", "FineValidita", "PRDSemilavoratiDistinta", EstroAF.DataType.Date, EstroAF.Operator.GreatEqual, Entity.DataRegistrazione));
				arg.Filters.Add(new EstroAF.DataParameter("FineValiditaNulla", "FineValidita", "PRDSemilavoratiDistinta", EstroAF.DataType.Date, EstroAF.Operator.Equal, null));
			}
			arg.Filters.Add(new EstroAF.DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "PRDSemilavoratiDistinta", EstroAF.DataType.Int, EstroAF.Operator.Equal, TipoArticoloProduzione.ProdottoFinito));
			arg.Filters.Add(new EstroAF.DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", EstroAF.DataType.Int, EstroAF.Operator.Equal, TipoDistintaBase.DistintaBase));

		}

		/// <summary>
		/// Restricts sub-jobs to the selected job and applies no filter when no job is set.
		/// </summary>
		private void Sottocommessa_BrowserFilter(EstroAF.BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.Commessa))
			{
				arg.Filters.Add(new EstroAF.DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", EstroAF.DataType.String, EstroAF.Operator.Equal, Entity.Commessa));
			}
		}

		/// <summary>
		/// Offers only properties whose unit value type is non-VAT.
		/// </summary>
		private void ProprietaOrdineNonIvato_BrowserFilter(EstroAF.BrowserFilterArg filters)
		{
			if (Entity != null)
			{
				filters.Filters.Add(new EstroAF.DataParameter("TipoValUnitario", "TipoValoreUnitario", null, EstroAF.DataType.Int, EstroAF.Operator.Equal, TipoValoreUnitario.NonIvato));
			}
		}

		/// <summary>
		/// Offers only properties whose unit value type is VAT-inclusive.
		/// </summary>
		private void ProprietaOrdineIvato_BrowserFilter(EstroAF.BrowserFilterArg filters)
		{
			if (Entity != null)
			{
				filters.Filters.Add(new EstroAF.DataParameter("TipoValUnitario", "TipoValoreUnitario", null, EstroAF.DataType.Int, EstroAF.Operator.Equal, TipoValoreUnitario.Ivato));
			}
		}

		private void ProprietaDestinazione_BrowserFilter(EstroAF.BrowserFilterArg arg)
		{
			if (mProprietaDocumento != null)
			{
				arg.Filters.Add(new EstroAF.DataParameter("ValoreUnitario", "TipoValoreUnitario", "ATTProprieta", EstroAF.DataType.Int, EstroAF.Operator.Equal, TipoValoreUnitario.NonIvato));
			}
		}

		/// <summary>
		/// Offers only the numbering classes of the registration date's year.
		/// </summary>
		private void ClasseNumerazione_BrowserFilter(EstroAF.BrowserFilterArg filters)
		{
			filters.Filters.Add(new EstroAF.DataParameter(
				"Anno",
				"Anno",
				null,
				EstroAF.DataType.Int,
				EstroAF.Operator.Equal,
				Entity.DataRegistrazione.Year));
		}

		/// <summary>
		/// Applies the currency and unit value formats of the matching FormatInfoDocumenti entry,
		/// if there is one, and then loads that document's editable fields.
		/// </summary>
		protected void TesteSimulazione_CurrentPositionChanged(EstroAF.CurrentPositionArg arg)
		{
			if (arg.CurrentItem != null)
			{
				TestaSimulazioneOrdineFatturazionePreventivi testaSimulazioneOrdiniFatturazione = arg.CurrentItem as TestaSimulazioneOrdineFatturazionePreventivi;

				if (Entity.ListaFormatInfo.Count > 0)
				{
					FormatInfoDocumenti formatInfo = Entity.ListaFormatInfo.Where(a => a.IdDocRelationInfo == testaSimulazioneOrdiniFatturazione.IdDocRelationInfo).FirstOrDefault();

					if (formatInfo != null)
					{
						FormatInfoList["Valuta"] = formatInfo.FormatInfoValuta;
						FormatInfoList["ValoreUnitario"] = formatInfo.FormatInfoValoreUnitario;
						FormatInfoList["ImportoSconto"] = formatInfo.FormatInfoValuta;
					}
				}
				int index = testaSimulazioneOrdiniFatturazione.IdDocRelationInfo - 1;

				LeggiDatiTrasporto(index);
			}
		}

		/// <summary>
		/// Clicking a row of the positive result opens the generated document's card and keeps the
		/// wizard window open.
		/// </summary>
		private void PositiveControlDescriptor_UserSelect(UserSelectArg arg)
		{
			if (arg.CurrentItem != null)
			{
				arg.CloseWindow = false;

				TestaEsitoPositivoGenerazioneOrdiniFatturazionePreventivi ordinePositivo = arg.CurrentItem as TestaEsitoPositivoGenerazioneOrdiniFatturazionePreventivi;

				if (ordinePositivo != null)
				{
					VisualizzaDocumento(ordinePositivo.IdDocumento, ordinePositivo.TipoDocumento);
				}
			}
		}
	}
}
