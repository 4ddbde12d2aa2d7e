/*
 * Loads, checks and saves a production order on top of DocumentoCommonEngine. The Read overrides
 * prepare a new, stored, copied or template-based order. CheckUpdate collects errors and warnings,
 * and PrepareUpdate builds the header's movement and evasion details in memory. DeletePreviousData
 * removes stored child rows, and Update writes the header, details, links and commitment
 * quantities, then calls the PRDAggiornaStatoOrdine procedure. DeletePreviousData fills the field
 * that Update's modified-or-deleted branch reads, so it must run first. While commitments are
 * modifiable, Update also rebuilds fictitious and substitution details in linked documents.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Engine for the production order card. Every override reads and writes through Entity, the
    /// OrdineProduzioneEntity view of the base class's mBusinessEntity. Wherever header details are
    /// matched or written, the header is handled as row 1 (IdRiga 1).
    /// </summary>
    public class OrdineProduzioneEngine : DocumentoCommonEngine
    {
        /// <summary>
        /// Snapshot of this order's PRDDocDettaglioEvasione rows. It is assigned only in
        /// DeletePreviousData, before the old data is removed. It is read only by Update when the
        /// order is modified or deleted, to write QtaPrelevata, QtaProduzione and their base
        /// quantities back row by row. Update therefore depends on DeletePreviousData having run
        /// earlier in the same save.
        /// </summary>
        private List<RigaDettaglioEvasioneProduzione> mDettaglioEvasioneProduzione;

        /// <summary>
        /// Typed access to the base entity. The explicit cast throws at run time if mBusinessEntity
        /// holds another entity type, so every member here assumes an OrdineProduzioneEntity.
        /// </summary>
        protected OrdineProduzioneEntity Entity { get { return (OrdineProduzioneEntity)mBusinessEntity; } }

        /// <summary>
        /// Protected, so only derived classes can call it directly; item is passed unchanged to the
        /// base constructor.
        /// </summary>
        protected OrdineProduzioneEngine(string item) : base(item)
        {

        }
        /// <summary>
        /// Builds a new, empty order. After the base read, ImpostaDocumentoInNuovo(true) loads the
        /// company defaults and ImpostaDefaultAnalitica may set a default job. Linked customer
        /// commitments are then marked modifiable outright, without the database check that the
        /// stored-order path runs through ImpostaFlagModificaImpegniCliente.
        /// </summary>
        protected override EstroAF.AbstractCardEntity Read()
        {
            base.Read();

            ImpostaDocumentoInNuovo(true);
            ImpostaDefaultAnalitica();

            this.Entity.ImpegniClienteCollegatiModificabili = true;

            return mBusinessEntity;
        }
        /// <summary>
        /// Loads a stored order. ImpostaDocumentoInModifica reloads derived data, header details,
        /// evasion rows and manual links. ImpostaFlagModificaImpegniCliente then checks the
        /// database to decide whether linked commitments may still be changed. The Old* copies keep
        /// the loaded values before any edit begins.
        /// </summary>
        protected override EstroAF.AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            ImpostaDocumentoInModifica(onlyBrowsing);
            ImpostaFlagModificaImpegniCliente();

            //Valorizza le proprieta' per abilitare/disabilitare le proprieta'
            //se in documenti interrogazione
            this.Entity.OldBloccataDaChiusuraProduzioneOrigine = Entity.BloccataDaChiusuraProduzioneOrigine;
            this.Entity.OldQuantitaDaProdurre = Entity.QuantitaDaProdurre;

            return Entity;
        }
        /// <summary>
        /// Turns a copy of another order into a new draft. The registration date comes from the
        /// application date. Link rows lose their document ids, discount, child document and
        /// consumption values, and phases lose worked quantities, times and costs, so none of the
        /// source's execution carries over. Every phase goes back to Pianificata.
        /// </summary>
        protected override EstroAF.AbstractCardEntity ReadFromEntity(EstroAF.AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            DateTime dataApplicazione = UserContext.Current.DataApplicazione;
            //Imposto il campo Data Registrazione al valore della data indicata sulla toolbar relativa alla data Applicazione.
            Entity.DataRegistrazione = dataApplicazione;

            foreach (RigaLegamiDocumentoOrdineProduzione riga in Entity.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>())
            {
               riga.IdDocumento = 0;
               riga.ImportoSconto = 0;
               riga.IdDocFiglio = 0;
               riga.DocFiglioChiuso = false;
               riga.DataPresuntoUtilizzo = DateTime.MinValue;
               riga.ValoreUnitarioConsuntivo = 0;
            }

            // The phases are copied into a list first, so the loop walks a snapshot while each
            // phase is reset.
            foreach (RigaFaseOrdineProduzione riga in this.Entity.GetRigheFasi<RigaFaseOrdineProduzione>().ToList())
            {
                riga.CostoLavorazioneConsuntivo = 0;
                riga.CostoManodoperaConsuntivo = 0;
                riga.QuantitaLavorata = 0;
                riga.TempoLavorazioneConsuntivo = 0;
                riga.TempoManodoperaConsuntivo = 0;
                riga.StatoFase = StatoFaseProduzione.Pianificata;
            }

            // ImpostaDocumentoInModifica runs with the entity's current IdDocumento and reloads
            // header details, evasion rows and manual links from the database; the base template
            // step follows. A fresh number is drawn with false only if an order class is set and
            // the entity is still Added.
            ImpostaDocumentoInModifica(false);
            base.ImpostaDocumentoDaTemplate_Entity();
            if (!String.IsNullOrWhiteSpace(Entity.ClasseOrdine) && Entity.EntityState == CardEntityState.Added)
            {
                Entity.NumeroDocumento = GetNumeroDocumento(false);
            }

            // Clearing the links and the linked-commitment quantity must come after
            // ImpostaDocumentoInModifica. That call appends the rows of PRDDocLink to
            // DocumentiLink through LeggiLinkManualiImpegni, and the copy must start with no
            // commitments attached.
            Entity.DocumentiLink.Clear();
            Entity.QuantitaImpegniLinkati = 0;

            return Entity;
        }
        /// <summary>
        /// Prepares an order built from a saved template, in the same way as ReadFromEntity. The
        /// template entity replaces mBusinessEntity, and the registration date becomes the
        /// application date. Links loaded during ImpostaDocumentoInModifica are cleared, but link
        /// rows and phases are not reset here.
        /// </summary>
        protected override EstroAF.AbstractCardEntity ReadFromTemplate(string templateName)
        {

            mBusinessEntity = base.ReadFromTemplate(templateName);

            DateTime dataApplicazione = UserContext.Current.DataApplicazione;
            //Imposto il campo Data Registrazione al valore della data indicata sulla toolbar relativa alla data Applicazione.
            Entity.DataRegistrazione = dataApplicazione;

            ImpostaDocumentoInModifica(false);
            base.ImpostaDocumentoDaTemplate_Entity();

            Entity.DocumentiLink.Clear();
            Entity.QuantitaImpegniLinkati = 0;

            return mBusinessEntity;
        }
        /// <summary>
        /// Regeneration reloads the stored order in editable mode (onlyBrowsing false), with the
        /// same flags, details and links as a normal open.
        /// </summary>
        protected override EstroAF.AbstractCardEntity ReadRegenerate(object pkValue)
        {
            this.mBusinessEntity = (OrdineProduzioneEntity)Read(pkValue, false);

            return Entity;
        }

        /// <summary>
        /// Validation before save. The following are checked on every call: header-detail
        /// congruence, incomplete optional details, the registration year, causals on lot- or
        /// serial-managed rows, and the finished product's warehouse flag. The three warnings below
        /// are raised only when WarningOff is false. They are MessageType.Warning, not errors.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            //Controllo dettagli testa.
            var dettagliRighe = Entity.GetRigheDettagliateTesta();
            Entity.CheckCongruenzaDettagliTesta(dettagliRighe, messageList, false);

            Entity.CheckDettagliFacoltativiIncompletiTesta(messageList);

            if (!Entity.WarningOff)
            {
                //Se non è stata specificata una causale analitica non devono esserci una commessa e sottocommessa
                if (string.IsNullOrWhiteSpace(Entity.CausaleAnaliticaCommessa))
                {
                    // A job or sub-job given without an analytic causal triggers this warning.
                    // Update later blanks both before saving, so the warning announces what the
                    // save will do.
                    if (!(string.IsNullOrWhiteSpace(Entity.Commessa) && string.IsNullOrWhiteSpace(Entity.SottoCommessa)))
                    {
                        messageList.Add(new MessageItem("Non è stata specificata la causale analitica, commessa e sottocommessa verranno ignorate.", -1, MessageType.Warning));
                    }
                }
                //La quantità totale degli impegni associati deve essere al massimo uguale alla quantità da produrre
                if (Entity.QuantitaDaProdurre < Entity.QuantitaImpegniLinkati)
                {
                    // Example: QuantitaDaProdurre 10 with linked commitments totalling 12 raises
                    // this warning; 10 against 10 does not.
                    messageList.Add(new MessageItem("La quantità degli impegni associati supera la quantità da produrre, continuare?", -1, MessageType.Warning));
                }
                //In modifica, se gli impegni cliente collegati non sono modificabili, metto un messaggio di avviso.
                if (Entity.EntityState == CardEntityState.Modified && !Entity.ImpegniClienteCollegatiModificabili)
                {
                    // Only stored orders (Modified) get this warning, when
                    // ImpostaFlagModificaImpegniCliente found a detail merge, linked evasion
                    // quantities or warehouse movements. Update then skips the rewrite of linked
                    // documents' details and AggiornaRigheDocLink. DeletePreviousData does not
                    // reverse commitment quantities link by link.
                    messageList.Add(new MessageItem("Gli impegni cliente collegati non verranno modificati, continuare?", -1, MessageType.Warning));
                }
            }

            //Data registrazione obbligatoria
            this.CheckDataRegistrazione(messageList);

            //Se ci sono righe collegate che movimentano magazzino nelle quali la causale ha movimento da deposito a deposito attivo
            //è obbligante mettere una causale no magazzino    
            this.CheckCausaleDepositoRighe(messageList);

            //Se il prodotto finito è gestito no magazzino metto il messaggio di errore.
            this.CheckPFNoMagazzino(messageList);

        }

        /// <summary>
        /// Builds in memory the rows that Update will store. Link rows are adapted when there is no
        /// WIP picking, and the base preparation runs. The header then gets its movement details: a
        /// zero-quantity one if none exist, otherwise refreshed ones. The job may be copied onto
        /// them, and each live detail is paired with its evasion rows.
        /// </summary>
        protected override void PrepareUpdate()
        {
            //Se non viene previsto il prelievo dei componenti deve sostituirne causale e deposito  
            if (!Entity.PrelievoWIP)
            {
                // Without WIP picking, each link row becomes a one-sided movement. Side 1 takes
                // CausaleScaricoMateriePrime with a Negativo availability sign, plus the side-2
                // deposit and its location settings. Side 2 is emptied. Example: Deposito2 'B'
                // with 3 coordinates becomes Deposito1 'B' with 3 coordinates, while Deposito2
                // becomes '' with 0 coordinates.
                foreach (RigaLegamiDocumentoOrdineProduzione riga in Entity.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>())
                {
                    //Sulla riga imposto la causale di scarico materie prime e sposto il deposito del lato due sul lato uno
                    riga.Causale1 = riga.CausaleScaricoMateriePrime;
                    riga.Causale1_MovimentoDaDepositoADeposito = false;
                    riga.Causale1_FlagQtaDisponibile = Enum.Segno.Negativo;
                    riga.Deposito1 = riga.Deposito2;
                    riga.Deposito1_GestisceUbicazioni = riga.Deposito2_GestisceUbicazioni;
                    riga.Deposito1_NumeroCoordinate = riga.Deposito2_NumeroCoordinate;
                    //Metto i campi sul lato due vuoti a false
                    riga.Causale2 = "";
                    riga.Causale2_MovimentoDaDepositoADeposito = false;
                    riga.Causale2_FlagQtaDisponibile = Enum.Segno.Nessuno;
                    riga.Deposito2 = "";
                    riga.Deposito2_GestisceUbicazioni = false;
                    riga.Deposito2_NumeroCoordinate = 0;
                }
            }
            // The base preparation runs after the link rows are rewritten, so it sees the
            // one-sided causals and deposits.
            base.PrepareUpdate();
            // rigaLegameTesta is the header link row used as the template for a zero-quantity
            // detail.
            RigaLegamiDocumentoOrdineProduzione rigaLegameTesta = Entity.PreparaRigaLegameTesta();
            //se non ho righe di dettaglio movimentazioni le aggiungo sempre con la qta a zero
            if (Entity.DettagliMovimentazioneTesta.Count() == 0)
            {
                // When there is no header movement detail, whether a zero-quantity one is added
                // depends on management. Articles without lots, serials or variants always get
                // one. Detail-managed ones get one when the causal sign is Nessuno. They also get
                // one when the sign is Positivo and lots or serials load automatically or details
                // are not mandatory. Any other sign adds nothing.
                if (Entity.GestitoLotti || Entity.GestitoMatricole || Entity.GestitoVarianti)
                {
                    switch (Entity.CausaleMagazzino_FlagQtaDisponibile)
                    {
                        case Segno.Positivo:
                            if (Entity.LottiCaricoAutomatico || Entity.MatricoleCaricoAutomatico || !Entity.Impostazioni.DettagliMovimentazioneObbligatori)
                            {
                                Entity.AggiungiDettagliTesta(rigaLegameTesta);
                            }
                            break;
                        case Segno.Nessuno:
                            Entity.AggiungiDettagliTesta(rigaLegameTesta);
                            break;
                    }
                }
                else
                {
                    Entity.AggiungiDettagliTesta(rigaLegameTesta);
                }
            }
            else
            {
                // Existing header details are stamped with state and document id. For articles
                // without detail or location management, their quantity also follows
                // QuantitaDaProdurre (see AggiornaStatoDettagli).
                AggiornaStatoDettagli(Entity.DettagliMovimentazioneTesta);
            }

            // Copying the job onto the details is attempted only when the Commesse module is
            // licensed; a company parameter checked inside can still turn it off.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                PropagaCommessaSuDettagliMovimentazioneTesta();
            }
            // Pairs each header movement detail not marked Deleted with its evasion rows. A row
            // belongs to the detail when its four keys match and its IdDocumento is either 0 or
            // this order's id. Details with no match get fresh rows from SetDettaglioEvasione.
            // Matched rows are stamped Added with the order id.
            foreach (var riga in Entity.DettagliMovimentazioneTesta.Where(a => !(a.State == EstroAF.EntityState.Deleted)))
            {
                var righeEvasione = Entity.DettaglioEvasioneTesta.Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio && a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione);
                // righeEvasione is a deferred query, so each Count() runs it again. Matched rows
                // receive IdDocumento equal to the order id, so they still pass the filter and the
                // count stays the same inside the loop.
                if (righeEvasione.Count() == 0)
                {
                    Entity.DettaglioEvasioneTesta.AddRange(Entity.SetDettaglioEvasione(riga));
                }
                else
                {
                    foreach (var dettaglio in righeEvasione)
                    {
                        dettaglio.State = EstroAF.EntityState.Added;
                        dettaglio.IdDocumento = Entity.IdDocumento;
                        //Se c'è solo un dettaglio distinta
                        if (righeEvasione.Count() == 1)
                        {
                            // Quantities are overwritten with the detail's own only when a single
                            // evasion row belongs to the detail; with several rows, their split is
                            // kept. A row is reopened when its evaded quantity falls below the new
                            // quantity, for example 4 evaded against a new detail of 6. An open
                            // row is never closed here.
                            dettaglio.QtaDettaglio = riga.QtaDettaglio;
                            dettaglio.QtaDettaglioBase = riga.QtaDettaglioBase;
                            if (dettaglio.QtaEvasa < dettaglio.QtaDettaglio)
                            {
                                dettaglio.Chiusa = false;
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Saves the order in a fixed sequence. Numbering and emission flags come first. Next,
        /// unless the engine is linked or deleting, detail registry handling and the rewrite of
        /// linked documents' details run. The job cleanup and the base header save follow. For
        /// inserted or modified orders, the child rows, links, commitment quantities and status
        /// procedure come last.
        /// </summary>
        protected override void Update(DataDB db)
        {
            UpdateNumerazione(db);

            // Emesso and Registrato are only ever set to true here, so turning the options off on
            // a later save does not clear them. The forced-state flags are copied on every save.
            if (Entity.OpzioniDocumento.NumeraDocumento)
            {
                Entity.Emesso = Entity.OpzioniDocumento.NumeraDocumento;
            }

            if (Entity.OpzioniDocumento.RegistraDocumento)
            {
                Entity.Registrato = Entity.OpzioniDocumento.RegistraDocumento;
            }

            Entity.ForzaChiusura = Entity.OpzioniDocumento.ForzaStatoChiuso;
            Entity.ForzaInCorso = Entity.OpzioniDocumento.ForzaStatoInCorso;

            //Se devo fare l'evasione lo faccio prima dell'update dove creo i dettagli evasione
            if (!LinkedEngine && Entity.EntityState != CardEntityState.Deleted)
            {
                // Runs before any header detail is written. It receives the header movement
                // details, the finished product, the lot and serial flags, the automatic-load
                // flags and the numbering classes.
                AggiungiAnagraficaDettaglio(db,Entity.DettagliMovimentazioneTesta, Entity.ProdottoFinito, Entity.GestitoLotti,
                     Entity.LottiCaricoAutomatico, Entity.ClasseNumerazioneLotti, Entity.GestitoMatricole, Entity.MatricoleCaricoAutomatico,
                     Entity.ClasseNumerazioneMatricole);
                // The linked documents' details are rewritten only while commitments are
                // modifiable. If the company parameters do not disable substitution, fictitious
                // details are broken up first. Otherwise the first evasion link is copied to the
                // other evasion rows.
                if (Entity.ImpegniClienteCollegatiModificabili)
                {//Gestione Dettagli fittizi e sostituzione dettagli da importazione

                    if (!AlbeTorCommon.GetParametriAzienda(base.AlbeTor).DisattivaSostituzioneDettagli)
                    {
                        GestioneDettagliFittiziDaImportazioneTesta(db);

                    }
                    else
                    {
                        //Propaga le informazioni di link di evasione dal primo dettaglio evasione agli altri
                        PropagaLinkEvasione();
                    }

                    // Runs after either branch above, on the header details whose
                    // DettaglioSostituzione is set.
                    SostituzioneDettagliDaImportazioneTesta(db);
                }
            }

            //Propago una vuota se la causale analitica è vuota
            if (string.IsNullOrWhiteSpace(Entity.CausaleAnaliticaCommessa))
            {
                // Matches the CheckUpdate warning: the job and sub-job are blanked only when no
                // analytic causal is given and at least one of the two is set.
                if (!(string.IsNullOrWhiteSpace(Entity.Commessa) && string.IsNullOrWhiteSpace(Entity.SottoCommessa)))
                {
                    Entity.Commessa = "";
                    Entity.SottoCommessa = "";
                }
            }

            //Aggiorno la testata del documento.
            base.Update(db);


            //se l'operazione è una modifica o una cancellazione allora faccio un update delle qta sulle righe dettaglio evasione
            if (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Deleted)
            {
                // For modified or deleted orders, the picked and produced quantities read into
                // mDettaglioEvasioneProduzione are written back using the full five-part key. This
                // happens after the old data was removed and the header was saved. Those four
                // columns therefore end up with the values they had before this save.
                StringBuilder strSql = new StringBuilder();
                strSql.Append("UPDATE PRDDocDettaglioEvasione SET QtaPrelevata = @QtaPrelevata, QtaPrelevataBase = @QtaPrelevataBase, QtaProduzione = @QtaProduzione, QtaProduzioneBase = @QtaProduzioneBase ");
                strSql.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga AND NrDettaglio = @NrDettaglio AND NrDettaglioMov = @NrDettaglioMov AND NrDettaglioEvasione = @NrDettaglioEvasione ");



                foreach (RigaDettaglioEvasioneProduzione dettaglioEvasione in mDettaglioEvasioneProduzione)
                {
                    DataParameters parameters = new DataParameters();
                    parameters.Add(new DataParameter("@IdDoc", DataType.Int, dettaglioEvasione.IdDocumento));
                    parameters.Add(new DataParameter("@IdRiga", DataType.Int, dettaglioEvasione.IdRiga));
                    parameters.Add(new DataParameter("@NrDettaglio", DataType.Int, dettaglioEvasione.NrDettaglio));
                    parameters.Add(new DataParameter("@NrDettaglioMov", DataType.Int, dettaglioEvasione.NrDettaglioMovimentazione));
                    parameters.Add(new DataParameter("@NrDettaglioEvasione", DataType.Int, dettaglioEvasione.NrDettaglioEvasione));
                    parameters.Add(new DataParameter("@QtaPrelevata", DataType.Double, dettaglioEvasione.QtaPrelevata));
                    parameters.Add(new DataParameter("@QtaPrelevataBase", DataType.Double, dettaglioEvasione.QtaPrelevataBase));
                    parameters.Add(new DataParameter("@QtaProduzione", DataType.Double, dettaglioEvasione.QtaProduzione));
                    parameters.Add(new DataParameter("@QtaProduzioneBase", DataType.Double, dettaglioEvasione.QtaProduzioneBase));

                    db.ExecuteCommand(strSql.ToString(), parameters);
                }
            }

            // se sto inserendo o modificando
            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
            {
                // Re-creates the single header detail row (IdRiga 1, NrDettaglio 1) with the
                // causal and deposit; DeletePreviousData removes it on every modification. It must
                // exist before the movement details are saved. The query in
                // ImpostaDocumentoInModifica loads movement rows through an inner join on
                // PRDDocTesteDettaglio, so rows without it would not be read back.
                DataParameters strSqlParameters = new DataParameters();
                StringBuilder strSql = new StringBuilder();
                strSqlParameters.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));
                strSqlParameters.Add(new DataParameter("@IdRiga", DataType.Int, 1));
                strSqlParameters.Add(new DataParameter("@CodCausale", DataType.String, Entity.CausaleMagazzino));
                strSqlParameters.Add(new DataParameter("@CodDep", DataType.String, Entity.Deposito));
                strSql.Append("INSERT INTO PRDDocTesteDettaglio (IdDoc, IdRiga, NrDettaglio, CodCausale, CodDep)");
                strSql.Append("SELECT @IdDoc, @IdRiga, 1 As NrDettaglio, ");
                strSql.Append("@CodCausale, @CodDep ");

                db.ExecuteCommand(strSql.ToString(), strSqlParameters);

                // Child rows are written after the header detail: movement details first, then
                // evasion details, then links. DeletePreviousData deleted the PRDDocLink rows of a
                // modified order.
                UpdateDettaglioMovimentazioneTesta(db);

                UpdateDettaglioEvasioneTesta(db);

                UpdateDocumentiLink(db);

                //se ho modificato righe dei documenti collegati aggiorno gli impegni
                UpdateQtaProdottaImpegni(db, Segno.Positivo);
                //Richiamo la SP che inizialmente aggiorna le quantità totali immesse per qualsiasi movimento, se 
                //il parametro Forza stato è a false, in base alle quantità evase e alla quantità immessa imposta lo stato,
                //invece se il parametro è a true mantiene forzato lo stato.
                DataParameters dp = new DataParameters();
                // The procedure is called only after details, evasions and commitment quantities
                // are stored, so it works on this save's values. The forced flags passed come from
                // the options and equal ForzaInCorso and ForzaChiusura set above.
                dp.Add(new DataParameter("@idDoc", DataType.Int, Entity.IdDocumento));
                dp.Add(new DataParameter("@forzaInCorso", DataType.Boolean, Entity.OpzioniDocumento.ForzaStatoInCorso));
                dp.Add(new DataParameter("@forzaChiusura", DataType.Boolean, Entity.OpzioniDocumento.ForzaStatoChiuso));
                db.ExecuteStoredProc("PRDAggiornaStatoOrdine", dp);

                // Refreshes the links on the linked document rows with a positive sign. It is the
                // counterpart of the negative call in DeletePreviousData, and both run only for
                // modifiable commitments.
                if (Entity.ImpegniClienteCollegatiModificabili)
                {
                    AggiornaRigheDocLink(db, Segno.Positivo, Entity.IdDocumento);
                }
            }
        }

        /// <summary>Aggiorno la numerazione nella toolbar documentale dove viene valorizzato IdNumerazione e NumeroEsternoDocCompleto</summary>
        private void UpdateNumerazione(DataDB db)
        {
            //Nel caso di nuova emissione ricalcolo il prossimo numero se non ho modificato il numero manualmente
            if (Entity.EntityState == CardEntityState.Added && Entity.OpzioniDocumento.NumeraDocumento)
            {
                // There are three cases. A new order that must be numbered takes the next number
                // unless the user edited it. An order that must not be numbered and was never
                // emitted loses its number. Any other order never emitted and not edited by hand
                // takes the next number. Example: a stored, unemitted order saved with numbering
                // on gets a new number; once Emesso is true, the number is kept.
                if (!Entity.NumeroDocumentoModificato)
                {
                    // SetProssimoNumero receives the same DataDB used by the rest of Update.
                    NumerazioneDocumento numero = SetProssimoNumero(db);
                    Entity.NumeroDocumento = numero.NumeroCompleto;
                }
            }
            else
            {
                //Se non devo numerare e non è mai stato numerato svuoto il campo numero
                if (!Entity.OpzioniDocumento.NumeraDocumento && !Entity.Emesso)
                {
                    Entity.NumeroDocumento = string.Empty;
                }
                else
                {
                    //Se il documento non è emesso e non ho modificato il numero manualmente allora
                    //ricalcolo il numero di documento
                    if (!Entity.Emesso && !Entity.NumeroDocumentoModificato)
                    {
                        NumerazioneDocumento numero = SetProssimoNumero(db);
                        Entity.NumeroDocumento = numero.NumeroCompleto;
                    }
                }
            }
        }

        /// <summary>
        /// Interfaccia per decidere quali entità devono viaggiare in fase di commit tra più DB (in modo generico)
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            // After the base entries, these values travel with a multi-database commit.
            // StatoOrdine is stored as its integer value.
            base.UpdateDataBag(dataBag);
            dataBag.Add("DettagliMovimentazioneTesta", Entity.DettagliMovimentazioneTesta);
            dataBag.Add("NumeroDocumento", Entity.NumeroDocumento);
            dataBag.Add("Emesso", Entity.Emesso);
            dataBag.Add("Registrato", Entity.Registrato);
            dataBag.Add("StatoOrdine", (int)Entity.StatoOrdine);
            dataBag.Add("ForzaInCorso", Entity.ForzaInCorso);
            dataBag.Add("ForzaChiusura", Entity.ForzaChiusura);
        }

        /// <summary>
        /// Clears stored child data before the save rewrites it. Evasion rows are read first into
        /// mDettaglioEvasioneProduzione for Update. Modifiable commitments are then reversed; when
        /// a locked order is deleted, produced quantities on linked rows are zeroed instead. After
        /// the base deletion, the header detail and movement rows are removed.
        /// PRDDocAvanzamentoFasi rows go only on a real delete, and PRDDocLink rows go on delete or
        /// modify.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {

            mDettaglioEvasioneProduzione = db.ExecuteRead<List<RigaDettaglioEvasioneProduzione>>("SELECT * FROM PRDDocDettaglioEvasione WHERE IdDoc = @IdDoc ",
                                                                                                          new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));

            if (Entity.ImpegniClienteCollegatiModificabili)
            {
                // With the negative sign, modified manual links that were deselected give back
                // their produced quantity. When the order is deleted, all selected links do too.
                // See UpdateQtaProdottaImpegni.
                UpdateQtaProdottaImpegni(db, Segno.Negativo);
                //Rimuovo i link su eventuali impegni cliente
                AggiornaRigheDocLink(db, Segno.Negativo, false, Entity.DataRegistrazione, Entity.IdDocumento);
            }
            else
            {
                // A locked order being deleted is handled without going link by link. QtaProdotta
                // on linked ATTDocDettaglioEvasione rows and Qta on linked PRDMPSDettaglioEvasione
                // rows are set to 0 outright. The link type code in each join picks which table
                // applies.
                if (Entity.EntityState == EstroAF.CardEntityState.Deleted)
                {
                    StringBuilder strSql = new StringBuilder();
                    DataParameters parameters = new DataParameters();
                    parameters.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));
                    strSql.Clear();
                    strSql.Append(@"UPDATE ATTDE
                                SET ATTDE.QtaProdotta = 0, ATTDE.QtaProdottaBase = 0
                                FROM PRDDocTesteDettaglioEvasione PRDDE
                                INNER JOIN ATTDocDettaglioEvasione ATTDE
                                    ON PRDDE.TipoDocumentoLink = 2 AND PRDDE.IdDocumentoLink = ATTDE.IdDoc AND PRDDE.IdRigaLink = ATTDE.IdRiga
                                WHERE PRDDE.IdDoc = @IdDoc");
                    db.ExecuteCommand(strSql.ToString(), parameters);

                    strSql.Clear();
                    strSql.Append(@"UPDATE MPSDE
                                SET MPSDE.Qta = 0, MPSDE.QtaBase = 0
                                FROM PRDDocTesteDettaglioEvasione PRDDE
                                INNER JOIN PRDMPSDettaglioEvasione MPSDE
                                    ON PRDDE.TipoDocumentoLink = 96 AND PRDDE.IdDocumentoLink = MPSDE.IdDoc AND PRDDE.IdRigaLink = MPSDE.IdRiga
                                WHERE PRDDE.IdDoc = @IdDoc");
                    db.ExecuteCommand(strSql.ToString(), parameters);
                }
            }

            base.DeletePreviousData(db, primaryKeyValue);

            //Cancello la testata del dettaglio (Deve sempre esserci), le righe lo fa poi il base per legame diretto in tabella
            StringBuilder strSqlDettagliTesta = new StringBuilder();
            DataParameters parametersDettagliTesta = new DataParameters();
            parametersDettagliTesta.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));

            // The key column here is taken from Entity.Pk, while the parameter is still @IdDoc
            // carrying the order id.
            strSqlDettagliTesta.Append("DELETE PRDDocTesteDettaglio ");
            strSqlDettagliTesta.AppendFormat("WHERE {0} = @IdDoc", Entity.Pk);
            db.ExecuteCommand(strSqlDettagliTesta.ToString(), parametersDettagliTesta);

            //Cancello i dettagli movimentazione (non c'è legame diretto in tabella)
            strSqlDettagliTesta.Clear();
            // Movement rows are deleted even on a plain modification. AggiornaStatoDettagli in
            // PrepareUpdate marks every existing detail Added, so Update inserts them again.
            strSqlDettagliTesta.AppendFormat("DELETE PRDDocTesteDettaglioMovimentazione ");
            strSqlDettagliTesta.AppendFormat("WHERE IdDoc = @IdDoc", Entity.Pk);
            db.ExecuteCommand(strSqlDettagliTesta.ToString(), parametersDettagliTesta);

            //cancello gli oggetti collegati ma solo se sto cancellando il documento altrimenti mi cancella anche le righe
            if (!LinkedEngine && Entity.EntityState == CardEntityState.Deleted)
            {
                // Only with Commesse licensed, analytic cost-centre and job movements of type 94
                // are deleted through their join to PRDDocAvanzamentoFasi on IdFeedback. This
                // happens before those PRDDocAvanzamentoFasi rows are removed just below, while
                // the join still finds them.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
                {
                    StringBuilder strSqlFase = new StringBuilder();
                    strSqlFase.Append("DELETE TMovCdc ");
                    strSqlFase.Append("FROM ANAMovCdcTesta TMovCdc ");
                    strSqlFase.Append("INNER JOIN PRDDocAvanzamentoFasi Af ON TMovCdc.IdDoc = Af.IdFeedback AND TMovCdc.TipoDocumento = 94 ");
                    strSqlFase.Append("WHERE  Af.IdDocLink = @IdDoc  ");
                    db.ExecuteCommand(strSqlFase.ToString(), parametersDettagliTesta);

                    strSqlFase.Clear();
                    strSqlFase.Append("DELETE TMovCom ");
                    strSqlFase.Append("FROM ANAMovCommessaTeste TMovCom ");
                    strSqlFase.Append("INNER JOIN PRDDocAvanzamentoFasi Af ON TMovCom.IdDoc = Af.IdFeedback AND TMovCom.TipoDocumento = 94 ");
                    strSqlFase.Append("WHERE  Af.IdDocLink = @IdDoc  ");
                    db.ExecuteCommand(strSqlFase.ToString(), parametersDettagliTesta);
                }

                strSqlDettagliTesta.Clear();
                strSqlDettagliTesta.AppendFormat("DELETE PRDDocAvanzamentoFasi ");
                strSqlDettagliTesta.AppendFormat("WHERE IdDocLink = @IdDoc", Entity.Pk);
                db.ExecuteCommand(strSqlDettagliTesta.ToString(), parametersDettagliTesta);
            }
            // On delete, the links and this order's warehouse movement headers in MAGMovTeste go
            // too. @TipoDocumento is added to the shared parameter set only at this point.
            if (Entity.EntityState == CardEntityState.Deleted)
            {
                //cancello le righe link
                strSqlDettagliTesta.Clear();
                strSqlDettagliTesta.AppendFormat("DELETE PRDDocLink ");
                strSqlDettagliTesta.AppendFormat("WHERE IdDoc = @IdDoc", Entity.Pk);
                db.ExecuteCommand(strSqlDettagliTesta.ToString(), parametersDettagliTesta);

                //Cancello gli impegni
                parametersDettagliTesta.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.OrdineProduzione));
                strSqlDettagliTesta.Clear();
                strSqlDettagliTesta.Append("DELETE MAGMovTeste ");
                strSqlDettagliTesta.Append("WHERE TipoDocumento = @TipoDocumento AND IdDoc = @IdDoc ");
                db.ExecuteCommand(strSqlDettagliTesta.ToString(), parametersDettagliTesta);
            }
            // On modification only the links are deleted; UpdateDocumentiLink then re-inserts the
            // ones marked Added.
            if (Entity.EntityState == CardEntityState.Modified)
            {
                //cancello le righe link
                strSqlDettagliTesta.Clear();
                strSqlDettagliTesta.AppendFormat("DELETE PRDDocLink ");
                strSqlDettagliTesta.AppendFormat("WHERE IdDoc = @IdDoc", Entity.Pk);
                db.ExecuteCommand(strSqlDettagliTesta.ToString(), parametersDettagliTesta);
            }
        }
        /// <summary>
        /// Fills a new order with company defaults. It sets quantity, revision and BOM ratio to 1,
        /// plus the order class and WIP picking. Analytic settings are added when Commesse is
        /// licensed. It also sets the finished-product causal and deposit with their flags, the
        /// WIP, scrap and unload causals, the consumption valuation flags, a first number and the
        /// movement-detail settings.
        /// </summary>
        protected override void ImpostaDocumentoInNuovo(bool applicaDefault)
        {
            base.ImpostaDocumentoInNuovo(applicaDefault);

            LeggiParametri();
            DateTime dataApplicazione = UserContext.Current.DataApplicazione;
            //Imposto il campo Data Registrazione al valore della data indicata sulla toolbar relativa alla data Applicazione.
            Entity.DataRegistrazione = dataApplicazione;

            Entity.QuantitaDaProdurre = 1;
            Entity.IdRevisioneProdottoFinito = 1;
            Entity.QuantitaRapportoDistinta = 1;

            ParametriAziendaProduzione parametriProduzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
            Entity.ClasseOrdine = parametriProduzione.ClasseOrdine;
            Entity.PrelievoWIP = parametriProduzione.GestisciPrelievoWIP;

            // The valuation type is copied only when GeneraAnaliticaComPrelVers is on.
            // ImpostaCausaleAnalitica then applies the causal's own defaults.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                Entity.GeneraAnaliticaComPrelVers = parametriProduzione.GeneraAnaliticaComPrelVers;
                Entity.MovimentoAnaliticoDettagliato = parametriProduzione.MovimentoAnaliticoDettagliato;
                Entity.CausaleAnaliticaCommessa = parametriProduzione.CausaleAnaliticaGenerazioneOrdini;
                if (Entity.GeneraAnaliticaComPrelVers)
                {
                    Entity.TipoValorizzazioneAnalitica = parametriProduzione.TipoValorizzazioneAnalitica;
                }
                ImpostaCausaleAnalitica();
            }

            // The causal's sign and depot-to-depot flag are copied only when a code is set and the
            // causal is valid. Otherwise the entity keeps what it had. PrepareUpdate later
            // switches on that sign.
            Entity.CausaleMagazzino = parametriProduzione.CausaleCaricoPF;
            if (!string.IsNullOrWhiteSpace(Entity.CausaleMagazzino))
            {
                CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleMagazzino);
                if (causale.IsValid)
                {
                    Entity.CausaleMagazzino_FlagQtaDisponibile = causale.FlagQtaDisponibile;
                    Entity.CausaleMagazzino_MovimentoDaDepositoADeposito = causale.MovimentoDaDepositoADeposito;
                }
            }

            // Deposit location settings are copied under the same condition.
            // Deposito_GestisceUbicazioni later decides, in AggiornaStatoDettagli, whether a
            // single detail receives the quantity.
            Entity.Deposito = parametriProduzione.DepositoCaricoPF;
            if (!string.IsNullOrWhiteSpace(Entity.Deposito))
            {
                Deposito dep = AlbeTorCommon.GetDeposito(AlbeTor, Entity.Deposito);
                if (dep.IsValid)
                {
                    Entity.Deposito_GestisceUbicazioni = dep.GestisceUbicazioni;
                    Entity.Deposito_NumeroCoordinate = dep.NumeroCoordinate;
                    Entity.Deposito_UbicazioniFacoltative = dep.UbicazioniFacoltative;
                }
            }

            // WIP, scrap and unload causals and deposits are copied without the validity lookups
            // used for the finished-product causal and deposit above.
            Entity.CausaleScaricoPrelievoWIP = parametriProduzione.CausaleScaricoMPWIP;
            Entity.CausaleCaricoMPWIP = parametriProduzione.CausaleCaricoMPWIP;
            Entity.DepositoWIP = parametriProduzione.DepositoWIP;

            Entity.CausaleScaricoVersamento = parametriProduzione.CausaleScaricoMP;

            Entity.CausaleCaricoSfrido = parametriProduzione.CausaleCaricoSfrido;
            Entity.DepositoCaricoSfrido = parametriProduzione.DepositoCaricoSfrido;

            Entity.ValorizzaConsuntivoMP = parametriProduzione.ValorizzaConsuntivoMP;
            Entity.ValorizzaConsuntivoFasi = parametriProduzione.ValorizzaConsuntivoFasi;

            // A number is drawn only when an order class is configured and the entity is new;
            // false means the protocol is not kept.
            if (!String.IsNullOrWhiteSpace(Entity.ClasseOrdine) && Entity.EntityState == CardEntityState.Added)
            {
                Entity.NumeroDocumento = GetNumeroDocumento(false);
            }

            (Entity.Impostazioni as ImpostazioniProduzione).SetParametriDettagliMovimentazione(Entity, parametriProduzione);
        }

        /// <summary>
        /// Applies the analytic causal's defaults only when a causal code is set; otherwise the
        /// entity is left unchanged.
        /// </summary>
        private void ImpostaCausaleAnalitica()
        {
            if (!string.IsNullOrWhiteSpace(Entity.CausaleAnaliticaCommessa))
            {
                CausaleMovimentoAnalitico causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CausaleAnaliticaCommessa);
                Entity.SetDefaultCausaleAnalitica(causaleAnalitica);
            }
        }


        #region Check

        private void CheckDataRegistrazione(MessageList messageList)
        {
            //Esercizio obbligatorio in base alla data del documento
            var esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
            // The check depends only on DataRegistrazione: when no valid esercizio covers it, the
            // save gets a blocking error.
            if (!esercizio.IsValid)
            {
                messageList.Add(new MessageItem("Esercizio mancante per la Data Registrazione specificata.", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Se il prodotto finito è gestito no magazzino metto il messaggio di errore.
        /// </summary>
        /// <param name="messageList"></param>
        private void CheckPFNoMagazzino(MessageList messageList)
        {
            // Opens its own DataDB instead of using the save's, and reads the finished product's
            // NoMagazzino flag. The first returned row is read directly, so ProdottoFinito is
            // expected to match an article.
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("ProdottoFinito", DataType.String, Entity.ProdottoFinito));
            DataTable dt = new DataTable();
            string strSql = "SELECT NoMagazzino FROM MAGAnagraficaArticoli WHERE CodArt = @ProdottoFinito";
            db.ExecuteRead(dt, strSql, parameters);

            if (dt.Rows[0].GetField<Boolean>("NoMagazzino"))
            {
                messageList.Add(new MessageItem("Il Prodotto Finito indicato non è gestito a magazzino.", -1, MessageType.Error));
            }
        }
        /// <summary>
        /// Se ci sono righe collegate che movimentano magazzino nelle quali la causale ha movimento da deposito a deposito attivo
        /// è obbligante mettere una causale no magazzino       
        /// </summary>
        private void CheckCausaleDepositoRighe(MessageList messageList)
        {
            // Only lot- or serial-managed rows are checked. An empty Causale1 gives the error. So
            // does a depot-to-depot Causale1 with an empty Causale2. A depot-to-depot causal with
            // both sides set passes.
            foreach (var riga in Entity.GetRigheDettagliate())
            {
                if (riga.GestitoMatricole || riga.GestitoLotti)
                {
                    if (String.IsNullOrWhiteSpace(riga.Causale1) || (riga.Causale1_MovimentoDaDepositoADeposito && String.IsNullOrWhiteSpace(riga.Causale2)))
                        messageList.Add(new MessageItem("L'articolo {0} è gestito a dettagli: impostare causale e deposito sulla riga {1}", -1, MessageType.Error, riga.Articolo, riga.NumeroRiga.ToString()));

                }
            }
        }
        /// <summary>
        /// Commitments stay modifiable only if none of three conditions holds. The order must not
        /// come from a detail merge. No linked ATTDocDettaglioEvasione row (link type 2) may have
        /// Qta above zero. No MAGMovTeste rows may exist for this document type and id. Both
        /// queries run even when the merge flag is already set.
        /// </summary>
        private void ImpostaFlagModificaImpegniCliente()
        {
            bool evaso = false;
            bool conferma = false;
            bool chiuso = false;

            if (Entity.FromAccorpamentoDettagli)
            {
                evaso = true;
            }

            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDocumento));
            string strSql = @"SELECT COUNT(PRDDE.IdDoc) 
                           FROM PRDDocTesteDettaglioEvasione PRDDE
                           INNER JOIN ATTDocDettaglioEvasione ATTDE
                               ON PRDDE.TipoDocumentoLink = 2 AND PRDDE.IdDocumentoLink = ATTDE.IdDoc AND PRDDE.IdRigaLink = ATTDE.IdRiga
                           WHERE PRDDE.IdDoc = @IdDoc AND ATTDE.Qta > 0";
            conferma = (db.ExecuteScalar<int>(strSql, parameters)) > 0;

            // The second query reuses the parameter set with TipoDocumento appended; IdDoc is
            // unchanged.
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, (int)Entity.TipoDocumento));
            strSql = @"SELECT COUNT(IdDoc) 
                    FROM MAGMovTeste
                    WHERE TipoDocumento = @TipoDocumento and IdDoc = @IdDoc";
            chiuso = (db.ExecuteScalar<int>(strSql, parameters)) > 0;

            Entity.ImpegniClienteCollegatiModificabili = !(evaso | conferma | chiuso);
        }
        /// <summary>
        /// Refreshes everything derived for an order being opened or copied. This covers analytic
        /// causal defaults, company parameters, finished-product data from the BOM revision, causal
        /// and deposit flags, and the number with its protocol kept. It also loads the header's
        /// movement details, evasion rows, detail settings, manual links and the substitution
        /// switch. Reads go through a separate DataDB keyed on the entity's IdDocumento.
        /// </summary>
        protected override void ImpostaDocumentoInModifica(bool onlyBrowsing)
        {
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

            StringBuilder strSql = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            DataParameters dbParameters = new DataParameters();

            dbParameters.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));

            base.ImpostaDocumentoInModifica(onlyBrowsing);

            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                ImpostaCausaleAnalitica();
            }

            LeggiParametri();

            DistintaBaseInfo distintabaseInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(AlbeTor, Entity.ProdottoFinito, Entity.IdRevisioneProdottoFinito);
            // SetProdottofinito overwrites the order's total cost, so the stored total is saved
            // before the call and restored after it. The BOM revision's unit of measure becomes
            // the base unit.
            decimal costoTesta = Entity.TotaleCostoOrdine;
            Entity.SetProdottofinito(distintabaseInfo);
            Entity.TotaleCostoOrdine = costoTesta;



            Entity.UnitaMisuraBase = distintabaseInfo.UnitaMisura;

            if (!String.IsNullOrWhiteSpace(Entity.CausaleMagazzino))
            {
                CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleMagazzino);
                if (causale.IsValid)
                {
                    Entity.CausaleMagazzino_FlagQtaDisponibile = causale.FlagQtaDisponibile;
                    Entity.CausaleMagazzino_MovimentoDaDepositoADeposito = causale.MovimentoDaDepositoADeposito;
                }
            }

            if (!String.IsNullOrWhiteSpace(Entity.Deposito))
            {
                Deposito dep = AlbeTorCommon.GetDeposito(AlbeTor, Entity.Deposito);
                if (dep.IsValid)
                {
                    Entity.Deposito_GestisceUbicazioni = dep.GestisceUbicazioni;
                    Entity.Deposito_NumeroCoordinate = dep.NumeroCoordinate;
                    Entity.Deposito_UbicazioniFacoltative = dep.UbicazioniFacoltative;
                }
            }

            if (!String.IsNullOrWhiteSpace(Entity.ClasseOrdine))
            {
                // Unlike new orders and copies, an opened order passes true, so GetNumeroDocumento
                // keeps the existing protocol.
                Entity.NumeroDocumento = GetNumeroDocumento(true);
            }

            strSql.Clear();
            // Movement rows reach their header detail and header through inner joins, so a row
            // without its PRDDocTesteDettaglio is not loaded. Lot, serial, coordinate, variant and
            // causal fields come through outer joins and are null when the id has no match.
            strSql.Append("SELECT DM.*, T.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");
            strSql.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            strSql.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            strSql.Append("C.FlagQtaDisponibile ");
            //se attivo la gestione degli attributi sui dettagli testa leggo gli attributi e li carico aggiungendo le colonne anche nella join
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                // The leading comma continues the select list after FlagQtaDisponibile. The
                // attribute columns and the ATTL/ATTM joins below sit under the same flag and must
                // stay in step. Each attribute comes from the lot when IdLotto > 0, otherwise from
                // the serial when IdMatricola > 0. When neither is set it is null.
                strSql.Append(",");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                strSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }
            strSql.Append("FROM PRDDocTesteDettaglioMovimentazione DM ");
            strSql.Append("INNER JOIN PRDDocTesteDettaglio DT ON DM.IdDoc = DT.IdDoc AND DM.IdRiga = DT.IdRiga AND DM.NrDettaglio = DT.NrDettaglio ");
            strSql.Append("INNER JOIN PRDDocTeste T ON DT.IdDoc = T.IdDoc ");
            strSql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            strSql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            strSql.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            strSql.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            strSql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            strSql.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            strSql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            strSql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            strSql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            strSql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            strSql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            strSql.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DT.Codcausale = C.Codcausale ");
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                strSql.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                strSql.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
            }
            strSql.Append("WHERE DM.IdDoc = @IdDoc");

            // These rows replace the entity's header movement details. Evasion rows are then read
            // by IdDoc alone, without joins.
            List<RigaDettaglioMovimentazioneBase> rowsDettaglioMovimentazioneTesta = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(strSql.ToString(), dbParameters);
            Entity.SetDettaglioMovimentazioneTesta(rowsDettaglioMovimentazioneTesta);

            List<RigaDettaglioEvasioneCommon> ltsDettaglioEvasioneTesta = db.ExecuteRead<List<RigaDettaglioEvasioneCommon>>("SELECT * FROM PRDDocTesteDettaglioEvasione WHERE Iddoc = @IdDoc", dbParameters);
            Entity.SetDettaglioEvasioneTesta(ltsDettaglioEvasioneTesta);

            ParametriAziendaProduzione parametriProduzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
            (Entity.Impostazioni as ImpostazioniProduzione).SetParametriDettagliMovimentazione(Entity, parametriProduzione);

            // Manual links are appended to DocumentiLink. This is why ReadFromEntity and
            // ReadFromTemplate clear that list after calling this method.
            this.LeggiLinkManualiImpegni();

            // The entity's copy comes from the production parameters. Update's branch reads
            // DisattivaSostituzioneDettagli from GetParametriAzienda instead.
            this.Entity.DisattivaSostituzioneDettagli = parametriProduzione.DisattivaSostituzioneDettagli;


        }
        #endregion

        #region Metodi per l'elaborazione delle righe da importazione

        /// <summary>
        /// Restituisce un oggetto di tipo RigheFittizie per gestire i dettagli movimentazione da importazione che servono per sostituire
        /// I dettagli movimentazione in base ai dettagli movimentazione dell'ordine collegato.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<RigheFittizie> GetRigheFittizie()
        {
            // Lists fictitious-detail candidates on document rows. Each row is paired with its
            // movement detail whose NrDettaglioMovimentazione is 1, then with that detail's
            // evasion rows. Both group joins are flattened with from, so rows lacking either match
            // drop out. The rows kept are imported article rows with details, locations or
            // variants, whose detail is neither a substitution nor already fictitious.
            return
                from righeDocumento in Entity.GetRigheDocumento<RigaDocumentoBase>()
                join dettaglioMovimentazione in Entity.DettagliMovimentazione on new { _IdDocumento = righeDocumento.IdDocumento, _IdRiga = righeDocumento.IdRiga, _NrDettaglio = 1 } equals new { _IdDocumento = dettaglioMovimentazione.IdDocumento, _IdRiga = dettaglioMovimentazione.IdRiga, _NrDettaglio = dettaglioMovimentazione.NrDettaglioMovimentazione } into dettaglioRigheJoin
                from dettaglioRighe in dettaglioRigheJoin
                join dettaglioEvasione in Entity.DettaglioEvasione on new { _IdDocumento = dettaglioRighe.IdDocumento, _IdRiga = dettaglioRighe.IdRiga, _NrDettaglio = dettaglioRighe.NrDettaglio, _NrDettaglioMovimentazione = dettaglioRighe.NrDettaglioMovimentazione } equals new { _IdDocumento = dettaglioEvasione.IdDocumento, _IdRiga = dettaglioEvasione.IdRiga, _NrDettaglio = dettaglioEvasione.NrDettaglio, _NrDettaglioMovimentazione = dettaglioEvasione.NrDettaglioMovimentazione } into dettaglioEvasioneJoin
                from dettaglioEvasione in dettaglioEvasioneJoin
                where
                    righeDocumento.RigaImportata &&
                    (righeDocumento.GestitoDettagliOrUbicazioni || righeDocumento.GestitoVarianti) &&
                    righeDocumento.TipoRiga == TipoRigaDocumento.Articolo &&
                    dettaglioRighe.DettaglioSostituzione == 0 &&
                    !dettaglioRighe.IsDettaglioFittizio
                select
                    new RigheFittizie
                    {
                        // Each link field is taken from the evasion row unless it is empty there
                        // (0 or Qualsiasi), in which case the movement detail's value is used.
                        // Example: an evasion IdDocumentoCollegato of 0 with a detail value of 120
                        // gives 120.
                        IdDocumento = righeDocumento.IdDocumento,
                        IdRiga = righeDocumento.IdRiga,
                        NrDettaglio = dettaglioRighe.NrDettaglio,
                        NrDettaglioMovimentazione = dettaglioRighe.NrDettaglioMovimentazione,
                        GestitoMatricole = righeDocumento.GestitoMatricole,
                        IdDocumentoCollegato = dettaglioEvasione.IdDocumentoCollegato == 0 ? dettaglioRighe.IdDocumentoCollegato : dettaglioEvasione.IdDocumentoCollegato,
                        IdRigaDocumentoCollegato = dettaglioEvasione.IdRigaDocumentoCollegato == 0 ? dettaglioRighe.IdRigaDocumentoCollegata : dettaglioEvasione.IdRigaDocumentoCollegato,
                        TipoDocumentoCollegato = dettaglioEvasione.TipoDocumentoCollegato == TipologiaDocumento.Qualsiasi ? dettaglioRighe.TipoDocumentoCollegato : dettaglioEvasione.TipoDocumentoCollegato,
                        State = righeDocumento.State
                    };
        }

        /// <summary>
        /// Metodo che torna la lista di dettagli da prelevare dal dettaglio fittizio riga
        /// </summary>
        /// <param name="riga">Riga di tipo RigheFittizie</param>
        /// <returns>Lista di dettagli della riga base documento</returns>
        protected override IEnumerable<int> GetRigheDaInserire(RigheFittizie riga)
        {
            // Returns NrDettaglioMovimentazione values of header movement details that match the
            // given row's document, row, detail and movement numbers. The details must be flagged
            // fictitious from import, not be substitutions, and have an evasion row. The filter
            // fixes the movement number, so the result is that one number or empty. The grouping
            // only drops duplicates caused by several evasion rows.
            return
                from DettagliMovimentazioneTesta in Entity.DettagliMovimentazioneTesta
                join DettaglioEvasioneTesta in Entity.DettaglioEvasioneTesta on new { _IdDocumento = DettagliMovimentazioneTesta.IdDocumento, _IdRiga = DettagliMovimentazioneTesta.IdRiga, _NrDettaglio = DettagliMovimentazioneTesta.NrDettaglio, _NrDettaglioMovimentazione = DettagliMovimentazioneTesta.NrDettaglioMovimentazione } equals new { _IdDocumento = DettaglioEvasioneTesta.IdDocumento, _IdRiga = DettaglioEvasioneTesta.IdRiga, _NrDettaglio = DettaglioEvasioneTesta.NrDettaglio, _NrDettaglioMovimentazione = DettaglioEvasioneTesta.NrDettaglioMovimentazione } into DettaglioEvasioneTestaJoin
                from DettaglioEvasioneTesta in DettaglioEvasioneTestaJoin
                where
                    DettagliMovimentazioneTesta.IdDocumento == riga.IdDocumento
                    && DettagliMovimentazioneTesta.IdRiga == riga.IdRiga
                    && DettagliMovimentazioneTesta.DettaglioSostituzione == 0
                    && DettagliMovimentazioneTesta.DettaglioFittizioDaImportazione == true
                    && DettagliMovimentazioneTesta.NrDettaglio == riga.NrDettaglio
                    && DettagliMovimentazioneTesta.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione
                select DettagliMovimentazioneTesta.NrDettaglioMovimentazione into nrDettaglioMovimentazione
                group nrDettaglioMovimentazione by nrDettaglioMovimentazione into g
                select g.First();

        }
        /// <summary>
        /// Header counterpart of GetRigheFittizie. It pairs the header's movement details with
        /// their evasion rows. A pair is kept only when the order itself is imported and detail-,
        /// location- or variant-managed, and the detail is neither a substitution nor fictitious.
        /// The row id is fixed at 1, and the management flags and state come from the entity.
        /// </summary>
        private IEnumerable<RigheFittizie> GetRigheFittizieTesta()
        {
            return
                from DettagliMovimentazioneTesta in Entity.DettagliMovimentazioneTesta
                join DettaglioEvasioneTesta in Entity.DettaglioEvasioneTesta on new { _IdDocumento = DettagliMovimentazioneTesta.IdDocumento, _IdRiga = DettagliMovimentazioneTesta.IdRiga, _NrDettaglio = DettagliMovimentazioneTesta.NrDettaglio, _NrDettaglioMovimentazione = DettagliMovimentazioneTesta.NrDettaglioMovimentazione } equals new { _IdDocumento = DettaglioEvasioneTesta.IdDocumento, _IdRiga = DettaglioEvasioneTesta.IdRiga, _NrDettaglio = DettaglioEvasioneTesta.NrDettaglio, _NrDettaglioMovimentazione = DettaglioEvasioneTesta.NrDettaglioMovimentazione } into DettaglioEvasioneTestaJoin
                from DettaglioEvasioneTesta in DettaglioEvasioneTestaJoin
                where
                    Entity.RigaImportata &&
                    (Entity.GestitoDettagliOrUbicazioni || Entity.GestitoVarianti) &&
                    DettagliMovimentazioneTesta.DettaglioSostituzione == 0 &&
                    !DettagliMovimentazioneTesta.IsDettaglioFittizio

                select (
                    new RigheFittizie
                    {
                        IdDocumento = Entity.IdDocumento,
                        IdRiga = 1,
                        NrDettaglio = DettagliMovimentazioneTesta.NrDettaglio,
                        NrDettaglioMovimentazione = DettagliMovimentazioneTesta.NrDettaglioMovimentazione,
                        GestitoMatricole = Entity.GestitoMatricole,
                        IdDocumentoCollegato = DettaglioEvasioneTesta.IdDocumentoCollegato == 0 ? DettagliMovimentazioneTesta.IdDocumentoCollegato : DettaglioEvasioneTesta.IdDocumentoCollegato,
                        IdRigaDocumentoCollegato = DettaglioEvasioneTesta.IdRigaDocumentoCollegato == 0 ? DettagliMovimentazioneTesta.IdRigaDocumentoCollegata : DettaglioEvasioneTesta.IdRigaDocumentoCollegato,
                        TipoDocumentoCollegato = DettaglioEvasioneTesta.TipoDocumentoCollegato == TipologiaDocumento.Qualsiasi ? DettagliMovimentazioneTesta.TipoDocumentoCollegato : DettaglioEvasioneTesta.TipoDocumentoCollegato,
                        State = Entity.State
                    }
                    );
        }
        private void GestioneDettagliFittiziDaImportazioneTesta(DataDB db)
        {

            // Candidates whose linked document type is 0 are skipped. For the rest, the linked
            // row's causal is read and side 1 is rebuilt. For depot-to-depot causals, a Positivo
            // sign renumbers side-1 links; any other sign rebuilds side 2, and only Negativo also
            // renumbers its links. Example: Nessuno rebuilds side 2 without renumbering.
            foreach (RigheFittizie item in GetRigheFittizieTesta().Where(a => ((int)a.TipoDocumentoCollegato != 0)))
            {
                // These defaults remain when the linked row's causal cannot be read: no
                // depot-to-depot and sign Nessuno, so only side 1 is processed.
                bool causale1_MovimentoDaDepositoADeposito = false;
                Enum.Segno causale1_FlagQtaDisponibile = Segno.Nessuno;
                //Leggo le informazioni per movimento da deposito a deposito e segno qta disponibilità della causale dei documenti collegati
                LeggiInfoCausaleRigaDocumentoCollegato(db, item.IdRiga, ref causale1_MovimentoDaDepositoADeposito, ref causale1_FlagQtaDisponibile);

                this.GestioneDettaglioFittizioDaImportazioneTesta(db, item, 1);

                //Se sul primo lato devo fare le due ops aggiungo il secondo dettaglio e rinumero comunque i dettagli in carico e relativi link di evasione
                if (causale1_MovimentoDaDepositoADeposito)
                {
                    if (causale1_FlagQtaDisponibile == Segno.Positivo)
                    {
                        this.RinumeraLinkDettagliCaricoTesta(db, item, 1);
                    }
                    else
                    {
                        this.GestioneDettaglioFittizioDaImportazioneTesta(db, item, 2);
                        if (causale1_FlagQtaDisponibile == Enum.Segno.Negativo)
                        {
                            this.RinumeraLinkDettagliCaricoTesta(db, item, 2);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies only to lot-managed orders. The evasion row with the lowest
        /// NrDettaglioMovimentazione is the source. If its linked type is not Qualsiasi, its six
        /// link fields are copied onto every other header evasion row. Example: rows 1, 2 and 3
        /// with only row 1 linked all end up pointing at row 1's target.
        /// </summary>
        private void PropagaLinkEvasione()
        {
            //Propago il link di evasione del primo dettaglio a tutti gli altri dettagli
            if (Entity.GestitoLotti)
            {
                RigaDettaglioEvasioneCommon dettaglioEvasioneBase = Entity.DettaglioEvasioneTesta.OrderBy(a => a.NrDettaglioMovimentazione).FirstOrDefault();

                if ((dettaglioEvasioneBase != null) && (dettaglioEvasioneBase.TipoDocumentoCollegato != TipologiaDocumento.Qualsiasi))
                {
                    foreach (RigaDettaglioEvasioneCommon dettaglioEvasione in Entity.DettaglioEvasioneTesta.Where(a => a != dettaglioEvasioneBase))
                    {
                        dettaglioEvasione.TipoDocumentoCollegato = dettaglioEvasioneBase.TipoDocumentoCollegato;
                        dettaglioEvasione.IdDocumentoCollegato = dettaglioEvasioneBase.IdDocumentoCollegato;
                        dettaglioEvasione.IdRigaDocumentoCollegato = dettaglioEvasioneBase.IdRigaDocumentoCollegato;
                        dettaglioEvasione.NrDettaglioDocumentoCollegato = dettaglioEvasioneBase.NrDettaglioDocumentoCollegato;
                        dettaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato = dettaglioEvasioneBase.NrDettaglioMovimentazioneDocumentoCollegato;
                        dettaglioEvasione.NrDettaglioEvasioneDocumentoCollegato = dettaglioEvasioneBase.NrDettaglioEvasioneDocumentoCollegato;
                    }
                }
            }
        }
        /// <summary>Rinumero i link dei dettagli movimentazione del documento collegato</summary>
        private void RinumeraLinkDettagliCaricoTesta(DataDB db, RigheFittizie riga, int nrDettaglio)
        {
            // Finds the header evasion row for the given row and detail. It reads every movement
            // row of the linked document row for nrDettaglio. Then it assigns
            // NrDettaglioMovimentazioneLink 1, 2, 3 and so on in NrDettaglioMov order, with
            // NrRigaDettaglioFiltrato 1 and state Modified. Example: rows numbered 4, 7 and 9 get
            // links 1, 2 and 3.
            int nrDettaglioMovimentazione = 1;

            StringBuilder strSql = new StringBuilder();

            List<RigaDettaglioMovimentazioneBase> rowsDettaglioMovimentazioneDocumentoCollegato = new List<RigaDettaglioMovimentazioneBase>();

            // FirstOrDefault gives null when no evasion row matches, and its fields are read on
            // the next lines, so a matching header evasion row has to exist.
            RigaDettaglioEvasioneCommon dettaglioEvasione = Entity.DettaglioEvasioneTesta.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio).FirstOrDefault();

            string sTabellaMov = this.GetTabellaMovimentazione(dettaglioEvasione.TipoDocumentoCollegato, riga.IdRiga);

            string sTabellaEvasione = this.GetTabellaEvasione(dettaglioEvasione.TipoDocumentoCollegato, riga.IdRiga);


            DataParameters parametersDetDocCollegato = new DataParameters();
            parametersDetDocCollegato.Add(new DataParameter("@IdDocCollegato", DataType.Int, dettaglioEvasione.IdDocumentoCollegato));
            parametersDetDocCollegato.Add(new DataParameter("@IdRigaCollegata", DataType.Int, dettaglioEvasione.IdRigaDocumentoCollegato));

            //Leggo tutti i dettagli di movimentazione collegati
            strSql.AppendFormat("SELECT * FROM {0} ", sTabellaMov);
            strSql.AppendFormat("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = {0}", nrDettaglio);

            rowsDettaglioMovimentazioneDocumentoCollegato = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(strSql.ToString(), parametersDetDocCollegato);

            // OrderBy and ToList build a new list holding the same row objects, so the values set
            // here are the ones ExecuteUpdate saves from the original list.
            rowsDettaglioMovimentazioneDocumentoCollegato.OrderBy(a => a.NrDettaglioMovimentazione).ToList().ForEach(a => { a.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione++; a.NrRigaDettaglioFiltrato = 1; a.State = EstroAF.EntityState.Modified; });

            db.ExecuteUpdate(rowsDettaglioMovimentazioneDocumentoCollegato, "SELECT * FROM " + sTabellaMov);
        }
        /// <summary>
        /// Reads the depot-to-depot flag and availability sign of the causal on detail 1 of the
        /// linked document row. The row is found through the first header evasion row with the
        /// given row id. The caller's ref values change only when a causal row is found, so
        /// whatever the caller passes in acts as the default.
        /// </summary>
        private void LeggiInfoCausaleRigaDocumentoCollegato(DataDB db, int idRiga, ref bool causale1_MovimentoDaDepositoADeposito, ref Enum.Segno causale1_FlagQtaDisponibile)
        {
            int idDocumentoCollegato, idRigaCollegata;

            TipologiaDocumento tipoDocumentoCollegato;

            RigaDettaglioEvasioneCommon dettaglioEvasione = Entity.DettaglioEvasioneTesta.Where(a => a.IdRiga == idRiga).FirstOrDefault();
            idDocumentoCollegato = dettaglioEvasione.IdDocumentoCollegato;
            idRigaCollegata = dettaglioEvasione.IdRigaDocumentoCollegato;
            tipoDocumentoCollegato = dettaglioEvasione.TipoDocumentoCollegato;

            DataParameters dpDocumentiLink = new DataParameters();
            dpDocumentiLink.Add(new DataParameter("@IdDocCollegato", DataType.Int, idDocumentoCollegato));
            dpDocumentiLink.Add(new DataParameter("@IdRigaCollegata", DataType.Int, idRigaCollegata));
            //Estraggo le informazioni della causale recuperando prima da quale tabella leggere in base al tipo di documento
            string stabellaRighe = this.GetTabellaDettaglioRighe(tipoDocumentoCollegato, idRigaCollegata);

            StringBuilder strSqlCausale = new StringBuilder();


            strSqlCausale.Clear();
            strSqlCausale.AppendFormat("SELECT C.MovDaDepADep , C.FlagQtaDisponibile FROM {0} DR ", stabellaRighe);
            strSqlCausale.Append("INNER JOIN MAGCausaliMagazzino C ON DR.CodCausale = C.CodCausale ");
            // PRDMPSDettaglioRighe keys its rows by IdMPS rather than IdDoc, so the WHERE clause
            // is chosen by table name.
            if (stabellaRighe == "PRDMPSDettaglioRighe")
            {
                strSqlCausale.Append("WHERE DR.IdMPS = @IdDocCollegato AND DR.IdRiga = @IdRigaCollegata AND DR.NrDettaglio = 1 ");
            }
            else
            {
                strSqlCausale.Append("WHERE DR.IdDoc = @IdDocCollegato AND DR.IdRiga = @IdRigaCollegata AND DR.NrDettaglio = 1 ");
            }
            DataTable dtCausale1 = new DataTable();
            db.ExecuteRead(dtCausale1, strSqlCausale.ToString(), dpDocumentiLink);


            if (dtCausale1.Rows.Count > 0)
            {
                causale1_MovimentoDaDepositoADeposito = dtCausale1.Rows[0].GetField<bool>("MovDaDepADep");
                causale1_FlagQtaDisponibile = (Segno)dtCausale1.Rows[0].GetField<int>("FlagQtaDisponibile");
            }
        }

        /// <summary>
        /// Turns the linked document's fictitious quantity into real details for one NrDettaglio.
        /// It sums the linked row's placeholder details and clones the matching header detail into
        /// the linked row, after its highest detailed number. The placeholders are then deleted,
        /// and any leftover quantity is stored as new rows. Matching evasion rows are written and
        /// the header evasion rows are pointed at the new rows. For a stored order, quantities are
        /// also copied into the linked evasion rows.
        /// </summary>
        private void GestioneDettaglioFittizioDaImportazioneTesta(DataDB db, RigheFittizie riga, int nrDettaglio)
        {
            StringBuilder strSql = new StringBuilder();

            decimal conversione = 0;
            int nrDettaglioMovimentazioneOriginale = 0;
            List<int> nrDettaglioMovimentazioneOriginali = new List<int>();
            decimal qtaDettaglio;
            qtaDettaglio = 0;
            int nrDettaglioMovOrdine = 0;

            decimal qtaDettaglioBase = 0;

            List<RigaDettaglioMovimentazioneBase> rowsDettaglioMovimentazioneDocumentoCollegato = new List<RigaDettaglioMovimentazioneBase>();
            List<RigaDettaglioEvasioneCommon> rowsDettaglioEvasioneDocumentoCollegato = new List<RigaDettaglioEvasioneCommon>();

            // The linked document is taken from the first header evasion row carrying this row id,
            // whatever its detail numbers.
            RigaDettaglioEvasioneCommon dettaglioEvasione = Entity.DettaglioEvasioneTesta.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();

            //1) Estraggo i parametri della riga collegata
            int idDocumentoCollegato = dettaglioEvasione.IdDocumentoCollegato;
            int idRigaCollegata = dettaglioEvasione.IdRigaDocumentoCollegato;
            TipologiaDocumento tipoDocumentoCollegato = dettaglioEvasione.TipoDocumentoCollegato;

            //Ricavo le tabelle dati in cui scrivere in base al tipo documento collegato utilizzato
            string sTabellaRighe = this.GetTabellaRighe(tipoDocumentoCollegato, riga.IdRiga);
            // Row, movement and evasion table names are chosen by the base helpers from the linked
            // document type.
            string sTabellaMov = this.GetTabellaMovimentazione(tipoDocumentoCollegato, riga.IdRiga);
            string sTabellaEvasione = this.GetTabellaEvasione(tipoDocumentoCollegato, riga.IdRiga);

            DataParameters sqlParams = new DataParameters();
            sqlParams.Add(new DataParameter("@IdDocCollegato", DataType.Int, idDocumentoCollegato));
            sqlParams.Add(new DataParameter("@IdRigaCollegata", DataType.Int, idRigaCollegata));

            StringBuilder whereStr = new StringBuilder();
            // Placeholder filter: every lot, serial, coordinate and variant id is zero and
            // attribute and job are empty, within the given NrDettaglio. The same filter drives
            // the sum here and the delete further down, so both act on the same rows.
            whereStr.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
            whereStr.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
            whereStr.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
            whereStr.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");
            whereStr.AppendFormat("AND NrDettaglio = {0} ", nrDettaglio);

            strSql.Clear();
            strSql.AppendFormat("SELECT SUM(QtaDettaglio) As QtaDettaglio, SUM(QtaDettaglioBase) As QtaDettaglioBase FROM {0} ", sTabellaMov);
            strSql.Append(whereStr.ToString());

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, strSql.ToString(), sqlParams);


            // SUM returns one row even when nothing matches, holding NULL. The DBNull test is
            // therefore what skips the whole method when the linked row has no placeholder detail.
            if (dt.Rows.Count > 0 && dt.Rows[0]["QtaDettaglio"] != DBNull.Value)
            {
                strSql.Clear();
                // New rows will be numbered after the highest NrDettaglioMov among the linked
                // row's detailed entries in the same NrDettaglio.
                strSql.AppendFormat("SELECT MAX(NrDettaglioMov) As NrDettaglioMov FROM {0} ", sTabellaMov);
                strSql.AppendFormat("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = {0} AND ", nrDettaglio);
                strSql.Append("(IdLotto != 0 OR IdMatricola != 0 OR IdCoordinataW != 0 OR IdCoordinataX != 0 OR IdCoordinataY != 0 OR IdCoordinataZ != 0 OR ");
                strSql.Append("IdVariante1 != 0 OR IdVariante2 != 0 OR IdVariante3 != 0 OR IdVariante4 != 0 OR IdVariante5 != 0)");

                DataTable dtMax = new DataTable();
                db.ExecuteRead(dtMax, strSql.ToString(), sqlParams);
                if (dtMax.Rows.Count > 0)
                {
                    nrDettaglioMovOrdine = dtMax.Rows[0].GetField<int>("NrDettaglioMov");
                }
                else
                {
                    nrDettaglioMovOrdine = 0;
                }

                // qtaDettaglio and qtaDettaglioBase hold the placeholder quantity still to be
                // covered, and they shrink as header details are cloned.
                qtaDettaglio = dt.Rows[0].GetField<decimal>("QtaDettaglio");
                qtaDettaglioBase = dt.Rows[0].GetField<decimal>("QtaDettaglioBase");

                strSql.Clear();
                strSql.AppendFormat("SELECT FattoreConversione FROM {0} ", sTabellaRighe);
                if (tipoDocumentoCollegato == TipologiaDocumento.OrdProgrammato)
                {
                    strSql.Append("WHERE IdMPS = @IdDocCollegato ");
                }
                else
                {
                    strSql.Append("WHERE IdDoc = @IdDocCollegato ");
                }
                strSql.Append("AND IdRiga = @IdRigaCollegata ");
                dtMax = new DataTable();
                db.ExecuteRead(dtMax, strSql.ToString(), sqlParams);
                // The factor read here is replaced by each cloned detail's own FattoreConversione
                // inside the loop. It is used for leftover rows only when no detail is cloned.
                conversione = dtMax.Rows[0].GetField<decimal>("FattoreConversione");

                /*seleziono i dettagli della riga del documento corrente e creo i dettagli che derivano
                 * dai dettagli fittizi che mi sono stati passati. Per ogni dettaglio verifico se la quantità è consumata
                 * totalmente e quindi salvo e proseguo con il prossimo oppure se la quantità è maggiore di quella richiesta.*/
                var lstdettagliMovimentazione = this.GetRigheDaInserire(riga);

                // At most one number comes back (see GetRigheDaInserire). If none does, the whole
                // placeholder quantity goes to the leftover rows below.
                foreach (int nrDettaglioMov in lstdettagliMovimentazione)
                {

                    // The header detail is cloned so that retargeting it does not touch the
                    // entity's own detail. First requires the returned number to exist among the
                    // header details.
                    RigaDettaglioMovimentazioneBase dettaglioMovimentazioneTesta = (Entity.DettagliMovimentazioneTesta.Where(a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga && a.NrDettaglioMovimentazione == nrDettaglioMov).First().Clone() as RigaDettaglioMovimentazioneBase);

                    nrDettaglioMovimentazioneOriginale = dettaglioMovimentazioneTesta.NrDettaglioMovimentazione;
                    nrDettaglioMovimentazioneOriginali.Add(nrDettaglioMovimentazioneOriginale);

                    // The clone moves to the linked document, row and NrDettaglio, and takes the
                    // next number after the detailed ones.
                    dettaglioMovimentazioneTesta.IdDocumento = idDocumentoCollegato;
                    dettaglioMovimentazioneTesta.IdRiga = idRigaCollegata;
                    dettaglioMovimentazioneTesta.NrDettaglio = nrDettaglio;
                    dettaglioMovimentazioneTesta.NrDettaglioMovimentazione = ++nrDettaglioMovOrdine;

                    conversione = dettaglioMovimentazioneTesta.FattoreConversione;

                    //Se la quantità disponibile è <= di quella del dettaglio e maggiore di zero la salvo altrimenti resta quella di default
                    if ((qtaDettaglio <= dettaglioMovimentazioneTesta.QtaDettaglio) && qtaDettaglio > 0)
                    {
                        // The clone is capped at the remaining quantity only when that quantity is
                        // positive and not larger than the clone's own. Example: 10 remaining with
                        // a detail of 12 gives 10 and leaves 0. 10 remaining with a detail of 4
                        // keeps 4 and leaves 6.
                        dettaglioMovimentazioneTesta.QtaDettaglio = qtaDettaglio;
                        dettaglioMovimentazioneTesta.QtaDettaglioBase = qtaDettaglioBase;
                    }
                    //Ricalcolo ad ogni ciclo la quantità rimanente
                    qtaDettaglio -= dettaglioMovimentazioneTesta.QtaDettaglio;
                    qtaDettaglioBase -= dettaglioMovimentazioneTesta.QtaDettaglioBase;

                    rowsDettaglioMovimentazioneDocumentoCollegato.Add(dettaglioMovimentazioneTesta);

                    // Stops as soon as the remaining quantity reaches zero or drops below it.
                    if (qtaDettaglio <= 0)
                    {
                        break;
                    }
                }
                strSql.Clear();
                // Leftover rows continue from the last number handed out, so they follow the
                // clones.
                int nrDettaglioMovimentazione = nrDettaglioMovOrdine;
                // Placeholders are removed with the same filter used for the sum, before the
                // rebuilt rows are saved.
                strSql.AppendFormat("DELETE FROM {0} ", sTabellaMov);
                strSql.Append(whereStr.ToString());
                db.ExecuteCommand(strSql.ToString(), sqlParams);

                // With nothing left, only the clones are saved. Otherwise the leftover quantity
                // becomes new rows, which are saved together with the clones.
                if (qtaDettaglio <= 0)
                {
                    db.ExecuteUpdate(rowsDettaglioMovimentazioneDocumentoCollegato, "SELECT * FROM " + sTabellaMov);
                }
                else
                {
                    RigaDettaglioMovimentazioneBase dettaglioMovimentazioneAlternativo;
                    //se gestito matricola genero i dettagli per aggiungere le righe
                    if (riga.GestitoMatricole)
                    {
                        // Serial-managed rows get one row of quantity 1 per unit, counting a
                        // partial unit too. A remainder of 2.5 gives three rows (i = 0, 1, 2).
                        // Each row's base quantity is also 1.
                        for (int i = 0; i < qtaDettaglio; i++)
                        {
                            dettaglioMovimentazioneAlternativo = new RigaDettaglioMovimentazioneBase();
                            dettaglioMovimentazioneAlternativo.IdDocumento = idDocumentoCollegato;
                            dettaglioMovimentazioneAlternativo.IdRiga = idRigaCollegata;
                            dettaglioMovimentazioneAlternativo.NrDettaglio = nrDettaglio;
                            dettaglioMovimentazioneAlternativo.QtaDettaglio = 1;
                            dettaglioMovimentazioneAlternativo.QtaDettaglioBase = 1;
                            dettaglioMovimentazioneAlternativo.NrDettaglioMovimentazione = ++nrDettaglioMovimentazione;
                            dettaglioMovimentazioneAlternativo.FattoreConversione = conversione;
                            dettaglioMovimentazioneAlternativo.State = EstroAF.EntityState.Added;
                            rowsDettaglioMovimentazioneDocumentoCollegato.Add(dettaglioMovimentazioneAlternativo);
                        }
                    }
                    else
                    {
                        // Without serials, the whole remainder and its base quantity go into a
                        // single row.
                        dettaglioMovimentazioneAlternativo = new RigaDettaglioMovimentazioneBase();
                        dettaglioMovimentazioneAlternativo.IdDocumento = idDocumentoCollegato;
                        dettaglioMovimentazioneAlternativo.IdRiga = idRigaCollegata;
                        dettaglioMovimentazioneAlternativo.NrDettaglio = nrDettaglio;
                        dettaglioMovimentazioneAlternativo.QtaDettaglio = qtaDettaglio;
                        dettaglioMovimentazioneAlternativo.QtaDettaglioBase = qtaDettaglioBase;
                        dettaglioMovimentazioneAlternativo.NrDettaglioMovimentazione = ++nrDettaglioMovimentazione;
                        dettaglioMovimentazioneAlternativo.FattoreConversione = conversione;
                        dettaglioMovimentazioneAlternativo.State = EstroAF.EntityState.Added;
                        rowsDettaglioMovimentazioneDocumentoCollegato.Add(dettaglioMovimentazioneAlternativo);
                    }

                    db.ExecuteUpdate(rowsDettaglioMovimentazioneDocumentoCollegato, "SELECT * FROM " + sTabellaMov);
                }

                // Every saved row gets an evasion row in the linked document. Rows are paired by
                // position with the header movement numbers they came from; rows beyond those
                // reuse the last original number. For each row not fictitious, the matching header
                // evasion row is pointed at it, with evasion number 1.
                int idxOriginale = 0;
                foreach (RigaDettaglioMovimentazioneBase rigaDettaglio in rowsDettaglioMovimentazioneDocumentoCollegato)
                {
                    int nrOriginale = idxOriginale < nrDettaglioMovimentazioneOriginali.Count ? nrDettaglioMovimentazioneOriginali[idxOriginale] : nrDettaglioMovimentazioneOriginale;
                    idxOriginale++;

                    rowsDettaglioEvasioneDocumentoCollegato.Add(SetDettaglioEvasioneDocCollegato(rigaDettaglio));

                    if (!rigaDettaglio.IsDettaglioFittizio)
                    {
                        dettaglioEvasione = Entity.DettaglioEvasioneTesta.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == rigaDettaglio.NrDettaglio && a.NrDettaglioMovimentazione == nrOriginale).FirstOrDefault();
                        //Aggiorno il dettaglio evasione con le informazioni dai documenti collegati
                        if (dettaglioEvasione != null)
                        {
                            dettaglioEvasione.TipoDocumentoCollegato = tipoDocumentoCollegato;
                            dettaglioEvasione.IdDocumentoCollegato = rigaDettaglio.IdDocumento;
                            dettaglioEvasione.IdRigaDocumentoCollegato = rigaDettaglio.IdRiga;
                            dettaglioEvasione.NrDettaglioDocumentoCollegato = rigaDettaglio.NrDettaglio;
                            dettaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato = rigaDettaglio.NrDettaglioMovimentazione;
                            dettaglioEvasione.NrDettaglioEvasioneDocumentoCollegato = 1;
                        }

                    }
                }


                // Evasion rows are saved after the movement rows they refer to.
                db.ExecuteUpdate(rowsDettaglioEvasioneDocumentoCollegato, "SELECT * FROM " + sTabellaEvasione);

                // For a stored order, the linked evasion rows also receive produced quantities.
                // They come from every header evasion row's QtaDettaglio and are keyed by its link
                // fields. For OrdProgrammato documents the columns are Qta and QtaBase rather than
                // QtaProdotta. New orders skip this step.
                if (Entity.EntityState != CardEntityState.Added)
                {
                    // se sto modificando imposto la QtaProdotta sui dettagli evasione
                    StringBuilder strSqlQty = new StringBuilder();

                    if (tipoDocumentoCollegato == TipologiaDocumento.OrdProgrammato)
                    {
                        strSqlQty.AppendFormat("UPDATE {0} SET Qta = @QtaProdotta, QtaBase = @QtaProdottaBase ", sTabellaEvasione);
                    }
                    else
                    {
                        strSqlQty.AppendFormat("UPDATE {0} SET QtaProdotta = @QtaProdotta, QtaProdottaBase = @QtaProdottaBase ", sTabellaEvasione);
                    }
                    strSqlQty.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga AND NrDettaglio = @NrDettaglio AND NrDettaglioMov = @NrDettaglioMov AND NrDettaglioEvasione = @NrDettaglioEvasione ");


                    foreach (RigaDettaglioEvasioneCommon dettaglioEvasioneTesta in Entity.DettaglioEvasioneTesta)
                    {
                        DataParameters strSqlParameters = new DataParameters();
                        strSqlParameters.Add(new DataParameter("@IdDoc", DataType.Int, dettaglioEvasioneTesta.IdDocumentoCollegato));
                        strSqlParameters.Add(new DataParameter("@IdRiga", DataType.Int, dettaglioEvasioneTesta.IdRigaDocumentoCollegato));
                        strSqlParameters.Add(new DataParameter("@NrDettaglio", DataType.Int, dettaglioEvasioneTesta.NrDettaglioDocumentoCollegato));
                        strSqlParameters.Add(new DataParameter("@NrDettaglioMov", DataType.Int, dettaglioEvasioneTesta.NrDettaglioMovimentazioneDocumentoCollegato));
                        strSqlParameters.Add(new DataParameter("@NrDettaglioEvasione", DataType.Int, dettaglioEvasioneTesta.NrDettaglioEvasioneDocumentoCollegato));

                        strSqlParameters.Add(new DataParameter("@QtaProdotta", DataType.Double, dettaglioEvasioneTesta.QtaDettaglio));
                        strSqlParameters.Add(new DataParameter("@QtaProdottaBase", DataType.Double, dettaglioEvasioneTesta.QtaDettaglioBase));
                        db.ExecuteCommand(strSqlQty.ToString(), strSqlParameters);
                    }
                }
            }
        }

        #endregion Metodi per l'elaborazione delle rotture dalla importazione
        #region Metodi per Sostituzione dettagli da Importazione

        /// <summary>
        /// Applies header details marked as substitutions (DettaglioSostituzione not 0) to the
        /// linked document named on each detail. The linked row's placeholders and their evasion
        /// rows are read, deleted and later added back. The clone is inserted after the highest
        /// remaining number together with its evasion row. The substituted linked detail loses the
        /// clone's quantity, never below 0. Side 2 is mirrored for depot-to-depot causals.
        /// </summary>
        private void SostituzioneDettagliDaImportazioneTesta(DataDB db)
        {
            //*************************************************
            // SOSTITUZIONE DEI DETTAGLI DA IMPORTAZIONE
            //*************************************************
            int nrDettaglioMovOrdine;

            RigaDettaglioEvasioneCommon dettaglioEvasione;

            StringBuilder strSql = new StringBuilder();
            TipologiaDocumento tipoDocumentoCollegato;
            DataParameters sqlParams = new DataParameters();

            foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazioneTesta.Where(a => a.DettaglioSostituzione != 0))
            {
                RigaDettaglioMovimentazioneBase dettaglioMovimentazioneTesta = (riga as RigaDettaglioMovimentazioneBase).Clone() as RigaDettaglioMovimentazioneBase;

                // First throws when no header evasion row matches the detail's keys, so each
                // substitution detail needs one.
                dettaglioEvasione = Entity.DettaglioEvasioneTesta.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio && a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione).First();

                //2) Estraggo i parametri della riga collegata
                int idDocumentoCollegato = riga.IdDocumentoCollegato;
                // Unlike the fictitious path, the linked document, row and type come from the
                // movement detail itself, not from an evasion row.
                int idRigaCollegata = riga.IdRigaDocumentoCollegata;
                tipoDocumentoCollegato = riga.TipoDocumentoCollegato;
                int nrDettaglio = riga.NrDettaglio;

                string sTabellaRighe = this.GetTabellaRighe(tipoDocumentoCollegato, riga.IdRiga);
                string sTabellaMov = this.GetTabellaMovimentazione(tipoDocumentoCollegato, riga.IdRiga);
                string sTabellaEvasione = this.GetTabellaEvasione(tipoDocumentoCollegato, riga.IdRiga);

                sqlParams = new DataParameters();
                sqlParams.Add(new DataParameter("@IdDocCollegato", DataType.Int, idDocumentoCollegato));
                sqlParams.Add(new DataParameter("@IdRigaCollegata", DataType.Int, idRigaCollegata));

                strSql.Clear();
                strSql.AppendFormat("SELECT * FROM {0} ", sTabellaMov);
                strSql.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
                strSql.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
                strSql.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
                strSql.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");

                // Unlike the fictitious filter, this one has no NrDettaglio term, so placeholders
                // of both sides are read, deleted and later added back.
                List<RigaDettaglioMovimentazioneBase> rowsMovimentazioniVecchie = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(strSql.ToString(), sqlParams);


                strSql.Clear();
                strSql.AppendFormat(@"SELECT ev.* FROM {0} ev ", sTabellaEvasione);
                strSql.AppendFormat(@"INNER JOIN {0} mv ON ev.IdDoc = mv.IdDoc AND ev.IdRiga = mv.IdRiga AND ev.NrDettaglio = mv.NrDettaglio AND ev.NrDettaglioMov = mv.NrDettaglioMov ", sTabellaMov);
                strSql.Append("WHERE mv.IdDoc = @IdDocCollegato AND mv.IdRiga = @IdRigaCollegata AND ");
                strSql.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
                strSql.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
                strSql.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");


                List<RigaDettaglioEvasioneCommon> rowsDettaglioEvasioneVecchi = db.ExecuteRead<List<RigaDettaglioEvasioneCommon>>(strSql.ToString(), sqlParams);

                // The evasione rows are deleted first, while the placeholder movement rows they
                // join to still exist.
                //cancello i dettagli di evasione
                strSql.Clear();
                strSql.AppendFormat("DELETE {0} FROM {0} ev ", sTabellaEvasione);
                strSql.AppendFormat("INNER JOIN {0} mv ON ev.IdDoc = mv.IdDoc AND ev.IdRiga = mv.IdRiga AND ev.NrDettaglio = mv.NrDettaglio AND ev.NrDettaglioMov = mv.NrDettaglioMov ", sTabellaMov);
                strSql.Append("WHERE mv.IdDoc = @IdDocCollegato AND mv.IdRiga = @IdRigaCollegata AND ");
                strSql.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
                strSql.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
                strSql.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");
                db.ExecuteCommand(strSql.ToString(), sqlParams);

                strSql.Clear();
                strSql.AppendFormat("DELETE {0} ", sTabellaMov);
                strSql.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
                strSql.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
                strSql.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
                strSql.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");
                db.ExecuteCommand(strSql.ToString(), sqlParams);


                //***MOVIMENTAZIONI
                strSql.Clear();
                // The clone takes one above the highest NrDettaglioMov left after the deletes.
                strSql.AppendFormat("SELECT MAX(NrDettaglioMov) + 1 As NrDettaglioMov FROM {0} ", sTabellaMov);
                strSql.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata ");

                DataTable dt = new DataTable();
                db.ExecuteRead(dt, strSql.ToString(), sqlParams);
                if (dt.Rows.Count > 0)
                {
                    nrDettaglioMovOrdine = dt.Rows[0].GetField<int>("NrDettaglioMov");
                }
                else
                {
                    nrDettaglioMovOrdine = 0;
                }

                // The clone keeps its own NrDettaglio and quantities. Only document, row, number
                // and state change before it is inserted.
                dettaglioMovimentazioneTesta.IdDocumento = idDocumentoCollegato;
                dettaglioMovimentazioneTesta.IdRiga = idRigaCollegata;




                dettaglioMovimentazioneTesta.NrDettaglioMovimentazione = nrDettaglioMovOrdine;



                dettaglioMovimentazioneTesta.State = EstroAF.EntityState.Added;
                db.ExecuteUpdate(dettaglioMovimentazioneTesta, "SELECT * FROM " + sTabellaMov);

                //***EVASIONI
                db.ExecuteUpdate(SetDettaglioEvasioneDocCollegato(dettaglioMovimentazioneTesta), "SELECT * FROM " + sTabellaEvasione);

                rowsMovimentazioniVecchie.ForEach(a => { a.State = EstroAF.EntityState.Added; a.NrDettaglioMovimentazione = nrDettaglioMovOrdine + 1; });
                db.ExecuteUpdate(rowsMovimentazioniVecchie, "SELECT * FROM " + sTabellaMov);

                rowsDettaglioEvasioneVecchi.ForEach(a => { a.State = EstroAF.EntityState.Added; a.NrDettaglioMovimentazione = nrDettaglioMovOrdine + 1; });
                db.ExecuteUpdate(rowsDettaglioEvasioneVecchi, "SELECT * FROM " + sTabellaEvasione);

                if (dettaglioEvasione != null)
                {

                    dettaglioEvasione.TipoDocumentoCollegato = tipoDocumentoCollegato;
                    dettaglioEvasione.IdDocumentoCollegato = dettaglioMovimentazioneTesta.IdDocumento;
                    dettaglioEvasione.IdRigaDocumentoCollegato = dettaglioMovimentazioneTesta.IdRiga;
                    dettaglioEvasione.NrDettaglioDocumentoCollegato = dettaglioMovimentazioneTesta.NrDettaglio;
                    dettaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato = dettaglioMovimentazioneTesta.NrDettaglioMovimentazione;
                    dettaglioEvasione.NrDettaglioEvasioneDocumentoCollegato = 1;
                }

                //Aggiorno le quantità nelle tabelle dei dettagli di movimentazione e di evasione
                sqlParams.Add(new DataParameter("@QtaSostituzione", DataType.Double, dettaglioMovimentazioneTesta.QtaDettaglio));
                // Example: a substituted linked detail of 10 with a clone of 4 drops to 6, and
                // with a clone of 12 it becomes 0, never negative. The WHERE clause matches
                // DettaglioSostituzione against NrDettaglioMov on NrDettaglio 1.
                sqlParams.Add(new DataParameter("@QtaSostituzioneBase", DataType.Double, dettaglioMovimentazioneTesta.QtaDettaglioBase));
                sqlParams.Add(new DataParameter("@NrDettaglioSostituzione", DataType.Int, dettaglioMovimentazioneTesta.DettaglioSostituzione));
                strSql.Clear();
                strSql.AppendFormat("UPDATE {0} ", sTabellaMov);
                strSql.Append("SET QtaDettaglio = CASE WHEN QtaDettaglio < @QtaSostituzione THEN 0 ELSE QtaDettaglio - @QtaSostituzione END, ");
                strSql.Append("QtaDettaglioBase = CASE WHEN QtaDettaglioBase < @QtaSostituzioneBase THEN 0 ELSE QtaDettaglioBase - @QtaSostituzioneBase END ");
                //nel where bisogna fare riferimento al NrDettaglioMovimentazione originale visto che il numero 
                //è quello del documento collegato e non quello del documento che contiene lo stesso
                strSql.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = 1 AND NrDettaglioMov = @NrDettaglioSostituzione ");
                db.ExecuteCommand(strSql.ToString(), sqlParams);

                // The linked evasion row of the same substituted detail is reduced by the same
                // rule.
                strSql.Clear();
                strSql.AppendFormat("UPDATE {0} ", sTabellaEvasione);
                strSql.Append("SET QtaDettaglio = CASE WHEN QtaDettaglio < @QtaSostituzione THEN 0 ELSE QtaDettaglio - @QtaSostituzione END, ");
                strSql.Append("QtaDettaglioBase = CASE WHEN QtaDettaglioBase < @QtaSostituzioneBase THEN 0 ELSE QtaDettaglioBase - @QtaSostituzioneBase END ");
                //nel where bisogna fare riferimento al NrDettaglioMovimentazione originale visto che il numero 
                //è quello del documento collegato e non quello del documento che contiene lo stesso
                strSql.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = 1 AND NrDettaglioMov = @NrDettaglioSostituzione ");
                db.ExecuteCommand(strSql.ToString(), sqlParams);

                /*se il documento in cui salvo è movimentazione fare le due ops */
                bool causale1_MovimentoDaDepositoADeposito = false;
                Enum.Segno causale1_FlagQtaDisponibile = Segno.Nessuno;
                //Leggo le informazioni per movimento da deposito a deposito e segno qta disponibilità della causale dei documenti collegati
                LeggiInfoCausaleRigaDocumentoCollegato(db, riga.IdRiga, ref causale1_MovimentoDaDepositoADeposito, ref causale1_FlagQtaDisponibile);

                // For depot-to-depot causals, a side-2 copy is inserted with NrDettaglio 2 and
                // linked to the side-1 number through NrDettaglioMovimentazioneLink. The side-2
                // detail and evasion of the substituted entry are reduced as well.
                if (causale1_MovimentoDaDepositoADeposito)
                {

                    RigaDettaglioMovimentazioneBase dettaglioMovimentazioneTestaDinamico = (dettaglioMovimentazioneTesta.Clone() as RigaDettaglioMovimentazioneBase);
                    dettaglioMovimentazioneTestaDinamico.NrDettaglio = 2;
                    dettaglioMovimentazioneTestaDinamico.NrRigaDettaglioFiltrato = 1;
                    dettaglioMovimentazioneTestaDinamico.NrDettaglioMovimentazioneLink = dettaglioMovimentazioneTesta.NrDettaglioMovimentazione;

                    dettaglioMovimentazioneTestaDinamico.State = EstroAF.EntityState.Added;
                    db.ExecuteUpdate(dettaglioMovimentazioneTestaDinamico, "SELECT * FROM " + sTabellaMov);

                    //Aggiorno la tabella dei dettagli di evasione
                    db.ExecuteUpdate(SetDettaglioEvasioneDocCollegato(dettaglioMovimentazioneTestaDinamico), "SELECT * FROM " + sTabellaEvasione);


                    strSql.Clear();
                    strSql.AppendFormat("UPDATE {0} ", sTabellaMov);
                    strSql.Append("SET QtaDettaglio = CASE WHEN QtaDettaglio < @QtaSostituzione THEN 0 ELSE QtaDettaglio - @QtaSostituzione END, ");
                    strSql.Append("QtaDettaglioBase = CASE WHEN QtaDettaglioBase < @QtaSostituzioneBase THEN 0 ELSE QtaDettaglioBase - @QtaSostituzioneBase END ");
                    //nel where bisogna fare riferimento al NrDettaglioMovimentazione originale visto che il numero 
                    //è quello del documento collegato e non quello del documento che contiene lo stesso
                    strSql.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = 2 AND NrDettaglioMov = @NrDettaglioSostituzione ");
                    db.ExecuteCommand(strSql.ToString(), sqlParams);


                    strSql.Clear();
                    strSql.AppendFormat("UPDATE {0} ", sTabellaEvasione);
                    strSql.Append("SET QtaDettaglio = CASE WHEN QtaDettaglio < @QtaSostituzione THEN 0 ELSE QtaDettaglio - @QtaSostituzione END, ");
                    strSql.Append("QtaDettaglioBase = CASE WHEN QtaDettaglioBase < @QtaSostituzioneBase THEN 0 ELSE QtaDettaglioBase - @QtaSostituzioneBase END ");
                    //nel where bisogna fare riferimento al NrDettaglioMovimentazione originale visto che il numero 
                    //è quello del documento collegato e non quello del documento che contiene lo stesso
                    strSql.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = 2 AND NrDettaglioMov = @NrDettaglioSostituzione ");
                    db.ExecuteCommand(strSql.ToString(), sqlParams);
                }

                decimal quantitaResidua = 0, quantitaResiduaBase = 0;

                // The residual is computed only without serials: the linked row's quantity minus
                // the sum of all its side-1 details as stored at this point. Example: Qta 20 with
                // side-1 details totalling 14 leaves 6. If the linked row is not found, both
                // totals stay 0.
                if (!Entity.GestitoMatricole)
                {
                    //Leggo le qta delle righe dei documenti collegati
                    strSql.Clear();
                    strSql.AppendFormat("SELECT Qta, QtaBase FROM {0} ", sTabellaRighe);
                    strSql.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata ");

                    decimal qtaOrdineCollegato, qtaOrdineCollegatoBase;
                    qtaOrdineCollegato = 0; qtaOrdineCollegatoBase = 0;
                    DataTable dtQta = new DataTable();
                    db.ExecuteRead(dtQta, strSql.ToString(), sqlParams);
                    if (dtQta.Rows.Count > 0)
                    {
                        qtaOrdineCollegato = dtQta.Rows[0].GetField<decimal>("Qta");
                        qtaOrdineCollegatoBase = dtQta.Rows[0].GetField<decimal>("QtaBase");
                    }

                    strSql.Clear();
                    strSql.AppendFormat("SELECT SUM(QtaDettaglio) As QtaResidua, SUM(QtaDettaglioBase) As QtaResiduaBase FROM {0} ", sTabellaMov);
                    strSql.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = 1 ");

                    //Leggo la somma delle qta dei dettagli per calcolare il residuo
                    DataTable dtSum = new DataTable();
                    db.ExecuteRead(dtSum, strSql.ToString(), sqlParams);
                    if (dtSum.Rows.Count > 0)
                    {
                        quantitaResidua = qtaOrdineCollegato - dtSum.Rows[0].GetField<decimal>("QtaResidua");
                        quantitaResiduaBase = qtaOrdineCollegatoBase - dtSum.Rows[0].GetField<decimal>("QtaResiduaBase");
                    }
                }

                //saldo il resto delle qta sul dettaglio originale che viene tenuto
                rowsMovimentazioniVecchie.Where(a => a.NrDettaglio == 1).ToList().ForEach(a =>
                {
                    // Side-1 placeholders are numbered on from the counter and take the residual
                    // quantity unless serials are managed. For side 2 and for the evasion rows
                    // below, the counter restarts from the value read earlier plus 1.
                    a.State = EstroAF.EntityState.Added;
                    a.NrDettaglioMovimentazione = nrDettaglioMovOrdine++;
                    if (!Entity.GestitoMatricole)
                    {
                        a.QtaDettaglio = quantitaResidua;
                        a.QtaDettaglioBase = quantitaResiduaBase;
                    }
                });

                if (causale1_MovimentoDaDepositoADeposito)
                {
                    if (dt.Rows.Count > 0)
                    {
                        nrDettaglioMovOrdine = dt.Rows[0].GetField<int>("NrDettaglioMov") + 1;
                    }
                    else
                    {
                        nrDettaglioMovOrdine = 1;
                    }
                    rowsMovimentazioniVecchie.Where(a => a.NrDettaglio == 2).ToList().ForEach(a =>
                    {
                        a.State = EstroAF.EntityState.Added;
                        a.NrDettaglioMovimentazione = nrDettaglioMovOrdine++;
                        if (!Entity.GestitoMatricole)
                        {
                            a.QtaDettaglio = quantitaResidua;
                            a.QtaDettaglioBase = quantitaResiduaBase;
                        }
                    });
                }

                //Riassegno il nrDettaglioMov vecchio per aggiornare il database
                if (dt.Rows.Count > 0)
                {
                    nrDettaglioMovOrdine = dt.Rows[0].GetField<int>("NrDettaglioMov") + 1;
                }
                else
                {
                    nrDettaglioMovOrdine = 1;
                }
                rowsDettaglioEvasioneVecchi.Where(a => a.NrDettaglio == 1).ToList().ForEach
                    (
                        a =>
                        {
                            a.State = EstroAF.EntityState.Added;
                            a.NrDettaglioMovimentazione = nrDettaglioMovOrdine++;
                            if (!Entity.GestitoMatricole)
                            {
                                a.QtaDettaglio = quantitaResidua;
                                a.QtaDettaglioBase = quantitaResiduaBase;
                            }
                        }
                    );

                if (causale1_MovimentoDaDepositoADeposito)
                {
                    if (dt.Rows.Count > 0)
                    {
                        nrDettaglioMovOrdine = dt.Rows[0].GetField<int>("NrDettaglioMov") + 1;
                    }
                    else
                    {
                        nrDettaglioMovOrdine = 1;
                    }

                    rowsDettaglioEvasioneVecchi.Where(a => a.NrDettaglio == 2).ToList().ForEach
                        (
                            a =>
                            {
                                a.State = EstroAF.EntityState.Added;
                                a.NrDettaglioMovimentazione = nrDettaglioMovOrdine++;
                                if (!Entity.GestitoMatricole)
                                {
                                    a.QtaDettaglio = quantitaResidua;
                                    a.QtaDettaglioBase = quantitaResiduaBase;
                                }
                            }
                        );
                }
                // Both placeholder lists are saved again with the numbers and quantities set
                // above.
                db.ExecuteUpdate(rowsMovimentazioniVecchie, "SELECT * FROM " + sTabellaMov);
                db.ExecuteUpdate(rowsDettaglioEvasioneVecchi, "SELECT * FROM " + sTabellaEvasione);
            }
        }


        #endregion
        /// <summary>
        /// Metodo che imposta commessa e sottocommessa di default
        /// </summary>
        private void ImpostaDefaultAnalitica()
        {
            //quando ho l'analitica attiva imposto la commessa di default
            //e ne leggo il tipo riparto
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                // Applies only with Commesse licensed and valid analytic parameters. The default
                // job and sub-job are set, and when a job code results its riparto type is read
                // from the job.
                ParametriAziendaAnalitica parAziendaAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
                if (parAziendaAnalitica.IsValid)
                {
                    Entity.Commessa = parAziendaAnalitica.CodCommessaDefault;
                    Entity.SottoCommessa = parAziendaAnalitica.CodSottoCommessaDefault;

                    if (!String.IsNullOrWhiteSpace(Entity.Commessa))
                    {
                        var commessa = AlbeTorAnalitica.GetCommessa(AlbeTor, Entity.Commessa);
                        if (commessa.IsValid)
                        {
                            Entity.TipoRipartoCommessa = commessa.TipoRiparto;
                        }
                    }
                    // The defaults are kept only if the riparto is Entrambi, Costi with a Costo
                    // causal, or Ricavi with a Ricavo causal; otherwise both are cleared. Example:
                    // a Costi job with a Ricavo causal is cleared.
                    if (Entity.TipoRipartoCommessa != Enum.TipoRipartoCdcCom.Entrambi)
                    {
                        if (Entity.TipoRipartoCommessa != Enum.TipoRipartoCdcCom.Costi ||
                                this.Entity.TipoRipartoCausaleAnalitica != Enum.TipoRipartoAnalitico.Costo)
                        {
                            if (Entity.TipoRipartoCommessa != Enum.TipoRipartoCdcCom.Ricavi ||
                                    this.Entity.TipoRipartoCausaleAnalitica != Enum.TipoRipartoAnalitico.Ricavo)
                            {
                                Entity.Commessa = String.Empty;
                                Entity.SottoCommessa = String.Empty;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Imposto i parametri di magazzino e distinta base
        /// necessari per attivare la logica del documento
        /// </summary>

        private void LeggiParametri()
        {

            // Loads warehouse and BOM company parameters into the entity. Both the new-order and
            // the opened-order paths call it before relying on those values.
            ParametriAziendaMagazzino parMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.Impostazioni.SetParametriMagazzino(parMagazzino);

            ParametriAziendaDistintaBase parDistinta = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
            Entity.SetParametriDistintaBase(parDistinta);
        }


        /// <summary>Aggiorno il DettaglioMovimentazioni del documento corrente"</summary>
        private void UpdateDettaglioMovimentazioneTesta(DataDB db)
        {
            // Saves the whole header movement list through ExecuteUpdate. Each row carries the
            // State set in PrepareUpdate.
            StringBuilder strSqlDMov = new StringBuilder();
            strSqlDMov.Append("SELECT * FROM PRDDocTesteDettaglioMovimentazione ");
            db.ExecuteUpdate(this.Entity.DettagliMovimentazioneTesta, strSqlDMov.ToString());
        }

        /// <summary>Aggiorno il DettaglioEvasione del documento corrente"</summary>
        private void UpdateDettaglioEvasioneTesta(DataDB db)
        {
            //Imposto lo stato sui record altrimenti non persiste le modifiche
            foreach (RigaDettaglioEvasioneCommon dettaglio in this.Entity.DettaglioEvasioneTesta.Where(a => a.State != EstroAF.EntityState.Added))
            {
                // Rows not already Added are forced to Added before the whole list is saved.
                dettaglio.State = EstroAF.EntityState.Added;
            };

            //Salvo anche il dettaglio di evasione
            StringBuilder strSqlDEva = new StringBuilder();
            strSqlDEva.Append("SELECT * FROM PRDDocTesteDettaglioEvasione ");
            db.ExecuteUpdate(Entity.DettaglioEvasioneTesta, strSqlDEva.ToString());
        }

        private void LeggiLinkManualiImpegni()
        {
            StringBuilder strSql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDocumento));

            // The constant 1 As IsSelected loads every stored link as selected, so
            // UpdateDocumentiLink keeps it unless the user deselects it.
            strSql.Append("SELECT *, 1 As IsSelected FROM PRDDocLink WHERE IdDoc = @IdDoc");

            List<OrdineProduzioneDocumentiLink> lstDocLink = db.ExecuteRead<List<OrdineProduzioneDocumentiLink>>(strSql.ToString(), parameters);
            if (lstDocLink.Count > 0)
            {
                Entity.DocumentiLink.AddRange(lstDocLink);
            }
        }

        /// <summary>Aggiorna il DocumentiLink del documento corrente"</summary>
        private void UpdateDocumentiLink(DataDB db)
        {
            //Salvo i link non manuali e i link manuali selezionati
            foreach (OrdineProduzioneDocumentiLink dettaglioLink in this.Entity.DocumentiLink.Where(a => !a.LinkManuale || (a.LinkManuale && a.IsSelected)))
            {
                // Non-manual links and selected manual links are stamped with the order id and
                // marked Added. Deselected manual links keep their current state.
                dettaglioLink.IdDocumento = this.Entity.IdDocumento;
                dettaglioLink.State = EstroAF.EntityState.Added;
            };

            //Salvo i documenti link
            StringBuilder strSqlDEva = new StringBuilder();
            strSqlDEva.Append("SELECT * FROM PRDDocLink ");
            db.ExecuteUpdate(Entity.DocumentiLink, strSqlDEva.ToString());
        }

        /// <summary>
        /// Moves produced quantity on the evasion rows of linked commitments, for manual links
        /// only. It picks modified links that were deselected, when the sign is negative, or
        /// selected, when it is positive. When the order is deleted, it also picks every selected
        /// link. OrdineDaCliente links update ATTDocDettaglioEvasione, and all other types update
        /// PRDMPSDettaglioEvasione.
        /// </summary>
        private void UpdateQtaProdottaImpegni(DataDB db, Segno segno)
        {
            StringBuilder strSql = new StringBuilder();

            //All'update prendo solo quelli che sono stati manualmente aggiunti o tolti.
            foreach (OrdineProduzioneDocumentiLink dettaglioLink in this.Entity.DocumentiLink.Where(a => a.LinkManuale && ((a.Modificato && (((int)segno == -1 && a.IsSelected == false) || (segno == Segno.Positivo && a.IsSelected))) || (this.Entity.EntityState == CardEntityState.Deleted && a.IsSelected))))
            {

                DataParameters parameters = new DataParameters();

                parameters.Add(new DataParameter("IdDocLink", DataType.Int, dettaglioLink.IdDocumentoLink));
                parameters.Add(new DataParameter("IdRigaLink", DataType.Int, dettaglioLink.IdRigaLink));
                parameters.Add(new DataParameter("Segno", DataType.Int, (int)segno));

                if (dettaglioLink.TipoDocumentoLink == TipologiaDocumento.OrdineDaCliente)
                {
                    // A +1 adds the full QtaDettaglio only while QtaProdotta is below it, and a -1
                    // subtracts it only while QtaProdotta is above 0. Example with QtaDettaglio 5:
                    // 0 becomes 5 and a second +1 leaves 5; then -1 gives 0 and another -1 leaves
                    // 0. Any other @Segno value changes nothing.
                    strSql.Append(@"UPDATE ATTDocDettaglioEvasione
                                 SET QtaProdotta = CASE 
                                                        WHEN @Segno = 1 AND QtaProdotta < QtaDettaglio THEN QtaProdotta + QtaDettaglio * @Segno
                                                        WHEN @Segno = -1 AND QtaProdotta > 0 THEN QtaProdotta + QtaDettaglio * @Segno
					                                    ELSE QtaProdotta
					                                   END, 
                                      QtaProdottaBase = CASE 
	                                                         WHEN @Segno = 1 AND QtaProdottaBase < QtaDettaglioBase THEN QtaProdottaBase + QtaDettaglioBase * @Segno
                                                             WHEN @Segno = -1 AND QtaProdottaBase > 0 THEN QtaProdottaBase + QtaDettaglioBase * @Segno
					                                         ELSE QtaProdottaBase
					                                        END
                                   WHERE IdDoc = @IdDocLink AND IdRiga = @IdRigaLink");
                }
                else
                {
                    // The same rule applies to Qta and QtaBase for the other link types.
                    strSql.Append(@"UPDATE PRDMPSDettaglioEvasione
                                 SET Qta = CASE 
			                                   WHEN @Segno = 1 AND Qta < QtaDettaglio THEN Qta + QtaDettaglio * @Segno
                                               WHEN @Segno = -1 AND Qta > 0 THEN Qta + QtaDettaglio * @Segno
			                                   ELSE Qta
		                                   END,
	                                 QtaBase = CASE 
			                                       WHEN @Segno = 1 AND QtaBase < QtaDettaglioBase THEN QtaBase + QtaDettaglioBase * @Segno
                                                   WHEN @Segno = -1 AND QtaBase > 0 THEN QtaBase + QtaDettaglioBase * @Segno
			                                       ELSE QtaBase
		                                       END
                                 WHERE IdDoc = @IdDocLink AND IdRiga = @IdRigaLink");
                }
                // The builder is cleared after each command so every link runs only its own
                // statement.
                db.ExecuteCommand(strSql.ToString(), parameters);
                strSql.Clear();
            }
        }
        /// <summary>
        /// Stamps every header movement detail Added with the order id. Without lots, serials,
        /// variants or deposit locations, the quantity follows QuantitaDaProdurre and the base is
        /// quantity times FattoreConversione (10 with factor 0.5 gives 5). With locations only, a
        /// single detail without coordinates gets the same quantities. Two or more details, or any
        /// set coordinate, keep their quantities.
        /// </summary>
        private void AggiornaStatoDettagli(List<RigaDettaglioMovimentazioneBase> rowsDettagliMovimentazione)
        {

            //Aggiorno stato e documento dei dettagli; se non gestiti a dettagli né a ubicazioni
            //aggiorno anche le quantità con la quantità da produrre
            if (!(Entity.GestitoLotti || Entity.GestitoMatricole || Entity.GestitoVarianti || Entity.Deposito_GestisceUbicazioni))
            {
                //Metto il valore del documento in tutti i dettagli
                rowsDettagliMovimentazione.ForEach(a
                      =>
                {
                    a.State = EstroAF.EntityState.Added;
                    a.IdDocumento = Entity.IdDocumento;
                    a.QtaDettaglio = Entity.QuantitaDaProdurre;
                    a.QtaDettaglioBase = Entity.QuantitaDaProdurre * a.FattoreConversione;
                }
                   );
            }
            else
            {
                rowsDettagliMovimentazione.ForEach(a
                      =>
                {
                    a.State = EstroAF.EntityState.Added;
                    a.IdDocumento = Entity.IdDocumento;
                }
                     );
            }

            //imposto la quantità se ho le ubicazioni e un unico dettaglio senza coordinate
            if (
                !(Entity.GestitoLotti || Entity.GestitoMatricole || Entity.GestitoVarianti) &&
                Entity.Deposito_GestisceUbicazioni && rowsDettagliMovimentazione.Count() == 1
                )
            {
                rowsDettagliMovimentazione.Where(a => a.IdCoordinataX == 0 && a.IdCoordinataY == 0 && a.IdCoordinataZ == 0 && a.IdCoordinataW == 0).ToList().ForEach
                (a =>
                {
                    a.QtaDettaglio = Entity.QuantitaDaProdurre;
                    a.QtaDettaglioBase = Entity.QuantitaDaProdurre * a.FattoreConversione;
                }
                );
            }
        }
        /// <summary>
        /// Metodo protected che mi torna il numero di documento per l'ordine di produzione
        /// </summary>
        /// <param name="mantieniProtocollo">indica se mantenere o meno il numero di protocollo</param>
        /// <returns></returns>
        protected string GetNumeroDocumento(bool mantieniProtocollo)
        {
            // Asks AlbeTorCommon for a number based on type, date, family, register, numbering
            // code, current number and protocol. It applies the result to the entity and returns
            // the full number. mantieniProtocollo is true when a stored order is opened and false
            // for new orders and copies.
            NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento,
                                                                                                Entity.DataRegistrazione, Entity.TipoFamiglia, Entity.TipoRegistro, Entity.CodiceNumerazione, Entity.NumeroDocumento,
                                                                                                Entity.Protocollo, mantieniProtocollo);

            //Il secondo parametro mi dice di dare precedenza alla numerazione impostata sul documento
            //rispetto a quella che arriva se sto registrando una modifica del documento (altrimenti riemetterebbe il primo numero)
            Entity.SetNumerazioneDocumento(numerazione, true, false);

            return numerazione.NumeroCompleto;
        }

        private NumerazioneDocumento SetProssimoNumero(DataDB db)
        {
            // The numbering data layer receives the DataDB that Update is saving with, together
            // with the entity.
            NumerazioneDocumentoDataLayer dataLayer = this.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            return dataLayer.SetProssimoNumero(db, this.Entity);
        }

        /// <summary>Metodo per la propagazione della commessa dalla testa del documento
        ///          ai dettagli.
        /// </summary>
        protected virtual void PropagaCommessaSuDettagliMovimentazioneTesta()
        {
            //Propago la commessa dalla testa del documento se il
            //parametro PropagaCommessaRigaDocumentoInDettagli è attivo
            if (AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor).PropagaCommessaRigaDocumentoInDettagli)
            {
                // Called from PrepareUpdate only when Commesse is licensed. When the parameter is
                // on, every header detail, deleted ones included, gets the header's job and
                // sub-job, with blank values stored as empty strings.
                foreach (RigaDettaglioMovimentazioneBase rigaDettaglio in Entity.DettagliMovimentazioneTesta)
                {
                    rigaDettaglio.Commessa = (string.IsNullOrWhiteSpace(Entity.Commessa) ? "" : Entity.Commessa);
                    rigaDettaglio.SottoCommessa = (string.IsNullOrWhiteSpace(Entity.SottoCommessa) ? "" : Entity.SottoCommessa);
                }
            }
        }

    }
}
