/*
 * Base wizard engine that turns source documents into new documents over the steps
 * Filtri/Impostazioni, Selezione, Simulazione and ListaControllo, and then produces the final
 * outcome. ToNextState and ToLastState switch on Entity.CurrentState and call virtual hooks
 * (EseguiRefresh, Simulazione, Esito, EseguiStateEsito) that derived engines override; most base
 * versions do little or nothing. The shared field mResult carries each step's result: the two
 * transition methods reset it, and hooks such as CheckPresenzaRighe write into it directly.
 * SaveState and DeleteState wrap the base wizard persistence with EseguiSaveState and
 * EseguiDeleteState and report IdTrasformazioneDocumenti back to the caller.
 */
using System.Text;
using System.Data;
using System.Collections.Generic;
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Operativi
{
	public abstract partial class DocumentMorphingEngine : CategorieArticoliWizardEngine
	{
		/// <summary>
		/// Row collections start empty rather than null, so code that fills or walks them needs no
		/// null check.
		/// </summary>
		protected List<RigaDettaglioMovimentazioneBase> mDettaglioMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
		protected List<RigaDettaglioEvasioneCommon> mDettaglioEvasione = new List<RigaDettaglioEvasioneCommon>();
		protected List<RigaEvasioneDocumenti> mEvasioneDocumenti = new List<RigaEvasioneDocumenti>();

		/// <summary>
		/// Property-name lists for commessa and cost-centre movements. Each -Righe variant is its
		/// counterpart without DataCompetenza, and the Cdc list differs from CdcDettagli by having
		/// IdRelation and no IdDoc or IdRiga.
		/// </summary>
		protected List<string> mPropertiesIgnoredCom = new List<string>() { "IdMovCommessa", "IdDoc", "TipoDocumento", "NrRegistrazione", "DataRegistrazione", "DataCompetenza", "IdRiga", "NumeroRiga", "LinkIdRiga", "LinkNrRiga" };
		protected List<string> mPropertiesIgnoredComRighe = new List<string>() { "IdMovCommessa", "IdDoc", "TipoDocumento", "NrRegistrazione", "DataRegistrazione", "IdRiga", "NumeroRiga", "LinkIdRiga", "LinkNrRiga" };
		protected List<string> mPropertiesIgnoredCdc = new List<string>() { "IdRelation", "DataRegistrazione", "DataCompetenza", "TipoDocumento", "NrRegistrazione" };
		protected List<string> mPropertiesIgnoredCdcDettagli = new List<string>() { "IdMovCdc", "IdDoc", "TipoDocumento", "NrRegistrazione", "DataRegistrazione", "DataCompetenza", "IdRiga", "LinkIdRiga", "LinkNrRiga" };
		protected List<string> mPropertiesIgnoredCdcDettagliRighe = new List<string>() { "IdMovCdc", "IdDoc", "TipoDocumento", "NrRegistrazione", "DataRegistrazione", "IdRiga", "LinkIdRiga", "LinkNrRiga" };

		/// <summary>
		/// Protected and not readonly, so a derived engine can add names to this list or remove
		/// them.
		/// </summary>
		protected List<string> mProprietaEscluse = new List<string>(new string[] {
					"TipoDocumento",
					"TipoAnagrafica",
					"Protocollo",
					"StatoOfferta",
					"NrRigaDettaglio",
					"NrDettaglioMovOriginale",
					"DettaglioSostituzione",
					"IdDocDettaglioSostituzione",
					"IdRigaDettaglioSostituzione",
					"NrDettaglioMovSostituzione",
					"RigaSostituita",
					"DettaglioFittizioDaImportazione",
					"IdDocumentoCollegato",
					"IdRigaDocumentoCollegata",
					"TipoDocumentoCollegato",
					"QtaEvasa",
					"RigaImportata",
					"ImportatoreNumeroDocumento",
					"ImportatoreDataDocumento",
					"ImportatoreCodiceNumerazione",
					"QtaDaEvadere",
					"CategoriaMerceologica",
					"QtaTerzista",
					"QtaLavorata",
					"IdFabbisognoProposta",
					"NumeroDocumentoCollegato",
					"EseguiCollaudo",
					"NumeroCampioni",
					"ImportatoreIdAnagrafica",
					"ImportatoreRagioneSociale",
					"ImportatoreIndirizzoMerce",
					"ImportatoreVolume",
					"ImportatoreConfezione",
					"ImportatoreLabelIndirizzo",
					"DataDocumentoCollegato",
					"RigaChiusa",
					"QtaProdotta",
					"QtaInviata",
					"ImportatoreReparto"
				});

		/// <summary>
		/// The `as` cast yields null when mEntity is not a DocumentMorphingEntity, and every
		/// `Entity.` access in this class would then throw.
		/// </summary>
		protected DocumentMorphingEntity Entity
		{
			get
			{
				return mEntity as DocumentMorphingEntity;
			}
		}

		/// <summary>
		/// Shared result of the current transition, rebuilt by ToNextState and ToLastState and
		/// filled by the hooks they call.
		/// </summary>
		protected ResultEntity mResult;
		protected DataParameters mParameters;
		protected List<ElencoDocumentiDaStampare> mElencoIdDocGenerati;
		protected bool mRigheAccorpate = false;

		/// <summary>
		/// Dictionaries start as null, so code that reads them must check for null or create them
		/// first.
		/// </summary>
		protected Dictionary<int, ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>> mIdDocToMovCdc = null;
		protected MovimentiAnaliticiCDCDataLayer mMovimentiAnaliticiCDCDataLayer;
		protected Dictionary<int, MovimentoAnaliticoCom> mIdDocToMovCom = null;
		protected Dictionary<int, MovimentoAnaliticoCdc> mIdDocToMovCdcDettagli = null;
		protected Dictionary<int, List<RigaMovimentoAnaliticoCdcCollegatoEntity>> mRigheSpeseCdcDettagli;
		protected Dictionary<int, List<RigaMovimentoAnaliticoComCollegatoEntity>> mRigheSpeseCommessa;
		protected MovimentiAnaliticiComDataLayer mMovimentiAnaliticiComDataLayer;
		protected MovimentiAnaliticiCDCDettagliDataLayer mMovimentiAnaliticiCdcDettagliDataLayer;
		protected bool mTabelleEsitoDaCreare;

		public DocumentMorphingEngine(string itemName)
			: base(itemName)
		{

		}

		/// <summary>
		/// The wizard state id is passed on to EseguiOpenState as the idTrasformazioneDocumenti of
		/// the run to reload.
		/// </summary>
		protected override AbstractWizardEntity OpenState(WizardState state)
		{
			DocumentMorphingEntity entity = base.OpenState(state) as DocumentMorphingEntity;
			return EseguiOpenState(entity, state.Id);
		}

		/// <summary>
		/// An error or info message from EseguiSaveState takes the place of the generic success
		/// message, and the run id is added to the result in both cases.
		/// </summary>
		protected override ResultEntity SaveState(WizardState state)
		{
			mResult = base.SaveState(state);
			MessageItem message = null;
			message = EseguiSaveState(Entity, state.Id);
			if (message != null)
			{
				mResult.MessageList.Add(message);
			}
			else
			{
				mResult.MessageList.Add(new MessageItem("Salvataggio Eseguito", MessageType.Info));
			}
			mResult.Data.Add("IdTrasformazioneDocumenti", Entity.IdTrasformazioneDocumenti);
			return mResult;
		}

		/// <summary>
		/// mResult can still be null if no transition ran first, so it is created here. Messages
		/// from the base delete are kept, and on success the run id is reported as 0.
		/// </summary>
		public override ResultEntity DeleteState(WizardState wizardState)
		{
			if (mResult == null)
			{
				mResult = new ResultEntity();
			}
			ResultEntity result = base.DeleteState(wizardState);
			if (result.HasMessages)
			{
				mResult.MessageList.AddRange(result.MessageList);
			}
			MessageItem message = null;
			message = EseguiDeleteState(wizardState.Id);
			if (message != null)
			{
				mResult.MessageList.Add(message);
			}
			else
			{
				mResult.Data.Add("IdTrasformazioneDocumenti", 0);
			}
			return mResult;
		}

		/// <summary>
		/// Checks apply only when moving forward (NextState or LastState). In Filtri/Impostazioni
		/// the property congruence check is skipped for a ListinoAlternativo origin. In Simulazione
		/// both checks run, so up to two messages can be added.
		/// </summary>
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
		{
			string currentState = Entity.CurrentState;
			if (currentState == "Filtri" || currentState == "Impostazioni")
			{
				if ((operation == WizardOperation.NextState || operation == WizardOperation.LastState)
					&& Entity.TipoDocumentoOrigine != TipologiaDocumento.ListinoAlternativo)
				{
					MessageItem messageItem = null;
					messageItem = CheckCongruenzaProprietà(Entity.ProprietaOrigine, Entity.ProprietaDestinazione);
					if (messageItem != null)
					{
						messageList.Add(messageItem);
						return;
					}
				}
			}
			else if (currentState == "Selezione")
			{
				if ((operation == WizardOperation.NextState || operation == WizardOperation.LastState))
				{
					MessageItem messageItem = null;
					messageItem = CheckRigheSelezionate(Entity);
					if (messageItem != null)
					{
						messageList.Add(messageItem);
						return;
					}
				}

			}
			else if (currentState == "Simulazione")
			{
				if ((operation == WizardOperation.NextState || operation == WizardOperation.LastState))
				{
					MessageItem messageItem = CheckNumeroRigheDocumento(Entity);
					if (messageItem != null)
					{
						messageList.Add(messageItem);
					}
					messageItem = CheckDocumentoSoleNote(Entity);
					if (messageItem != null)
					{
						messageList.Add(messageItem);
					}
				}
			}
		}

		/// <summary>
		/// Sets defaults for a new run. OperazioniDocumenti starts with numbering, registration and
		/// printing off and TipoDocumento Nessuno, and NumeroRigheOrdine is set to 4999.
		/// </summary>
		protected override AbstractWizardEntity Read()
		{
			mEntity = base.Read();
			Entity.IncludiClienteFidoBloccato = true;
			Entity.AbilitaGestioneDateValidita = (AlbeTorCommon.GetParametriAziendaAnagrafiche(AlbeTor) as ParametriAzienda).AbilitaGestioneDateValidita;
			var opDocParamEntity = new OperazioniDocumentiParamEntity();
			opDocParamEntity.NumeraDocumento = false;
			opDocParamEntity.RegistraDocumento = false;
			opDocParamEntity.StampaDocumento = false;
			opDocParamEntity.TipoDocumento = TipologiaDocumento.Nessuno;
			var opDoc = new OperazioniDocumenti();
			opDoc.SetDefaultOperazioni(opDocParamEntity);
			Entity.OperazioniDocumenti = opDoc;
			Entity.TabellaDettagliMovimentazione = null;
			Entity.NumeroRigheOrdine = 4999;
			Entity.AbilitaGestioneDestini = LicenseHelper.IsEnabled(ModuliGestionali.AnagraficheDestini);
			Entity.ModificaQtaRigaQtaDettagli = AlbeTorCommon.GetParametriAzienda(AlbeTor).ModificaQtaRigaQtaDettagli;

			var parametriAgenti = AlbeTorCommon.GetParametriAgenti(AlbeTor);
			// When the agent parameters are not valid, GestioneAgentiinTesta keeps whatever value
			// base.Read left.
			if (parametriAgenti.IsValid)
				Entity.GestioneAgentiinTesta = parametriAgenti.GestioneAgentiinTesta;
			return Entity;
		}

		/// <summary>
		/// The base return value is ignored and Entity is read instead, so this relies on the base
		/// call having stored the loaded template in mEntity.
		/// </summary>
		protected override AbstractWizardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);
			var opDocParamEntity = new OperazioniDocumentiParamEntity();
			opDocParamEntity.NumeraDocumento = Entity.NumeraDocumento;
			opDocParamEntity.RegistraDocumento = Entity.RegistraDocumento;
			opDocParamEntity.StampaDocumento = Entity.StampaDocumento;
			opDocParamEntity.TipoDocumento = Entity.TipoDocumentoDestinazione;
			var opDoc = new OperazioniDocumenti();
			opDoc.SetDefaultOperazioni(opDocParamEntity);
			Entity.OperazioniDocumenti = opDoc;
			// A CriterioTrasformazione of 0 means no criteria, so nothing is loaded.
			if (Entity.CriterioTrasformazione != 0)
			{
				Entity.SetCriteriTraformazione(AlbeTorCommon.GetCriteriTrasformazione(AlbeTor, Entity.CriterioTrasformazione), false);
			}
			// Forces EseguiRefresh on the next move out of Impostazioni.
			Entity.DaRicalcolare = true;
			Entity.ModificaQtaRigaQtaDettagli = AlbeTorCommon.GetParametriAzienda(AlbeTor).ModificaQtaRigaQtaDettagli;
			Entity.AbilitaGestioneDestini = LicenseHelper.IsEnabled(ModuliGestionali.AnagraficheDestini);
			return Entity;
		}

		protected override ResultEntity ToFirstState()
		{
			return new ResultEntity();
		}

		/// <summary>
		/// Runs every remaining step in one call. From Filtri/Impostazioni it refreshes, stops if
		/// the refresh returned errors, selects every row and then simulates. The `message`
		/// argument passed along is always null.
		/// </summary>
		protected override ResultEntity ToLastState()
		{
			mResult = new ResultEntity();
			MessageItem message = null;
			switch (Entity.CurrentState)
			{
				case "Filtri":
				case "Impostazioni":
					{
						mResult = EseguiRefresh(Entity.CurrentState, Entity);
						if (mResult.MessageList.HasErrors)
						{
							break;
						}
						// Every row is marked selected because the Selezione step is skipped.
						SelezionaDocumenti();
						EseguiToLastStateSimulazione(message);
						break;
					}
				case "Selezione":
					{
						EseguiToLastStateSimulazione(message);
						break;
					}
				case "Simulazione":
					{
						// ListaControllo is set to false so that EseguiStateEsito produces the
						// real outcome instead of the control list.
						Entity.ListaControllo = false;
						EseguiStateEsito(message);
						break;
					}
				case "ListaControllo":
					{
						Entity.ListaControllo = false;
						EseguiStateEsito(message);
						break;
					}
			}
			return mResult;
		}

		protected override ResultEntity ToPreviousState()
		{
			return new ResultEntity();
		}

		protected override ResultEntity ToNextState()
		{
			mResult = new ResultEntity();
			switch (Entity.CurrentState)
			{
				case "Filtri":
					// Breaks without refreshing when the item name matches either riordino name,
					// ignoring case. For example, "riordinoarticoli" upper-cases to
					// RIORDINOARTICOLI, so the && is false, its negation is true, and the method
					// breaks.
					if (!(mItemName.ToUpper() != "RiordinoArticolidaRDA".ToUpper() &&
						mItemName.ToUpper() != "RiordinoArticoli".ToUpper()))
						break;
					// A refresh runs only if the filters changed. Otherwise the existing selection
					// table is only checked for at least one row.
					if (Entity.StepDataChanged)
					{
						mResult = EseguiRefresh(Entity.CurrentState, Entity);
						mResult.Data.Add("DaRicalcolare", false);
					}
					else
					{
						CheckPresenzaRighe(mResult, Entity.TabellaSelezioni);
					}
					break;
				case "Impostazioni":
					if (Entity.DaRicalcolare)
					{
						mResult = EseguiRefresh(Entity.CurrentState, Entity);
						mResult.Data.Add("DaRicalcolare", false);
					}
					else
					{
						CheckPresenzaRighe(mResult, Entity.TabellaSelezioni);
					}
					break;
				case "Selezione":
					mResult = Simulazione(Entity);
					break;
				// Simulazione to ListaControllo runs Esito with ListaControllo true to build the
				// control list. The ListaControllo step then switches the flag off and runs
				// EseguiStateEsito for the final outcome, and both runs are timed through Logger.
				case "Simulazione":
					Entity.ListaControllo = true;
					var time = Logger.StartTime("Lista di Controllo", mItemName);
					mResult = Esito(Entity);
					Logger.StopTime(time);
					break;
				case "ListaControllo":
					{
						Entity.ListaControllo = false;
						MessageItem message = null;
						var timeEsito = Logger.StartTime("Esito", mItemName);
						EseguiStateEsito(message);
						Logger.StopTime(timeEsito);
					}
					break;
			}
			return mResult;
		}

		/// <summary>
		/// Reads at most one row to test whether the table is empty. The table name is formatted
		/// straight into the SQL text. Findings go into mResult, which is the object callers pass
		/// as result.
		/// </summary>
		protected virtual void CheckPresenzaRighe(ResultEntity result, string tableName)
		{
			var comando = new StringBuilder();
			comando.AppendFormat("SELECT TOP 1 * FROM {0}", tableName);

			var db = DataDBFactory.DBCreate();
			var righeSelezioni = new DataTable();
			db.ExecuteRead(righeSelezioni, comando.ToString());
			if (righeSelezioni.Rows.Count == 0)
			{
				mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati"));
				// CurrentState tells the wizard which step to return to, and RitornaFase lets
				// derived engines choose it.
				mResult.Data.Add("CurrentState", RitornaFase());
			}
		}

		protected virtual string RitornaFase()
		{
			return "Impostazioni";
		}

		/// <summary>
		/// The UPDATE has no WHERE clause, so every row of the selection table gets IsSelected = 1.
		/// </summary>
		protected virtual void SelezionaDocumenti()
		{
			var db = DataDBFactory.DBCreate();
			var command = new StringBuilder();
			command.AppendFormat("UPDATE {0} ", Entity.TabellaSelezioni);
			command.AppendFormat("SET {0}.IsSelected = 1 ", Entity.TabellaSelezioni);
			db.ExecuteCommand(command.ToString());
		}

		/// <summary>
		/// The base version only updates the selection rows and returns the fresh mResult that
		/// ToNextState created.
		/// </summary>
		protected virtual ResultEntity Simulazione(AbstractWizardEntity entity)
		{
			UpdateRigheSelezioni();
			return mResult;
		}

		/// <summary>
		/// The base version returns idAnagrafica unchanged and ignores the other arguments,
		/// including soloControlli and the validity-date settings.
		/// </summary>
		protected virtual int ConvertiLeadsInCliente(DataDB db, ResultEntity result, int idAnagrafica, TipoAnagrafica tipoAnagraficaSorgente, bool soloControlli,
		bool abilitaGestioneDateValidita, DateTime dataControllo)
		{
			return idAnagrafica;
		}

		/// <summary>
		/// Clears the previous outcome and returns a new empty result, which replaces mResult in
		/// ToNextState.
		/// </summary>
		protected virtual ResultEntity Esito(AbstractWizardEntity entity)
		{
			PulisciEsito();
			return new ResultEntity();
		}

		protected virtual ResultEntity EseguiRefresh(string currentSate, AbstractWizardEntity entity)
		{
#pragma warning disable CS0618
			mParameters = entity.GetDataParameters(currentSate);
#pragma warning restore CS0618
			mParameters.Add(new DataParameter("@DataCalcolo", DataType.Date, Entity.DataDisponibile));
			return mResult;
		}

		/// <summary>
		/// Reloads the saved run idTrasformazioneDocumenti into the entity. Here the entity is
		/// returned as it is; engines that keep their selections and simulation in a saved state
		/// override it and read them through the generic overloads below.
		/// </summary>
		protected virtual DocumentMorphingEntity EseguiOpenState(DocumentMorphingEntity documentMorphingEntity, int idTrasformazioneDocumenti)
		{
			return documentMorphingEntity;
		}

		/// <summary>
		/// Reload order for engines whose selections sit in one temp table: state head first, then
		/// selections, simulation head and rows, and last the control list.
		/// </summary>
		protected void EseguiOpenState
			<T, SM, SS>
			(DocumentMorphingEntity documentMorphingEntity, int idTrasformazioneDocumenti)
			where T : AbstractTempTableItem, new()
			where SM : TestaSimulazioneDocumento, new()
			where SS : RigaSimulazioneDocumento, new()
		{
			documentMorphingEntity = LeggiTestaStato(idTrasformazioneDocumenti);
			TempTable tableRighe;
			LeggiSelezioni<T>(out tableRighe, documentMorphingEntity, idTrasformazioneDocumenti);
			LeggiSimulazione<SM, SS>(documentMorphingEntity, idTrasformazioneDocumenti);
			LeggiListaControllo(documentMorphingEntity, idTrasformazioneDocumenti);
		}

		/// <summary>
		/// Same reload order for selections stored as a 1:N temp table, where TM is the master item
		/// type and TS the detail item type.
		/// </summary>
		protected void EseguiOpenState
			<T, TM, TS, SM, SS>
			(DocumentMorphingEntity documentMorphingEntity, int idTrasformazioneDocumenti)
			where T : AbstractTempTableItem, new()
			where TM : AbstractTempTableItem, new()
			where TS : AbstractTempTableItem, new()
			where SM : TestaSimulazioneDocumento, new()
			where SS : RigaSimulazioneDocumento, new()
		{
			documentMorphingEntity = LeggiTestaStato(idTrasformazioneDocumenti);
			TempTable1N tableRighe;
			LeggiSelezioni<T, TM, TS>(out tableRighe, documentMorphingEntity, idTrasformazioneDocumenti);
			LeggiSimulazione<SM, SS>(documentMorphingEntity, idTrasformazioneDocumenti);
			LeggiListaControllo(documentMorphingEntity, idTrasformazioneDocumenti);
		}
	}
}
