/*
 * Business engine for customer and supplier records. It extends AnagraficaEngine by overriding its
 * read, setup, save and validation hooks. On read it fills defaults: a new Id, Anticipay
 * parameters, transport-charge flags that depend on the license, and the carrier category. It
 * translates default address and bank ids between the header fields and per-row flags in both
 * directions. When Impostazioni.CreaContoAnagrafiche is on, PrepareUpdateSpecializzata builds the
 * new record's account code, and GenerateLinkedEntity supplies a PianoDeiContiContabileEngine that
 * creates or updates that account. Validation adds warnings and errors to a MessageList and
 * changes no data.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Tabelle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// The base engine drives the protected overrides below; each one calls its base version before
    /// doing its own work.
    /// </summary>
    public class AnagraficaOperativaEngine : AnagraficaEngine
    {
        #region Attributi e proprietà

        /// <summary>
        /// Set only in GenerateLinkedEntity, and only when account creation is enabled; it is the
        /// engine returned in the linked list.
        /// </summary>
        private PianoDeiContiContabileEngine mPianoDeiContiEngine;
        /// <summary>
        /// Account entity that GenerateLinkedEntity loads and fills from the record before handing
        /// mPianoDeiContiEngine to the caller.
        /// </summary>
        private PianoDeiContiContabileEntity mPianoDeiContiEntity;

        ///<summary>
        ///Restituisce la business entity generica stabilita per l'engine
        ///</summary>
        protected AnagraficaOperativaEntity Entity
        {
            // Hard cast of the base entity, so it throws InvalidCastException if the base holds
            // any other entity type.
            get { return (AnagraficaOperativaEntity)mBusinessEntity; }
        }

        #endregion

        #region Costruttori
        ///<summary>
        ///Inizializza il motore con il nome dell'elemento passato come argomento
        ///</summary>
        protected AnagraficaOperativaEngine(string item)
            : base(item)
        {
        }
        #endregion

        /// <summary>
        /// Returns null instead of an empty list when no linked engine applies, that is, when
        /// CreaContoAnagrafiche is off.
        /// </summary>
        protected override List<CardEngineBase> GenerateLinkedEntity()
        {
            List<CardEngineBase> linkedEngine = new List<CardEngineBase>();
            {
                #region Link Anagrafica - Piano Conti

                // With the setting off, no account engine is created and the record must point to
                // an existing account, which CheckUpdateSpecializzata enforces.
                if (Entity.Impostazioni.CreaContoAnagrafiche)
                {
                    mPianoDeiContiEngine = CreateEngine<PianoDeiContiContabileEngine>("PianoDeiConti");
                    // Gives the linked engine a label that identifies it as the automatic account
                    // from the record.
                    mPianoDeiContiEngine.LinkedEngineName = "Creazione automatica conto da Anagrafica";

                    if (Entity.EntityState == CardEntityState.Added)
                    {
                        // For a new record the parent account is Conto up to its last dot, e.g.
                        // "05.01.0042" gives "05.01", which matches the "parent." + suffix shape
                        // built by FormaConto. A Conto without a dot makes Substring throw
                        // ArgumentOutOfRangeException.
                        Common.PianoDeiConti pianoDeiContiGerarchico = AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, Entity.AltriDati.Conto.Substring(0, Entity.AltriDati.Conto.LastIndexOf(".")));
                        // Starts from a blank account entity, then copies the parent's data onto
                        // it so the new account inherits it before the fields below overwrite the
                        // record-specific values.
                        mPianoDeiContiEntity = mPianoDeiContiEngine.ExecuteRead<PianoDeiContiContabileEntity>();
                        EntityMapper.Copy(pianoDeiContiGerarchico, mPianoDeiContiEntity);
                    }
                    else
                    {
                        // For existing or deleted records the current account is re-read by its
                        // code instead of being built from the parent.
                        mPianoDeiContiEntity =
                            (PianoDeiContiContabileEntity)
                                mPianoDeiContiEngine.ExecuteReadRegenerate(Entity.AltriDati.Conto);
                    }

                    // When the record is being deleted, the account entity is left as read, but
                    // the engine is still added to the linked list.
                    if (Entity.EntityState != CardEntityState.Deleted)
                    {
                        mPianoDeiContiEntity.Conto = Entity.AltriDati.Conto;
                        mPianoDeiContiEntity.Descrizione = Entity.RagioneSociale;
                        mPianoDeiContiEntity.TipoConto = TipoConto.Normale;
                        // Every TipoAnagrafica other than Cliente maps to Fornitore.
                        mPianoDeiContiEntity.TipoAnagrafica = Entity.TipoAnagrafica == TipoAnagrafica.Cliente ? TipoAnagraficaOperativa.Cliente : TipoAnagraficaOperativa.Fornitore;
                        mPianoDeiContiEntity.FineValidita = Entity.AltriDati.FineValidita;
                        mPianoDeiContiEntity.MovimentaContabilita = true;
                        // The simplified account is looked up by the full account code, not by the
                        // parent.
                        mPianoDeiContiEntity.SetPianoDeiContiSemplificato(AlbeTorCommon.GetPianoDeiContiSemplificato(base.AlbeTor, Entity.AltriDati.Conto), false);
                    }
                    linkedEngine.Add(mPianoDeiContiEngine);
                }
                #endregion
            }
            return (linkedEngine.Count == 0 ? null : linkedEngine);
        }

        #region Lettura

        /// <summary>
        /// Builds a blank new record: base defaults first, then a fresh Guid string Id, notes
        /// positioned on Documento, Anticipay data, and transport defaults.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();
            Entity.Id = Guid.NewGuid().ToString();
            Entity.AltriDati.PosizioneNote = TipoPosizioneNote.Documento;

            ImpostaParametriAnticipay();

            // With the Trasporti module licensed, new records start with no transport charging and
            // no cost brackets; without it both default to Si.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
            {
                Entity.AltriDati.AddebitaSpeseTrasporto = AddebitaSpeseTrasporto.No;
                Entity.AltriDati.UsaScaglioniCostoTrasporto = UsaScaglioniCostoTrasporto.No;
            }
            else
            {
                Entity.AltriDati.AddebitaSpeseTrasporto = AddebitaSpeseTrasporto.Si;
                Entity.AltriDati.UsaScaglioniCostoTrasporto = UsaScaglioniCostoTrasporto.Si;
            }

            return Entity;
        }

        /// <summary>
        /// A record created from a template gets its own new Id so it does not keep the template's.
        /// The notes and transport defaults set in Read() are not applied here.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.Id = Guid.NewGuid().ToString();
            ImpostaParametriAnticipay();
            return Entity;
        }

        /// <summary>
        /// After loading an existing record, IdCategoriaVettore is derived from the first carrier,
        /// Vettore1; an invalid or missing carrier lookup resets it to 0.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            ImpostaParametriAnticipay();
            var anagraficaVettore = AlbeTorCommon.GetAnagraficaVettore(base.AlbeTor, Entity.AltriDati.Vettore1);
            if (anagraficaVettore.IsValid)
            {
                Entity.IdCategoriaVettore = anagraficaVettore.IdCategoriaVettore;
            }
            else
            {
                Entity.IdCategoriaVettore = 0;
            }

            return Entity;
        }

        /// <summary>
        /// Only refreshes the Anticipay data after the base copies the entity.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            ImpostaParametriAnticipay();
            return Entity;
        }

        /// <summary>
        /// Copies two company accounting parameters into Impostazioni. AziendaIVAPerCassa is later
        /// used as the default for IsInSospensione and in a validation warning.
        /// </summary>
        protected override void ReadParametriAggiuntivi()
        {
            base.ReadParametriAggiuntivi();
            var parametersContabili = AlbeTorCommon.GetParametriAziendaContabili(base.AlbeTor);
            Entity.Impostazioni.AziendaIVAPerCassa = parametersContabili.AziendaIVAPerCassa;
            Entity.Impostazioni.GestisciPrimeNoteInfragruppo = parametersContabili.GestisciPrimeNoteInfragruppo;
        }
        #endregion

        #region Impostazioni

        /// <summary>
        /// With account creation on, Conto is reset to the parent account ContoAppartenenza;
        /// FormaConto appends the record's suffix to it at save time.
        /// </summary>
        protected override void ImpostaAnagraficaDaEntita()
        {
            base.ImpostaAnagraficaDaEntita();
            if (Entity.Impostazioni.CreaContoAnagrafiche)
            {
                Entity.AltriDati.Conto = Entity.Impostazioni.ContoAppartenenza;
            }
            // Elimino le eventuali righe listini con tipolistino CLIENTE/FORNITORE
            foreach (var riga in Entity.RigheListini.ToList())
            {
                if (riga.TipoListino == TipoListino.AnagraficoCliente || riga.TipoListino == TipoListino.AnagraficoFornitore)
                {
                    Entity.RigheListini.Remove(riga);
                }
            }
        }

        /// <summary>
        /// Conto falls back to ContoAppartenenza only when empty, so a value already set is kept.
        /// IVA suspension starts equal to the company's cash-basis VAT flag.
        /// </summary>
        protected override void ImpostaAnagraficaInNuovo()
        {
            base.ImpostaAnagraficaInNuovo();
            if (string.IsNullOrEmpty(Entity.AltriDati.Conto))
            {
                Entity.AltriDati.Conto = Entity.Impostazioni.ContoAppartenenza;
            }
            Entity.AltriDati.IsInSospensione = Entity.Impostazioni.AziendaIVAPerCassa;
        }

        /// <summary>
        /// Turns the header's default ids into IndirizzoDefault and BancaDefault flags on the rows,
        /// for editing. PrepareUpdateSpecializzata performs the reverse mapping on save.
        /// </summary>
        protected override void ImpostaAnagraficaInModifica(bool onlyBrowsing)
        {
            base.ImpostaAnagraficaInModifica(onlyBrowsing);
            //Ricavo il/gli indirizzo/i di default per Fatturazione o Spedizione merce
            var indirizziDefault =
                Entity.RigheIndirizzi.Cast<RigaIndirizzi>()
                      .Where(
                          riga =>
                          ((riga.TipoIndirizzo == TipoIndirizzo.SpedizioneMerce &&
                            riga.IdIndirizzo == Entity.AltriDati.IndirizzoSpedizioneMerceDefault) ||
                           (riga.TipoIndirizzo == TipoIndirizzo.Fatturazione &&
                            riga.IdIndirizzo == Entity.AltriDati.IndirizzoSpedizioneFatturaDefault)));
            if (indirizziDefault.Count() != 0)
            {
                foreach (var riga in indirizziDefault)
                {
                    riga.IndirizzoDefault = true;
                }
            }

            //Ricavo la banca di default
            IEnumerable<RigaBanche> bancaDefault =
                Entity.RigheBanche.Cast<RigaBanche>().Where(riga => riga.IdBanca == Entity.AltriDati.BancaDefault);
            if (bancaDefault.Count() != 0)
            {
                foreach (var riga in bancaDefault)
                {
                    riga.BancaDefault = true;
                }
            }

            // NumeroBlocco 0 means no block, and MessaggioBloccante is then left as it is.
            // Otherwise it is true only when the block type is found and is marked blocking.
            if (Entity.AltriDati.NumeroBlocco != 0)
            {
                var infoBlocco = AlbeTorCommon.GetTipoBlocco(base.AlbeTor, Entity.TipoAnagrafica,
                                                                Entity.AltriDati.NumeroBlocco);
                if (infoBlocco.IsValid)
                {
                    Entity.MessaggioBloccante = infoBlocco.Bloccante;
                }
                else
                {
                    Entity.MessaggioBloccante = false;
                }
            }
        }

        /// <summary>
        /// Writes the row flags back to the header. Both address defaults and the bank default are
        /// zeroed first, so a type with no flagged row ends up as 0.
        /// </summary>
        protected override void PrepareUpdateSpecializzata()
        {
            base.PrepareUpdateSpecializzata();

            // Salvo il numero di riga dell'indirizzo/i di default per il campo IndirizzoSpedizioneDefault in testata
            Entity.AltriDati.IndirizzoSpedizioneMerceDefault = 0;
            Entity.AltriDati.IndirizzoSpedizioneFatturaDefault = 0;
            // If several rows of the same type are flagged, the last one enumerated wins; e.g.
            // shipping rows 2 and 5 both flagged store 5.
            foreach (RigaIndirizzi riga in Entity.RigheIndirizzi.Where(a => a.IndirizzoDefault))
            {
                if(riga.TipoIndirizzo == TipoIndirizzo.SpedizioneMerce)
                    Entity.AltriDati.IndirizzoSpedizioneMerceDefault = (short)riga.IdIndirizzo;

                if (riga.TipoIndirizzo == TipoIndirizzo.Fatturazione)
                    Entity.AltriDati.IndirizzoSpedizioneFatturaDefault = (short)riga.IdIndirizzo;
            }
            // Salvo il numero di riga della banca di default per il campo IdBanca in testata
            Entity.AltriDati.BancaDefault = 0;
            // As with addresses, the last flagged bank row wins, and 0 remains when none is
            // flagged.
            foreach (RigaBanche riga in Entity.RigheBanche.Where(a => a.BancaDefault))
            {
                Entity.AltriDati.BancaDefault = riga.IdBanca;
            }

            // The account code is built only for new records. At this point Conto holds the parent
            // set in ImpostaAnagraficaDaEntita or ImpostaAnagraficaInNuovo.
            if (Entity.Impostazioni.CreaContoAnagrafiche && Entity.EntityState == CardEntityState.Added)
            {
                FormaConto();
            }

            //Imposto il tipo anagrafica in modo da filtrare chiave e tipo
            foreach (RigaListinoAnagrafica riga in Entity.RigheListini)
            {
                // Each price-list row is stamped with the record's type so that, per the comment
                // above, rows are filtered by both key and type.
                riga.TipoAnagrafica = Entity.TipoAnagrafica;
            }
        }

        /// <summary>
        /// After the base deletion, removes the mail template rows tied to each deleted reference
        /// row and each deleted address row, one parameterized command per row.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);

            var query = new StringBuilder();
            DataParameters parameters = new DataParameters();

            //Template Gruppo Riferimento
            foreach (var riga in Entity.RigheRiferimenti.GetDeleted())
            {
                // Parameters are recreated for each row so values from the previous iteration are
                // not carried over; the query text is cleared for the same reason.
                parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, riga.IdAnagrafica));
                parameters.Add(new DataParameter("@IdRiferimento", DataType.Int, riga.IdRiferimento));
                query.Clear();
                query.Append("DELETE STDAnagraficheMailTemplateRighe WHERE IdAnagrafica = @IdAnagrafica AND IdRiferimento = @IdRiferimento ");
                db.ExecuteCommand(query.ToString(), parameters);
            }

            // Template Indirizzi
            foreach (var riga in Entity.RigheIndirizzi.GetDeleted())
            {
                parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, riga.IdAnagrafica));
                parameters.Add(new DataParameter("@IdIndirizzo", DataType.Int, riga.IdIndirizzo));
                query.Clear();
                query.Append("DELETE STDAnagraficheMailTemplateRighe WHERE IdAnagrafica = @IdAnagrafica AND IdIndirizzo = @IdIndirizzo ");
                db.ExecuteCommand(query.ToString(), parameters);
            }
        }

        /// <summary>
        /// Exposes the account code in the data bag under the key "AltriDatiConto".
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);
            dataBag.Add("AltriDatiConto", Entity.AltriDati.Conto);
        }

        #endregion

        #region Validazione

        /// <summary>
        /// For customers and suppliers only, warns when the contra account has a currency that
        /// differs from the record's. A contra account with a blank CodDivisa never warns.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente || Entity.TipoAnagrafica == TipoAnagrafica.Fornitore)
            {
                Common.PianoDeiConti detailPianoDeiConti = AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, Entity.AltriDati.Contropartita);
                if (!String.IsNullOrWhiteSpace(detailPianoDeiConti.CodDivisa) && detailPianoDeiConti.CodDivisa != Entity.Divisa)
                {
                    messageList.Add(new MessageItem("Il conto di contropartita ha una divisa differente da quella dell'anagrafica.", -1, MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// Row and account checks run only for Added or Modified records; any other state adds
        /// nothing beyond the base checks.
        /// </summary>
        protected override void CheckUpdateSpecializzata(MessageList messageList)
        {
            base.CheckUpdateSpecializzata(messageList);

            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    //Indirizzi
                    var rulesIndirizzi = new RowValidations()
                    {
                        new RowValidation<RigaIndirizzi>()
                        {
                            // An address row is flagged as soon as any one of company name,
                            // address or city is blank.
                            Predicate = (a => string.IsNullOrWhiteSpace(a.RagioneSociale) || string.IsNullOrWhiteSpace(a.Indirizzo) || string.IsNullOrWhiteSpace(a.Citta)),
                            Message = ((row, pos) => new MessageItem("Indirizzi Riga {0}: Mancano i dati essenziali per l'identificazione dell' indirizzo, controllare che siano valorizzati: Ragione Sociale, Indirizzo, Città", -1, MessageType.Warning, pos))
                        }
                    };
                    Entity.RigheIndirizzi.CheckValidationRules(rulesIndirizzi, messageList);

                    //Riferimenti
                    var rulesRiferimenti = new RowValidations()
                    {
                        new RowValidation<RigaRiferimenti>()
                        {
                            // A reference row is flagged only when every listed contact field is
                            // blank and the birth date is null, so one filled field is enough to
                            // pass.
                            Predicate = (a => string.IsNullOrWhiteSpace(a.Cognome) && string.IsNullOrWhiteSpace(a.Nome) && string.IsNullOrWhiteSpace(a.Telefono1) && string.IsNullOrWhiteSpace(a.Telefono2) && string.IsNullOrWhiteSpace(a.Fax) && string.IsNullOrWhiteSpace(a.Cellulare) && a.DataNascita.IsNullDate() && string.IsNullOrWhiteSpace(a.Mail) ),
                            Message = ((row, pos) => new MessageItem("Riferimenti Riga {0}: Mancano dati essenziali per l'identificazione del Riferimento, controllare che siano valorizzati: Cognome, Nome, Telefono 1", -1, MessageType.Warning, pos))
                        }
                    };
                    Entity.RigheRiferimenti.CheckValidationRules(rulesRiferimenti, messageList);

                    //Banche
                    var rulesBanche = new RowValidations()
                    {
                        new RowValidation<RigaBanche>()
                        {
                            // A bank row is flagged when either its description or its branch is
                            // blank.
                            Predicate = (a => string.IsNullOrWhiteSpace(a.Descrizione) || string.IsNullOrWhiteSpace(a.Agenzia)),
                            Message = ((row, pos) => new MessageItem("Banche Riga {0}: Mancano i dati essenziali per l'identificazione della Banca, controllare che siano valorizzati: Descrizione, Agenzia", -1, MessageType.Warning, pos))
                        }
                    };
                    Entity.RigheBanche.CheckValidationRules(rulesBanche, messageList);

                    //Profilazioni
                    // controllo che non possano esserci righe di profilazioni duplicate
                    var query = Entity.RigheProfilazione
                        .GroupBy(righeProfilzione => new { righeProfilzione.IdAnagrafica, righeProfilzione.Tipologia, righeProfilzione.Famiglia, righeProfilzione.Profilazione, righeProfilzione.Valutazione })
                        .Where(righeDuplicate => righeDuplicate.Count() > 1)
                        .Select(righeDuplicate => new { Total = righeDuplicate.Count() });

                    if (query.Count() > 0)
                    {
                        messageList.Add(new MessageItem("Esistono delle righe di profilazioni duplicate.", -1, MessageType.Error));
                    }

                    //Controlli Anagrafica
                    if (Entity.EntityState != CardEntityState.None && !String.IsNullOrWhiteSpace(Entity.AltriDati.VecchioCodice))
                    {
                        CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
                        // Checks through the data layer whether another record of the same type
                        // already uses VecchioCodice, passing IdAnagrafica; a match yields a
                        // warning tied to that field.
                        if (CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer").TrovaVecchioCodice(Entity.TipoAnagrafica, Entity.IdAnagrafica, Entity.AltriDati.VecchioCodice))
                        {
                            messageList.Add(new MessageItem("Il Vecchio Codice indicato è già presente in anagrafica", -1,"Anagrafica.VecchioCodice", MessageType.Warning));
                        }
                    }

                    //Controlli sugli articoli doppi nei listini anagrafica
                    if (!Entity.WarningOff)
                    {
                        List<int> idListini = Entity.RigheListini.Cast<RigaListinoAnagrafica>().Select(riga => riga.IdListino).ToList();

                        if (idListini.Count != 0)
                        {
                            MessageList messageListDuplicati = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer").ArticoliDuplicatiInListini(Entity.IdAnagrafica, idListini);
                            //se ci sono problemi aggiungo il messaggio....
                            if (messageListDuplicati.Count != 0)
                            {
                                messageList.Add(messageListDuplicati);
                            }
                        }
                    }

                    // Per una controparte soggetta a I.V.A. differita controllo che non vi sia una condizione di pagamento con chiusura automatica delle scadenze
                    if (Entity.AltriDati.IsInSospensione)
                    {
                        CondizionePagamento condizionePagamento;

                        // Controllo CONDIZIONE DI PAGAMENTO
                        if (!string.IsNullOrWhiteSpace(Entity.AltriDati.CondizionePagamento))
                        {
                            condizionePagamento = AlbeTorCommon.GetCondizionePagamento(this.AlbeTor, Entity.AltriDati.CondizionePagamento);
                            if (condizionePagamento.IsValid && condizionePagamento.ChiusuraAutomaticaScadenze)
                            {
                                messageList.Add(new MessageItem("Non è possibile inserire una condizione di pagamento con chiusura automatica su una controparte soggetta a I.V.A. Differita", -1, "AltriDati.CondizionePagamento", MessageType.Error));
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(Entity.AltriDati.CondizionePagamentoNoteCredito))
                        {
                            // Controllo CONDIZIONE DI PAGAMENTO
                            condizionePagamento = AlbeTorCommon.GetCondizionePagamento(this.AlbeTor, Entity.AltriDati.CondizionePagamentoNoteCredito);
                            if (condizionePagamento.IsValid && condizionePagamento.ChiusuraAutomaticaScadenze)
                            {
                                messageList.Add(new MessageItem("Non è possibile inserire una condizione di pagamento per note di credito con chiusura automatica su una controparte soggetta a I.V.A. Differita", -1, "AltriDati.CondizionePagamentoNoteCredito", MessageType.Error));
                            }
                        }
                    }

                    //Controllo sul Conto Piano dei conti
                    if (Entity.Impostazioni.CreaContoAnagrafiche)
                    {
                        messageList.Add(new MessageItem("Verrà generato il Conto {0}", -1, MessageType.Warning, Entity.AltriDati.Conto));
                    }
                    else
                    {
                        var pianoDeiConti = Common.AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, Entity.AltriDati.Conto);
                        if (pianoDeiConti.IsValid)
                        {
                            if (pianoDeiConti.TipoContoContabile == TipoConto.Mastro)
                            {
                                messageList.Add(new MessageItem("Impossibile selezionare per l'anagrafica un conto che sia di tipo Mastro.", -1, MessageType.Error));
                            }
                            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente && pianoDeiConti.TipoAnagrafica != TipoAnagraficaOperativa.Cliente)
                            {
                                messageList.Add(new MessageItem("Impossibile selezionare per l'anagrafica di tipo Cliente un conto che non sia dello stesso tipo.", -1, MessageType.Error));
                            }
                            if (Entity.TipoAnagrafica == TipoAnagrafica.Fornitore && pianoDeiConti.TipoAnagrafica != TipoAnagraficaOperativa.Fornitore)
                            {
                                messageList.Add(new MessageItem("Impossibile selezionare per l'anagrafica di tipo Fornitore un conto che non sia dello stesso tipo.", -1, MessageType.Error));
                            }
                        }
                        else
                        {
                            messageList.Add(new MessageItem("Selezionare un Codice Conto.", -1, MessageType.Error));
                        }
                    }

                    //Controllo sul Conto Contropartita
                    var detailPianoDeiContiContropartita = Common.AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, Entity.AltriDati.Contropartita);
                    if (detailPianoDeiContiContropartita.IsValid && detailPianoDeiContiContropartita.TipoAnagrafica != TipoAnagraficaOperativa.Altro)
                    {
                        messageList.Add(new MessageItem("Impossibile selezionare per l'anagrafica un conto che non sia di tipo Altro.", -1, MessageType.Error));
                    }

                    //Controllo su se l'anagrafica è in IVA Differitae l'azienda è per cassa
                    if (Entity.Impostazioni.AziendaIVAPerCassa && !Entity.AltriDati.IsInSospensione)
                    {
                        messageList.Add(new MessageItem("Azienda soggetta ad IVA per cassa ma anagrafica non indicata come esigibilità IVA differita", -1, MessageType.Warning));
                    }

                    break;
            }
        }

        #endregion

        #region Metodi privati

        /// <summary>
        /// Builds the code as parent + "." + IdAnagrafica, padded or cut to fill the mask length.
        /// E.g. mask length 10 and Conto "05.01": prefix "05.01." leaves 4, so id 42 gives
        /// "05.01.0042" and id 123456 keeps its last four digits, giving "05.01.3456".
        /// </summary>
        private void FormaConto()
        {
            string sConto = Entity.IdAnagrafica.ToString();
            string sContoApp = Entity.AltriDati.Conto + ".";
            int iLunghezzaRestante = CurrentUserContext.MaskConto(UserContext.Current).Length - sContoApp.Length;
            if (sConto.Length > iLunghezzaRestante)
                sConto = sConto.Substring(sConto.Length - iLunghezzaRestante);

            sConto = sConto.PadLeft(iLunghezzaRestante, '0'); 
            Entity.AltriDati.Conto = sContoApp + sConto;
        }

        /// <summary>
        /// Anticipay data is filled only when the Tesoreria module is licensed: parameters, the
        /// authorized user, and a description of the legal nature when a code is present. Without
        /// the license ParametriAnticipay is reset to an empty instance and UtenteAnticipay is left
        /// unchanged.
        /// </summary>
        private void ImpostaParametriAnticipay()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Tesoreria))
            {
                Entity.ParametriAnticipay = AlbeTorCommon.GetParametriAnticipay(base.AlbeTor);
                Entity.UtenteAnticipay = AlbeTorCommon.GetUtenteAutorizzatoAnticipay(base.AlbeTor);

                if (!string.IsNullOrEmpty(Entity.DatiAnticipay.NaturaGiuridica))
                {
                    Entity.DatiAnticipay.DescrizioneNaturaGiuridicaAnticipay = UtilityGestionale.DecodificaNaturaGiuridicaAnticipay(Entity.DatiAnticipay.NaturaGiuridica);
                }
            }
            else
            {
                Entity.ParametriAnticipay = new ParametriAnticipay();
            }
        }
            #endregion
        }
    }
