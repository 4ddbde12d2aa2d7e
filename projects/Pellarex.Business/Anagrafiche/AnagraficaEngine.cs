/*
 * Business engine for master records such as customers, suppliers, leads, agents and carriers,
 * built on the card engine base class. Each read path (new, edit, from entity, from template)
 * first calls the base read and then fills record-specific data: additional parameters, a
 * provisional id, the nation, the CRM activity flag and, for customers, suppliers and leads, the
 * anticipay parameters. On save the base class drives PrepareUpdate, CheckUpdate and Update, which
 * normalise the document-mail rows, validate ids, VAT number and fiscal code, and assign the final
 * id. Virtual hooks let derived engines add their own reading, checks and preparation.
 */
using System;
using System.Linq;
using System.Data;
using System.Text;
using Pellarex.Common;
using Pellarex.Anagrafiche;
using Pellarex.Qualita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Tabelle;
using Pellarex.CRM;


namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Classe di base di tutti gli engines del modulo Anagrafiche
    /// </summary>
    public class AnagraficaEngine : CardEngineBase
    {
        #region Membri privati

        protected ParametriAziendaConti mParametriAziendaDataInfo;

        #endregion

        #region Costruttore"

        /// <summary>
        /// The item name is only passed on to the base card engine.
        /// </summary>
        protected AnagraficaEngine(string item) : base(item)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Casts the base entity on every access, so the engine expects the base to hold an
        /// AnagraficaEntity; any other type throws InvalidCastException.
        /// </summary>
        protected AnagraficaEntity Entity
        {
            get { return (AnagraficaEntity)mBusinessEntity; }
        }

        #endregion

        #region Metodi Read

        /// <summary>
        /// Metodo di lettura per comando di nuovo
        /// </summary>
        /// <returns></returns>
        protected override AbstractCardEntity Read()
        {
            // The base read must run first because every following step reads or writes Entity.
            base.Read();

            //Imposto la tab Dettagli in modifica in base alla nazione selezionata 
            ImpostaAnagraficaInNuovo();

            // Abilita caricamento campi da CRM
            if (LicenseHelper.IsEnabled(ModuliGestionali.CRM))
            {
                ImpostaCRM();
            }

            // Caricamento parametri anticipay
            switch (Entity.TipoAnagrafica)
            {
                // Only customers, suppliers and leads load anticipay data; agents and carriers
                // leave ParametriAnticipay as the base read set it.
                case TipoAnagrafica.Cliente:
                case TipoAnagrafica.Fornitore:
                case TipoAnagrafica.Lead:
                    ImpostaParametriAnticipay();
                    break;
            }

            return Entity;
        }

        /// <summary>
        /// The order matters: the hook for extra parameters runs first, then the provisional id,
        /// then the nation lookup that depends on Entity.Nazione.
        /// </summary>
        protected virtual void ImpostaAnagraficaInNuovo()
        {
            // leggo i parametri aggiuntivi
            this.ReadParametriAggiuntivi();

            // This is a provisional id for display. With last id 120 the new card shows 121, and
            // Update later replaces it with ProssimoIdAnagrafica unless the id is manual or
            // inherited.
            Entity.IdAnagrafica = LeggiUltimoIdAnagrafica() + 1;

            this.ImpostaNazioneEntity();
        }


        /// <summary>
        /// Metodo di lettura per comando di modifica
        /// </summary>
        /// <param name="pkValue">Valore della chiave primaria da caricare</param>
        /// <param name="onlyBrowsing">Determina se si tratta di una modifica o di una visualizzazione</param>
        /// <returns></returns>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // Same sequence as the new-record read, except that the edit hook below replaces the
            // new-id step.
            base.Read(pkValue, onlyBrowsing);

            // Imposto la tab Dettagli in modifica in base alla nazione selezionata
            //imposta anche il flag movimentata
            ImpostaAnagraficaInModifica(onlyBrowsing);

            // Abilita caricamento campi da CRM
            if (LicenseHelper.IsEnabled(ModuliGestionali.CRM))
            {
                ImpostaCRM();
            }

            // Caricamento parametri anticipay
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                case TipoAnagrafica.Fornitore:
                case TipoAnagrafica.Lead:
                    ImpostaParametriAnticipay();
                    break;
            }

            return Entity;
        }

        /// <summary>
        /// Unlike the new-record path, this keeps the loaded id and checks whether the record has
        /// movements, but only when editing, not when browsing.
        /// </summary>
        protected virtual void ImpostaAnagraficaInModifica(bool onlyBrowsing)
        {
            // leggo i parametri aggiuntivi
            this.ReadParametriAggiuntivi();

            if (!onlyBrowsing)
                AnagraficaMovimentata();

            ImpostaNazioneEntity();
        }


        /// <summary>
        /// Lettura a partire da un'entity esterna
        /// </summary>
        /// <param name="entity">Entity esterna contenente i dati</param>
        /// <returns></returns>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            // When copying from another entity, the type flags are forced first, then a fresh id
            // is assigned; this path does not load anticipay parameters.
            base.ReadFromEntity(entity);

            ImpostaFlagTipoAnagrafica();

            this.ImpostaAnagraficaDaEntita();

            this.ImpostaAnagraficaReadFrom();

            if (LicenseHelper.IsEnabled(ModuliGestionali.CRM))
            {
                ImpostaCRM();
            }

            return Entity;
        }

        /// <summary>
        /// Only the new id is applied here; with last id 40 the copied record gets 41.
        /// </summary>
        protected virtual void ImpostaAnagraficaDaEntita()
        {
            ParametriAziendaConti parametriAzienda =
                AlbeTorCommon.GetParametriAziendaConti(base.AlbeTor);

            Entity.IdAnagrafica = LeggiUltimoIdAnagrafica() + 1;
        }

        /// <summary>
        /// Empty hook that derived engines override to adjust a record read from an entity or
        /// template.
        /// </summary>
        protected virtual void ImpostaAnagraficaReadFrom()
        {
        }


        /// <summary>
        /// Lettura a partire da un template
        /// </summary>
        /// <param name="templateName">Nome del template</param>
        /// <returns></returns>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            // A template counts as a new record, so it receives new flags, a new provisional id
            // and a nation.
            base.ReadFromTemplate(templateName);

            ImpostaFlagTipoAnagrafica();

            ImpostaAnagraficaInNuovo();
            
            ImpostaAnagraficaReadFrom();

            if (LicenseHelper.IsEnabled(ModuliGestionali.CRM))
            {
                ImpostaCRM();
            }

            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                case TipoAnagrafica.Fornitore:
                case TipoAnagrafica.Lead:
                    ImpostaParametriAnticipay();
                    break;
            }

            return Entity;
        }

        #endregion

        #region Metodi Update/Delete

        /// <summary>
        /// Aggiunge alla lista i messaggi di errore
        /// </summary>
        /// <param name="messageList"></param>
        protected override void CheckUpdate(MessageList messageList)
        {
            // Base checks run before the record-specific ones, so both add to the same message
            // list.
            base.CheckUpdate(messageList);

            // Verifica dati obbligatori e duplicazioni
            CheckUpdateSpecializzata(messageList);
        }

        /// <summary>
        /// Cancella l'anagrafica
        /// </summary>
        /// <param name="db"></param>
        protected override void Delete(DataDB db)
        {
            // Removes only the row for the current type; the shared card is deleted by base.Delete
            // only when no other role flag remains set.
            DeleteAnagrafica(db, Entity.TipoAnagrafica, Entity.IdAnagrafica);

            if (SoloUnaAnagrafica())
                base.Delete(db);
        }

        protected override void Update(DataDB db)
        {
            // A new id is drawn only for an added record whose id is neither manual nor inherited;
            // every other case, including plain edits, writes the current id back to the counter.
            if (Entity.EntityState == CardEntityState.Added && Entity.Impostazioni.IdAnagraficaManuale == false && !Entity.AnagraficaEreditata)
            {
                // se è un nuovo inserimento e non è un'anagrafica ereditata recupero il nuovo id anagrafica
                Entity.IdAnagrafica = ProssimoIdAnagrafica(db);
                // Runs right after the new id is assigned and before base.Update.
                PropagatePrimaryKey();
            }
            else
                AggiornaSysCounter(db);

            base.Update(db);

            // se è definito aggiorno l'elenco delle email di invio documenti con il nuovo id anagrafica
            UpdateRigheInvioMail(db);
        }

        /// <summary>
        /// Rows are written only for added or modified records with a non-null list, after
        /// PrepareUpdate has numbered them and set their state.
        /// </summary>
        protected virtual void UpdateRigheInvioMail(DataDB db)
        {
            // ExecuteUpdate receives the row list together with a select on the template-rows
            // table.
            if ((Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added) && Entity.RigheInvioMail != null)
                db.ExecuteUpdate(Entity.RigheInvioMail, "select * from STDAnagraficheMailTemplateRighe");
        }

        #endregion

        #region Metodi privati

        /// <summary>
        /// Base preparation runs first, then the specialised hook, then the mail-row cleanup below.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            this.PrepareUpdateSpecializzata();

            // verifica righe invio email per invio documenti
            if (Entity.RigheInvioMail != null)
            {
                // A new row (IdRiga 0) with no send type was never stored, so it is simply
                // dropped.
                Entity.RigheInvioMail.RemoveAll(a => a.IdRiga == 0 && a.TipoInvioMail == TipoInvioMail.Nessuno);

                // A stored row whose send type is set back to none is marked Deleted instead, so
                // the write removes it.
                Entity.RigheInvioMail.Where(a => a.TipoInvioMail == TipoInvioMail.Nessuno).ToList().ForEach(a => a.State = EntityState.Deleted);

                // Every remaining row is bound to the current record id.
                Entity.RigheInvioMail.ForEach(a => a.IdAnagrafica = Entity.IdAnagrafica);

                // Starts at 0 so an empty list gives new rows numbers from 1.
                int maxIdRiga = 0;
                if (Entity.RigheInvioMail.Count > 0) 
                    maxIdRiga = Entity.RigheInvioMail.Max(a => a.IdRiga);

                // New rows continue after the highest IdRiga, which also counts rows marked
                // Deleted. Example: ids {3, 0, 5, 0} become {3, 6, 5, 7}, all new ones marked
                // Added.
                Entity.RigheInvioMail.Where(a => a.IdRiga == 0).ToList().ForEach(a => { a.IdRiga = ++maxIdRiga; a.State = EntityState.Added; });
            }
        }

        /// <summary>
        /// Hook for derived engines; the base version only upper-cases a non-blank fiscal code.
        /// </summary>
        protected virtual void PrepareUpdateSpecializzata()
        {
            // Forzo il codice fiscale in maiuscolo
            if (!String.IsNullOrWhiteSpace(Entity.CodiceFiscale))
            {
                Entity.CodiceFiscale = Entity.CodiceFiscale.ToUpper();
            }
        }

        /// <summary>
        /// Legge i parametri aggiuntivi necessari all'anagrafica in generale
        /// </summary>
        protected virtual void ReadParametriAggiuntivi()
        {

        }

        /// <summary>
        /// Verifica i dati per il salvataggio
        /// </summary>
        /// <param name="messageList"></param>
        protected virtual void CheckUpdateSpecializzata(MessageList messageList)
        {
            // Verifica id anagrafica in caso di anagrafica manuale
            if (Entity.Impostazioni.IdAnagraficaManuale & Entity.EntityState == CardEntityState.Added)
            {
                // The manual-id check runs only on insert and opens its own DataDB from the
                // factory instead of a passed connection.
                DataDB db = DataDBFactory.DBCreate();
                DataTable dt = new DataTable();

                var parameters = new DataParameters();
                parameters.Add(new DataParameter("@idAnagrafica", DataType.Int, Entity.IdAnagrafica));

                StringBuilder sqlCmd = new StringBuilder();

                sqlCmd.Append("SELECT IdAnagrafica, RagioneSociale ");

                // Leads are looked up in the CRM table and every other type in the standard table,
                // so a manual id is only checked against its own table.
                if (Entity.TipoAnagrafica != TipoAnagrafica.Lead)
                    sqlCmd.Append("FROM STDAnagrafiche ");
                else
                    sqlCmd.Append("FROM CRMAnagrafiche ");

                sqlCmd.Append("WHERE idAnagrafica =  @idAnagrafica ");

                db.ExecuteRead(dt, sqlCmd.ToString(), parameters);

                // Any match is a blocking error, and the message shows the business name of the
                // first row found.
                if (dt.Rows.Count > 0)
                    messageList.Add(new MessageItem("L'id Anagrafica {0} è già utilizzato con la ragione sociale {1}",
                        -1, MessageType.Error, new string[] { Entity.IdAnagrafica.ToString(), dt.Rows[0].GetField<string>("RagioneSociale") }));

            }

            // The remaining checks apply only to added or modified records.
            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
            {
                // The data layer is used for the duplicate lookups below.
                AnagraficheDataLayer dl = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");

                // A missing VAT number is a warning except for customers; otherwise, when the
                // nation is Italy, the number is checked for validity.
                if (String.IsNullOrWhiteSpace(Entity.PartitaIva) && Entity.TipoAnagrafica != TipoAnagrafica.Cliente)
                    messageList.Add(new MessageItem("Inserire la Partita I.V.A.", -1, "PartitaIva", MessageType.Warning));
                else if (Entity.NazioneEDI.TipoNazione == TipoNazione.Italia && !UtilityGestionale.IsPartitaIVAOk(Entity.PartitaIva))
                    messageList.Add(new MessageItem("Partita I.V.A. non corretta", -1, "PartitaIva", MessageType.Warning));

                // Within this block, "not Modified" means Added, so a duplicate VAT number is
                // looked for only on insert.
                if (!String.IsNullOrWhiteSpace(Entity.PartitaIva) && Entity.EntityState != CardEntityState.Modified)
                    if (dl.EsisteAnagrafica("PartitaIva", Entity.IdAnagrafica, Entity.PartitaIva, Entity.TipoAnagrafica, Entity.EntityState))
                        messageList.Add(new MessageItem("Esiste già un'anagrafica con la stessa Partita Iva: " + Entity.PartitaIva, -1, "PartitaIva", MessageType.Warning));

                // For Italy a missing fiscal code gives a warning and leaves the method, so the
                // duplicate fiscal-code check below is skipped.
                if (String.IsNullOrWhiteSpace(Entity.CodiceFiscale) && Entity.NazioneEDI.TipoNazione == TipoNazione.Italia)
                {
                    messageList.Add(new MessageItem("Inserire il Codice Fiscale", -1, "CodiceFiscale", MessageType.Warning));
                    // Any messages added earlier in the method stay in the list.
                    return;
                }
                else if (Entity.NazioneEDI.TipoNazione == TipoNazione.Italia && !UtilityGestionale.IsCodiceFiscaleOk(Entity.CodiceFiscale))
                    messageList.Add(new MessageItem("Codice Fiscale non corretto", -1, "CodiceFiscale", Entity.Impostazioni.ControlloCodiceFiscaleBloccante ? MessageType.Error : MessageType.Warning));

                // Unlike the VAT number, duplicate fiscal codes are checked on both insert and
                // edit, passing the id and state to the data layer.
                if (!string.IsNullOrEmpty(Entity.CodiceFiscale))
                    if (dl.EsisteAnagrafica("CodiceFiscale", Entity.IdAnagrafica, Entity.CodiceFiscale, Entity.TipoAnagrafica, Entity.EntityState))
                        messageList.Add(new MessageItem("Esiste già un'anagrafica con il Codice Fiscale: " + Entity.CodiceFiscale, -1, "CodiceFiscale", MessageType.Warning));
            }
        }

        /// <summary>
        /// Uses the db connection passed to Update, so the id is obtained on the same connection as
        /// the save.
        /// </summary>
        protected virtual int ProssimoIdAnagrafica(DataDB db)
        {
            AnagraficheDataLayer dl = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            return dl.ProssimoIdAnagrafica(db);
        }

        /// <summary>
        /// Anticipay data is loaded only with the treasury module licensed; otherwise an empty
        /// parameter object is set.
        /// </summary>
        private void ImpostaParametriAnticipay()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Tesoreria))
            {
                Entity.ParametriAnticipay = AlbeTorCommon.GetParametriAnticipay(base.AlbeTor);
                Entity.UtenteAnticipay = AlbeTorCommon.GetUtenteAutorizzatoAnticipay(base.AlbeTor);

                // Leggo la descrizione della natura giuridica anticipay
                if (!string.IsNullOrEmpty(Entity.DatiAnticipay.NaturaGiuridica))
                {
                    // The description is decoded only when a legal-nature code is present.
                    Entity.DatiAnticipay.DescrizioneNaturaGiuridicaAnticipay =
                        UtilityGestionale.DecodificaNaturaGiuridicaAnticipay(Entity.DatiAnticipay.NaturaGiuridica);
                }
            }
            else
            {
                Entity.ParametriAnticipay = new ParametriAnticipay();
            }
        }

        /// <summary>
        /// Scrive il proximo id anagrafica in DBMetaData
        /// </summary>
        /// <param name="db">DataBase</param>
        protected virtual void AggiornaSysCounter(DataDB db)
        {
            // Passes the current IdAnagrafica to the data layer together with the update's db.
            AnagraficheDataLayer dl = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            dl.AggiornaSysCounter(db, Entity.IdAnagrafica);
        }


        /// <summary>
        /// Reads without a connection argument, unlike ProssimoIdAnagrafica; the read paths add 1
        /// to the result for display.
        /// </summary>
        protected virtual int LeggiUltimoIdAnagrafica()
        {
            AnagraficheDataLayer dl = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            return dl.LeggiUltimoIdAnagrafica();
        }

        /// <summary>
        /// When activity filtering is enabled, the flag depends on whether the current user's
        /// operator has a non-zero ScheduleID; without filtering it is always true.
        /// </summary>
        private void ImpostaCRM()
        {
            if (AlbeTorCommon.GetParametriCRM(base.AlbeTor).GestioneFiltriAttivita)
            {
                var operatore = AlbeTorCRM.GetOperatore(base.AlbeTor,
                    UserContext.Current.User, true, true);
                if (operatore.ScheduleID != 0)
                    Entity.GestioneAttivitaOperatore = true;
                else
                    Entity.GestioneAttivitaOperatore = false;
            }
            else
                Entity.GestioneAttivitaOperatore = true;
        }


        // GESTIONE SPECIFICA NAZIONI
        private void ImpostaNazioneEntity()
        {
            // The nation is looked up from the entity's Nazione code and applied through
            // SetNazione.
            Nazioni nazione = AlbeTorCommon.GetNazione(base.AlbeTor, Entity.Nazione);
            Entity.SetNazione(nazione);
        }

        #endregion

        /// <summary>
        /// Protected so derived engines can remove a type-specific row with an explicit type and
        /// key.
        /// </summary>
        protected void DeleteAnagrafica(DataDB db, TipoAnagrafica tipoAnagrafica, object pkValue)
        {
            AnagraficheDataLayer dl = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            dl.DeleteAnagrafica(db, tipoAnagrafica, pkValue);
        }

        private void AnagraficaMovimentata()
        {
            AnagraficheDataLayer dl = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            // Stores the data layer's result for this type and id on the entity.
            Entity.Movimentata = dl.AnagraficaMovimentata(Entity.TipoAnagrafica, Entity.IdAnagrafica);
        }

        /// <summary>
        /// Returns true when the current type is the only role flagged. Example: a customer with
        /// IsFornitore set returns false, so Delete keeps the shared card.
        /// </summary>
        private bool SoloUnaAnagrafica()
        {
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    return !(Entity.IsFornitore) && !(Entity.IsVettore) && !(Entity.IsAgente);

                case TipoAnagrafica.Fornitore:
                    return !(Entity.IsCliente) && !(Entity.IsVettore) && !(Entity.IsAgente);

                // A lead must have none of the four role flags set.
                case TipoAnagrafica.Lead:
                    return !(Entity.IsCliente) && !(Entity.IsFornitore) && !(Entity.IsVettore) && !(Entity.IsAgente);

                case TipoAnagrafica.Agente:
                    return !(Entity.IsCliente) && !(Entity.IsFornitore) && !(Entity.IsVettore);

                case TipoAnagrafica.Vettore:
                    return !(Entity.IsCliente) && !(Entity.IsFornitore) && !(Entity.IsAgente);

                default:
                    // Types not listed never allow base.Delete.
                    return false;
            }
        }

        /// <summary>
        /// Sets the flag that matches the type and clears the other three; leads keep whatever
        /// flags were copied.
        /// </summary>
        private void ImpostaFlagTipoAnagrafica()
        {
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagrafica.Agente:
                    Entity.IsAgente = true;
                    Entity.IsCliente = false;
                    Entity.IsFornitore = false;
                    Entity.IsVettore = false;
                    break;
                case TipoAnagrafica.Cliente:
                    Entity.IsCliente = true;
                    Entity.IsAgente = false;
                    Entity.IsFornitore = false;
                    Entity.IsVettore = false;
                    break;
                case TipoAnagrafica.Fornitore:
                    Entity.IsFornitore = true;
                    Entity.IsAgente = false;
                    Entity.IsCliente = false;
                    Entity.IsVettore = false;
                    break;
                case TipoAnagrafica.Lead:
                    break;
                case TipoAnagrafica.Vettore:
                    Entity.IsVettore = true;
                    Entity.IsAgente = false;
                    Entity.IsCliente = false;
                    Entity.IsFornitore = false;
                    break;
            }
        }
    }
}
