/*
 * Builds a new operational document from an existing one according to a transformation criterion,
 * and saves it. Read loads the wizard entity, its parameters and the criterion, and a subclass
 * override of EffettuaTrasformazione does the work when Action receives "Ok". GeneraDocumento then
 * creates one engine for the source document and one for the destination, reads both entities into
 * the four protected fields, and fills the destination in order: header, rows, tail and transport
 * service rows. The filled destination is validated and saved inside a database transaction. Most
 * steps are virtual, so each concrete transformation can override the fields copied or the checks
 * made.
 */
namespace Pellarex.Operativi
{
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Wizard engine shared by the concrete transformations. Subclasses supply the document types
    /// through ImpostaTipiDocumento and the concrete entity, engine and row types through
    /// GeneraDocumento.
    /// </summary>
    public class TrasformazioneDocumentiEngine : ModalEngineBase
    {
        /// <summary>
        /// Engine of the document being created. It is set at the start of GeneraDocumento and
        /// later used for the check and the save.
        /// </summary>
        protected DocumentoOperativoEngine mEngineDestinazione;
        /// <summary>
        /// New entity that every Compila and Inserisci method writes into. It is null until
        /// GeneraDocumento has read it, so those methods must only run after that read.
        /// </summary>
        protected DocumentoOperativoEntity mEntityDestinazione;

        /// <summary>
        /// Engine of the existing document. It is used only to read mEntitySorgente.
        /// </summary>
        protected DocumentoOperativoEngine mEngineSorgente;
        /// <summary>
        /// Existing document whose header, rows, tail, details and analytic movements are copied.
        /// It is treated as read-only input throughout.
        /// </summary>
        protected DocumentoOperativoEntity mEntitySorgente;

        /// <summary>
        /// The constructor is protected, so this engine is only created through a subclass that
        /// passes its own item name.
        /// </summary>
        protected TrasformazioneDocumentiEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mEntity. Because it uses "as", it yields null if base.Read returned
        /// another type, and every access to Entity would then fail.
        /// </summary>
        protected TrasformazioneDocumentiEntity Entity { get { return this.mEntity as TrasformazioneDocumentiEntity; } }

        /// <summary>
        /// Adds no checks of its own. The destination document is validated separately in
        /// GeneraDocumento through its own engine.
        /// </summary>
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        /// <summary>
        /// Any action name other than "Ok" returns an empty ResultEntity and changes nothing.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            // EffettuaTrasformazione is empty in this class, so this path does work only when a
            // subclass overrides it.
            if (actionName == "Ok")
                this.EffettuaTrasformazione(result);

            return result;
        }

        /// <summary>
        /// Completes the wizard entity after the base read. It copies the optional parameters,
        /// resolves the types and the criterion, and sets the reference and partita defaults that
        /// later steps read.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // mEntity must be set here first, because every later line goes through the Entity
            // property that casts it.
            this.mEntity = base.Read(param);

            // When the parameter is missing, the criterion lookup gets an empty string as the
            // origin property.
            string proprietaDocumentoOrigine = string.Empty;

            // Leggo il DOC_ProprietaDocumento dalla ds1
            if (param.Parameters.Contains("ProprietaDocumento"))
                proprietaDocumentoOrigine = param.Parameters["ProprietaDocumento"].Value.ToString();

            // Leggo se il documento origine è di tipo Fattura oppure RicevutaFiscale
            if (param.Parameters.Contains("IsFattura"))
                this.Entity.IsFattura = (bool)param.Parameters["IsFattura"].Value;

            // A missing flag leaves the entity's existing value unchanged. It is not reset to
            // false.
            if (param.Parameters.Contains("IsRicevutaFiscale"))
                this.Entity.IsRicevutaFiscale = (bool)param.Parameters["IsRicevutaFiscale"].Value;

            // The property is stored even when it is empty, so the wizard shows the same value
            // that was used for the lookup.
            this.Entity.ProprietaDocumentoOrigine = proprietaDocumentoOrigine;

            // This must run before the criterion lookup. The lookup reads TipoDocumentoPartenza
            // and TipoDocumentoDestinazione, and the base method does not set them.
            this.ImpostaTipiDocumento();

            // Finds the criterion for the pair origin type and destination type, narrowed by the
            // origin property. The last argument is passed as false.
            Pellarex.Common.CriteriTrasformazione criterioTrasf = AlbeTorCommon.GetCriteriTrasformazione(this.AlbeTor,
                this.Entity.TipoDocumentoPartenza, this.Entity.TipoDocumentoDestinazione, proprietaDocumentoOrigine, false);
            // With an invalid criterion both fields keep their previous values. GeneraDocumento
            // and CompilaTestaDestinazione read CriterioTrasfomazioneEDI without checking it.
            if (criterioTrasf.IsValid)
            {
                this.Entity.CriterioTrasformazione = criterioTrasf.IdCriterio;
                this.Entity.CriterioTrasfomazioneEDI = criterioTrasf;
            }

            // A fresh list is created on every read, so a reopened wizard starts with an empty
            // error grid.
            this.Entity.RigheErrore = new ObservableList<RigaErrore>();

