/*
 * Turns a supplier request for quotation into a supplier order. Read sets the manual-numbering
 * flag from the order class. CreaEngineDocumento builds one engine for orders and one for
 * quotations, and GetEntityDestinazione uses them to load an empty order and the quotation named
 * by Entity.IdOfferta. EffettuaTrasformazione needs the fields those two methods set. It copies
 * head, rows, notes, tail and transport services into the order, marks the quotation as
 * transformed, checks both, and saves them together in one transaction. The helpers renumber
 * movement and fulfilment details so they point at the new order rows and link back to the
 * quotation.
 */
namespace Pellarex.Acquisti
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
	using Pellarex.Common;
	using Pellarex.Operativi;
	using Pellarex.Enum;

    /// <summary>
    /// Questa engine si occupa di trasformare una Richiesta di Offerta a Fornitore in un Ordine a Fornitore.
    /// </summary>
    public class TrasformaOffertaFornitoreEngine : TrasformaOffertaEngine
    {
        /// <summary>
        /// Entità dello Richiesta di Offerta a Fornitore
        /// </summary>
        protected RichiestaDiOffertaFornitoreEntity mOffertaEntity;
        /// <summary>
        /// Engine for the source quotation. It reads the quotation in GetEntityDestinazione and
        /// later checks and updates it in the same transaction as the order.
        /// </summary>
        private DocumentoAcquistoEngine mOffertaEngine;

        #region COSTRUTTORI
        /// <summary>
        /// Costruttore parametrico
        /// </summary>
        /// <param name="itemName">Nome dell'engine</param>
        protected TrasformaOffertaFornitoreEngine(string itemName)
           : base(itemName)
        { }
        #endregion

        #region PROPRIETA'
        /// <summary>
        /// Restituisci l'entità
        /// </summary>
        protected TrasformaRichiestaOffertaFornitoreEntity Entity
        {
            // The as cast yields null instead of throwing when mEntity holds another type, and
            // every member below dereferences Entity directly.
            get
            {
                return mEntity as TrasformaRichiestaOffertaFornitoreEntity;
            }
        }
        #endregion

        #region METODI DI RICERCA TESTATE E RIGHE

        /// <summary>
        /// Legge l'entità e la restituisce
        /// </summary>
        /// <param name="param">Parametri di lettura</param>
        /// <returns>Entità del Documento di partenza</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The inherited read runs first and its return value is ignored. Entity is returned at
            // the end instead.
            base.Read(param);

            // Without an explicit order class, the class is taken from the destination property of
            // the EDI criterion. Either branch only sets NumerazioneClasseOrdineManuale, and the
            // class is looked up for the year of the application date, cast to short.
            if (string.IsNullOrEmpty(Entity.ClasseOrdine))
            {
                ProprietaDocumentoOperativo prp = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloPassivo,
                                                                            Entity.CriterioTrasfomazioneEDI.ProprietaDestinazione);

                // An invalid property leaves NumerazioneClasseOrdineManuale untouched.
                if (prp.IsValid)
                {
                    //Legge Classe ordine
                    ClasseOrdine classe = AlbeTorCommon.GetClasseOrdine(AlbeTor, TipoControparte.Fornitore, (short)UserContext.Current.DataApplicazione.Year, prp.ClasseOrdine);
                    Entity.NumerazioneClasseOrdineManuale = classe.NumerazioneManuale;
                }
            }

            else
            {
                //Legge Classe ordine
                ClasseOrdine classe = AlbeTorCommon.GetClasseOrdine(AlbeTor, TipoControparte.Fornitore, (short)UserContext.Current.DataApplicazione.Year, Entity.ClasseOrdine);
                Entity.NumerazioneClasseOrdineManuale = classe.NumerazioneManuale;
            }
            return Entity;

        }

        /// <summary>
        /// Crea l'oggetto per la gestione del documento di destinazione
        /// </summary>
        protected override void CreaEngineDocumento()
        {
            // creazione degli engine per la gestione dei documenti
            mEngineDestinazione = CreateEngine<DocumentoAcquistoEngine>("OrdiniFornitore");
            // Second engine, reading the quotation and later saving its changed state.
            mOffertaEngine = CreateEngine<DocumentoAcquistoEngine>("RichiesteOffertaFornitore");
        }

        /// <summary>
        /// Legge l'entità di destinazione (Ordine a Fornitore)
        /// </summary>
        protected override void GetEntityDestinazione()
        {
            //Entity ordine a fornitore
            mEntityDestinazione = mEngineDestinazione.ExecuteRead<OrdineAFornitoreEntity>();
            //Entity offerta
            mOffertaEntity = mOffertaEngine.ExecuteRead<RichiestaDiOffertaFornitoreEntity>(Entity.IdOfferta, false);
        }
        /// <summary>
        /// Genera Ordine a Fornitore dall'offerta specificata
        /// </summary>
        /// <param name="result">Risultato</param>
        protected override void EffettuaTrasformazione(ResultEntity result)
        {
            // Genera il documento di destinazione della trasformazione
            DataDB db = DataDBFactory.DBCreate();
            // The finally block closes the connection on every path, including the early return
            // after failed checks.
            try
            {
                // The connection opens here, but all the mapping below happens in memory. A
                // transaction starts only just before the checks.
                db.Open();

                //Copia la testa
                EntityMapper.Copy(mOffertaEntity, mEntityDestinazione, CampiEsclusiTesta());

                //Assegno la proprietà di acquisto
                mEntityDestinazione.CodiceProprieta = Entity.CriterioTrasfomazioneEDI.ProprietaDestinazione;
                // The property is read back using the code just assigned, so the assignment above
                // must come first.
                ProprietaDocumentoAcquisto prp = AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, mEntityDestinazione.CodiceProprieta);

                //Assegno la proprietà di acquisto
                mEntityDestinazione.SetProprieta(prp, true);

                //Se l'IVA è ad esigibilità differita svuota la data iva
                if (mEntityDestinazione.IvaEsigibilitaDifferita)
                {
                    // With deferred VAT, the VAT date that came with the copied head is cleared to
                    // the null date value.
                    mEntityDestinazione.DataIva = DBHelper.NullDateValue;
                }

                //Imposta il comportamento del documento
                mEntityDestinazione.OpzioniDocumento.NumeraDocumento = Entity.CriterioTrasfomazioneEDI.NumeraDocumento;
                mEntityDestinazione.OpzioniDocumento.RegistraDocumento = Entity.CriterioTrasfomazioneEDI.RegistraDocumento;
                // A number typed in by the user replaces the copied one only when numbering is on
                // and the text is not blank. With numbering on and no typed number, the value left
                // by the head copy stays.
                if (mEntityDestinazione.OpzioniDocumento.NumeraDocumento && !string.IsNullOrWhiteSpace(Entity.NumeroDocumento))
                {
                    mEntityDestinazione.NumeroDocumento = Entity.NumeroDocumento;
                }

                // With numbering off, the number is emptied whatever the quotation carried.
                if (!mEntityDestinazione.OpzioniDocumento.NumeraDocumento)
                {
                    mEntityDestinazione.NumeroDocumento = string.Empty;
                }

                //Gestione CDC --> Se attivo, prendo i dati dall'Offerta
                if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                {
                    // -- Gestione Centro Di Costo Commessa --
                    mEntityDestinazione.CentroDiCosto = mOffertaEntity.CentroDiCosto;
                    // These head values must be set before InserisciRigheInOrdine runs, because
                    // rows with a blank job or cost centre take them as defaults.
                    mEntityDestinazione.GeneraMovimentoCentroDiCosto = mOffertaEntity.GeneraMovimentoCentroDiCosto;

                    mEntityDestinazione.SottocentroDiCosto = mOffertaEntity.SottocentroDiCosto;
                    mEntityDestinazione.DettagliCdc = mOffertaEntity.DettagliCdc;

                    mEntityDestinazione.CodCausaleCommessa = mOffertaEntity.CodCausaleCommessa;
                    mEntityDestinazione.GeneraMovimentoCommessa = mOffertaEntity.GeneraMovimentoCommessa;
                    mEntityDestinazione.Commessa = mOffertaEntity.Commessa;
                    mEntityDestinazione.Sottocommessa = mOffertaEntity.Sottocommessa;
                }

                /* Se l'offerta ha una classe d'ordine valorizzata. Legge il prossimo numero di documento da attribuire */
                if (!string.IsNullOrWhiteSpace(mOffertaEntity.ClasseOrdine))
                {
                    ((OrdineAFornitoreEntity)mEntityDestinazione).ClasseOrdine = mOffertaEntity.ClasseOrdine;

                    // ClasseOrdine is assigned first, then the whole destination entity goes to
                    // the numbering lookup, and its result is applied with
                    // SetNumerazioneDocumento.
                    NumerazioneDocumentoDataLayer dl = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
                    mEntityDestinazione.SetNumerazioneDocumento(dl.GetNumerazioneDocumento(mEntityDestinazione), true, true);
                }

                //Legge posizione note (fornitore)
                TipoPosizioneNote posNote = LeggiPosizioneNote(mEntityDestinazione.IdAnagrafica);

                // The supplier's note position decides the order. Nessuna inserts only the rows.
                // All and RigheInizio insert the rows and then the reference note. RigheFine puts
                // the note before the rows. Any other value inserts neither rows nor note.
                switch (posNote)
                {
                    case TipoPosizioneNote.Nessuna:
                        InserisciRigheInOrdine();
                        break;
                    case TipoPosizioneNote.All:
                    case TipoPosizioneNote.RigheInizio:
                        InserisciRigheInOrdine();
                        InserisciRigaNotaInOrdine();

                        break;
                    case TipoPosizioneNote.RigheFine:
                        InserisciRigaNotaInOrdine();
                        InserisciRigheInOrdine();
                        break;

                }

                //Copia i dati della coda
                EntityMapper.Copy(mOffertaEntity.CodaDocumento, mEntityDestinazione.CodaDocumento, CampiEsclusiCoda());

                // Transport service rows are copied only when the transport module is licensed.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
                {
                    //Compila servizi di trasporto
                    CompilaRigheServiziTrasporto();
                }

                // Both flags are the negation of WarningBloccanti, but ImpostaDatiOfferta later
                // forces the quotation's flag to true before it is checked.
                mEntityDestinazione.WarningOff = !Entity.CriterioTrasfomazioneEDI.WarningBloccanti;
                mOffertaEntity.WarningOff = !Entity.CriterioTrasfomazioneEDI.WarningBloccanti;


                // The transaction starts only after all in-memory preparation, so earlier failures
                // reach the catch with no transaction to roll back.
                db.BeginTransaction();

                // The order is checked first, then ImpostaDatiOfferta changes the quotation's
                // state and adds its own check messages to the same list.
                MessageList checkResult = mEngineDestinazione.ExecuteCheckEntity();
                checkResult.AddRange(ImpostaDatiOfferta());

                // Errors always block. Warnings block only when WarningBloccanti is set, so a
                // single warning with the flag off lets both updates go ahead.
                if (checkResult.HasErrors || (Entity.CriterioTrasfomazioneEDI.WarningBloccanti && checkResult.HasWarnings))
                {
                    PopolaGrigliaMessaggiDiErrore(result, checkResult);

                    // Rollback and close happen here before returning, and the finally block then
                    // calls Close again.
                    if (db.IsTranctionActive)
                    {
                        db.RollbackTransaction();
                        db.Close();
                    }
                    // Returning here skips both updates and the success message, leaving only the
                    // error grid filled.
                    return;
                }

                //Aggiorna l'entity dell'offerta
                mOffertaEngine.ExecuteUpdate(db);

                //Aggiorna l'entity di destinazione
                mEngineDestinazione.ExecuteUpdate(db);

                // The quotation is updated before the order, both on the same db, so the commit or
                // a rollback covers them together.
                result.MessageList.Add(new MessageItem("Offerta numero " + mOffertaEntity.NumeroDocumento + " trasformata in Ordine Fornitore con successo",
                                                        -1, MessageType.Info));

                db.CommitTransaction();

            }
            catch (Exception ex)
            {
                //scrive il messaggio d'errore  
                result.MessageList.Add(new MessageItem("{0}", -1, MessageType.Error, new string[] { ex.Message.ToString() }));

                // Rollback runs only if the exception came after BeginTransaction. The error text
                // is taken from the exception message.
                if (db.IsTranctionActive)
                {
                    db.RollbackTransaction();
                }

            }
            finally
            {
                // Runs after the success path, the early return and the catch alike.
                db.Close();
            }
        }

        /// <summary>
        /// Ritorna il testo che identifica il documento errato
        /// </summary>
        /// <returns>Testo</returns>
        protected override string GetTestoErrore()
        {
            // The header text is built through TextItem with -1, the same way as the other
            // messages here, and only its Text is returned.
            TextItem testoErr = new TextItem("Errori dell'Ordine Fornitore:", -1);
            return testoErr.Text;
        }
        /// <summary>
        /// Compila la gestione dei righe servizi trasporto
        /// </summary>
        protected virtual void CompilaRigheServiziTrasporto()
        {
            // Each transport row is created from the destination collection, filled using the row
            // exclusion list, and then added.
            if (mOffertaEntity.RigheServiziTrasporto.Count > 0)
            {
                foreach (RigaDocumentoServizioTrasporto row in mOffertaEntity.RigheServiziTrasporto)
                {
                    RigaDocumentoServizioTrasporto copy = mEntityDestinazione.RigheServiziTrasporto.CreateRow();
                    EntityMapper.Copy(row, copy, CampiEsclusiRiga());
                    mEntityDestinazione.RigheServiziTrasporto.Add(copy);
                }
            }
        }
        #endregion

        #region METODI DI SUPPORTO
        /// <summary>
        /// Adds one note row referring to the quotation. It shows the quotation's number and date,
        /// with the date formatted in the current user's format.
        /// </summary>
        private void InserisciRigaNotaInOrdine()
        {
            // CreateRow only builds the row; the Add on the next line is what places it in the
            // order.
            RigaDocumentoOrdineAFornitore rigaNota = (RigaDocumentoOrdineAFornitore)mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineAFornitore>().CreateRow();
            mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineAFornitore>().Add(rigaNota);
            // Marking the row Modified makes it part of the saved order, like the copied rows.
            rigaNota.State = EntityState.Modified;
            rigaNota.TipoRiga = TipoRigaDocumento.Nota;
            rigaNota.Descrizione = new TextItem("Rif. Rich. Off. Forn. " + mOffertaEntity.NumeroDocumento
                                                                + " del " + mOffertaEntity.DataDocumento.ToString(CurrentUserContext.Data(UserContext.Current)), -1).Text;

        }

        /// <summary>
        /// Inserisce le righe dell'offerta nell'Ordine a Fornitore
        /// </summary>
        protected virtual void InserisciRigheInOrdine()
        {
            // Each quotation row becomes a new order row. It is created from and added to the
            // order's row collection, filled through the row exclusion list, and its movement
            // details are converted.
            RigaDocumentoOrdineAFornitore rigaDA;

            foreach (RigaDocumentoRichiestaDiOffertaFornitore row in mOffertaEntity.RigheDocumento)
            {
                // Ricopio la riga... 
                rigaDA = (RigaDocumentoOrdineAFornitore
                            )mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineAFornitore>().CreateRow();
                mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineAFornitore>().Add(rigaDA);

                // ...mappando le proprietà comuni
                EntityMapper.Copy(row, rigaDA, CampiEsclusiRiga());

                // TipoRiga here is the copied value, so note rows keep blank job and cost centre
                // fields. Other rows only get head defaults for fields that are empty or
                // whitespace.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && rigaDA.TipoRiga != TipoRigaDocumento.Nota)
                {
                    // -- Gestione Centro Di Costo Commessa --
                    if(string.IsNullOrWhiteSpace(rigaDA.Commessa))
                        rigaDA.Commessa = mEntityDestinazione.Commessa;

                    if (string.IsNullOrWhiteSpace(rigaDA.Sottocommessa))
                        rigaDA.Sottocommessa = mEntityDestinazione.Sottocommessa;

                    if (string.IsNullOrWhiteSpace(rigaDA.CentroDiCosto))
                        rigaDA.CentroDiCosto = mEntityDestinazione.CentroDiCosto;

                    if (string.IsNullOrWhiteSpace(rigaDA.Sottocentro))
                        rigaDA.Sottocentro = mEntityDestinazione.SottocentroDiCosto;
                    // -- Fine gestione commessa --
                }

                //copia e converte i dettagli di movimentazione
                ConvertDettagliMovimentazione(rigaDA, row);
                // The row is marked Modified only after its details have been converted.
                rigaDA.State = EntityState.Modified;
            }
        }

        /// <summary>
        /// Marks the quotation modified and sets its quotation state to the transformation state of
        /// its EDI purchase property. It stamps the transformation with the current time, turns
        /// warnings off, and returns the quotation engine's check messages.
        /// </summary>
        private MessageList ImpostaDatiOfferta()
        {
            mOffertaEntity.EntityState = CardEntityState.Modified;
            mOffertaEntity.CodaOfferta.IdStatoOfferta = mOffertaEntity.ProprietaAcquistoEDI.StatoOffertaTrasformazione;
            mOffertaEntity.CodaOfferta.DataTrasformazione = DateTime.Now;

            mOffertaEntity.WarningOff = true;
            return mOffertaEngine.ExecuteCheckEntity();

        }

        /// <summary>
        /// Converte i dettagli dell'Evasione
        /// </summary>
        protected virtual void ConvertDettagliEvasione(RigaDocumentoOperativo rigaDest, RigaDocumentoOperativo riga,
                                                        int oldNrDettaglio, int newNrDettaglio,
                                                        int oldNrDettaglioMovimentazione, int newNrDettaglioMovimentazione)
        {
            // Picks the quotation's fulfilment details for this source row and for the old detail
            // and movement-detail numbers.
            List<RigaDettaglioEvasioneCommon> detVen = mOffertaEntity.DettaglioEvasione.Where(a =>
                        a.IdRiga == riga.IdRiga && a.IdDocumento == riga.IdDocumento
                        && a.NrDettaglio == oldNrDettaglio && a.NrDettaglioMovimentazione == oldNrDettaglioMovimentazione).ToList();

            List<RigaDettaglioEvasioneCommon> dettagliNew = new List<RigaDettaglioEvasioneCommon>();
            RigaDettaglioEvasioneCommon dettaglioNew = null;
            // The fulfilment counter starts at 1 on each call, so three matching details get 1, 2
            // and 3.
            int nrDettaglioEvasione = 1;
            foreach (RigaDettaglioEvasioneCommon dettaglioEvasione
                        in detVen)
            {
                dettaglioNew = new RigaDettaglioEvasioneCommon();
                dettaglioNew.State = EntityState.Modified;

                // Document id 0 with the destination row id ties the detail to the unsaved order.
                // The linked-document fields point back to the quotation detail it came from.
                dettaglioNew.IdDocumento = 0;
                dettaglioNew.IdRiga = rigaDest.IdRiga;
                dettaglioNew.NrDettaglio = newNrDettaglio;
                dettaglioNew.NrDettaglioMovimentazione = newNrDettaglioMovimentazione;
                dettaglioNew.NrDettaglioEvasione = nrDettaglioEvasione;

                //Documento da cui prendo i dati
                dettaglioNew.TipoDocumentoCollegato = mOffertaEntity.TipoDocumento;
                dettaglioNew.IdDocumentoCollegato = riga.IdDocumento;
                dettaglioNew.IdRigaDocumentoCollegato = dettaglioEvasione.IdRiga;
                dettaglioNew.NrDettaglioDocumentoCollegato = dettaglioEvasione.NrDettaglio;
                dettaglioNew.NrDettaglioMovimentazioneDocumentoCollegato = dettaglioEvasione.NrDettaglioMovimentazione;
                dettaglioNew.NrDettaglioEvasioneDocumentoCollegato = dettaglioEvasione.NrDettaglioEvasione;

                // The quantity is taken from the whole destination row, not from the source
                // detail. Evaded quantities start at zero and the detail is open.
                dettaglioNew.QtaDettaglio = rigaDest.Quantita;
                dettaglioNew.QtaDettaglioBase = rigaDest.QuantitaBase;
                dettaglioNew.QtaEvasa = decimal.Zero;
                dettaglioNew.QtaEvasaBase = decimal.Zero;
                dettaglioNew.QtaCrossAreaEvasa = decimal.Zero;
                dettaglioNew.QtaCrossAreaEvasaBase = decimal.Zero;
                dettaglioNew.Chiusa = false;

                ++nrDettaglioEvasione;
                dettagliNew.Add(dettaglioNew);
            }
            // The new details are appended to the order in one block after the loop.
            mEntityDestinazione.DettaglioEvasione.AddRange(dettagliNew);
        }

        /// <summary>
        /// Converte i dettagli di Movimentazione
        /// </summary>
        protected virtual void ConvertDettagliMovimentazione(RigaDocumentoOperativo rigaDest, RigaDocumentoOperativo riga)
        {
            // Movement details of the source row, matched on both row and document id.
            List<RigaDettaglioMovimentazioneBase> detMov = mOffertaEntity.DettagliMovimentazione.Where(a =>
                                    a.IdRiga == riga.IdRiga && a.IdDocumento == riga.IdDocumento).ToList();

            List<RigaDettaglioMovimentazioneBase> dettagliNew = new List<RigaDettaglioMovimentazioneBase>();
            RigaDettaglioMovimentazioneBase dettaglioNew = null;
            // The movement number restarts at 1 whenever NrDettaglio changes in sorted order. For
            // example, sorted NrDettaglio values 1, 1, 2 get movement numbers 1, 2, 1.
            int nrDettaglioMovimentazione = 0;
            int old = 0;
            if (detMov.Count() > 0)
            {
                // old is taken from the unsorted list. The first sorted item still gets 1 either
                // way: it goes from 0 to 1 when the values match, and is reset to 1 when they
                // differ.
                old = detMov[0].NrDettaglio;
            }
            foreach (RigaDettaglioMovimentazioneBase dettaglioMovimentazione
                        in detMov.OrderBy(a => a.IdDocumento).ThenBy(a => a.IdRiga).ThenBy(a => a.NrDettaglio).ThenBy(a => a.NrDettaglioMovimentazione))
            {
                dettaglioNew = new RigaDettaglioMovimentazioneBase();
                if (old == dettaglioMovimentazione.NrDettaglio)
                {
                    ++nrDettaglioMovimentazione;
                }
                else
                {
                    nrDettaglioMovimentazione = 1;
                }
                old = dettaglioMovimentazione.NrDettaglio;
                // Only the ids are excluded, so NrDettaglio is copied as is. That is why
                // dettaglioNew.NrDettaglio is passed below as the new detail number.
                List<string> exc = new List<string>(new string[] { "IdDocumento", "IdRiga"});
                EntityMapper.Copy(dettaglioMovimentazione, dettaglioNew, exc);

                dettaglioNew.IdDocumento = 0;
                dettaglioNew.IdRiga = rigaDest.IdRiga;
                dettaglioNew.State = EntityState.Modified;
                dettaglioNew.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
                // Each converted movement detail then has its fulfilment details converted with
                // both the old and the new numbering.
                dettagliNew.Add(dettaglioNew);

                //Scorre i dettagli evasione di rigaMov
                ConvertDettagliEvasione(rigaDest, riga, dettaglioMovimentazione.NrDettaglio, dettaglioNew.NrDettaglio, dettaglioMovimentazione.NrDettaglioMovimentazione, dettaglioNew.NrDettaglioMovimentazione);
            }
            // Movement details are appended after the loop, once per source row.
            mEntityDestinazione.DettagliMovimentazione.AddRange(dettagliNew);
        }
        
        /// <summary>
        /// An invalid supplier record yields Nessuna, so the rows are still copied but no reference
        /// note is added.
        /// </summary>
        private TipoPosizioneNote LeggiPosizioneNote(int idAnagrafica)
        {
            AnagraficaFornitore anagrafica = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor,idAnagrafica);

            if (anagrafica.IsValid)
            {
                return anagrafica.PosizioneNote;
            }
            else
            {
                return TipoPosizioneNote.Nessuna;
            }
        }
        #endregion    
    }
}
