/*
 * Prepares an operative document's linked records for saving and sets up a new document.
 * GenerateLinkedEntity returns the engines for the warehouse movements, the accounting first note,
 * an imported provisional document and the analytical movements. For each one it reads or
 * regenerates the entity by id, then either fills it from the document or marks it Deleted. The
 * engines and entities are kept in instance fields, so later calls such as
 * SetValoriPrimaNotaIvaMargine depend on GenerateLinkedEntity having assigned mPrimaNotaEntity.
 * UpdateDataBag copies header fields into the data bag, and ImpostaDocumentoInNuovo applies
 * defaults to a new document in a fixed order.
 */
using System;
using System.Collections.Generic;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Vendite;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
	public partial class DocumentoOperativoEngine : DocumentoCommonEngine
	{
		#region Update datbag/Rebind

		/// <summary>
		/// Runs the base fill first and then adds the document header fields; enum fields are
		/// stored as their int values.
		/// </summary>
		protected override void UpdateDataBag(DataBag dataBag)
		{
			base.UpdateDataBag(dataBag);
			dataBag.Add("NumeroDocumento", Entity.NumeroDocumento);
			dataBag.Add("Protocollo", Entity.Protocollo);
			dataBag.Add("Riferimento", Entity.Riferimento);
			dataBag.Add("Partita", Entity.Partita);
			dataBag.Add("Emesso", Entity.Emesso);
			dataBag.Add("Registrato", Entity.Registrato);
			dataBag.Add("Magazzino", Entity.Magazzino);
			dataBag.Add("Stampato", Entity.Stampato);
			dataBag.Add("Inviato", Entity.Inviato);
			dataBag.Add("IdPrimaNota", Entity.IdPrimaNota);
			dataBag.Add("IdMovimentoMagazzino", Entity.IdMovimentoMagazzino);
			dataBag.Add("TipoScadenzaCollegata", (int)Entity.TipoScadenzaCollegata);
			dataBag.Add("StatoChiusura", (int)Entity.StatoChiusura);
			// The CDC flag is true when either the single cost-centre movement or the list getter
			// is non-null; the list is checked only when the single movement is null.
			if(Entity.GetMovimentoAnaliticoCdc() != null)
			{
				dataBag.Add("MovimentiCDCGenerati", (Entity.GetMovimentoAnaliticoCdc() != null));
			}
			else
			{
				dataBag.Add("MovimentiCDCGenerati", (Entity.GetMovimentiAnaliticiCDC() != null));
			}
			dataBag.Add("MovimentiComGenerati", Entity.GetMovimentoAnaliticoCom() != null);
			dataBag.Add("DettagliMovimentazione", Entity.DettagliMovimentazione);
			dataBag.Add("DettaglioEvasione", Entity.DettaglioEvasione);
			dataBag.Add("StatoAutorizzazione", (int)Entity.StatoAutorizzazione);
			dataBag.Add("RigheAutorizzazione", Entity.RigheAutorizzazione);
			dataBag.Add("CodCausaleCommessa", Entity.CodCausaleCommessa);
			dataBag.Add("Commessa", Entity.Commessa);
			dataBag.Add("Sottocommessa", Entity.Sottocommessa);
			dataBag.Add("CentroDiCosto", Entity.CentroDiCosto);
			dataBag.Add("SottocentroDiCosto", Entity.SottocentroDiCosto);
			dataBag.Add("DettagliCdc", Entity.DettagliCdc);

		}

		#endregion

		/// <summary>
		/// Works in order: warehouse, then administration and analytics, then the budget flag. Each
		/// Logger.StartTime value is closed by the matching StopTime. The returned list holds every
		/// linked engine to be processed together with the document.
		/// </summary>
		protected override List<CardEngineBase> GenerateLinkedEntity()
		{
			long currentTime =
				Logger.StartTime(null, mItemName);
			List<CardEngineBase> list = new List<CardEngineBase>();

			#region Magazzino

			long currentMagazzino =
				Logger.StartTime("Magazzino", this.mItemName);

			if(LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
			{
				#region Creazione/Generazione Movimento di magazzino

				// Also enters when generation is switched off but a movement already exists, so
				// that movement can be removed. Example: GeneraMagazzino false and
				// IdMovimentoMagazzino 15, so movement 15 is read and marked Deleted.
				if(Entity.GeneraMagazzino ||
					!Entity.GeneraMagazzino && Entity.IdMovimentoMagazzino > 0)
				{
					// Provisional sales and purchase documents, sales offers and customer price
					// lists never get a warehouse movement here.
					if(Entity.TipoDocumento != TipologiaDocumento.DocumentoProvvisorioDiVendita &&
						Entity.TipoDocumento != TipologiaDocumento.DocumentoProvvisorioDiAcquisto &&
						Entity.TipoDocumento != TipologiaDocumento.OffertaDiVendita &&
						Entity.TipoDocumento != TipologiaDocumento.ListinoClienti)
					{
						this.mMovimentoMagazzinoEngine = CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");
						mMovimentoMagazzinoEngine.LinkedEngineName =
							"Movimento di Magazzino collegato al documento corrente";

						// A positive id reloads the stored movement; otherwise ExecuteRead
						// supplies the entity that will be filled as a new movement.
						if(Entity.IdMovimentoMagazzino > 0)
						{
							mMovimentoMagazzinoEntity =
								mMovimentoMagazzinoEngine.ExecuteReadRegenerate<MovimentiMagazzinoEntity>(Entity.IdMovimentoMagazzino);
						}
						else
						{
							mMovimentoMagazzinoEntity =
								mMovimentoMagazzinoEngine.ExecuteRead<MovimentiMagazzinoEntity>();
						}

						// This if has no braces and wraps the whole if/else below, so on a deleted
						// document the movement is neither filled nor marked Deleted here. The
						// engine is still added to the list.
						if(Entity.EntityState != CardEntityState.Deleted)
							if(!Entity.GeneraMagazzino && Entity.IdMovimentoMagazzino > 0)
							{
								mMovimentoMagazzinoEntity.EntityState = CardEntityState.Deleted;
							}
							else
							{
								CreateDataLayer<MovimentoMagazzinoPrepare>("MovimentoMagazzinoPrepare").FillMovimentoMagazzinoEntity(Entity, mMovimentoMagazzinoEntity);
							}
						list.Add(this.mMovimentoMagazzinoEngine);
					}
				}

				#endregion

				#region Aggiorna Valori Magazzino 

				// Only received invoices and purchase price-list updates produce value-update
				// movements. The list is rebuilt on each call, filled by the prepare layer, and
				// each engine is tagged and added.
				if(Entity.OpzioniDocumento.AggiornaValoriMagazzino)
				{
					if(Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta ||
						Entity.TipoDocumento == TipologiaDocumento.AggiornamentoListinoAcquisto)
					{
						var aggiornavaloriEngine = CreateDataLayer<AggiornaValoriMagazzinoPrepare>("AggiornaValoriMagazzinoPrepare");
						mListMovimentoMagazzinoEngine = new List<MovimentiMagazzinoEngine>();
						aggiornavaloriEngine.FillListMovimentoMagazzinoEntity(mListMovimentoMagazzinoEngine, Entity);
						foreach(MovimentiMagazzinoEngine mag in this.mListMovimentoMagazzinoEngine)
						{
							mag.LinkedEngineName =
							"Movimento di Magazzino collegato al documento corrente";
							list.Add(mag);
						}
					}
				}
				#endregion
			}

			#endregion
			Logger.StopTime(currentMagazzino);

			#region Amministrazione
			// Because && binds tighter than ||, the block is skipped only when the type is one of
			// the five listed AND the document is Deleted AND base.LinkedEngine is true. Example:
			// a non-deleted Resoconto still enters.
			if(Entity.TipoDocumento !=
					TipologiaDocumento.Resoconto &&
					Entity.TipoDocumento !=
					TipologiaDocumento.AggiornamentoListinoAcquisto &&
					Entity.TipoDocumento !=
					TipologiaDocumento.RientroImmobilizzazioni &&
					Entity.TipoDocumento !=
					TipologiaDocumento.UscitaImmobilizzazioni &&
					Entity.TipoDocumento !=
					TipologiaDocumento.AssistenzaTecnica
					|| Entity.EntityState != CardEntityState.Deleted || !base.LinkedEngine)
			{

				long currentAmministrazione =
					Logger.StartTime("Amministrazione", this.mItemName);

				if(LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
				{
					
					if(LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni))
					{
						#region aggiornamento dei documenti in base all'importo dell'autorizzazione
						// The authorisation check applies only to DDT and invoice types that have
						// an authorisation class code in ProprietaEDI.
						if(Entity.TipoDocumento == TipologiaDocumento.DDTEmesso ||
							Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto ||
							Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa ||
							Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta ||
							Entity.TipoDocumento == TipologiaDocumento.DDT)
						{
							if(!string.IsNullOrEmpty(Entity.ProprietaEDI.ClasseAutorizzazione))
							{
								// The class chooses whether the threshold is compared with the
								// taxable total or the document total. Example: threshold 1000 and
								// total 1200, so RegistraDocumento is replaced by
								// ValutazioneAutorizzazione(). Below the threshold it is left
								// unchanged.
								if(Entity.ClasseAutorizzazione.SogliasuImponibile)
								{
									if(Entity.TotaleImponibileVB >= Entity.ClasseAutorizzazione.SogliaAutorizzazione)
									{
										Entity.OpzioniDocumento.RegistraDocumento =
											ValutazioneAutorizzazione();
									}
								}
								else
								{
									if(Entity.TotaleDocumentoVB >= Entity.ClasseAutorizzazione.SogliaAutorizzazione)
									{
										Entity.OpzioniDocumento.RegistraDocumento =
											ValutazioneAutorizzazione();
									}
								}
							}
						}
						#endregion
					}

					#region Creazione/Generazione Prima Nota di contabilità

					// PrimaNotaMancante is true only for a deleted document with no first note,
					// when there is nothing to regenerate.
					if(Entity.GeneraPrimaNota && !PrimaNotaMancante())
					{
						// The first note is provisional when the document is provisional or is a
						// proforma provisional sale; a proforma uses register Nessuno. The cast to
						// DocumentoVenditaEntity is reached only after the type test passes,
						// thanks to short-circuit evaluation.
						this.mPrimaNotaEngine =
							CreateEngine<PrimaNotaEngine>(ItemName.GetItemName(

							(Entity.Provvisoria || (Entity.TipoDocumento == TipologiaDocumento.DocumentoProvvisorioDiVendita &&
								((DocumentoVenditaEntity)Entity).SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.Proforma)) ?
								TipologiaDocumento.PrimaNotaIvaProvvisoria : TipologiaDocumento.PrimaNotaIva,
							(Entity.TipoDocumento == TipologiaDocumento.DocumentoProvvisorioDiVendita &&
							((DocumentoVenditaEntity)Entity).SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.Proforma) ?
							TipoRegistro.Nessuno : Entity.TipoRegistro));

						mPrimaNotaEngine.LinkedEngineName =
							"Prima Nota collegata al documento corrente";
						// This list is recreated on every call, so cost-centre entries collected
						// by an earlier call are discarded.
						mMovimentiAnaliticiCdcCollegatiEntity =
							new List<MovimentiCentriDiCostoCollegatiEntity>();

						if(Entity.IdPrimaNota > 0)
						{
							mPrimaNotaEntity =
								mPrimaNotaEngine.ExecuteReadRegenerate<PrimaNotaEntity>(Entity.IdPrimaNota);
						}
						else
						{
							mPrimaNotaEntity =
								 mPrimaNotaEngine.ExecuteRead<PrimaNotaEntity>();
						}

						// Called on the entity as read, before any of the fill steps below.
						mPrimaNotaEntity.SetValoriOriginari();

						// A live document refills the first note from its data. On a deleted
						// document only the non-taxable total is copied, and only when the entity
						// is a PrimaNotaDocumentoEntity; its state is not changed here.
						if(Entity.EntityState != CardEntityState.Deleted)
						{
							CreateDataLayer<PrimaNotaDocumentiPrepare>("PrimaNotaDocumentiPrepare").FillPrimaNotaEntity(Entity, mPrimaNotaEntity);
						}
						else if(this.mPrimaNotaEntity is PrimaNotaDocumentoEntity)
						{
							((PrimaNotaDocumentoEntity)this.mPrimaNotaEntity).TotaleNonImponibileVB =
							Entity.TotaleNonImponibileVB;
						}

						// These margin-scheme values are written through a direct cast, so the
						// first note must be a PrimaNotaDocumentoEntity whenever the document uses
						// the margin sectional.
						if(Entity.SezionaleAlMargine)
						{
							((PrimaNotaDocumentoEntity)this.mPrimaNotaEntity).RegistrazioniModificate =
								Entity.RegistrazioniModificate;
							((PrimaNotaDocumentoEntity)this.mPrimaNotaEntity).PrimaNotaAlMargine =
								Entity.SezionaleAlMargine;
							((PrimaNotaDocumentoEntity)this.mPrimaNotaEntity).RegIvaMargineGlobaleManuali =
								Entity.RegIvaMargineGlobaleManuali;
						}

						list.Add(this.mPrimaNotaEngine);
					}
					else if(Entity.TipoDocumento == TipologiaDocumento.DocumentoProvvisorioDiVendita &&
						((DocumentoVenditaEntity)Entity).IdPNContabileProvvDaCancellare > 0)
					{
						PrimaNotaEngine engineprimanotacontabileprovv = CreateEngine<PrimaNotaEngine>("PrimeNoteContabiliProvv");
						engineprimanotacontabileprovv.ExecuteReadRegenerate<PrimaNotaEntity>
							(((DocumentoVenditaEntity)Entity).IdPNContabileProvvDaCancellare).EntityState = CardEntityState.Deleted;
						list.Add(engineprimanotacontabileprovv);
					}
					else if(Entity.TipoDocumento == TipologiaDocumento.Resoconto ||
						Entity.TipoDocumento == TipologiaDocumento.AggiornamentoListinoAcquisto ||
						Entity.TipoDocumento == TipologiaDocumento.RientroImmobilizzazioni ||
						Entity.TipoDocumento == TipologiaDocumento.UscitaImmobilizzazioni ||
						Entity.TipoDocumento == TipologiaDocumento.AssistenzaTecnica)
					{
						if(Entity.IdPrimaNota > 0)
						{
							PrimaNotaEngine engineprimanotacontabileprovv = CreateEngine<PrimaNotaEngine>("PrimeNoteContabiliProvv");
							engineprimanotacontabileprovv.ExecuteReadRegenerate<PrimaNotaEntity>
								(Entity.IdPrimaNota).EntityState = CardEntityState.Deleted;
							list.Add(engineprimanotacontabileprovv);
						}
					}

					#endregion
				}

				#region documento provvisorio
				
				// An imported provisional document is always read and marked Deleted, along with
				// its linked job and detailed cost-centre movements when their ids are positive.
				if(Entity.IdDocumentoProvvisoria != 0)
				{
					this.mDocumentoOperativoProvvisioriaEngine =
						CreateEngine<DocumentoOperativoEngine>(ItemName.GetItemName(Entity.TipoDocumentoProvvisoria));

					mDocumentoOperativoProvvisioriaEngine.LinkedEngineName =
						"Documento Provvisorio importato nel documento corrente";

					mDocumentoOperativoProvvisioriaEntity =
						this.mDocumentoOperativoProvvisioriaEngine.ExecuteReadRegenerate<DocumentoOperativoEntity>(Entity.IdDocumentoProvvisoria);

					mDocumentoOperativoProvvisioriaEntity.EntityState =
						CardEntityState.Deleted;

					list.Add(this.mDocumentoOperativoProvvisioriaEngine);

					if(mDocumentoOperativoProvvisioriaEntity.LinkMovimentoANACommesse > 0)
					{
						GenerateLinkedEntity_Commesse_DeleteMovimento(list, mDocumentoOperativoProvvisioriaEntity.LinkMovimentoANACommesse);
					}

					if(mDocumentoOperativoProvvisioriaEntity.LinkMovimentoANACdcDettagli > 0)
					{
						GenerateLinkedEntity_CdcDettagli_DeleteMovimento(list, mDocumentoOperativoProvvisioriaEntity.LinkMovimentoANACdcDettagli);
					}
				}

				#endregion

				Logger.StopTime(currentAmministrazione);

				#region Gestione analitica (cdc/cdcd/commesse)

				// The analytical generators run only inside the administration block, in this
				// order: detailed cost centres, cost centres, jobs.
				GenerateLinkedEntity_CentriDiCostoDettagliati(list);
				GenerateLinkedEntity_CentriDiCosto(list);
				GenerateLinkedEntity_Commesse(list);

				#endregion
			}
			#endregion

			#region Controllo budget
			// Runs after the first note has been assigned, so it only touches a first note built
			// during this call or an earlier one still held in the field.
			if(LicenseHelper.IsEnabled(ModuliGestionali.BudgetEconomico) && Entity.CanCheckBudgetEconomici() && mPrimaNotaEntity != null)
			{
				// Disabilito il controllo sul documento legato solo se movimento contabile legato a documento esiste.
				mPrimaNotaEntity.DisabilitaControlloBDGEconomico = true;
			}
			#endregion

			Logger.StopTime(currentTime);

			return list;
		}

		#region metodi generali

		/// <summary>
		/// Reads and regenerates the job movement, marks it Deleted and queues its engine. A
		/// non-positive id adds nothing.
		/// </summary>
		private void GenerateLinkedEntity_Commesse_DeleteMovimento(List<CardEngineBase> list, int idMovCommessa)
		{
			if(idMovCommessa > 0)
			{
				MovimentiCommesseCollegatiEngine engineMovCommesseCollegate =
					CreateEngine<MovimentiCommesseCollegatiEngine>("MovCommesseCollegati");
				engineMovCommesseCollegate.
					ExecuteReadRegenerate<MovimentoCommessaCollegatoEntity>
					(idMovCommessa).EntityState = CardEntityState.Deleted;
				list.Add(engineMovCommesseCollegate);
			}
		}

		/// <summary>
		/// Same pattern as the job helper, using the detailed cost-centre engine and the item name
		/// MovCdcCollegatiDettagli.
		/// </summary>
		private void GenerateLinkedEntity_CdcDettagli_DeleteMovimento(List<CardEngineBase> list, int idMovCdc)
		{
			if(idMovCdc > 0)
			{
				MovimentiCentriDiCostoCollegatiEngine engineMovCommesseCollegate =
					CreateEngine<MovimentiCentriDiCostoCollegatiEngine>("MovCdcCollegatiDettagli");
				engineMovCommesseCollegate.
					ExecuteReadRegenerate<MovimentiCentriDiCostoCollegatiEntity>
					(idMovCdc).EntityState = CardEntityState.Deleted;
				list.Add(engineMovCommesseCollegate);
			}
		}

		/// <summary>
		/// Funzione che controlla se il documento è da cancellare e la prima nota sia  vuota
		/// </summary>
		private bool PrimaNotaMancante()
		{
			if(Entity.EntityState == CardEntityState.Deleted &&
				Entity.IdPrimaNota == 0)
			{
				return true;
			}

			return false;
		}

		#endregion

		#region Metodi specifici per i documenti

		/// <summary>
		/// Funzione per controllare il funzionamento dell'autorizzazione dei documenti.
		/// Verifica se ci sono state delle modifiche in base allo stato del documento
		/// </summary>
		protected virtual bool ValutazioneAutorizzazione()
		{
			// Returns true only when there is at least one authorisation row and the state is
			// Autorizzato. Any other state, or no rows, gives false.
			if(Entity.RigheAutorizzazione.Count > 0)
			{
				if((Entity.StatoAutorizzazione == StatoAutorizzazione.InSospeso ||
					Entity.StatoAutorizzazione == StatoAutorizzazione.Chiuso ||
					Entity.StatoAutorizzazione == StatoAutorizzazione.Aperto ||
					Entity.StatoAutorizzazione == StatoAutorizzazione.DaAutorizzare))
				{
					return false;
				}
				else if(Entity.StatoAutorizzazione == StatoAutorizzazione.Autorizzato)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Writes through mPrimaNotaEntity, so GenerateLinkedEntity must already have assigned it
		/// as a PrimaNotaDocumentoEntity.
		/// </summary>
		protected virtual void SetValoriPrimaNotaIvaMargine(bool escludi, decimal costo)
		{
			if(Entity.SezionaleAlMargine && Entity.GeneraPrimaNota)
			{
				((PrimaNotaDocumentoEntity)this.mPrimaNotaEntity).EscludiRegIvaMargine =
					escludi;
				((PrimaNotaDocumentoEntity)this.mPrimaNotaEntity).CostoAcquistoBeneEsportato =
					costo;
			}
		}

		#endregion

		/// <summary>
		/// When applicaDefault is true, currency, property code and other defaults are reapplied;
		/// when false they are filled only if blank.
		/// </summary>
		protected override void ImpostaDocumentoInNuovo(bool applicaDefault)
		{
			base.ImpostaDocumentoInNuovo(applicaDefault);

			DateTime dataRegistrazione, dataDocumento, dataCompetenza, dataIva;
			// The four dates start at the null date. SetDefaultDate then derives the document,
			// competence and VAT dates from the registration date through the ref parameters.
			dataIva = dataCompetenza = dataDocumento = dataRegistrazione = DateUtility.NullDateValue;
			// Company parameters are read before the outer timer starts; that timer covers
			// everything up to the numbering step.
			this.LeggiParametriAzienda();
			long currDopoLeggiParametri =
				Logger.StartTime("Dopo_LeggiParametriAzienda", mItemName);

			// An id of -1 marks the document as having no linked deadline yet.
			Entity.IdScadenza = -1;

			Entity.EsistonoScadenzeInDistinta = false;

			long curEntityCambio =
				Logger.StartTime("Entity.SetCambio", mItemName);
			if(applicaDefault || string.IsNullOrWhiteSpace(Entity.Divisa))
			{
				Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor);
				Entity.SetCambio(cambio, true);
			}
			Logger.StopTime(curEntityCambio);

			long currentImpostaProprietaDefault =
				Logger.StartTime("Entity.ImpostaProprietaDefault", mItemName);
			if(applicaDefault || string.IsNullOrWhiteSpace(Entity.CodiceProprieta))
			{
				Entity.CodiceProprieta = Entity.ImpostaProprietaDefault();
			}
			Logger.StopTime(currentImpostaProprietaDefault);

			long currentEntityIeSetProprieta =
				Logger.StartTime("Entity.SetProprieta", mItemName);
			ProprietaDocumentoOperativo p =
				AlbeTorCommon.GetProprietaDocumentoOperativo(this.AlbeTor, Entity.TipoFamiglia, Entity.CodiceProprieta);
			Entity.SetProprieta(p, applicaDefault);
			Logger.StopTime(currentEntityIeSetProprieta);

			long currentEntitySetDatiDefaultAnalitica =
				Logger.StartTime("Entity.SetDatiDefaultAnalitica", mItemName);
			if(applicaDefault && LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				Entity.SetDatiDefaultAnalitica();
				ImpostaDefaultCausaleAnalitica(applicaDefault);
			}
			Logger.StopTime(currentEntitySetDatiDefaultAnalitica);

			long currentDateUtilitySetDefaultDate =
				Logger.StartTime("DateUtility.SetDefaultDate", mItemName);
			// The registration date is the user's application date with the time part removed.
			dataRegistrazione =
				UserContext.Current.DataApplicazione.Date;

			DateUtility.SetDefaultDate(Entity.TipoDocumento, Entity.TipoRegistro, dataRegistrazione, ref dataDocumento, ref dataCompetenza, ref dataIva
				, Entity.Impostazioni.CompetenzaDaDataDocumento, Entity.Impostazioni.CompetenzaIvaDaDataDocumento);
			Logger.StopTime(currentDateUtilitySetDefaultDate);

			long currentImpostaDate =
				Logger.StartTime("Imposta date Date", mItemName);
			Entity.DataRegistrazione = dataRegistrazione;
			Entity.DataDocumento = dataDocumento;
			Entity.DataCompetenza = dataCompetenza;

			// With deferred VAT the existing DataIva is kept instead of the derived date.
			if(!Entity.IvaEsigibilitaDifferita)
			{
				Entity.DataIva = dataIva;
			}
			Logger.StopTime(currentImpostaDate);

			Logger.StopTime(currDopoLeggiParametri);

			long currentNumerazioneDoc =
				Logger.StartTime("NumerazioneDoc", this.mItemName);
			// Numbering is set after the dates, so it can use the dates and properties already on
			// the entity.
			NumerazioneDocumento numDoc = GetNumerazioneDocumento();
			Entity.SetNumerazioneDocumento(numDoc, true, true);
			Logger.StopTime(currentNumerazioneDoc);

			// The header warehouse causal is set only when the document properties name one.
			if (!string.IsNullOrWhiteSpace(Entity.ProprietaEDI.CausaleMagazzino1))
			{
			    CausaliMagazzino cm = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.ProprietaEDI.CausaleMagazzino1);
			    Entity.SetCausaleMagazzinoTesta(cm, applicaDefault);
			}
			if(applicaDefault)
			{
				Entity.AccontoInCassa = true;
			}

			// Every new document starts in the DaChiudere closure state.
			Entity.StatoChiusura =
				StatoChiusuraDocumento.DaChiudere;

			// Automatic packaging is switched on only for documents not created from a template
			// and only when defaults are applied.
			if(!this.Entity.FromTemplate && applicaDefault)
			{
				Entity.CodaDocumento.ImballaggioAutomatico =
					true;
			}

			long currentCastelletiIva =
				Logger.StartTime("Castelletto", this.mItemName);
			// The VAT summary is read for the document family and its currency exchange.
			CastellettoIva castelletoIva =
								((CastellettoIvaDataLayer)CreateDataLayer<CastellettoIvaDataLayer>(ItemName.CastellettoIVA)).
									Read(Entity.TipoFamiglia, Entity.CambioDocumentoEDI);

			Entity.SetCastellettoIva(castelletoIva);

			Logger.StopTime(currentCastelletiIva);

			// Accounting documents get a placeholder entry until a real one is assigned.
			if(Entity.DocumentoContabile)
			{
				Entity.Partita = "Da Assegnare";
			}

			// The active cycle uses the CicloAttCopiaInc import schema; every other family uses
			// CicloPasCopiaInc.
			Entity.SchemaImportazioneCopiaIncolla =
				AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ?
					"CicloAttCopiaInc" : "CicloPasCopiaInc");
			Entity.CheckAbilitazioneQuantitaNonFatturata();

			//Import autorizzazioni di default dal parametro e creazione delle righe
			if(LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni))
			{
				ImpostazioniAutorizzazioni();
			}

			// The document copies the company budget setting for whether save-time checks are
			// disabled.
			if(LicenseHelper.IsEnabled(ModuliGestionali.BudgetEconomico))
			{
				ParametriBDGEconomico parametri = AlbeTorCommon.GetParametriBDGEconomico(AlbeTor);
				Entity.DisabilitaControlloBDGEconomico = parametri.DisabilitaControlliAlSalvataggio;
			}
			
			
		}	
	}
}