            // These two flags are copied once here and later drive the reference text that
            // InserisciRigaNota builds.
            ParametriAziendaConti parametri = AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor);
            this.Entity.CodiceNumerazioneInRiferimento = parametri.CodiceNumerazioneInRiferimento;
            this.Entity.DataDocumentoInRiferimento = parametri.DataDocumentoInRiferimento;
            // Partita is inherited by default. CompilaTestaDestinazione copies it only while this
            // stays true and the source partita is not blank.
            this.Entity.EreditaPartita = true;

            return this.mEntity;
        }

        protected virtual void ImpostaTipiDocumento()
        {
        }

        /// <summary>
        /// Turns a list of check messages into rows of the error grid. The caller's result receives
        /// a single generic error plus the grid under the key "RigheErrore", instead of the
        /// individual messages.
        /// </summary>
        protected void PopolaGrigliaMessaggiDiErrore(ResultEntity result, MessageList messages)
        {
            MessageList outMessages = new MessageList();

            // Clearing first keeps rows from an earlier failed attempt out of the grid.
            this.Entity.RigheErrore.Clear();

            // The summary error is what makes result.MessageList report errors. The detailed texts
            // reach the user only through the grid.
            outMessages.Add(new MessageItem("Sono presenti degli errori", -1, MessageType.Error));

            // Every message becomes a row, warnings included, and keeps its own type. An empty
            // list produces an empty grid, but the summary error is still added.
            foreach (MessageItem message in messages)
            {
                RigaErrore row = this.Entity.RigheErrore.CreateRow();
                row.TipoErrore = message.Type;
                row.Messaggio = message.Text;
                this.Entity.RigheErrore.Add(row);
            }

            // The same ObservableList instance held by the entity is placed in the result data, so
            // both refer to one grid.
            result.Data.Add("RigheErrore", this.Entity.RigheErrore);
            result.MessageList.AddRange(outMessages);
        }

        /// <summary>
        /// Type parameters: O is the source entity and E its engine, D is the destination entity
        /// and F its engine, and R is the row type written into the destination. Note that E and F
        /// are swapped relative to their order in the list. The method runs the full fill, check
        /// and save sequence, and reports every outcome through result.
        /// </summary>
        protected virtual void GeneraDocumento<O, D, E, F, R>(ResultEntity result)
            where O : DocumentoOperativoEntity, new()
            where D : DocumentoOperativoEntity, new()
            where E : DocumentoOperativoEngine
            where F : DocumentoOperativoEngine
            where R : RigaDocumentoOperativo
        {
            // Item names come from the criterion's document types, not from the wizard's. Both
            // depend on Read having found a valid criterion.
            this.mEngineDestinazione = (DocumentoOperativoEngine)this.CreateEngine<F>(ItemName.GetItemName(this.Entity.CriterioTrasfomazioneEDI.TipoDocumentoDestinazione));
            this.mEngineSorgente = (DocumentoOperativoEngine)this.CreateEngine<E>(ItemName.GetItemName(this.Entity.CriterioTrasfomazioneEDI.TipoDocumentoOrigine));

            // A parameterless read gives a new, empty destination with its defaults. Header fields
            // later excluded from the copy, such as dates and number, keep these values.
            this.mEntityDestinazione = (DocumentoOperativoEntity)this.mEngineDestinazione.ExecuteRead<D>(); //legge la nuova entità con tutti i campi
            // Loads the source by IdDocumentoOrigine. The second argument is passed as false.
            this.mEntitySorgente = (DocumentoOperativoEntity)this.mEngineSorgente.ExecuteRead<O>(this.Entity.IdDocumentoOrigine, false); //legge la vecchia entità con tutti i campi

            // The connection is opened before the compile steps, but the transaction only starts
            // after them. All filling is done in memory, and only the save runs inside the
            // transaction.
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                db.Open();

                // The order matters. The header step creates the destination's manual CDC and
                // commessa movements, which the spese steps at the end of CompilaRigheDestinazione
                // then add rows to.
                this.CompilaTestaDestinazione();
                this.CompilaRigheDestinazione<R>();
                this.CompilaCodaDestinazione();

                // Transport service rows are copied only when the Trasporti module is licensed.
                // Otherwise the destination has none.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
                {
                    this.CompilaRigheServiziTrasporto();
                }

                // The transaction is opened on every path, so each branch below either rolls it
                // back or commits it.
                db.BeginTransaction();
                // Errors already in result, added by the compile steps or by an override, stop the
                // process before the destination check.
                if (result.MessageList.HasErrors)
                {
                    if (db.IsTranctionActive)
                    {
                        db.RollbackTransaction();
                        db.Close();
                    }
                }
                else
                {
                    // Validation is done by the destination engine on the entity it read, so the
                    // rules are those of the destination document type.
                    MessageList messageList = this.mEngineDestinazione.ExecuteCheckEntity();
                    // Because && binds tighter than ||, this reads as: errors, or warnings when
                    // the criterion makes warnings blocking. For example, with WarningBloccanti
                    // false a list that holds only warnings passes through to the save.
                    if (messageList.HasErrors || this.Entity.CriterioTrasfomazioneEDI.WarningBloccanti && messageList.HasWarnings)
                    {
                        this.PopolaGrigliaMessaggiDiErrore(result, messageList);

                        if (db.IsTranctionActive)
                        {
                            db.RollbackTransaction();
                            db.Close();
                        }

                        // The return still runs the finally block, so the connection is closed
                        // again after the rollback branch has closed it.
                        return;
                    }

                    //Salva il documento
                    this.mEngineDestinazione.ExecuteUpdate(db);
                    // ComponiMessaggio returns null in this class, so the message added here comes
                    // from a subclass override.
                    result.MessageList.Add(this.ComponiMessaggio());

                    db.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                // The exception text is passed as the argument of a "{0}" format. Any exception,
                // from the compile steps, the check or the save, ends up as one error message.
                result.MessageList.Add(new MessageItem("{0}", -1, MessageType.Error, ex.Message.ToString()));

                if (db.IsTranctionActive)
                    db.RollbackTransaction();

                return;
            }
            finally
            {
                // Runs on success, on the early returns and after the catch.
                db.Close();
            }
        }

        /// <summary>
        /// Must not be called on this class. In this class it always throws NotSupportedException.
        /// </summary>
        protected virtual string GetTestoErrore()
        {
            throw new NotSupportedException("Non va MAI usato, va usato solo quello al livello più specializzato.");
        }

        /// <summary>
        /// Empty here. Action's "Ok" path depends on an override, usually one that calls
        /// GeneraDocumento with concrete types.
        /// </summary>
        protected virtual void EffettuaTrasformazione(ResultEntity result)
        {
        }

        /// <summary>
        /// A null return leaves a null entry in result.MessageList after a successful save.
        /// </summary>
        protected virtual MessageItem ComponiMessaggio()
        {
            return null;
        }

        /// <summary>
        /// Copies every tail field except those listed by CampiEsclusiCoda, then marks the tail as
        /// new so it is inserted with the destination.
        /// </summary>
        protected virtual void CompilaCodaDestinazione()
        {
            EntityMapper.Copy(this.mEntitySorgente.CodaDocumento, this.mEntityDestinazione.CodaDocumento, this.CampiEsclusiCoda());
            // Set after the copy because "State" is excluded from the copy. Without this, the tail
            // would keep the state given by the destination read.
            this.mEntityDestinazione.CodaDocumento.State = EntityState.Added;
        }

        /// <summary>
        /// Appends one destination row for each source transport service row, using the same
        /// exclusions as document rows. Rows the destination already had are kept.
        /// </summary>
        protected virtual void CompilaRigheServiziTrasporto()
        {
            // An empty source collection leaves the destination unchanged.
            if (this.mEntitySorgente.RigheServiziTrasporto.Count > 0)
            {
                foreach (RigaDocumentoServizioTrasporto rigaOrigine in this.mEntitySorgente.RigheServiziTrasporto)
                {
                    RigaDocumentoServizioTrasporto rigaDestinazione = this.mEntityDestinazione.RigheServiziTrasporto.CreateRow();
                    // Row identity fields are excluded, so the copied rows take their ids from the
                    // destination.
                    EntityMapper.Copy(rigaOrigine, rigaDestinazione, this.CampiEsclusiRiga());
                    this.mEntityDestinazione.RigheServiziTrasporto.Add(rigaDestinazione);
                }
            }
        }

        /// <summary>
        /// Internamente gestisce la trasformazione ed eventualmente inserisce la riga di nota descrittiva
        /// </summary>
        /// <typeparam name="R"></typeparam>
        protected virtual void CompilaRigheDestinazione<R>() where R : RigaDocumentoOperativo
        {
            // The note position comes from the destination's customer or supplier master data, not
            // from the source document.
            switch (this.LeggiPosizioneNote(this.mEntityDestinazione.TipologiaAnagrafica, this.mEntityDestinazione.IdAnagrafica))
            {
                // No descriptive note: the rows are copied unchanged.
                case TipoPosizioneNote.Nessuna:
                    // Genera le righe
                    this.InserisciRighe<R>();
                    break;
                // Both "after the rows" and "at the end of the document" place the note after the
                // last copied row, because tail and spese rows are not document rows.
                case TipoPosizioneNote.RigheFine: // Nota descrittiva sotto le righe
                case TipoPosizioneNote.InFondo: // Nota descrittiva alla fine del documento
                    // Genera le righe
                    this.InserisciRighe<R>();
                    // Genera la riga nota
                    this.InserisciRigaNota<R>();
                    break;
                // The note is added first, so every copied row follows it and the links between
                // rows must then be adjusted.
                case TipoPosizioneNote.RigheInizio: // Nota descrittiva sopra le righe
                    // Genera la riga nota
                    this.InserisciRigaNota<R>();
                    // Genera le righe
                    this.InserisciRighe<R>();
                    // Aggiorna le righe creando LinkCodArtPadre
                    this.AggiornaLinkCodArtPadre<R>();
                    // RAEE contribution rows carry a link to their parent article row, and it is
                    // moved forward by one for the same reason.
                    this.AggiornaLinkCodArtPadreRAEE<R>();
                    break;
            }

            // These two run for every note position, including any value not matched above, where
            // no document rows are copied at all.
            this.AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
            this.AggiungiRigheSpeseMovimentoCommessaCollegato();
        }

        /// <summary>
        /// Creates one destination row of type R from a source row and returns it after it has been
        /// added to the destination rows. The source row's movement and evasion details are rebuilt
        /// for the new row.
        /// </summary>
        protected virtual R CreaRigaDocumento<R>(RigaDocumentoOperativo rigaSorgente) where R : RigaDocumentoOperativo
        {
            R rigaDest = (R)this.mEntityDestinazione.GetRigheDocumento<R>().CreateRow();
            // Identity and numbering fields are excluded, so the destination assigns its own
            // IdRiga and NumeroRiga.
            EntityMapper.Copy(rigaSorgente, rigaDest, this.CampiEsclusiRiga());
            this.mEntityDestinazione.GetRigheDocumento<R>().Add(rigaDest);

            // This runs after the row is added, so rigaDest.IdRiga is whatever the row holds at
            // that point, and the details are keyed on it.
            this.ConvertDettagliMovimentazione(rigaDest, rigaSorgente);

            // With Multiorder, blank analytic fields on a non-note row are filled from the
            // destination header. Values already copied from the source row are kept. For example,
            // a row with Commessa "A" keeps "A" even if the header says "B".
            if (LicenseHelper.IsEnabled(ModuliGestionali.Multiorder) && rigaDest.TipoRiga != TipoRigaDocumento.Nota)
            {
                if (String.IsNullOrWhiteSpace(rigaDest.Commessa))
                {
                    rigaDest.Commessa = this.mEntityDestinazione.Commessa;
                }
                if (String.IsNullOrWhiteSpace(rigaDest.Sottocommessa))
                {
                    rigaDest.Sottocommessa = this.mEntityDestinazione.Sottocommessa;
                }
                if (String.IsNullOrWhiteSpace(rigaDest.CentroDiCosto))
                {
                    rigaDest.CentroDiCosto = this.mEntityDestinazione.CentroDiCosto;
                }
                if (String.IsNullOrWhiteSpace(rigaDest.Sottocentro))
                {
                    rigaDest.Sottocentro = this.mEntityDestinazione.SottocentroDiCosto;
                }
            }

            return rigaDest;
        }

        /// <summary>
        /// Returns where the descriptive note goes for the given anagrafica, falling back to
        /// Nessuna when the anagrafica is not found.
        /// </summary>
        protected virtual TipoPosizioneNote LeggiPosizioneNote(TipoAnagrafica tipoAnagrafica, int idAnagrafica)
        {
            AnagraficaOperativa anagraficaOperativa = null;
            // Suppliers and carriers are looked up in their own registries. Every other type,
            // including the explicit Cliente case, is looked up as a customer.
            switch (tipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, TipoAnagraficaOperativa.Cliente, idAnagrafica);
                    break;
                case TipoAnagrafica.Fornitore:
                    anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, TipoAnagraficaOperativa.Fornitore, idAnagrafica);
                    break;
                case TipoAnagrafica.ClienteVettore:
                    anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, TipoAnagraficaOperativa.Vettore, idAnagrafica);
                    break;
                default:
                     // deve essere cliente
                    anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, TipoAnagraficaOperativa.Cliente, idAnagrafica);
                    break;
            }

            // If the lookup finds no valid record, the result is Nessuna, so no note row is added.
            if (anagraficaOperativa.IsValid)
                return anagraficaOperativa.PosizioneNote;
            else
                return TipoPosizioneNote.Nessuna; //Messaggio.... Non ho trovato l'anagrafica in vendite
        }

        /// <summary>
        /// Compila, da Origine a Destinazione, i campi della testa presenti in entrambe le strutture e che sono necessari per la corretta creazione del documento.
        /// Esclude tutti i campi con coincidenza parziale nel nome (es. LikeIdDocumento, IdDocumentoIntrastat...), oppure se sono campi che normalmente l'utente non vuole compilare (es. Protocollo, RifDoc, RifData...). in quest'ultimo caso, andranno compilati manualmente tramite un wizard.
        /// Rimangono esclusi i campi di importi accessori (es. spese di trasporto o trasporto effettivi), perchè comunque dovranno derivare dal cliente oppure dalle condizioni generali del documento.
        /// </summary>
        protected virtual void CompilaTestaDestinazione()
        {
            // The copy runs first so the assignments below can override copied values. Identity,
            // numbering, status flags and all four dates are kept as read for the new document.
            EntityMapper.Copy(this.mEntitySorgente, this.mEntityDestinazione, this.CampiEsclusiTesta());
            // Marks the header as new so the save inserts it instead of updating the source.
            this.mEntityDestinazione.State = EntityState.Added;

            //Imposta anche la data del documento

            if (UtilityGestionale.TipoFamiglia(this.mEntityDestinazione.TipoDocumento) == TipoFamigliaDocumento.CicloPassivo)
                this.mEntityDestinazione.DataDocumento = this.mEntityDestinazione.DataRegistrazione;

            // The competence date is filled only when it is still null and the destination
            // settings ask for it. It uses DataDocumento as set just above.
            if (DBHelper.IsNullDate(this.mEntityDestinazione.DataCompetenza) && this.mEntityDestinazione.Impostazioni.CompetenzaDaDataDocumento)
                this.mEntityDestinazione.DataCompetenza = this.mEntityDestinazione.DataDocumento;

            // The VAT date follows the document date only when it is null, the settings ask for
            // it, and deferred VAT is off.
            if (DBHelper.IsNullDate(this.mEntityDestinazione.DataIva) && this.mEntityDestinazione.Impostazioni.CompetenzaIvaDaDataDocumento && !this.mEntityDestinazione.IvaEsigibilitaDifferita)
                this.mEntityDestinazione.DataIva = this.mEntityDestinazione.DataDocumento;

            // The counterparty is resolved after the dates and before the property, so the values
            // it sets can still be overridden by the following steps.
            Pellarex.Common.ControparteResult res = AlbeTorOperativo.GetControparteResult(this.AlbeTor, this.mEntityDestinazione, true);
            this.mEntityDestinazione.SetControparte(res, false);

            // Deferred VAT always clears the VAT date. The check runs after SetControparte, so it
            // uses whatever value that call left.
            if (this.mEntityDestinazione.IvaEsigibilitaDifferita)
                this.mEntityDestinazione.DataIva = DBHelper.NullDateValue;

            // The property always comes from the criterion's destination property, whatever the
            // source had.
            this.mEntityDestinazione.CodiceProprieta = this.Entity.CriterioTrasfomazioneEDI.ProprietaDestinazione;

            // Properties are looked up per document family, so the same code can mean different
            // settings in sales and in purchasing.
            ProprietaDocumentoOperativo proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, this.mEntityDestinazione.TipoFamiglia, this.mEntityDestinazione.CodiceProprieta);
            this.mEntityDestinazione.SetProprieta(proprieta, true);

            // Eredita tutto dal documento di origine se non è un passaggio fra DDT in entrata e Fattura Accompagnatoria ...
            if (!(this.Entity.TipoDocumentoPartenza == TipologiaDocumento.DDTRicevuto && this.Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria && this.mEntityDestinazione.Accompagnatoria))
            {
                // ... e neppure un passaggio da Ordine di acquisto a DDT, caso per cui ho già impostato comunque il deposito nella destinazione
                if (!(this.Entity.TipoDocumentoPartenza == TipologiaDocumento.OrdineAFornitore && this.Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTRicevuto))
                {
                    // The warehouse and stock movement reason are inherited, but only from
                    // non-blank source values. They are not inherited for DDTRicevuto to
                    // FatturaAccompagnatoria when the destination is accompanying, nor for
                    // OrdineAFornitore to DDTRicevuto.
                    if (!String.IsNullOrWhiteSpace(this.mEntitySorgente.Deposito))
                        this.mEntityDestinazione.Deposito = this.mEntitySorgente.Deposito;

                    // The same rule as the warehouse: a blank source reason never overwrites the
                    // destination's default.
                    if (!String.IsNullOrWhiteSpace(this.mEntitySorgente.CausaleMagazzino))
                        this.mEntityDestinazione.CausaleMagazzino = this.mEntitySorgente.CausaleMagazzino;
                }
            }

            // Eredita tutto dal documento di origine se non è un ...
            if (!(this.Entity.TipoDocumentoPartenza == TipologiaDocumento.DDTRicevuto && this.Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria))
            {
                // ... se non è un passaggio da DDT Cliente a una Fattura Proforma    
                if (!(this.Entity.TipoDocumentoPartenza == TipologiaDocumento.DDTEmesso && this.Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaProforma))
                {
                    // solo se il sezionale del doc sorgente è diverso da null e diverso da stringa vuota
                    if (!String.IsNullOrWhiteSpace(this.mEntitySorgente.SezionaleIva))
                        this.mEntityDestinazione.SezionaleIva = this.mEntitySorgente.SezionaleIva;
                }
            }

            // Only a non-blank source partita is copied, and only while EreditaPartita, which Read
            // sets to true, is still on.
            if (this.Entity.EreditaPartita && !String.IsNullOrWhiteSpace(this.mEntitySorgente.Partita))
                this.mEntityDestinazione.Partita = this.mEntitySorgente.Partita;

            // The payment defaults are recomputed only when the header has a payment condition,
            // which may have been copied or set by the counterparty.
            if (!String.IsNullOrWhiteSpace(this.mEntityDestinazione.CondizionePagamento))
            {
                Pellarex.Common.CondizionePagamento condizionePagamento = AlbeTorCommon.GetCondizionePagamento(this.AlbeTor, this.mEntityDestinazione.CondizionePagamento);
                this.mEntityDestinazione.Impostazioni.SetDefaultPagamento(this.mEntityDestinazione, condizionePagamento);
            }

            // Numbering and registration options are applied here, after the property, so the
            // criterion decides them.
            this.ImpostaOpzioniDocumento();

            // The analytic cost-center movements are carried over only with the Multiorder module.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Multiorder))
            {
                if (this.mEntitySorgente.GetMovimentiAnaliticiCDC() != null)
                {
                    if (this.mEntityDestinazione.GetMovimentiAnaliticiCDC() == null)
                    {
                        // When the destination has no CDC movements, the source's set is assigned
                        // directly, without renumbering.
                        this.mEntityDestinazione.SetMovimentiAnaliticiCDC(this.mEntitySorgente.GetMovimentiAnaliticiCDC());
                    }
                    else
                    {
                        // Otherwise the source heads are appended with new IdRelation values after
                        // the destination's highest. For example, destination max 3 and source
                        // heads 1 and 2 become 4 and 5.
                        int i = this.mEntityDestinazione.GetMovimentiAnaliticiCDC().Master.Max(t => t.IdRelation) + 1;
                        foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in this.mEntitySorgente.GetMovimentiAnaliticiCDC().Master)
                        {
                            TestaMovimentoAnaliticoCdcCollegatoEntity testaNew = this.mEntityDestinazione.GetMovimentiAnaliticiCDC().Master.CreateRow();
                            EntityMapper.Copy(testa, testaNew);
                            // The post-increment gives each copied head the next free relation
                            // number.
                            testaNew.IdRelation = i++;

                            foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in this.mEntitySorgente.GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(r => r.IdRelation == testa.IdRelation))
                            {
                                RigaMovimentoAnaliticoCdcCollegatoEntity rigaNew = new RigaMovimentoAnaliticoCdcCollegatoEntity();
                                EntityMapper.Copy(riga, rigaNew);
                                // Each copied row takes its head's new relation number, so the row
                                // stays attached to the renumbered head.
                                rigaNew.IdRelation = testaNew.IdRelation;

                                this.mEntityDestinazione.GetMovimentiAnaliticiCDC().UnfilteredSlave.Add(rigaNew);
                            }

                            this.mEntityDestinazione.GetMovimentiAnaliticiCDC().Master.Add(testaNew);
                        }
                    }
                }

                // The spese CDC movements are passed on as the source holds them, replacing any
                // set the destination had.
                this.mEntityDestinazione.SetMovimentiAnaliticiCDCSpese(this.mEntitySorgente.GetMovimentiAnaliticiCDCSpese());

                // Every CDC head, whether inherited or merged, is aligned with the destination's
                // registration date, competence date and document type.
                if (this.mEntityDestinazione.GetMovimentiAnaliticiCDC() != null)
                {
                    foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in this.mEntityDestinazione.GetMovimentiAnaliticiCDC().Master)
                    {
                        testa.DataRegistrazione = this.mEntityDestinazione.DataRegistrazione;
                        testa.DataCompetenza = this.mEntityDestinazione.DataCompetenza;
                        testa.TipoDocumento = this.mEntityDestinazione.TipoDocumento;
                    }
                }
            }

            // These header fields are copied again here because they may not survive
            // EntityMapper.Copy, as the inline notes suggest. Copying them explicitly keeps the
            // analytic data consistent.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Multiorder))
            {
                // Il centro di costo è gestito internamente all'oggetto AlbeTor.DocumentoRentity
                this.mEntityDestinazione.CentroDiCosto = this.mEntitySorgente.CentroDiCosto;
                this.mEntityDestinazione.GeneraMovimentoCentroDiCosto = this.mEntitySorgente.GeneraMovimentoCentroDiCosto;
                this.mEntityDestinazione.SottocentroDiCosto = this.mEntitySorgente.SottocentroDiCosto;
                this.mEntityDestinazione.DettagliCdc = this.mEntitySorgente.DettagliCdc;

                // La causale commessa non è gestita internamente all'oggetto AlbeTor.DocumentoRentity
                this.mEntityDestinazione.CodCausaleCommessa = this.mEntitySorgente.CodCausaleCommessa;

                // La commessa è gestita internamente all'oggetto AlbeTor.DocumentoRentity
                this.mEntityDestinazione.GeneraMovimentoCommessa = this.mEntitySorgente.GeneraMovimentoCommessa;
                this.mEntityDestinazione.Commessa = this.mEntitySorgente.Commessa;
                this.mEntityDestinazione.Sottocommessa = this.mEntitySorgente.Sottocommessa;

                // A commessa movement is created only when the source's movement is manual and the
                // destination has none. The ids, document link and registration number are
                // excluded so it becomes a new movement.
                if (this.mEntitySorgente.GetMovimentoAnaliticoCom() != null && this.mEntitySorgente.GetMovimentoAnaliticoCom().Testa.MovimentoManuale && this.mEntityDestinazione.GetMovimentoAnaliticoCom() == null)
                {
                    MovimentoAnaliticoCom movimentoNuovo = new MovimentoAnaliticoCom();
                    EntityMapper.Copy(this.mEntitySorgente.GetMovimentoAnaliticoCom().Testa, movimentoNuovo.Testa, new List<string> { "IdMovCommessa", "IdDoc", "TipoDocumento", "NrRegistrazione" });
                    this.mEntityDestinazione.SetMovimentoAnaliticoCom(movimentoNuovo);
                }

                // Whether it is new or was already present, the commessa movement head takes its
                // dates and document type from the destination.
                if (this.mEntityDestinazione.GetMovimentoAnaliticoCom() != null)
                {
                    this.mEntityDestinazione.GetMovimentoAnaliticoCom().Testa.DataRegistrazione = this.mEntityDestinazione.DataRegistrazione;
                    this.mEntityDestinazione.GetMovimentoAnaliticoCom().Testa.DataCompetenza = this.mEntityDestinazione.DataCompetenza;
                    this.mEntityDestinazione.GetMovimentoAnaliticoCom().Testa.TipoDocumento = this.mEntityDestinazione.TipoDocumento;
                }
                
                // The same rule for the manual CDC detail movement.
                // AggiungiRigheSpeseMovimentoCdcDettagliCollegato later adds rows to it.
                if (this.mEntitySorgente.GetMovimentoAnaliticoCdc() != null && this.mEntitySorgente.GetMovimentoAnaliticoCdc().Testa.MovimentoManuale && this.mEntityDestinazione.GetMovimentoAnaliticoCdc() == null)
                {
                    MovimentoAnaliticoCdc movimentoNuovo = new MovimentoAnaliticoCdc();
                    EntityMapper.Copy(this.mEntitySorgente.GetMovimentoAnaliticoCdc().Testa, movimentoNuovo.Testa, new List<string> { "IdMovCdc", "IdDoc", "TipoDocumento", "NrRegistrazione" });
                    this.mEntityDestinazione.SetMovimentoAnaliticoCdcDettagli(movimentoNuovo);
                }

                if (this.mEntityDestinazione.GetMovimentoAnaliticoCdc() != null)
                {
                    this.mEntityDestinazione.GetMovimentoAnaliticoCdc().Testa.DataRegistrazione = this.mEntityDestinazione.DataRegistrazione;
                    this.mEntityDestinazione.GetMovimentoAnaliticoCdc().Testa.DataCompetenza = this.mEntityDestinazione.DataCompetenza;
                    this.mEntityDestinazione.GetMovimentoAnaliticoCdc().Testa.TipoDocumento = this.mEntityDestinazione.TipoDocumento;
                }
            }

            bool commento = false;
            // Sales documents use the sales parameter, and every other family uses the purchasing
            // parameter.
            if (this.mEntityDestinazione.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                commento = AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor).GeneraCommentoAutomatico;
            }
            else
            {
                commento = AlbeTorCommon.GetParametriAziendaAcquisti(this.AlbeTor).GeneraCommentoAutomatico;
            }

            // When the parameter is off, the header comment is left as copied from the source.
            if (commento)
            {
                AggiornaCommentoTesta();
            }

            // When warnings are blocking, WarningOff stays false, so the destination check reports
            // warnings and GeneraDocumento stops on them.
            this.mEntityDestinazione.WarningOff = !this.Entity.CriterioTrasfomazioneEDI.WarningBloccanti;
        }

        /// <summary>
        /// Writes a reference to the source document into the destination header comment, limited
        /// to 50 characters.
        /// </summary>
        protected void AggiornaCommentoTesta()
        {
            Pellarex.Common.ParametriAziendaConti parametri = AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor);
            bool codNumRif = parametri.CodiceNumerazioneInRiferimento;
            bool dataDocRif = parametri.DataDocumentoInRiferimento;

            // The flags are read fresh from the company parameters here, not from the values that
            // Read stored on the wizard entity.
            string riferimento = UtilityGestionale.ComponiRiferimentoDocumento(
                this.mEntitySorgente.TipoDocumento,
                this.mEntitySorgente.NumeroDocumento,
                this.mEntitySorgente.DataDocumento,
                this.mEntitySorgente.CodiceNumerazione,
                codNumRif,
                dataDocRif);

            // A longer reference is cut to its first 50 characters. For example, a 62-character
            // text keeps characters 0 to 49.
            if (riferimento.Length > 50)
            {
                this.mEntityDestinazione.Commento = riferimento.Substring(0, 50);
            }
            else
            {
                this.mEntityDestinazione.Commento = riferimento;
            }
        }

        /// <summary>
        /// Copies the source's spese rows (negative LinkIdRiga) into the destination's manual CDC
        /// detail movement and labels each kind.
        /// </summary>
        protected void AggiungiRigheSpeseMovimentoCdcDettagliCollegato()
        {
            // Only a manual source movement with Multiorder qualifies. The destination movement
            // exists because CompilaTestaDestinazione created it earlier in this case.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Multiorder) && this.mEntitySorgente.GetMovimentoAnaliticoCdc() != null && this.mEntitySorgente.GetMovimentoAnaliticoCdc().Testa.MovimentoManuale)
            {
                // The Count check only guards the loop. With no negative links, nothing is added.
                if (this.mEntitySorgente.GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRiga < 0).Count() > 0)
                {
                    foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaSorgente in this.mEntitySorgente.GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRiga < 0))
                    {
                        // The new row is created and filled before it is added, so the Max below
                        // only counts rows that already exist.
                        RigaMovimentoAnaliticoCdcCollegatoEntity rigaDestinazione = this.mEntityDestinazione.GetMovimentoAnaliticoCdc().Righe.CreateRow();

                        // LinkNrRiga is excluded because it is recomputed below, and IdMovCdc
                        // because the row belongs to the destination movement.
                        EntityMapper.Copy(rigaSorgente, rigaDestinazione, new List<string> { "IdMovCdc", "LinkNrRiga" });

                        // Numbers the rows one past the current highest. For example, existing 1,
                        // 2, 3 give 4, and an empty list gives 1.
                        if (this.mEntityDestinazione.GetMovimentoAnaliticoCdc().Righe.Count > 0)
                        {
                            rigaDestinazione.LinkNrRiga = this.mEntityDestinazione.GetMovimentoAnaliticoCdc().Righe.Max(r => r.LinkNrRiga) + 1;
                        }
                        else
                        {
                            rigaDestinazione.LinkNrRiga = 1;
                        }
                        // Each negative LinkIdRiga stands for one kind of expense. Any unlisted
                        // value gets an empty description.
                        switch (rigaDestinazione.LinkIdRiga)
                        {
                            case -5:
                                rigaDestinazione.DescrizioneLinkIdRiga = "Spese Accessorie";
                                break;
                            case -1:
                                rigaDestinazione.DescrizioneLinkIdRiga = "Spese Bolli";
                                break;
                            case -4:
                                rigaDestinazione.DescrizioneLinkIdRiga = "Spese Imballo";
                                break;
                            case -2:
                                rigaDestinazione.DescrizioneLinkIdRiga = "Spese Incasso";
                                break;
                            case -3:
                                rigaDestinazione.DescrizioneLinkIdRiga = "Spese Spedizione";
                                break;
                            case -6:
                                rigaDestinazione.DescrizioneLinkIdRiga = "Spese Varie";
                                break;
                            default:
                                rigaDestinazione.DescrizioneLinkIdRiga = string.Empty;
                                break;
                        }

                        // Adding it now means the next iteration's Max includes this row, so the
                        // numbers stay consecutive.
                        this.mEntityDestinazione.GetMovimentoAnaliticoCdc().Righe.Add(rigaDestinazione);
                    }
                }
            }
        }

        /// <summary>
        /// Works like the CDC version, applied to the commessa movement rows, with IdMovCommessa
        /// excluded instead of IdMovCdc.
        /// </summary>
        protected void AggiungiRigheSpeseMovimentoCommessaCollegato()
        {
            // The destination commessa movement exists here because CompilaTestaDestinazione
            // creates it for a manual source.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Multiorder) && this.mEntitySorgente.GetMovimentoAnaliticoCom() != null && this.mEntitySorgente.GetMovimentoAnaliticoCom().Testa.MovimentoManuale)
            {
                if (this.mEntitySorgente.GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkIdRiga < 0).Count() > 0)
                {
                    foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaSorgente in this.mEntitySorgente.GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkIdRiga < 0))
                    {
                        RigaMovimentoAnaliticoComCollegatoEntity rigaDestinazione = this.mEntityDestinazione.GetMovimentoAnaliticoCom().Righe.CreateRow();

                        // LinkNrRiga is recomputed below, not copied.
                        EntityMapper.Copy(rigaSorgente, rigaDestinazione, new List<string> { "IdMovCommessa", "LinkNrRiga" });
                        
                        // Gives the next number after the highest existing row, or 1 when there
                        // are none.
                        if (this.mEntityDestinazione.GetMovimentoAnaliticoCom().Righe.Count > 0)
                        {
                            rigaDestinazione.LinkNrRiga = this.mEntityDestinazione.GetMovimentoAnaliticoCom().Righe.Max(r => r.LinkNrRiga) + 1;
                        }
                        else
                        {
                            rigaDestinazione.LinkNrRiga = 1;
                        }

                        // Uses the same expense-kind mapping as the CDC rows, so both movements
                        // label spese identically.
                        switch (rigaDestinazione.LinkIdRiga)
                        {
                            case -5:
                                rigaDestinazione.DescrizioneLinkIdRiga = "Spese Accessorie";
                                break;
                            case -1:
                                rigaDestinazione.DescrizioneLinkIdRiga = "Spese Bolli";
                                break;
                            case -4:
                                rigaDestinazione.DescrizioneLinkIdRiga = "Spese Imballo";
                                break;
                            case -2:
                                rigaDestinazione.DescrizioneLinkIdRiga = "Spese Incasso";
                                break;
                            case -3:
                                rigaDestinazione.DescrizioneLinkIdRiga = "Spese Spedizione";
                                break;
                            case -6:
                                rigaDestinazione.DescrizioneLinkIdRiga = "Spese Varie";
                                break;
                            default:
                                rigaDestinazione.DescrizioneLinkIdRiga = string.Empty;
                                break;
                        }

                        this.mEntityDestinazione.GetMovimentoAnaliticoCom().Righe.Add(rigaDestinazione);
                    }
                }
            }
        }

        /// <summary>
        /// Definire le impostazioni del documento di destinazione
        /// </summary>
        protected virtual void ImpostaOpzioniDocumento()
        {
            // Both options come from the criterion, so the wizard cannot change them here.
            this.mEntityDestinazione.OpzioniDocumento.NumeraDocumento = this.Entity.CriterioTrasfomazioneEDI.NumeraDocumento;
            this.mEntityDestinazione.OpzioniDocumento.RegistraDocumento = this.Entity.CriterioTrasfomazioneEDI.RegistraDocumento;

            // A number typed in the wizard is used only when the document is to be numbered. A
            // blank number keeps the destination's own.
            if (this.mEntityDestinazione.OpzioniDocumento.NumeraDocumento && !String.IsNullOrWhiteSpace(this.Entity.NumeroDocumento))
                this.mEntityDestinazione.NumeroDocumento = this.Entity.NumeroDocumento;
        }

        /// <summary>
        /// Campi di testa che non vanno copiati nel documento di destinazione
        /// </summary>
        /// <returns></returns>
        protected virtual List<string> CampiEsclusiTesta()
        {
            // Identity, numbering, status flags and all dates are excluded. The new document gets
            // its own values instead of the source's, and CompilaTestaDestinazione sets some of
            // the dates afterwards.
            return new List<string>() {
            "IdDocumento",
            "NumeroDocumento",
            "EntityState",
            "Emesso",
            "Registrato",
            "Magazzino",
            "Riferimento",
            "State",
            "DataDocumento",
            "DataRegistrazione",
            "DataCompetenza",
            "DataIva",
            "Stampato",
            "Inviato"
            };
        }

        /// <summary>
        /// Campi di riga che non vanno copiati nel documento di destinazione
        /// </summary>
        /// <returns></returns>
        protected virtual List<string> CampiEsclusiRiga()
        {
            // Row identity and numbering are excluded so the destination numbers its rows itself.
            return new List<string>() {
            "IdDocumento",
            "IdRiga",
            "NumeroRiga",
            "EntityState",
            "State"
            };
        }

        /// <summary>
        /// Campi di coda che non vanno copiati nel documento di destinazione
        /// </summary>
        /// <returns></returns>
        protected virtual List<string> CampiEsclusiCoda()
        {
            // Only identity and state are excluded, so every other tail field is inherited.
            return new List<string>() {
            "IdDocumento",
            "EntityState",
            "State"
            };
        }

        /// <summary>
        /// For one source movement detail, it adds evasion details to the destination that point
        /// back to the matching source evasion details. Each new detail's quantity comes from the
        /// destination row.
        /// </summary>
        protected virtual void ConvertDettagliEvasione(RigaDocumentoOperativo rigaDest, RigaDocumentoOperativo riga, int oldNrDettaglio, int newNrDettaglio, int oldNrDettaglioMovimentazione, int newNrDettaglioMovimentazione)
        {
            // Matching uses the source row and the old detail and movement numbers. With no match,
            // nothing is added.
            var dettagliDaConvertire = this.mEntitySorgente.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.IdDocumento == riga.IdDocumento && a.NrDettaglio == oldNrDettaglio && a.NrDettaglioMovimentazione == oldNrDettaglioMovimentazione).ToList();

            List<RigaDettaglioEvasioneCommon> list = new List<RigaDettaglioEvasioneCommon>();
            RigaDettaglioEvasioneCommon rigaDettaglio = null;
            // Evasion numbers restart at 1 for each movement detail. For example, three matches
            // get 1, 2 and 3.
            int nrDettaglioEvasione = 1;
            foreach (var dettaglio in dettagliDaConvertire)
            {
                rigaDettaglio = new RigaDettaglioEvasioneCommon();
                rigaDettaglio.State = EntityState.Added;

                rigaDettaglio.IdDocumento = 0; //Quando inserirò l'oggetto DocumentoRentity, me preoccuperò di mettere il numero corretto
                rigaDettaglio.IdRiga = rigaDest.IdRiga;
                rigaDettaglio.NrDettaglio = newNrDettaglio;
                rigaDettaglio.NrDettaglioMovimentazione = newNrDettaglioMovimentazione;
                rigaDettaglio.NrDettaglioEvasione = nrDettaglioEvasione;

                rigaDettaglio.TipoDocumentoCollegato = this.mEntitySorgente.TipoDocumento;
                // These fields record the source document, row and detail numbers that this
                // evasion detail refers to.
                rigaDettaglio.IdDocumentoCollegato = riga.IdDocumento;
                rigaDettaglio.IdRigaDocumentoCollegato = dettaglio.IdRiga;
                rigaDettaglio.NrDettaglioDocumentoCollegato = dettaglio.NrDettaglio;
                rigaDettaglio.NrDettaglioMovimentazioneDocumentoCollegato = dettaglio.NrDettaglioMovimentazione;
                rigaDettaglio.NrDettaglioEvasioneDocumentoCollegato = dettaglio.NrDettaglioEvasione;

                // The full destination row quantity is used for each match, and the evaded
                // quantities start at zero with the detail open.
                rigaDettaglio.QtaDettaglio = rigaDest.Quantita;
                rigaDettaglio.QtaDettaglioBase = rigaDest.QuantitaBase;
                rigaDettaglio.QtaEvasa = 0;
                rigaDettaglio.QtaEvasaBase = 0;
                rigaDettaglio.QtaCrossAreaEvasa = 0;
                rigaDettaglio.QtaCrossAreaEvasaBase = 0;
                rigaDettaglio.Chiusa = false;

                nrDettaglioEvasione++;

                list.Add(rigaDettaglio);
            }

            // All the details built in this call are appended at once after the loop.
            this.mEntityDestinazione.DettaglioEvasione.AddRange(list);
        }

        /// <summary>
        /// Copies a source row's movement details to a destination row and renumbers
        /// NrDettaglioMovimentazione within each NrDettaglio. For each detail it also builds the
        /// linked evasion details.
        /// </summary>
        protected virtual void ConvertDettagliMovimentazione(RigaDocumentoOperativo rigaDest, RigaDocumentoOperativo riga)
        {
            // Selects the source details of this row only, by both row and document id.
            var dettDocOrigine = this.mEntitySorgente.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && a.IdDocumento == riga.IdDocumento).ToList();

            List<RigaDettaglioMovimentazioneBase> list = new List<RigaDettaglioMovimentazioneBase>();
            RigaDettaglioMovimentazioneBase rigaDettaglio = null;
            // countDettMov counts positions within the current NrDettaglio, and it restarts when
            // the detail number changes.
            int countDettMov = 0;

            //Grazie a questo meccanismo posso settare correttamente il NrDettaglioMovimentazione in base alla riga.
            int nrDettoDettMovOrigine = 0;
            // Any starting value gives 1 for the first sorted item, because both branches of the
            // test below then yield 1.
            if (dettDocOrigine.Count() > 0)
            {
                nrDettoDettMovOrigine = dettDocOrigine[0].NrDettaglio;
            }

            // Sorting makes equal NrDettaglio values consecutive. For example, details 1, 1, 2 get
            // movement numbers 1, 2, 1.
            foreach (var dettMovOrigine in dettDocOrigine.OrderBy(a => a.IdDocumento).ThenBy(a => a.IdRiga).ThenBy(a => a.NrDettaglio).ThenBy(a => a.NrDettaglioMovimentazione))
            {
                rigaDettaglio = new RigaDettaglioMovimentazioneBase();

                if (nrDettoDettMovOrigine == dettMovOrigine.NrDettaglio)
                    countDettMov = countDettMov + 1;
                else
                    countDettMov = 1;

                nrDettoDettMovOrigine = dettMovOrigine.NrDettaglio;

                // The ids are excluded and set below, so the copy points at the destination row,
                // not the source.
                List<string> exclude = new List<string>(new[] { "IdDocumento", "IdRiga" });
                EntityMapper.Copy(dettMovOrigine, rigaDettaglio, exclude);

                rigaDettaglio.IdDocumento = 0; //Quando inserirò l'oggetto DocumentoRentity, me preoccuperò di mettere il numero corretto
                rigaDettaglio.IdRiga = rigaDest.IdRiga;
                rigaDettaglio.State = EntityState.Added;
                rigaDettaglio.NrDettaglioMovimentazione = countDettMov;

                list.Add(rigaDettaglio);

                // Passes the source's old numbers for matching and the new detail's numbers for
                // the links it creates.
                this.ConvertDettagliEvasione(rigaDest, riga, dettMovOrigine.NrDettaglio, rigaDettaglio.NrDettaglio, dettMovOrigine.NrDettaglioMovimentazione, rigaDettaglio.NrDettaglioMovimentazione);
            }

            // The details are appended after the whole row has been processed.
            this.mEntityDestinazione.DettagliMovimentazione.AddRange(list);
        }

        /// <summary>
        /// Inserisce la riga nota 
        /// </summary>
        /// <typeparam name="R"></typeparam>
        protected virtual void InserisciRigaNota<R>() where R : RigaDocumentoOperativo
        {
            // The note is added to the rows before its fields are set, so where it lands depends
            // only on when this method is called.
            R rigaDest = (R)this.mEntityDestinazione.GetRigheDocumento<R>().CreateRow();
            this.mEntityDestinazione.GetRigheDocumento<R>().Add(rigaDest);
            rigaDest.State = EntityState.Added;
            rigaDest.TipoRiga = TipoRigaDocumento.Nota;
            rigaDest.RigaCollegata = -1; //Stuttura non in uso
            // The description uses the reference flags stored by Read, unlike
            // AggiornaCommentoTesta, which reads them again.
            string rifDoc = UtilityGestionale.ComponiRiferimentoDocumento(this.mEntitySorgente.TipoDocumento, this.mEntitySorgente.NumeroDocumento, this.mEntitySorgente.DataDocumento, this.mEntitySorgente.CodiceNumerazione, this.Entity.CodiceNumerazioneInRiferimento, this.Entity.DataDocumentoInRiferimento);
            rigaDest.Descrizione = rifDoc;
        }

        /// <summary>
        /// Inserisce le righe 
        /// </summary>
        /// <typeparam name="R"></typeparam>
        protected virtual void InserisciRighe<R>() where R : RigaDocumentoOperativo
        {
            // The rows come from the source's untyped row collection and are created as R rows, in
            // source order.
            foreach (RigaDocumentoOperativo rigaSorgente in this.mEntitySorgente.GetRigheDocumento())
            {
                this.CreaRigaDocumento<R>(rigaSorgente);
            }
        }

        /// <summary>
        /// Porto il Link in avanti di 1
        /// </summary>
        protected virtual void AggiornaLinkCodArtPadre<R>() where R : RigaDocumentoOperativo
        {
            // Recupero tutte le righe Codice collegate comprese le nota
            var righeCodiceArticoloCollegato = this.mEntityDestinazione.GetRigheDocumento<R>().Where(a => a.TipoRiga == TipoRigaDocumento.Nota && a.RigaCollegata != 0).ToList();

            if (righeCodiceArticoloCollegato != null)
            {
                foreach (R rigaCodiceArticoloCollegato in righeCodiceArticoloCollegato)
                {
                    // Adds one to RigaCollegata on every note row with a non-zero link, as
                    // described in the summary above.
                    rigaCodiceArticoloCollegato.RigaCollegata = rigaCodiceArticoloCollegato.RigaCollegata + 1;
                }
            }

        }

        /// <summary>
        /// Adds one to RigaCollegata on RAEE contribution rows with a non-zero link. It is called
        /// after a note has been placed above the rows.
        /// </summary>
        protected virtual void AggiornaLinkCodArtPadreRAEE<R>() where R : RigaDocumentoOperativo
        {
            //Porto il link in avanti di 1
            // Recupero tutte le righe Codice collegate comprese le nota
            var righeCodiceArticoloCollegato = this.mEntityDestinazione.GetRigheDocumento<R>().Where(a => a.IsContributoRAEE && a.RigaCollegata != 0).ToList();

            if (righeCodiceArticoloCollegato != null)
            {
                foreach (R rigaCodiceArticoloCollegato in righeCodiceArticoloCollegato)
                {
                    // Only links that are not zero are shifted, so rows without a link keep 0.
                    rigaCodiceArticoloCollegato.RigaCollegata = rigaCodiceArticoloCollegato.RigaCollegata + 1;
                }
            }
        }
    }
}
