/*
 * Runs a phased wizard that turns customer offers into customer-order documents, with the phase
 * named by the string Entity.CurrentState (Filtri, Impostazioni, Simulazione, Esito,
 * ListaControllo). OnInit and OnDataLoaded set up the command and lookup controls. OnBeforeAction
 * and OnAfterAction react to phase moves, for example by resetting pending edits or loading
 * simulation data. OnDataChanged writes the editable simulation inputs back into
 * Entity.DatiModificabili, at the index of the simulation head that is currently selected. The
 * mLeggiDatiModificabili flag links LeggiDatiTrasporto with OnDataChanged, so that loading stored
 * values does not recompute the numbering class.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
	public class TrasformazioneOfferteVenditaManager : DocumentMorphingManager
	{
		public ComboControlDescriptor ComboTipoAnagrafica { get; protected set; }
		public ControlDescriptor DocumentoDestinazione { get; protected set; }
		public ControlDescriptor RegistraMagazzino { get; protected set; }
		public CodeControlDescriptor Articoli { get; protected set; }

		public TrasformazioneOfferteVenditaManager()
			: base()
		{
		}
		/// <summary>
		/// Casts the base mEntity with as, so it yields null if the loaded entity is of another
		/// type.
		/// </summary>
		public TrasformazioneOfferteVenditaEntity Entity
		{ get { return mEntity as TrasformazioneOfferteVenditaEntity; } }

		public override void OnInit()
		{
			base.OnInit();

			// The server command is created as a WizardCommand, which matches the phase-based
			// actions handled below.
			mServerCommand = CreateCommand<WizardCommand>();

			Articoli.ViewName = "AnagraficaArticoli";

		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			ImpostaViewNameDestinazione();

			// The destination document is fixed by the wizard, so the user cannot edit it.
			DocumentoDestinazione.IsReadOnly = true;
			
			RigheSelezione.AllowAddNew = false;

			// The lookup view follows the Leads toggle: AnagraficaLeads when it is set,
			// AnagraficaClienti otherwise.
			IdAnagrafica.ViewName = GetViewNameAnagrafica;
			IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

			ImpostaTipoAnagrafica();

		}

		protected override bool OnAllowAction(string action)
		{
			var result = RigheSelezione.CurrentItem;
			// Viewing origin headers and jumping to the last phase are both refused while the
			// wizard is in the ListaControllo state.
			if (action == "CMVisualizzaTesteDocumento" || action == "LastPhase")
			{
				return Entity.CurrentState != "ListaControllo";
			}

			return base.OnAllowAction(action);
		}

		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);

			// When this runs, CurrentState already holds the phase that has just been reached.
			if (action == "NextPhase")
			{
				switch (Entity.CurrentState)
				{
				case "Impostazioni":
					ImpostaViewNameDestinazione();
					break;

				case "Simulazione":
					// The serialized creation data is turned back into one editable record per
					// simulated head; with as, a payload of another type gives null, which
					// LeggiDatiTrasporto checks for before reading. Index 0 loads the first head's
					// values into the inputs.
					Entity.DatiModificabili = SerializeHelper.DataContractDeserialize(Entity.DatiCreazioneDocumentoTrasformazione) as List<DocumentMorphingDatiModificabili>;
					LeggiDatiTrasporto(0);
					break;

				case "Esito":
					// Printing happens only if at least one document id was collected.
					if ((Entity.ElencoIdDocDaStampare != null) && Entity.ElencoIdDocDaStampare.Count > 0)
						StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
					break;
			}
		}
		}

		protected override MessageList OnBeforeAction(string action)
		{
			MessageList result = base.OnBeforeAction(action);

			switch (action)
			{
				case "NextPhase":
					// Leaving Filtri after a filter change drops the tracked row edits, because
					// the rows will be recalculated.
					if ((Entity.CurrentState == "Filtri") && Entity.DaRicalcolare)
					{
						mDettagliModificati = new Dictionary<DettagliModificati, RigaDocumentoMorphingResult>();
					}
					break;

				case "LastPhase":
					if (Entity.CurrentState == "Filtri")
					{
						// Skipping straight to the last phase from Filtri still needs the criteria
						// list, so it is built here.
						Entity.CreaListaCriteriTrasformazione();
					}
					break;
			}

			return result;
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);
			var riga = RigheSelezione.CurrentItem as RigaDocumentoOrigine;

			switch (action)
			{
				case "LeadsCliente":
					// Switching between leads and customers clears the chosen anagrafica, so an id
					// of the other kind cannot stay selected.
					Entity.Leads = !Entity.Leads;
					Entity.IdAnagrafica = 0;
					IdAnagrafica.ViewName = GetViewNameAnagrafica;
					break;

				case "CMStampaDocumento":
					if (EsitoResult.PositiveControlDescriptor.CurrentItem != null)
					{
						TestaEsitoPositivo testa = (TestaEsitoPositivo)EsitoResult.PositiveControlDescriptor.CurrentItem;
						StampaDocumentoEsito(testa.IdDocumento, testa.NumeroDocumento, testa.DataDocumento);
					}
					break;

				case "CMVisualizzaTesteDocumento":
					if (riga != null)
						VisualizzaDocumento(Entity.TipoDocumentoOrigine, riga.IdDocumento);
					break;
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			int i = 0;
			if (TesteSimulazione.CurrentItem != null)
			{
				// IdDocRelationInfo counts from 1 and the list from 0; for example, head 3 maps to
				// DatiModificabili[2].
				i = (TesteSimulazione.CurrentItem as TestaSimulazioneTrasformazioneOfferteVendita).IdDocRelationInfo - 1;

				//Sincronizzo i dati modificabili
				switch (e.Property)
				{
					case "DataDocumentoInput":
						Entity.DatiModificabili[i].DataDocumento = Entity.DataDocumentoInput;
						break;
					case "ClasseNumerazioneInput":
						Entity.DatiModificabili[i].ClasseNumerazione = Entity.ClasseNumerazioneInput;
						break;
					case "ProprietaInput":

						// mLeggiDatiModificabili is raised by LeggiDatiTrasporto only when the
						// loaded Proprieta differs from the current input. In that case the stored
						// ClasseNumerazione is kept, rather than derived again from the property.
						// The flag is then cleared, so a later edit by the user does recompute the
						// numbering class.
						if (!mLeggiDatiModificabili)
						{
							Entity.ClasseNumerazioneInput = GetNumerazioneDaProprieta(Entity.ProprietaInput);
						}
						mLeggiDatiModificabili = false;
						Entity.DatiModificabili[i].Proprieta = Entity.ProprietaInput;

						break;
				}
			}

			switch (e.Property)
			{
				case "CriterioTrasformazione":
					// Once a criterion is chosen, the document-numbering control is locked
					// whenever warehouse registration is on.
					if (Entity.CriterioTrasformazione > 0)
					{
						if (Entity.RegistraMagazzino)
						{
							NumeraDocumento.IsReadOnly = true;
						}
						else
						{
							NumeraDocumento.IsReadOnly = false;
						}
					}
					break;

				case "GeneraDocumento":
					if (Entity.GeneraDocumento)
					{
						RegistraMagazzino.IsReadOnly = false;
					}
					else
					{
						RegistraMagazzino.IsReadOnly = true;
						Entity.RegistraMagazzino = false;
					}
					break;

				case "RegistraMagazzino":
					// Both warehouse and document registration rebuild the document operations
					// from the same parameters; only the mode passed differs, UseRules here and
					// UserInterface below.
					Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.UseRules);
					Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);

					ImpostaReadOnlyValue();
					break;

				case "RegistraDocumento":
					Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.UserInterface);
					Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);

					ImpostaReadOnlyValue();
					break;

				case "DataPresuntaConsegnaDa":
				case "ConsideraNoteDocumento":
				case "DataPresuntaConsegnaA":
				case "CategoriaMerceologica":
				case "ClasseOrdine":
				case "ClasseOfferta":
				case "StatoOrdine":
				case "Descrizione":
				case "Ordinamento":
				case "Priorita":
				case "Famiglia":
				case "ArticoloDa":
				case "ArticoloA":
				case "CategoriaStatistica":
				case "CategoriaProvvigioni":
				case "CategoriaValorizzazione":
				case "Reparto":
				case "Modello":
				case "Classe":
				case "Natura":
				case "Marca":
					// Any of these filter fields marks the selection as stale, and OnBeforeAction
					// uses that mark on the next NextPhase.
					Entity.DaRicalcolare = true;
					break;

				case "TipoAnagrafica":

					ImpostaLeadsClienti();
					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			if (e.Property == "QuantitaEvadibile")
			{
				RigaDocumentoOrigine riga = (e.CurrentItem as RigaDocumentoOrigine);
				// For example, 10 requested and 4 fulfillable leaves 6 not fulfillable. A row
				// stays selected only while its fulfillable quantity is non-zero.
				riga.QuantitaNonEvadibile = riga.QuantitaRichiesta - riga.QuantitaEvadibile;
				if (riga.QuantitaEvadibile != 0m)
				{
					riga.IsSelected = TempTableColumnIsSelected.Selected;
				}
				else
				{
					riga.IsSelected = TempTableColumnIsSelected.Unselected;
				}
			}
		}

		protected string GetViewNameAnagrafica
		{
			get
			{
				if (Entity.Leads)
				{
					return "AnagraficaLeads";
				}
				else
				{
					return "AnagraficaClienti";
				}
			}
		}

		protected override bool CheckFiltri()
		{
			// When the base check finds no filter set, the offer-specific text filters are checked
			// as well. The result is true as soon as any one of them holds non-whitespace text.
			bool result = base.CheckFiltri();
			if (!result)
			{
				if (string.IsNullOrWhiteSpace(Entity.ClasseOfferta) &&
				    string.IsNullOrWhiteSpace(Entity.ArticoloDa) &&
				    string.IsNullOrWhiteSpace(Entity.ArticoloA) &&
				    string.IsNullOrWhiteSpace(Entity.Descrizione) &&
				    string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica) &&
				    string.IsNullOrWhiteSpace(Entity.CategoriaStatistica) &&
				    string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni) &&
				    string.IsNullOrWhiteSpace(Entity.CategoriaValorizzazione) &&
				    string.IsNullOrWhiteSpace(Entity.Reparto) &&
				    string.IsNullOrWhiteSpace(Entity.Famiglia) &&
				    string.IsNullOrWhiteSpace(Entity.Classe) &&
				    string.IsNullOrWhiteSpace(Entity.Natura) &&
				    string.IsNullOrWhiteSpace(Entity.Marca) &&
				    string.IsNullOrWhiteSpace(Entity.Modello))
				{
					result = false;
				}
				else
				{
					result = true;
				}
			}
			return result;
		}

		protected override FincatoDocumentoOperativoEntity SetFincatoSpecializzatoElenco<T>(string elencoIdDocGenerati)
		{
			// Narrows the base result with as, so a print layout of another type comes back as
			// null.
			return base.SetFincatoSpecializzatoElenco<T>(elencoIdDocGenerati) as FincatoOrdineDaClienteEntity;
		}

		protected override FincatoDocumentoOperativoEntity SetFincatoSpecializzato<T>(int idDocumento, string numeroDocumento, DateTime dataDocumento)
		{
			return base.SetFincatoSpecializzato<T>(idDocumento, numeroDocumento, dataDocumento) as FincatoOrdineDaClienteEntity;
		}

		protected override string ComponiDescrizione()
		{
			return "Trasformazione Offerte Clienti";
		}

		private void ImpostaTipoAnagrafica()
		{
			//Nascondo solamente il tipo fornitore per la trasformazione di offerte cliente.
			ComboTipoAnagrafica.HiddenValues.Add((int)TipoAnagrafica.Fornitore);
		}

		private void ImpostaLeadsClienti()
		{
			// Each change of type clears the selected anagrafica. Tutti locks the lookup, Cliente
			// and Lead point it at their own view, and Fornitore or any other value leaves the
			// control unchanged.
			Entity.IdAnagrafica = 0;
			switch (Entity.TipoAnagrafica)
			{
				default:
					break;

				case TipoAnagrafica.Tutti:
					IdAnagrafica.IsReadOnly = true;
					break;

				case TipoAnagrafica.Cliente:
					IdAnagrafica.ViewName = "AnagraficaClienti";
					IdAnagrafica.IsReadOnly = false;
					break;

				case TipoAnagrafica.Lead:
					IdAnagrafica.ViewName = "AnagraficaLeads";
					IdAnagrafica.IsReadOnly = false;
					break;

				case TipoAnagrafica.Fornitore:
					break;
			}
		}

		protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
		{
			OperazioniDocumentiParamEntity result = base.ImpostaOperazioniDocumentiParamEntity();

			result.RegistraMagazzino = Entity.RegistraMagazzino;
			// A direct cast: mProprietaDocumentoDestinazione must be a ProprietaDocumentoVendita,
			// or an InvalidCastException is thrown.
			result.OrdineQuadro = ((ProprietaDocumentoVendita)mProprietaDocumentoDestinazione).OrdineQuadro;
			return result;
		}

		private void StampaElencoDocumentiEsito(string elencoIdDocGenerati)
		{
			FincatoDocumentoOperativoEntity FincatoDoc = SetFincatoSpecializzatoElenco<FincatoOrdineDaClienteEntity>(elencoIdDocGenerati) as FincatoOrdineDaClienteEntity;

			// Both print paths open the report in preview, using the shared mReportView.
			ClientCommand.ShowReport(mReportView,
				FincatoDoc,
				null, null, PrintAction.Preview);
		}

		private void StampaDocumentoEsito(int idDocumento, string numeroDocumento, DateTime dataDocumento)
		{
			FincatoDocumentoOperativoEntity FincatoDoc = SetFincatoSpecializzato<FincatoOrdineDaClienteEntity>(idDocumento, numeroDocumento, dataDocumento);

			ClientCommand.ShowReport(mReportView,
				FincatoDoc,
				null, null, PrintAction.Preview);
		}

		private void LeggiDatiTrasporto(int index)
		{
			if (Entity.DatiModificabili != null)
			{
				// Null and empty properties compare as equal here, so moving between two heads
				// with no property does not raise the flag.
				mLeggiDatiModificabili = (Entity.ProprietaInput ?? string.Empty) != (Entity.DatiModificabili[index].Proprieta ?? string.Empty);
				Entity.ProprietaInput = Entity.DatiModificabili[index].Proprieta;
				Entity.ClasseNumerazioneInput = Entity.DatiModificabili[index].ClasseNumerazione;
				Entity.DataDocumentoInput = Entity.DatiModificabili[index].DataDocumento;
			}
		}

		protected override void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
		{
			base.CriterioTrasformazione_BrowserFilter(arg);
			// Both parameters must match, so the browser lists only criteria whose destination
			// type is OrdineDaCliente.
			arg.Filters.ForceWherePattern = "(DocumentoOrigine AND OrdineCliente)";
			arg.Filters.Add(new DataParameter("OrdineCliente", "TipoDocumentoDestinazione", SQLBuilder.STDCriteriTrasformazioneTeste, DataType.Int, Operator.Equal, (int)TipologiaDocumento.OrdineDaCliente));
		}

		protected override void TesteSimulazione_CurrentPositionChanged(CurrentPositionArg arg)
		{
			// A null selection skips the base handler as well, and leaves the loaded inputs as
			// they are.
			if (arg.CurrentItem != null)
			{
				base.TesteSimulazione_CurrentPositionChanged(arg);
				TestaSimulazioneTrasformazioneOfferteVendita TestaSelezionata = arg.CurrentItem as TestaSimulazioneTrasformazioneOfferteVendita;
				int NumeroTestaSelezionata = TestaSelezionata.IdDocRelationInfo - 1;
				mIdAnagraficaSimulazione = TestaSelezionata.IdAnagrafica;
				LeggiDatiTrasporto(NumeroTestaSelezionata);
			}
		}

		/// <summary>
		/// Anagrafica id of the simulation head that was last selected, set in
		/// TesteSimulazione_CurrentPositionChanged.
		/// </summary>
		private int mIdAnagraficaSimulazione;
	}
}
