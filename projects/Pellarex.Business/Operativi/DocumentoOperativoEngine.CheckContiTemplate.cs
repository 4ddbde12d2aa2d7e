/*
 * Checks the company-parameter accounts that a document's expenses, discounts, gifts and cash
 * deposit need, and prepares a document created from a template. CheckConti only adds messages to
 * the MessageList it is given. Whether a missing account is an error or a warning depends on
 * whether the document is to be registered. ImpostaDocumentoDaTemplate_Entity clears the links the
 * copy inherited, then reloads the company parameters, exchange rate, counterparty, warehouse
 * causal and VAT table. It then resets or re-keys each optional section according to the
 * duplication flags in ProprietaEDI, calls the base step and recalculates the rows or totals.
 * AggiornaRigheDocLink chooses the delivery date it passes to the base overload for linked rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Scadenziario;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoEngine : DocumentoCommonEngine
    {
        /// <summary>
        /// Nothing is thrown: every problem becomes a message. Each block runs only when its amount
        /// is positive, or its flag is set, and it has three outcomes. A blank account code asks
        /// the user to set it in the parameters. A code not found in the chart of accounts
        /// (pdc.IsValid false) is reported as missing. A found account that generates accruals and
        /// deferrals produces an advisory. The Omaggi and Cassa blocks skip that advisory.
        /// </summary>
        protected virtual void CheckConti(MessageList messageList)
        {
            #region Conti parametri azienda
            const MessageType fatal = MessageType.Error;
            const MessageType warning = MessageType.Warning;
            PianoDeiConti pdc;
            string tipoDocString;
            // With RegistraDocumento set, missing or unknown accounts are errors. Otherwise they
            // are only warnings, so a document that will not be registered is never blocked by
            // this check.
            MessageType messageType = (Entity.OpzioniDocumento.RegistraDocumento) ? fatal : warning;

            // Any family other than CicloAttivo or VenditeDiretto falls to the purchases text.
            // That text fills the second placeholder of every message below.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || Entity.TipoFamiglia == TipoFamigliaDocumento.VenditeDiretto)
            {
                tipoDocString = new TextItem("le Vendite", -1).ToString();
            }
            else
            {
                tipoDocString = new TextItem("gli Acquisti", -1).ToString();
            }

            // Both conditions are required: a positive SpeseBolli with AddebitaBolli off produces
            // no message at all.
            if (Entity.CodaDocumento.AddebitaBolli && Entity.CodaDocumento.SpeseBolli > 0)
            {
                if (String.IsNullOrWhiteSpace(Entity.Impostazioni.ContoSpeseBolli))
                {
                    messageList.Add(new MessageItem("Impostare nei Parametri Azienda, il conto {0} per {1} ", -1, "ContoBolli", messageType,
                                                    new TextItem("Spese Bolli", -1).ToString(), tipoDocString));
                }
                else
                {
                    // pdc is shared by all the blocks, and each lookup overwrites the previous
                    // result. It is only read inside the block that assigned it.
                    pdc = AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.Impostazioni.ContoSpeseBolli);

                    if (!pdc.IsValid)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} non è presente nel Piano dei Conti", -1, "ContoBolli", messageType,
                                                        new TextItem("Spese Bolli", -1).ToString(), tipoDocString));
                    }
                    else if (pdc.GeneraRateiRisconti)
                    {
                        // This advisory is always MessageType.Warning, even when messageType is
                        // Error, so an accrual-managed account never blocks registration.
                        messageList.Add(new MessageItem("Il Conto {0} per {1} è gestito a Ratei e Risconti.\n In tale configurazione non verrà determinata la competenza. Si consiglia di utilizzare una riga di servizio.", -1, "ContoBolli", MessageType.Warning,
                                                    new TextItem("Spese Bolli", -1).ToString(), tipoDocString));
                    }
                }
            }

            // The cash account matters only for a deposit taken in cash with a positive amount.
            // Unlike the expense accounts, it is not checked for accrual management.
            if (Entity.AccontoInCassa && Entity.Acconto > 0)
            {
                if (String.IsNullOrWhiteSpace(Entity.Impostazioni.ContoCassa))
                {
                    messageList.Add(new MessageItem("Impostare nei Parametri Azienda, il conto contabile Cassa", -1, "ContoCassa", messageType));
                }
                else
                {
                    pdc = AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.Impostazioni.ContoCassa);
                    if (!pdc.IsValid)
                    {
                        messageList.Add(new MessageItem("Il Conto Cassa non è presente nel Piano dei Conti", -1, "ContoCassa", messageType));
                    }
                }
            }

            // Only a strictly positive Abbuono is checked. Zero or negative values skip the block.
            if (Entity.Abbuono > 0)
            {
                if (String.IsNullOrWhiteSpace(Entity.Impostazioni.ContoAbbuoni))
                {
                    messageList.Add(new MessageItem("Impostare nei Parametri Azienda, il conto {0} per {1} ", -1, "ContoAbbuoni", messageType,
                                                    new TextItem("Abbuono", -1).ToString(), tipoDocString));
                }
                else
                {
                    pdc = AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.Impostazioni.ContoAbbuoni);

                    if (!pdc.IsValid)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} non è presente nel Piano dei Conti", -1, "ContoAbbuoni", messageType,
                                                        new TextItem("Abbuono", -1).ToString(), tipoDocString));
                    }
                    else if (pdc.GeneraRateiRisconti)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} è gestito a Ratei e Risconti.\n In tale configurazione non verrà determinata la competenza. Si consiglia di utilizzare una riga di servizio.", -1, "ContoAbbuoni", MessageType.Warning,
                                                    new TextItem("Abbuono", -1).ToString(), tipoDocString));
                    }
                }
            }

            // Gift totals check only that the account is set and exists. There is no accrual
            // advisory for this account.
            if (Entity.TotaleOmaggi > 0)
            {
                if (String.IsNullOrWhiteSpace(Entity.Impostazioni.ContoOmaggi))
                {
                    messageList.Add(new MessageItem("Impostare nei Parametri Azienda, il conto {0} per {1} ", -1, "ContoOmaggi", messageType,
                                                    new TextItem("Omaggi", -1).ToString(), tipoDocString));
                }
                else
                {
                    pdc = AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.Impostazioni.ContoOmaggi);

                    if (!pdc.IsValid)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} non è presente nel Piano dei Conti", -1, "ContoOmaggi", messageType,
                                                        new TextItem("Omaggi", -1).ToString(), tipoDocString));
                    }
                }
            }

            // The remaining expense blocks repeat the stamp-duty pattern for one CodaDocumento
            // amount each. The third MessageItem argument is the key for that account, passed as
            // written.
            if (Entity.CodaDocumento.SpeseIncasso > 0)
            {
                if (String.IsNullOrWhiteSpace(Entity.Impostazioni.ContoSpeseIncasso))
                {
                    messageList.Add(new MessageItem("Impostare nei Parametri Azienda, il conto {0} per {1} ", -1, "ContoIncassi", messageType,
                                                    new TextItem("Spese Incasso", -1).ToString(), tipoDocString));
                }
                else
                {
                    pdc = AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.Impostazioni.ContoSpeseIncasso);

                    if (!pdc.IsValid)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} non è presente nel Piano dei Conti", -1, "ContoIncassi", messageType,
                                                        new TextItem("Spese Incasso", -1).ToString(), tipoDocString));
                    }
                    else if (pdc.GeneraRateiRisconti)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} è gestito a Ratei e Risconti.\n In tale configurazione non verrà determinata la competenza. Si consiglia di utilizzare una riga di servizio.", -1, "ContoIncassi", MessageType.Warning,
                                                    new TextItem("Spese Incasso", -1).ToString(), tipoDocString));
                    }
                }
            }

            if (Entity.CodaDocumento.SpeseSpedizione > 0)
            {
                if (String.IsNullOrWhiteSpace(Entity.Impostazioni.ContoSpeseSpedizione))
                {
                    messageList.Add(new MessageItem("Impostare nei Parametri Azienda, il conto {0} per {1} ", -1, "ContoSpedizione", messageType,
                                                    new TextItem("Spese Spedizione", -1).ToString(), tipoDocString));
                }
                else
                {
                    pdc = AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.Impostazioni.ContoSpeseSpedizione);

                    if (!pdc.IsValid)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} non è presente nel Piano dei Conti", -1, "ContoSpedizione", messageType,
                                                        new TextItem("Spese Spedizione", -1).ToString(), tipoDocString));
                    }
                    else if (pdc.GeneraRateiRisconti)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} è gestito a Ratei e Risconti.\n In tale configurazione non verrà determinata la competenza. Si consiglia di utilizzare una riga di servizio.", -1, "ContoSpedizione", MessageType.Warning,
                                                    new TextItem("Spese Spedizione", -1).ToString(), tipoDocString));
                    }
                }
            }

            if (Entity.CodaDocumento.SpeseImballo > 0)
            {
                if (String.IsNullOrWhiteSpace(Entity.Impostazioni.ContoSpeseImballo))
                {
                    messageList.Add(new MessageItem("Impostare nei Parametri Azienda, il conto {0} per {1} ", -1, "ContoImballo", messageType,
                                                    new TextItem("Spese Imballo", -1).ToString(), tipoDocString));
                }
                else
                {
                    pdc = AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.Impostazioni.ContoSpeseImballo);

                    if (!pdc.IsValid)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} non è presente nel Piano dei Conti", -1, "ContoImballo", messageType,
                                                        new TextItem("Spese Imballo", -1).ToString(), tipoDocString));
                    }
                    else if (pdc.GeneraRateiRisconti)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} è gestito a Ratei e Risconti.\n In tale configurazione non verrà determinata la competenza. Si consiglia di utilizzare una riga di servizio.", -1, "ContoImballo", MessageType.Warning,
                                                    new TextItem("Spese Imballo", -1).ToString(), tipoDocString));
                    }
                }
            }

            // The key passed for a blank account differs from the one used for an unknown account
            // in this block.
            if (Entity.CodaDocumento.SpeseAccessorie > 0)
            {
                if (String.IsNullOrWhiteSpace(Entity.Impostazioni.ContoSpeseAccessorie))
                {
                    messageList.Add(new MessageItem("Impostare nei Parametri Azienda, il conto {0} per {1} ", -1, "ContoAccesorie", messageType,
                                                    new TextItem("Spese Accessorie", -1).ToString(), tipoDocString));
                }
                else
                {
                    pdc = AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.Impostazioni.ContoSpeseAccessorie);

                    if (!pdc.IsValid)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} non è presente nel Piano dei Conti", -1, "ContoAccessorie", messageType,
                                                        new TextItem("Spese Accessorie", -1).ToString(), tipoDocString));
                    }
                    else if (pdc.GeneraRateiRisconti)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} è gestito a Ratei e Risconti.\n In tale configurazione non verrà determinata la competenza. Si consiglia di utilizzare una riga di servizio.", -1, "ContoAccessorie", MessageType.Warning,
                                                    new TextItem("Spese Accessorie", -1).ToString(), tipoDocString));
                    }
                }
            }

            if (Entity.CodaDocumento.SpeseVarie > 0)
            {
                if (String.IsNullOrWhiteSpace(Entity.Impostazioni.ContoSpeseVarie))
                {
                    messageList.Add(new MessageItem("Impostare nei Parametri Azienda, il conto {0} per {1} ", -1, "ContoVarie", messageType,
                                                    new TextItem("Spese Varie", -1).ToString(), tipoDocString));
                }
                else
                {
                    pdc = AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.Impostazioni.ContoSpeseVarie);

                    if (!pdc.IsValid)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} non è presente nel Piano dei Conti", -1, "ContoVarie", messageType,
                                                        new TextItem("Spese Varie", -1).ToString(), tipoDocString));
                    }
                    else if (pdc.GeneraRateiRisconti)
                    {
                        messageList.Add(new MessageItem("Il Conto {0} per {1} è gestito a Ratei e Risconti.\n In tale configurazione non verrà determinata la competenza. Si consiglia di utilizzare una riga di servizio.", -1, "ContoVarie", MessageType.Warning,
                                                    new TextItem("Spese Varie", -1).ToString(), tipoDocString));
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Questo metodo serve per impostare il peso di ogni riga del documento in vendita.
        /// Viene preso dallo Sviluppo.
        /// </summary>
        /// <param name="riga"></param>
        /// <param name="prodottiPesiColliResult"></param>
        protected override void ImpostaPesiColliArticolo(RigaDocumentoBase riga, ProdottiPesiColliResult prodottiPesiColliResult)
        {
            // The cast throws if riga is not a RigaDocumentoOperativo. The weights and packages
            // come from prodottiPesiColliResult unchanged.
            Entity.SetPesoColliArticolo((RigaDocumentoOperativo)riga, prodottiPesiColliResult, true);
        }

        /// <summary>
        /// Turns a document copied from a template into a new, unsaved document. The order of steps
        /// matters: the fixing is saved first, the exchange rate is re-read after
        /// ImpostaDocumentoInNuovo, and the saved value later decides whether rows are
        /// recalculated.
        /// </summary>
        protected override void ImpostaDocumentoDaTemplate_Entity()
        {
            //Impostazioni aggiuntive per gestire il caso delle scadenze generate da Sviluppo che hanno il documento della stessa scadenza impostato
            Entity.IdMovimentoMagazzino = -1;
            // Resetting these ids and the in-distinta flag keeps the copy from pointing to the
            // source document's warehouse movement, journal entry and due dates.
            Entity.IdPrimaNota = -1;
            Entity.IdScadenza = -1;
            Entity.EsistonoScadenzeInDistinta = false;

            // Saved before the exchange rate is re-read below, so the final section can detect a
            // changed fixing.
            Decimal fixingMemorizzato = Entity.Fixing;

            // Runs before ImpostaDocumentoInNuovo and before the exchange-rate lookup, which reads
            // Entity.Impostazioni.
            LeggiParametriAzienda();

			//Resetto alcuni campi che vengono impostati a prescindere dall'Opzione di template
			Entity.Riferimento = String.Empty;
			// These two fields are cleared whatever the template options say.
			Entity.Partita = "";

            //Metodo comune che imposta tutto per generare un nuovo documento
            ImpostaDocumentoInNuovo(false);

            // Replaced after ImpostaDocumentoInNuovo, so option values from the template are not
            // carried over. CheckConti later reads RegistraDocumento from this new instance.
            Entity.OpzioniDocumento = new OpzioniDocumento();

			//Riapro il cambio in modo da impostare il fixing corretto poiche per i documenti da template
			// il cambio viene impostato con l'inizializzazione/SetDocument e il fixing è erroneo 
			Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, Entity.Divisa, Entity.Impostazioni.DataCambioDaDataDocumento && !(DBHelper.IsNullDate(Entity.DataDocumento)) ? Entity.DataDocumento : Entity.DataRegistrazione);

			// The rate date is DataDocumento only when DataCambioDaDataDocumento is set and
			// DataDocumento is not the null date; otherwise DataRegistrazione is used.
			Entity.SetCambio(cambio, true);

			//Carico subito il controparte perche serve sia in ogni caso per tutta l'imposta
			if (Entity.TipoDocumento != TipologiaDocumento.ConsegnaGioielleriaInterna)
			{
                // mControparteResult is fetched once and reused afterwards. Internal jewellery
                // deliveries skip the counterparty entirely.
                if (mControparteResult == null)
                {
                    mControparteResult = AlbeTorOperativo.GetControparteResult(AlbeTor, Entity);
                }
                Entity.SetControparte(mControparteResult, false);
			}

			IEnumerable<RigaDocumentoOperativo> righeRiferimento;

			// For these four document types, a non-accompanying document loses its head causal and
			// every row's causals and depots. The lookup at the causal read below then runs with
			// an empty code. All other types keep their warehouse settings.
			if (Entity.TipoDocumento == TipologiaDocumento.DDT || Entity.TipoDocumento == TipologiaDocumento.DdTTerzi || Entity.TipoDocumento == TipologiaDocumento.BollaTrasferimento || Entity.TipoDocumento == TipologiaDocumento.RichiestaDaCaricoScarico)
			{
				if (!Entity.Accompagnatoria)
				{
					//Resetto le causali
					Entity.CausaleMagazzino = string.Empty;

					// Both causals and both depots are cleared, with their availability sign,
					// value, transfer and location settings, so nothing from the template's depots
					// survives.
					foreach (var riga in Entity.GetRigheDocumento<RigaDocumentoOperativo>())
					{
						riga.Causale1 = string.Empty;
						riga.Causale1_FlagQtaDisponibile = Segno.Nessuno;
						riga.Causale1_MovimentoAValore = false;
						riga.Causale1_MovimentoDaDepositoADeposito = false;
						riga.Causale2 = String.Empty;
						riga.Causale2_FlagQtaDisponibile = Segno.Nessuno;

						riga.Deposito1 = String.Empty;
						riga.Deposito1_GestisceUbicazioni = false;
						riga.Deposito1_NumeroCoordinate = 0;
						riga.Deposito1_UbicazioniFacoltative = false;
						riga.Deposito2 = String.Empty;
						riga.Deposito2_GestisceUbicazioni = false;
						riga.Deposito2_NumeroCoordinate = 0;
						riga.Deposito2_UbicazioniFacoltative = false;
					}
				}
			}

			// Reads the causal from the current head code, which may just have been emptied, and
			// applies it to the head.
			CausaliMagazzino causaleMag = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleMagazzino);
			Entity.SetCausaleMagazzinoTesta(causaleMag, false);

			//Recupero le stringhe di errore corrette sulla base delle anagrafiche e non del template di partenza
			Entity.ErroriAnagraficaDaDuplicazione = AnagraficaControlliDuplicazione();

			// The VAT table is rebuilt from the family, the freshly read exchange rate and the
			// document tail. This is why it comes after SetCambio.
			CastellettoIva castEntity = CreateDataLayer<CastellettoIvaDataLayer>("CastellettoIvaDataLayer").Read(Entity.TipoFamiglia, cambio, Entity.CodaDocumento);
			Entity.SetCastellettoIva(castEntity);

			#region DATI AGEVOLATI

			//Se non viene memorizzato il testo della fiscalità agevolata, perchè non selezionato, lo inizializzo a null
			if (!Entity.ProprietaEDI.DuplicaFiscalita)
			{
				// Without DuplicaFiscalita the data is dropped. With it, the copied record is
				// re-keyed: IdFiscalita becomes -1 and IdDocumento becomes 0.
				Entity.SetFiscalitaAgevolata(null);
			}
			else
			{
				if (Entity.DatiFiscalitaAgevolata != null)
				{
					Entity.DatiFiscalitaAgevolata.IdFiscalita = -1;
					Entity.DatiFiscalitaAgevolata.IdDocumento = 0;
				}
			}
			#endregion

			#region INTRASTAT

			// Without DuplicaIntrastat the data is replaced by an empty DatiIntrastat rather than
			// set to null.
			if (!Entity.ProprietaEDI.DuplicaIntrastat)
			{
				//PULIZIA FIELD INTRASTAT
				Entity.SetIntrastat(new Intrastat.DatiIntrastat());
			}

			#endregion

			//Pulisco le informazioni dei Ratei risconti collegati alle righe contabili della  ControPartita
			righeRiferimento = Entity.GetRigheDocumento<RigaDocumentoOperativo>().ToList();

			// righeRiferimento is a list snapshot of the rows, reused here and in the analytics
			// section. Only a licensed module with DuplicaRateiRisconti off resets accrual rows:
			// days come from the row's account, and the period starts at DataCompetenza. For
			// example, a competence date of 1 March with 30 days gives an end date of 30 March (30
			// - 1 = 29 days added).
			if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti) &&
				!Entity.ProprietaEDI.DuplicaRateiRisconti)
			{
				//Resetto i conti gestiti a Ratei Risconti
				foreach (RigaDocumentoOperativo riga in righeRiferimento.Where(r => r.GeneraRateiRisconti))
				{
					// One chart-of-accounts lookup is made for each accrual row.
					PianoDeiConti pdc = AlbeTorCommon.GetPianoDeiConti(AlbeTor, riga.ContoContabile);

					riga.NrGiorniRateiRisconti = pdc.NumeroGiorniRateiRisconti;

					riga.DataInizioRateiRisconti = Entity.DataCompetenza;

					if (!DBHelper.IsNullDate(Entity.DataCompetenza))
					{
						// With a null DataCompetenza the start date becomes null and the end date
						// keeps the copied value.
						riga.DataFineRateiRisconti = Entity.DataCompetenza.AddDays(pdc.NumeroGiorniRateiRisconti - 1);
					}
				}
			}

			#region MOVIMENTO CDC E COMMESSE

			//Se attive le Commesse o i Centro di Costo
			if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
			{
				//Caso in cui non voglio copiare i movimenti ANALITICI CDC
				if (!Entity.ProprietaEDI.DuplicaMovimentiAnaliticiCdc)
				{
					//Imposto la testa messa in precedenza a null
					if (!Entity.DettagliCdc)
					{
						// When CDC movements are not duplicated: without DettagliCdc both the row
						// and expense CDC collections are cleared, and with DettagliCdc only the
						// detail movement is cleared.
						Entity.SetMovimentiAnaliticiCDC(null);
						Entity.SetMovimentiAnaliticiCDCSpese(null);
					}
					else
					{
						Entity.SetMovimentoAnaliticoCdcDettagli(null);
					}
				}
				else
				{
					//caso in cui non sono impostati i dettagli nei conti
					if (!Entity.DettagliCdc)
					{
						// When duplicating without DettagliCdc, each head is re-pointed to
						// Entity.IdDocumento, with IdMovCDC -1 and NrRegistrazione 0. Rows are
						// read from UnfilteredSlave, so rows hidden by a filter are re-keyed too.
						if (Entity.GetMovimentiAnaliticiCDC() != null)
						{
							foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testina in Entity.GetMovimentiAnaliticiCDC().Master)
							{
								testina.IdDoc = Entity.IdDocumento;
								testina.IdMovCDC = -1;
								testina.NrRegistrazione = 0;
							}

							foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in Entity.GetMovimentiAnaliticiCDC().UnfilteredSlave)
							{
								riga.IdMovCDC = -1;
							}
						}

						// The expense CDC collection gets the same re-keying, and is skipped when
						// null.
						if (Entity.GetMovimentiAnaliticiCDCSpese() != null)
						{
							foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testina in Entity.GetMovimentiAnaliticiCDCSpese().Master)
							{
								testina.IdDoc = Entity.IdDocumento;
								testina.IdMovCDC = -1;
								testina.NrRegistrazione = 0;
							}

							foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in Entity.GetMovimentiAnaliticiCDCSpese().UnfilteredSlave)
							{
								riga.IdMovCDC = -1;
							}
						}
					}
					else //se sono impostati i dettagli nei conti
					{
						// With DettagliCdc there is a single movement: its head and all its rows
						// are re-keyed the same way.
						if (Entity.GetMovimentoAnaliticoCdc() != null)
						{
							TestaMovimentoAnaliticoCdcCollegatoEntity testa = Entity.GetMovimentoAnaliticoCdc().Testa;

							testa.IdDoc = Entity.IdDocumento;
							testa.IdMovCDC = -1;
							testa.NrRegistrazione = 0;

							foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in Entity.GetMovimentoAnaliticoCdc().Righe)
							{
								riga.IdMovCDC = -1;
							}
						}
					}
				}

				//Resetto i dati del link che non lo carica più dallo storico e lo calcola per il nuovo documento
				Entity.RiferimentoLinkMovSpeseCdcEntity = new RiferimentoLinkMovSpeseCdcEntity();
				// The link to the expense movement and every row's CDC link are reset whether or
				// not CDC movements were duplicated. This means they are recomputed for the new
				// document.
				foreach (RigaDocumentoOperativo riga in righeRiferimento.Where(r => r.LinkMovimentoAnaliticoCdc != 0))
				{
					riga.LinkMovimentoAnaliticoCdc = 0;
				}

				//Se devo copiare i movimenti di analitica su commesse
				if (Entity.ProprietaEDI.DuplicaMovimentiAnaliticiCom)
				{
					// Project analytics follow the same pattern. The movement is re-keyed when
					// duplicated, and otherwise set to null.
					if (Entity.GetMovimentoAnaliticoCom() != null)
					{
						TestaMovimentoAnaliticoComCollegatoEntity testa = Entity.GetMovimentoAnaliticoCom().Testa;

						testa.IdDoc = Entity.IdDocumento;
						testa.IdMovCommessa = -1;
						testa.NrRegistrazione = 0;

						foreach (RigaMovimentoAnaliticoComCollegatoEntity riga in Entity.GetMovimentoAnaliticoCom().Righe)
						{
							riga.IdMovCommessa = -1;
						}
					}
				}
				else //se non devo copiare i movimenti di analitica su commesse
				{
					Entity.SetMovimentoAnaliticoCom(null);
				}
				// The project link is zeroed in every case while the analytics module is licensed.
				Entity.LinkMovimentoANACommesse = 0;
			}

			#endregion

			#region SCADENZE

			// Without DuplicaScadenze the due dates start empty. With it, opening and closing
			// entries are re-keyed to IdDocumento 0 and IdScadenza -1.
			if (Entity.ProprietaEDI.DuplicaScadenze == false)
			{
				//Se non devo copiare le scadenze inizializzo Scadenze
				Entity.SetScadenze(new Scadenze());
			}
			else
			{
				Entity.ScadenzeApertura.ForEach(a => { a.IdDocumento = 0; a.IdScadenza = -1; });
				Entity.ScadenzeChiusura.ForEach(a => { a.IdDocumento = 0; a.IdScadenza = -1; });

				//Genero le scadenze sul documento se nel caso di creazione manuale delle scadenze, impostate che
				//il TipoScadenzaCollegata sia manuale
				if (Entity.TipoScadenzaCollegata == TipoRata.Automatica)
				{
					// Automatic due dates are regenerated from the new document's parameters.
					// ScadenzeManuali picks the row-zero variant. Any other TipoScadenzaCollegata
					// keeps the re-keyed copies.
					if (Entity.ScadenzeManuali)
					{
						Entity.SetScadenze(AlbeTorScadenze.GetScadenzeRigaZero(AlbeTor, Entity.GeneraParametriScadenzeApertura(false)));
					}
					else
					{
						Entity.SetScadenze(AlbeTorScadenze.GetScadenze(AlbeTor, Entity.GeneraParametriScadenzeApertura(false)));
					}
				}
			}
			#endregion

			#region DICHIARAZIONI D'INTENTO

			if (Entity.IdDichiarazione > 0)
			{
				// The declaration is checked against the new DataDocumento. If it is not valid on
				// that date, both declaration ids become 0 and the document stops being subject to
				// it.
				DichiarazioneIntento testaDi = AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);

				if (!testaDi.IsValid)
				{
					Entity.IdDichiarazione = 0;
					Entity.SoggettoDichiarazioneIntento = false;
					Entity.IdDichiarazione2 = 0;
				}
			}
			#endregion

			// The base step runs after all the sections above and before the row and totals work
			// below.
			base.ImpostaDocumentoDaTemplate_Entity();

			#region SISTEMAZIONI FINALI

			//Le righe quando si duplica il documento devono comunque risultare non in trasformazione, per editarle successivamente.
			Entity.GetRigheDocumento<RigaDocumentoOperativo>().ToList().ForEach(a =>
			{
				// Every row is reopened: no delivery dates, nothing evaded, not closed and not in
				// transformation, so it can be edited.
				a.ChiudiRigaCollegata = false;
				a.DataConsegna = DBHelper.NullDateValue;
				a.DataPresConsegnaRichiesta = DBHelper.NullDateValue;
				a.DataPresConsegnaConfermata = DBHelper.NullDateValue;
				a.QuantitaEvasa = 0;
				a.InTrasformazione = false;
				a.RigaChiusaManuale = false;
			});

			// A changed fixing with at least one row in a currency other than the base
			// recalculates the rows. For example, a USD document saved at 1.10 and re-read at 1.12
			// is recalculated. The same document in the base currency, or with no rows, only
			// recomputes totals.
			if (fixingMemorizzato != Entity.Fixing)
			{
				if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count() > 0 &&
					Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current))
				{
					Entity.RicalcolaRighe();
				}
				else
				{
					Entity.CalcolaTotali(false);
				}
			}
			else
			{
				Entity.CalcolaTotali(false);
			}

			// Runs after the totals are final.
			Entity.CheckAbilitazioneQuantitaNonFatturata();

			#endregion

			#region Autorizzazioni

			if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni))
			{
				// When authorisations are licensed, the copy starts with an empty authorisation
				// list.
				Entity.RigheAutorizzazione = new ObservableList<RigaAutorizzazione>();
			}

			#endregion
		}

		/// <summary>
		/// Chooses the delivery date for linked rows and forwards it to the base overload.
		/// Segno.Positivo uses DataRegistrazione when UtilizzaDataRegistrazioneInConsegna is set,
		/// and DataDocumento otherwise. Any other sign passes the null date.
		/// </summary>
		protected void AggiornaRigheDocLink(DataDB db, Segno segno, bool rda, int idDocumento)
		{
			DateTime data;

			if (segno == Segno.Positivo)
			{
				if (Entity.ProprietaEDI.UtilizzaDataRegistrazioneInConsegna)
				{
					data = Entity.DataRegistrazione;
				}
				else
				{
					data = Entity.DataDocumento;
				}
			}
			else
			{
				data = DBHelper.NullDateValue;
			}
			base.AggiornaRigheDocLink(db, segno, rda, data, idDocumento);
		}
    }
}
