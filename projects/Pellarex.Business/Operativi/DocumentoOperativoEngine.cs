/*
 * Loads, checks and prepares for saving operational documents on top of DocumentoCommonEngine,
 * working on the DocumentoOperativoEntity held in mBusinessEntity. The read variants (new, by key,
 * from template, from another entity, regenerate) each call the base read first, then adjust the
 * loaded entity: new or edit state, kit and bundle links, the analytic split when the module is
 * unlicensed, intent declaration totals and an expired counterpart. CheckUpdate and PrepareUpdate
 * act only on added or modified documents. PrepareUpdate fills derived data in a fixed order
 * before saving: transport costs, totals, numbering, due dates, Intrastat, subsidised tax data,
 * analytic data, authorisations and economic budget.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Scadenziario;
using Pellarex.Trasporti;
using Pellarex.Intrastat;
using Pellarex.Vendite;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;


namespace Pellarex.Operativi {
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	public partial class DocumentoOperativoEngine : DocumentoCommonEngine {
		#region Properties

		protected Pellarex.Common.NumerazioneDocumento mNumeroCompleto;

		// gestione righe
		protected MovimentiMagazzinoEngine mMovimentoMagazzinoEngine;

		protected MovimentiMagazzinoEntity mMovimentoMagazzinoEntity;

		protected List<MovimentiMagazzinoEngine> mListMovimentoMagazzinoEngine;

		// gestione prima nota
		protected PrimaNotaEngine mPrimaNotaEngine;

		protected PrimaNotaEntity mPrimaNotaEntity;

		// anagrafica di riferimento
		protected AnagraficaOperativa mAnagrafica;

		protected ControparteResult mControparteResult;

		// gestione analitica
		private List<MovimentiCentriDiCostoCollegatiEntity> mMovimentiAnaliticiCdcCollegatiEntity;
		private List<MovimentiCentriDiCostoCollegatiEntity> mMovimentiAnaliticiCdcCollegatiSpeseEntity;


		private MovimentoCommessaCollegatoEntity mMovimentoAnaliticoComCollegatoEntity;

		private MovimentiCentriDiCostoCollegatiEntity mMovimentoAnaliticoCdcDettagliEntity;

		private MovimentiAnaliticiCDCDataLayer mMovimentiAnaliticiCDCDAL;

		private MovimentiAnaliticiComDataLayer mMovimentiAnaliticiComDAL;

		private MovimentiAnaliticiCDCDettagliDataLayer mMovimentoAnaliticoCdcDettagliDAL;

		private DocumentoOperativoEngine mDocumentoOperativoProvvisioriaEngine;

		private DocumentoOperativoEntity mDocumentoOperativoProvvisioriaEntity;

		#endregion Properties


		#region Constructors

		protected DocumentoOperativoEngine(string item)
			: base(item) {
		}

		#endregion Constructors

		#region Methods
		/// <summary>
		/// Casts the shared mBusinessEntity on every access, so every method here reads and writes
		/// the same object; if another entity type were stored there, the cast would throw
		/// InvalidCastException.
		/// </summary>
		protected DocumentoOperativoEntity Entity {
			get {
				return (DocumentoOperativoEntity)this.mBusinessEntity;
			}
		}

		/// <summary>
		/// Read for a new document: after the base read the document is put in new state, and
		/// without the Analitica licence the analytic split type is forced to Nessuno, so no
		/// analytic split is carried.
		/// </summary>
		protected override AbstractCardEntity Read() {
			base.Read();
			this.ImpostaDocumentoInNuovo(true);
			if (!LicenseHelper.IsEnabled(ModuliGestionali.Analitica)) {
				this.Entity.TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;
			}

			return this.Entity;
		}

		/// <summary>
		/// Read by key: the base load must come first because edit mode, the kit and bundle links
		/// and the default analytic reason (called with false) all work on the loaded data.
		/// </summary>
		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing) {
			base.Read(pkValue, onlyBrowsing);
			this.ImpostaDocumentoInModifica(onlyBrowsing);
			ImpostaElementoDiKit(); //Tra un kit ed i suoi componenti c'è un vincolo di parentela soft 
			ImpostaElementoDiBundle();
			this.ImpostaDefaultCausaleAnalitica(false);

			// Sets a first value for the intent declaration total: registered documents with a
			// declaration start from TotaleNonImponibile and all others from 0. The declaration
			// check below can still overwrite this.
			if (Entity.Registrato) {
				if (Entity.IdDichiarazione != 0) {
					this.Entity.TotaleDichiarazioneIntento = this.Entity.TotaleNonImponibile;
				}
				else {
					this.Entity.TotaleDichiarazioneIntento = 0M;
				}
			}
			else {
				this.Entity.TotaleDichiarazioneIntento = 0M;
			}

			// The declaration is looked up at the document date. If it is valid, its VAT code and
			// type are copied and the exemption is turned on with that VAT code. Example: an
			// unregistered DocumentoVenditaAccompagnatorio gets 0 above, but with a valid
			// declaration its total becomes TotaleNonImponibile here. If it is invalid, the total
			// is 0 whether or not the document is registered.
			if (Entity.IdDichiarazione != 0) {
				var dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
				if (dichiarazioneIntento.IsValid) {
					// codici IVA del documento e della dichiarazione (legato all'anagrafica di riferimento)
					this.Entity.IvaDichiarazionePrincipale = dichiarazioneIntento.Iva;
					this.Entity.TipoDichiarazionePrincipale = dichiarazioneIntento.TipoDichiarazione;
					if (this.Entity.TipoDocumento == TipologiaDocumento.DocumentoVenditaAccompagnatorio || this.Entity.TipoDocumento == TipologiaDocumento.DocumentoVenditaDiffeferito || this.Entity.TipoDocumento == TipologiaDocumento.NotaDiDebito || this.Entity.TipoDocumento == TipologiaDocumento.NotaAccreditoProvvigioni) {
						this.Entity.TotaleDichiarazioneIntento = this.Entity.TotaleNonImponibile;
					}
					this.Entity.Impostazioni.SetEsenzione(true, dichiarazioneIntento.Iva);
				}
				else // Non valida, cancello quindi il totale della dichiarazione d'intento eventualmente caricato.
				{
					this.Entity.TotaleDichiarazioneIntento = 0M;
				}
			}

			// The authorisation settings are loaded only when that module is licensed; otherwise
			// they are left as read.
			if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni)) {
				this.ImpostazioniAutorizzazioni();
			}
			return this.Entity;
		}

		/// <summary>
		/// Read from a template: same sequence as the read by key, but in edit state with false and
		/// with template setup added. The intent declaration and authorisation handling is skipped.
		/// </summary>
		protected override AbstractCardEntity ReadFromTemplate(string templateName) {
			base.ReadFromTemplate(templateName);
			this.ImpostaDocumentoInModifica(false);
			ImpostaElementoDiKit(); //Tra un kit ed i suoi componenti c'è un vincolo di parentela soft 
			ImpostaElementoDiBundle();
			this.ImpostaDocumentoDaTemplate_Entity();
			// The expiry check runs with the template's IdAnagrafica before it is zeroed, so these
			// two steps cannot swap places.
			if (this.IsAnagraficaScaduta()) {
				this.Entity.IdAnagrafica = 0;  //Da settare alla regsitrazione del documento nella Before Save
				this.Entity.AnagraficaScaduta = true;
			}

			if (!LicenseHelper.IsEnabled(ModuliGestionali.Analitica)) {
				this.Entity.TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;
			}

			// mBusinessEntity is the same object that Entity returns, already adjusted above.
			return this.mBusinessEntity;
		}

		/// <summary>
		/// Mirrors ReadFromTemplate for an entity passed in memory. ImpostaDocumentoInModifica is
		/// called through base, so any override of it in a derived class is bypassed here.
		/// </summary>
		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity) {
			base.ReadFromEntity(entity);
			base.ImpostaDocumentoInModifica(false);
			this.ImpostaElementoDiKit(); //Tra un kit ed i suoi componenti c'è un vincolo di parentela soft 
			this.ImpostaElementoDiBundle();
			this.ImpostaDocumentoDaTemplate_Entity();
			if (this.IsAnagraficaScaduta()) {
				this.Entity.IdAnagrafica = 0;  //Da settare alla regsitrazione del documento nella Before Save
				this.Entity.AnagraficaScaduta = true;
			}

			if (!LicenseHelper.IsEnabled(ModuliGestionali.Analitica)) {
				this.Entity.TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;
			}

			return this.mBusinessEntity;
		}

		/// <summary>
		/// Returns true only when date validity management is on and the customer or supplier
		/// record has a FineValidita on or before DataRegistrazione. An end date equal to the
		/// registration date already counts as expired, because of the &lt;= test.
		/// </summary>
		private bool IsAnagraficaScaduta() {
			if (Entity.Impostazioni.AbilitaGestioneDateValidita) {
				string tableAnagrafica = "";
				string sql = "";
				DataTable dt = new DataTable();
				DataDB db = DataDBFactory.DBCreate();
				DataParameters dp = new DataParameters();
				dp.Add(new DataParameter("IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
				dp.Add(new DataParameter("DataRegistrazione", DataType.Date, Entity.DataRegistrazione));

				// Cash-receipt counterparts are looked up in the customer table, like customers.
				if (Entity.TipologiaControparte == TipoAnagraficaOperativa.Cliente || Entity.TipologiaControparte == TipoAnagraficaOperativa.CassaCorrispettivi) {
					tableAnagrafica = "STDAnagraficaClienti";
				}
				else if (Entity.TipologiaControparte == TipoAnagraficaOperativa.Fornitore) {
					tableAnagrafica = "STDAnagraficaFornitori";
				}
				// Only the table name is concatenated into the SQL; the id and the date go in as
				// parameters.
				sql = "SELECT IdAnagrafica FROM " + tableAnagrafica + @" WHERE IdAnagrafica = @IdAnagrafica" + @"
                                                                                    AND NOT FineValidita IS NULL" + @"
                                                                                    AND FineValidita <= @DataRegistrazione";
				db.ExecuteRead(dt, sql, dp);
				// Any matching row means the counterpart has expired; no row, or the feature off,
				// gives false.
				if (dt.Rows.Count > 0) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reloads the header by the IdDocumento already in Entity, not by pkValue. Active-cycle
		/// documents and active credit notes are read from ATTDocTeste and everything else from
		/// PASDocTeste. The document options are then set from the stored registered, warehouse and
		/// issued flags.
		/// </summary>
		protected override AbstractCardEntity ReadRegenerate(object pkValue) {
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sql = new StringBuilder();
			DataParameters dp = new DataParameters();
			dp.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));
			sql.AppendFormat("SELECT * FROM {0} WHERE IdDoc = @IdDoc ", ((Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || Entity.TipoFamiglia == TipoFamigliaDocumento.NotaCreditoAttivo) ? "ATTDocTeste" : "PASDocTeste"));
			db.ExecuteRead(this.Entity, sql.ToString(), dp);
			this.Entity.OpzioniDocumento.RegistraDocumento = this.Entity.Registrato;
			this.Entity.OpzioniDocumento.RegistraMagazzino = this.Entity.Magazzino;
			this.Entity.OpzioniDocumento.NumeraDocumento = this.Entity.Emesso;
			// The linked accounting entry id is looked up only for documents that generate one;
			// otherwise IdPrimaNota keeps the value just read.
			if (this.Entity.GeneraPrimaNota) {
				// read dal datalayer
				ContabilitaDataLayer contabilitaDAL = this.CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
				this.Entity.IdPrimaNota = contabilitaDAL.GetIdPrimaNota(Entity.TipoDocumento, Entity.IdDocumento);
			}

			return this.Entity;
		}

		/// <summary>
		/// Validation is timed. Master and detail checks run after the base checks and only for
		/// Added or Modified; other states get the base checks alone.
		/// </summary>
		protected override void CheckUpdate(MessageList messageList) {
			var time = Logger.StartTime(null, this.mItemName);
			base.CheckUpdate(messageList);
			switch (this.Entity.EntityState) {
				case CardEntityState.Added:
				case CardEntityState.Modified:
					this.CheckUpdateMaster(messageList);
					this.CheckUpdateSlaves(messageList);
					break;
			}
			Logger.StopTime(time);
		}



		/// <summary>
		/// Fills all derived data on Added or Modified documents before saving; other states get
		/// only the base preparation. The order matters: totals come before numbering and due
		/// dates, which use them and the document date.
		/// </summary>
		protected override void PrepareUpdate() {
			var time = Logger.StartTime(null, this.mItemName);
			base.PrepareUpdate();

			switch (this.Entity.EntityState) {
				case CardEntityState.Added:
				case CardEntityState.Modified:
					ParametriAzienda pagAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);

					#region Aggiornamento spese di trasporto
					// elemento di gestione servizi di trasporto
					if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti) && this.Entity.CodaDocumento.UsaCategorieCostoTrasporto && !this.Entity.CodaDocumento.SpeseSpedizioneManuali && this.Entity.StatoChiusura == StatoChiusuraDocumento.Aperto) {
						// Row costs are queried only when there are transport service rows;
						// otherwise an empty list is passed, so only the carrier charges are
						// applied.
						List<RigaServizioTrasportoEdi> costiAtteserighe = new List<RigaServizioTrasportoEdi>();
						if (this.Entity.RigheServiziTrasporto.Count > 0) {
							var transportoDAL = this.CreateDataLayer<TrasportiDataLayer>("TrasportiDataLayer");
							costiAtteserighe = transportoDAL.GetCostiAttesiServiziTrasporti(this.Entity);
						}
						SpeseSpedizioneVettore speseVettore = AlbeTorTrasporti.GetSpeseSpedizioneVettore(this.AlbeTor, Entity.GetSpeseVettoriDataParameters());
						this.Entity.SetSpeseTrasporto(speseVettore.SpeseTrasporto, costiAtteserighe);
					}
					#endregion Aggiornamento spese di trasporto

					// se previsto dai parametri azienda, ricalcolaRigheDocumento, ri-sommo tutti le righe del documento
					if (pagAzienda.RicalcolaRigheDocumento) {
						foreach (RigaDocumentoOperativo riga in this.Entity.GetRigheDocumento<RigaDocumentoOperativo>()) {
							this.Entity.CalcolaTotaliRiga(riga);
						}
					}

					this.Entity.CalcolaTotali(false);

					// A missing document date takes the registration date. This must happen before
					// numbering and due dates, which use DataDocumento.
					if (DBHelper.IsNullDate(this.Entity.DataDocumento)) {
						this.Entity.DataDocumento = this.Entity.DataRegistrazione;
					}

					// Both numbering flags are true only while no number has been assigned yet.
					this.Entity.SetNumerazioneDocumento(GetNumerazioneDocumento(), !this.Entity.NumerazioneGiaAssegnata, !this.Entity.NumerazioneGiaAssegnata);

					#region Prepare Update Scadenze

					// Clears the number unless it is still to be assigned, already assigned,
					// edited by hand or managed manually by its numbering.
					if (!(this.Entity.NumerazioneDaAssegnare) && !this.Entity.NumerazioneGiaAssegnata && !this.Entity.NumeroDocumentoModificato && !this.Entity.NumerazioneDocumentoEDI.NumerazioneManuale) {
						this.Entity.NumeroDocumento = string.Empty;
					}

					// && binds tighter than ||: due dates are processed when the document
					// generates them and has a non-zero total, or when the total is zero but
					// opening entries exist and must be rewritten. Otherwise IdScadenza becomes
					// -1.
					if ((this.Entity.GeneraScadenze && this.Entity.TotaleDocumentoVB != 0.00M) || this.Entity.TotaleDocumentoVB == 0.00M && this.Entity.ScadenzeApertura.Count > 0) {
						ScadenzeDataLayer scadenzeDAL = this.CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");

						// For a document tied to a provisional one (and not a self-invoice), the
						// stored due dates come from the provisional document if it has no
						// accounting entry, and from that entry if it has one.
						if (this.Entity.IdDocumentoProvvisoria != 0 && !this.Entity.GeneraAutofattura) {
							ContabilitaDataLayer contabilitaDAL = this.CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
							this.Entity.IdPrimaNota = contabilitaDAL.GetIdPrimaNota(this.Entity.TipoDocumentoProvvisoria, this.Entity.IdDocumentoProvvisoria);


							Scadenze s;
							if (Entity.IdPrimaNota == 0) {
								// cerco le scadenze del DocumentoVendita perchè non esiste la prima nota
								s = scadenzeDAL.Read(Entity.TipoDocumentoProvvisoria, Entity.IdDocumentoProvvisoria);
							}
							else {
								// altrimenti cerco le scadenze della prima nota
								s = scadenzeDAL.Read(TipologiaDocumento.PrimaNotaDefinitiva, Entity.IdPrimaNota);
							}
							// Due dates are generated again from the stored openings only when
							// they are not manual, not modified and have no linked closures;
							// otherwise the stored set is reused unchanged.
							if (!this.Entity.ScadenzeManuali && !this.Entity.ScadenzeModificate && !UtilityScadenze.ChiusureCollegate(s.Aperture, s.Chiusure)) {
								ParametriScadenzeApertura parametriScadenzeApertura = this.Entity.GeneraParametriScadenzeApertura(false);
								this.Entity.SetScadenze(scadenzeDAL.GeneraScadenze(parametriScadenzeApertura, this.Entity.ScadenzeApertura));
							}
							else // se le scadenze sono state modificate le uso le stesse scadenze generate precedentemente.
							{
								this.Entity.SetScadenze(s);
							}

							scadenzeDAL.PrepareUpdate(this.Entity.ProprietaEDI.CausaleContabile, this.Entity.DataRegistrazione, this.Entity.ScadenzeApertura, this.Entity.ScadenzeChiusura, this.Entity.CambioDocumentoEDI);
							this.Entity.IdScadenza = this.Entity.IdScadenzaCollegata;
						}
						else {
							// Three cases: with no entries at all, due dates are generated from
							// the document alone. With automatic, unmodified ones and a non-zero
							// linked instalment type, they are regenerated from the existing
							// openings. With manual or modified ones, they are kept and only
							// updated.
							ParametriScadenzeApertura parametriScadenzeApertura = this.Entity.GeneraParametriScadenzeApertura(false);
							if (this.Entity.ScadenzeApertura.Count == 0 && this.Entity.ScadenzeChiusura.Count == 0) {
								//Generazione scadenze normali, usando tutti i dati dal documento
								this.Entity.SetScadenze(scadenzeDAL.GeneraScadenze(parametriScadenzeApertura));
							}
							else if (!this.Entity.ScadenzeManuali && !this.Entity.ScadenzeModificate && this.Entity.TipoScadenzaCollegata == TipoRata.Zero) {
								//Ricalcolo scandeze solo con le date, usando le scadenze già presenti e riscrivendole. Scadenza solo di apertura
								this.Entity.SetScadenze(scadenzeDAL.GeneraScadenze(parametriScadenzeApertura, this.Entity.ScadenzeApertura));
							}
							else {
								// scadenze manuali o già modificate. Riscrivo le scandenze esistenti o se esiste una rataZero che è stata modificata
								if (this.Entity.ScadenzeManuali && this.Entity.TipoScadenzaCollegata == TipoRata.Zero) {
									this.Entity.SetScadenze(scadenzeDAL.GeneraScadenzeRigaZero(parametriScadenzeApertura));
								}
								// Only the entries of this document's IdScadenza are touched.
								// Openings keep a date edited by hand, while closures always
								// follow the document date.
								this.Entity.ScadenzeApertura.Where(a => a.IdScadenza == Entity.IdScadenza).ToList().ForEach(a => {
									a.DataDocumento = a.DataDocumentoModificata ? a.DataDocumento : Entity.DataDocumento;
									a.IdDocumento = Entity.IdPrimaNota;
									a.Partita = Entity.Partita;
								});
								this.Entity.ScadenzeChiusura.Where(a => a.IdScadenza == Entity.IdScadenza).ToList().ForEach(a => {
									//DataDocumento delle chiusure segue le aperture
									a.DataDocumento = Entity.DataDocumento;
									a.IdDocumento = Entity.IdPrimaNota;
								});
							}
							// The due-date layer is prepared, and then IdScadenza takes the linked
							// id, as in the provisional branch.
							scadenzeDAL.PrepareUpdate(this.Entity.ProprietaEDI.CausaleContabile, this.Entity.DataRegistrazione, this.Entity.ScadenzeApertura, this.Entity.ScadenzeChiusura, this.Entity.CambioDocumentoEDI);
							this.Entity.IdScadenza = this.Entity.IdScadenzaCollegata;
						}
					}
					else {
						this.Entity.IdScadenza = -1;
					}
					#endregion Prepare Update Scadenze



					#region Prepare Update Intrastat

					// Intrastat data is built from the entity's parameters, stored on the entity
					// and then prepared for saving.
					if (this.Entity.GeneraIntrastat) {
						IntrastatDataLayer intrastatDataLayer = this.CreateDataLayer<IntrastatDataLayer>("IntrastatDataLayer");
						ParametriGenerazioneIntrastat pgi = this.Entity.GeneraParametriIntrastat();
						this.Entity.SetIntrastat(intrastatDataLayer.GeneraIntrastat(pgi));
						intrastatDataLayer.PrepareUpdate(this.Entity.TestaIntrastat);
					}

					#endregion Prepare Update Intrastat

					#region Prepare Update FiscalitaAgevolata

					if (this.Entity.FiscalitaAgevolata) {
						DatiFiscalitaAgevolataDataLayer fiscalitaAgevolataDAL = this.CreateDataLayer<DatiFiscalitaAgevolataDataLayer>("DatiFiscalitaAgevolataDataLayer");
						// Subsidised tax data is computed only when none is present, using only
						// the VAT codes of type Sterilizzazione; existing data is prepared as it
						// is.
						if (this.Entity.DatiFiscalitaAgevolata == null) {
							var elencoIvaSterilizzazione = AlbeTorCommon.GetAliquotaIvaArray(this.AlbeTor).ToList().Where(a => a.TipologiaIva == TipoIva.Sterilizzazione).ToList(); //Elenco di tutti gli Iva con le quali Sterilizzare l'Iva e i Totali.
							this.Entity.SetFiscalitaAgevolata(fiscalitaAgevolataDAL.CalcolaDatiFiscalitaAgevolata(this.Entity.GeneraParametriBlackList(elencoIvaSterilizzazione)));
						}
						fiscalitaAgevolataDAL.PrepareUpdate(this.Entity.DataRegistrazione, this.Entity.DatiFiscalitaAgevolata);
					}

					#endregion Prepare Update FiscalitaAgevolata

					#region PrepareUpdate_Analitica

					// The header analytic check runs first, so header commessa fields it clears
					// are already empty when the cost centre and commessa movements are prepared.
					this.PrepareUpdate_Analitica();

					if (this.Entity.GeneraMovimentoCentroDiCosto) {
						PrepareUpdate_AnaliticaCDC();
					}

					if (this.Entity.GeneraMovimentoCommessa) {
						PrepareUpdate_AnaliticaCom();
					}
					#endregion

					#region PrepareUpdate_Commesse
					if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica)) {
						//Propago la commessa a tutte le righe del dettaglio di secondo livello (Lotti, Matricole, Serie, REE)
						this.PropagaCommessaSuDettagliMovimentazione();
					}
					#endregion

					#region PrepareUpdate_Autorizzazioni

					// elemento di gestione autorizzazioni
					if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni)) {
						this.ImpostazioneLineaAutorizzativa();
					}

					#endregion

					#region PrepareUpdate_BudgetEconomico

					// Budget corrections are prepared only when the module is licensed and the
					// entity allows the budget check.
					if (LicenseHelper.IsEnabled(ModuliGestionali.BudgetEconomico)) {
						if (Entity.CanCheckBudgetEconomici()) {
							var blDAL = CreateDataLayer<BudgetEconomicoDataLayer>("BudgetEconomicoDataLayer");
							blDAL.PrepareRettificheBDGEconomico(Entity, Entity.RettificheBDGEconomico);
						}
					}
					#endregion
				break;
			}
			Logger.StopTime(time);
		}



		/// <summary>
		/// Acts only when the Analitica module is licensed and a header commessa reason is set;
		/// supplier orders and open orders are left alone. Example: if none of the three rows of an
		/// invoice has CausaleAnalitica, the header commessa, sub-commessa, cost centre, sub-centre
		/// and details flag are all cleared; one row with a reason keeps them.
		/// </summary>
		private void PrepareUpdate_Analitica() {
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && !string.IsNullOrWhiteSpace(this.Entity.CodCausaleCommessa)) //SOLO SE È STATA INSERITA UNA COMMESSA
			{
				if (this.Entity.TipoDocumento != TipologiaDocumento.OrdineAFornitore && this.Entity.TipoDocumento != TipologiaDocumento.OrdineAperto) {
					// nessuna riga con causale analitica: la commessa di testata non è più valida
					if (this.Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => !string.IsNullOrEmpty(a.CausaleAnalitica)).Count() == 0) {
						this.Entity.CodCausaleCommessa = String.Empty;
						this.Entity.Commessa = String.Empty;
						this.Entity.Sottocommessa = String.Empty;
						this.Entity.CentroDiCosto = String.Empty;
						this.Entity.SottocentroDiCosto = String.Empty;
						this.Entity.DettagliCdc = false;
					}
				}
			}
		}

		#endregion Methods
	}
}
