/*
 * Builds and checks CRM opportunity cards. It fills in defaults when a card is created new,
 * loaded, copied from another entity or made from a template. Each Read overload calls the base
 * reader first and then layers on company sales settings, CRM parameters, the currency exchange
 * and the logged-in user's calendar operator. Saving goes through CheckUpdate (counterpart change
 * and block checks), then PrepareUpdate, which writes an HTML change description onto the entity,
 * then Update, which appends that description as a timeline event on the same DataDB. All steps
 * share state only through the entity held by the base class.
 */
using System;
using System.Data;
using System.Net;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.CRM
{
	/// <summary>
	/// Card engine for opportunities: every override reads and writes the OpportunitaEntity held by
	/// the base class, and looks up settings through AlbeTorCommon and AlbeTorCRM each time a card
	/// is read or checked.
	/// </summary>
	public class OpportunitaEngine : CardEngineBase
    {
        #region ctor

        /// <summary>
        /// Protected, so code outside the class hierarchy cannot call it directly; the item string
        /// is passed unchanged to the base engine.
        /// </summary>
        protected OpportunitaEngine(string item)
            : base(item)
		{
		}

		#endregion ctor
       
        #region Protected Properties

        /// <summary>
        /// Typed view of the base entity, cast again on every access; the cast throws if the base
        /// holds an entity of another type, so all members here assume an OpportunitaEntity.
        /// </summary>
        protected OpportunitaEntity Entity
		{
			get { return (OpportunitaEntity)mBusinessEntity; }
        }

        #endregion Protected Properties

        #region Protected Methods

        /// <summary>
        /// Defaults for a brand-new card; base.Read runs first so the entity exists before any
        /// field is stamped, and the base's values are then overwritten where this method assigns
        /// them.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            // Genera GUID
            Entity.Id = Guid.NewGuid().ToString();
            // Both dates start on the user context's application date rather than the system
            // clock, so a new opportunity begins and ends on the same day until edited.
            Entity.DataInizio = UserContext.Current.DataApplicazione;
            Entity.DataFine = UserContext.Current.DataApplicazione;
            // No counterpart yet, so ImpostaControparte is not called here and CodiceUnivoco stays
            // unset.
            Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Nessuno;
            // Shown number is the current SysCounters value plus one, read without advancing the
            // counter: a counter of 41 shows 42, and a missing counter row gives 1.
            Entity.IdOpportunita = this.LeggiUltimoIdOpportunita() + 1;
            this.ImpostaParametriAzienda();

            // Only when the base left no currency is the default exchange applied; a currency
            // already set by base.Read is kept as it is.
            if (string.IsNullOrWhiteSpace(Entity.Divisa))
            {
                Common.Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor);
                Entity.SetCambio(cambio);
            }

            // Proprietà di default
            Entity.CodiceProprieta = "POFV";
            // The fixed property code "POFV" is looked up in the active-cycle document family, and
            // prices count as VAT-inclusive only when that property's unit value type is Ivato.
            ProprietaDocumentoOperativo proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(this.AlbeTor, TipoFamigliaDocumento.CicloAttivo, Entity.CodiceProprieta);
            Entity.ValoreUnitarioIvato = proprieta.TipoValoreUnitario == TipoValoreUnitario.Ivato;


            // Impostazione valori di default ---------------------------
            ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(this.AlbeTor);
            // Pipeline and state come from the CRM parameters, and the state chosen here drives
            // the open or closed choice below.
            Entity.IdPipeline = parametriCRM.IdPipelineDefault;
            Entity.IdStatoOpportunita = parametriCRM.IdStatoOpportunitaDefault;

            // Must run before the operator block: it sets GestioneAttivitaOperatore from the same
            // parameters, independently of the GestioneFiltriAttivita field assigned afterwards.
            this.ImpostaGestioneAttivita(parametriCRM);

            StatoOpportunita stato = AlbeTorCRM.GetStatoOpportunita(this.AlbeTor, Entity.IdStatoOpportunita);
            // Closure follows the default state's ChiudiOpportunita flag, so a default state that
            // closes opportunities makes every new card start as Chiusa.
            if (stato.ChiudiOpportunita)
            {
                Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Chiusa;
            }
            else
            {
                Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
            }
            Entity.GestioneFiltriAttivita = parametriCRM.GestioneFiltriAttivita;

            // Calendar operator for the logged-in user; the same lookup with the same flags is
            // repeated in every Read variant and in ImpostaGestioneAttivita.
            OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(this.AlbeTor, UserContext.Current.User, true, true);
            Entity.Operatore = operatore.Operatore;

            // The card's own ScheduleID is kept only when the operator has a code; otherwise it is
            // forced to 0, while ScheduleIDUtenteLogin below always takes the operator's value.
            if (!string.IsNullOrWhiteSpace(Entity.Operatore))
            {
                Entity.ScheduleID = operatore.ScheduleID;
            }
            else
            {
                Entity.ScheduleID = 0;
            }

            Entity.ScheduleIDUtenteLogin = operatore.ScheduleID;

            // Di default è sempre abilitato
            Entity.AttivitaPerAltri = true;
            // Outcome: filters off gives true; filters on with ScheduleID above 0 gives the
            // operator's own flag; filters on otherwise gives false. This overload tests
            // ScheduleID, so an operator with a blank code but a positive schedule still gets
            // false under filters.
            if (Entity.ScheduleID > 0)
            {
                if (Entity.GestioneFiltriAttivita)
                {
                    Entity.AttivitaPerAltri = operatore.AttivitaPerAltri;
                }
            }
            else if (Entity.GestioneFiltriAttivita)
            {
                Entity.AttivitaPerAltri = false;
            }

            return Entity;
        }

        /// <summary>
        /// Virtual so derived engines can change how activity management is decided. With filters
        /// off the operator always manages activities; with filters on, only when the user's
        /// operator has a non-zero ScheduleID, so a negative value also counts as managing.
        /// </summary>
        protected virtual void ImpostaGestioneAttivita(ParametriCRM parametriCRM)
        {
            Entity.GestioneAttivitaOpportunita = parametriCRM.GestioneAttivitaOpportunita;
            if (parametriCRM.GestioneFiltriAttivita)
            {
                OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(this.AlbeTor, UserContext.Current.User, true, true);
                if (operatore.ScheduleID != 0)
                {
                    Entity.GestioneAttivitaOperatore = true;
                }
                else
                {
                    Entity.GestioneAttivitaOperatore = false;
                }
            }
            else
            {
                Entity.GestioneAttivitaOperatore = true;
            }
            Entity.EtichettaOpportunita = parametriCRM.EtichettaOpportunita;
        }

        /// <summary>
        /// Loads a stored card: unlike the other overloads it keeps the stored number, pipeline,
        /// state, Operatore and ScheduleID, and only refreshes settings, the exchange rate and the
        /// login-dependent flags.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            this.ImpostaParametriAzienda();

            // With no stored currency the default exchange is used; otherwise the rate is fetched
            // for that currency on DataInizio, so the rate depends on the opportunity's start date
            // rather than today.
            if (string.IsNullOrWhiteSpace(Entity.Divisa))
            {
                Common.Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor);
                Entity.SetCambio(cambio);
            }
            else
            {
                Common.Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor, Entity.Divisa, Entity.DataInizio);
                Entity.SetCambio(cambio);
            }
            // Impostazione valori di default ---------------------------
            ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(this.AlbeTor);
            // Filters are re-read from the current parameters on each load, so a change in CRM
            // settings also affects cards saved earlier.
            Entity.GestioneFiltriAttivita = parametriCRM.GestioneFiltriAttivita;
            this.ImpostaGestioneAttivita(parametriCRM);

            OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(this.AlbeTor, UserContext.Current.User, true, true);
            // Only the login schedule is refreshed; the stored ScheduleID of the card's own
            // operator is left untouched.
            Entity.ScheduleIDUtenteLogin = operatore.ScheduleID;

            // Di default è sempre abilitato
            Entity.AttivitaPerAltri = true;
            // Same outcome as in Read(), but decided by the logged-in user's schedule, since the
            // card's stored operator may be someone else.
            if (Entity.ScheduleIDUtenteLogin > 0)
            {
                if (Entity.GestioneFiltriAttivita)
                {
                    Entity.AttivitaPerAltri = operatore.AttivitaPerAltri;
                }
            }
            else if (Entity.GestioneFiltriAttivita)
            {
                Entity.AttivitaPerAltri = false;
            }

            // Refreshes the category from the current counterpart record so it follows later
            // changes to that record.
            this.ImpostaControparte();

            return Entity;
        }

        /// <summary>
        /// Copy of another entity treated as a new card: number, pipeline and state are reset to
        /// defaults while the copied currency, dates and counterpart are kept. The Id is not
        /// regenerated and Operatore is not reassigned here.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            // Impostazione valori di default ---------------------------
            ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(this.AlbeTor);
            Entity.IdPipeline = parametriCRM.IdPipelineDefault;
            Entity.IdStatoOpportunita = parametriCRM.IdStatoOpportunitaDefault;
            // Same preview rule as in Read(): counter plus one, with SysCounters left unchanged.
            Entity.IdOpportunita = this.LeggiUltimoIdOpportunita() + 1;

            this.ImpostaGestioneAttivita(parametriCRM);

            // Closure is taken from the default state just assigned, not from the copied one.
            StatoOpportunita stato = AlbeTorCRM.GetStatoOpportunita(this.AlbeTor, Entity.IdStatoOpportunita);
            if (stato.ChiudiOpportunita)
            {
                Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Chiusa;
            }
            else
            {
                Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
            }

            // A copied currency gets its rate on the copied DataInizio; with none, the default
            // exchange applies.
            if (string.IsNullOrWhiteSpace(Entity.Divisa))
            {
                Common.Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor);
                Entity.SetCambio(cambio);
            }
            else
            {
                Common.Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor, Entity.Divisa, Entity.DataInizio);
                Entity.SetCambio(cambio);
            }

            OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(this.AlbeTor, UserContext.Current.User, true, true);
            Entity.ScheduleIDUtenteLogin = operatore.ScheduleID;

            // Di default è sempre abilitato
            Entity.AttivitaPerAltri = true;
            // GestioneFiltriAttivita is not assigned in this overload, so this test uses whatever
            // value the base copy left on the entity.
            if (Entity.ScheduleIDUtenteLogin > 0)
            {
                if (Entity.GestioneFiltriAttivita)
                {
                    Entity.AttivitaPerAltri = operatore.AttivitaPerAltri;
                }
            }
            else if (Entity.GestioneFiltriAttivita)
            {
                Entity.AttivitaPerAltri = false;
            }

            // Category is looked up again for the copied counterpart rather than trusted from the
            // source entity.
            this.ImpostaControparte();

            return Entity;
        }

        /// <summary>
        /// New card from a saved template: applies the same defaults as a copy, then gives the card
        /// a fresh GUID and the current user as operator, and builds CodiceUnivoco when the
        /// template carries a counterpart without one.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            // Impostazione valori di default ---------------------------
            ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(this.AlbeTor);
            Entity.IdPipeline = parametriCRM.IdPipelineDefault;
            Entity.IdStatoOpportunita = parametriCRM.IdStatoOpportunitaDefault;
            // Number is a preview (counter plus one), so two cards built before either is saved
            // show the same value.
            Entity.IdOpportunita = this.LeggiUltimoIdOpportunita() + 1;

            this.ImpostaGestioneAttivita(parametriCRM);

            StatoOpportunita stato = AlbeTorCRM.GetStatoOpportunita(this.AlbeTor, Entity.IdStatoOpportunita);
            if (stato.ChiudiOpportunita)
            {
                Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Chiusa;
            }
            else
            {
                Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
            }

            if (string.IsNullOrWhiteSpace(Entity.Divisa))
            {
                Common.Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor);
                Entity.SetCambio(cambio);
            }
            else
            {
                Common.Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor, Entity.Divisa, Entity.DataInizio);
                Entity.SetCambio(cambio);
            }

            // Genera GUID
            Entity.Id = Guid.NewGuid().ToString();


            // Operator fields are reassigned so the card belongs to the current user, not to
            // whoever saved the template.
            OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(this.AlbeTor, UserContext.Current.User, true, true);
            Entity.Operatore = operatore.Operatore;

            if (!string.IsNullOrWhiteSpace(Entity.Operatore))
            {
                Entity.ScheduleID = operatore.ScheduleID;
            }
            else
            {
                Entity.ScheduleID = 0;
            }

            Entity.ScheduleIDUtenteLogin = operatore.ScheduleID;

            // Di default è sempre abilitato
            Entity.AttivitaPerAltri = true;
            // Tests ScheduleIDUtenteLogin as in the load path; the filters flag is whatever the
            // template left, since it is not reassigned here.
            if (Entity.ScheduleIDUtenteLogin > 0)
            {
                if (Entity.GestioneFiltriAttivita)
                {
                    Entity.AttivitaPerAltri = operatore.AttivitaPerAltri;
                }
            }
            else if (Entity.GestioneFiltriAttivita)
            {
                Entity.AttivitaPerAltri = false;
            }


            // Category must be set before the code block below, which only reads the counterpart
            // id and type.
            this.ImpostaControparte();


            // Code is a type letter followed by the id: a Cliente with id 1234 becomes "C1234", a
            // Lead with id 56 becomes "L56". Any other type, such as Nessuno, leaves the field
            // empty, and an existing code is never overwritten.
            if (Entity.IdAnagrafica != 0 && string.IsNullOrWhiteSpace(Entity.CodiceUnivoco))
            {
                switch (Entity.TipoAnagrafica)
                {
                    case TipoAnagraficaClienteFornitoreLeads.Cliente:
                        Entity.CodiceUnivoco = "C" + Entity.IdAnagrafica.ToString();
                        break;
                    case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                        Entity.CodiceUnivoco = "F" + Entity.IdAnagrafica.ToString();
                        break;
                    case TipoAnagraficaClienteFornitoreLeads.Lead:
                        Entity.CodiceUnivoco = "L" + Entity.IdAnagrafica.ToString();
                        break;
                    default:
                        break;
                }
            }

            return Entity;
        }

        /// <summary>
        /// Copies the counterpart's category onto the card. Ids of 0 or less are skipped, leads are
        /// read from the leads registry, and every other type, Fornitore included, is read as a
        /// customer.
        /// </summary>
        protected void ImpostaControparte()
        {
            if (Entity.IdAnagrafica > 0)
            {
                IAnagrafica anagrafica = null;
                if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
                {
                    anagrafica = AlbeTorCommon.GetAnagraficaLeads(this.AlbeTor, Entity.IdAnagrafica);
                }
                else
                {
                    anagrafica = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, Entity.IdAnagrafica);
                }
                // An invalid record leaves the previous category in place rather than clearing it.
                if (anagrafica.IsValid)
                {
                    if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
                    {
                        Entity.Categoria = ((AnagraficaLeads)anagrafica).Categoria; 
                    }
                    else
                    {
                        Entity.Categoria = ((AnagraficaCliente)anagrafica).Categoria;
                    } 
                }
            }
        }
        /// <summary>
        /// The base checks run first; the activity and document check only applies to saved cards
        /// whose stored counterpart differs, and the block check runs in every case.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            // ConfrontaAnagrafica is evaluated first and queries the database even for Added
            // cards, where it finds no row and returns false.
            if (this.ConfrontaAnagrafica() && mBusinessEntity.EntityState == CardEntityState.Modified)
            {
                this.ControllaAttivitaCliente(messageList);
            }

            this.CheckUpdate_Blocco(messageList);
        }

        /// <summary>
        /// Adds the data layer's block or overdue-reminder message for customer counterparts. The
        /// registry record is fetched before the lead test, so leads still cost one lookup before
        /// returning.
        /// </summary>
        private void CheckUpdate_Blocco(MessageList messageList)
        {
            AnagraficaOperativa anagrafica;
            if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
            {
                anagrafica = AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, TipoAnagraficaOperativa.Leads, Entity.IdAnagrafica);
            }
            else
            {
                anagrafica = AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, TipoAnagraficaOperativa.Cliente, Entity.IdAnagrafica);
            }

            Anagrafiche.AnagraficheDataLayer anagraficheDataLayer = CreateDataLayer<Anagrafiche.AnagraficheDataLayer>("AnagraficheDataLayer");
            MessageItem messageItem = null;
            bool estero = true;

            if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
            {
                return;
            }

            // Only a non-zero block number or a non-zero last reminder type triggers the data
            // layer check; the record is cast to AnagraficaCliente to read the reminder.
            if (anagrafica.NumeroBlocco != 0 || ((AnagraficaCliente)anagrafica).TipoUltimoSollecito != 0)
            {
                // The flag passed to the data layer is true for cards being added and false for
                // cards being modified.
                if(Entity.EntityState == CardEntityState.Added)
                {
                    estero = true;
                }
                else
                {
                    estero = false;
                }
                messageItem = anagraficheDataLayer.CheckClienteBloccato(anagrafica.IdAnagrafica, anagrafica.RagioneSociale, anagrafica.NumeroBlocco, ((AnagraficaCliente)anagrafica).TipoUltimoSollecito, estero);
                if (messageItem != null)
                {
                    // The message text is rewrapped and bound to the IdAnagrafica field so the
                    // error shows on that field, and its original type is kept, leaving the data
                    // layer to decide the severity.
                    messageList.Add(new MessageItem($"{messageItem}", -1, nameof(Entity.IdAnagrafica), messageItem.Type));
                }
            }            
        }

        /// <summary>
        /// True only when a stored row exists and its IdAnagrafica differs from the card's. A
        /// missing row gives false, and a change of TipoAnagrafica alone is not detected.
        /// </summary>
        private bool ConfrontaAnagrafica()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            DataParameters dataParameters = new DataParameters();
            StringBuilder sb = new StringBuilder();

            dataParameters.Add(new DataParameter("@IdOpportunita", DataType.Int, Entity.IdOpportunita));

            sb.Append("SELECT IdAnagrafica ");
            sb.Append("FROM CRMOpportunita ");
            sb.Append("WHERE IdOpportunita = @IdOpportunita ");

            db.ExecuteRead(dt, sb.ToString(), dataParameters);
            if (dt.Rows.Count > 0)
            {
                if(Entity.IdAnagrafica != DataTableHelper.GetField<int>(dt.Rows[0], "IdAnagrafica"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the messages for a counterpart change: any linked activity adds a plain message,
        /// and any linked document adds a Question unless WarningOff is set.
        /// </summary>
        private bool ControllaAttivitaCliente(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            DataParameters dataParameters = new DataParameters();
            StringBuilder sb = new StringBuilder();
            dataParameters.Add(new DataParameter("@IdOpportunita", DataType.Int, Entity.IdOpportunita));

            sb.Append("SELECT TOP 1 IdAttivita ");
            sb.Append("FROM CRMAttivita ");
            sb.Append("WHERE IdOpportunita = @IdOpportunita ");
   

            // TOP 1 is enough: only whether a row exists matters, not how many.
            db.ExecuteRead(dt, sb.ToString(), dataParameters);
            if (dt.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Opportunità collegata ad almeno un'attività, impossibile modificare l'anagrafica", -1));
            }
         
            if (!Entity.WarningOff)
            {
                // The builder and table are cleared and the same parameters are reused, so the
                // second query binds the same @IdOpportunita.
                sb.Clear();
                dt.Clear();
                sb.Append("SELECT TOP 1 IdDoc, IdOpportunita ");
                sb.Append("FROM ATTDocTeste ");
                sb.Append("WHERE IdOpportunita = @IdOpportunita ");

                db.ExecuteRead(dt, sb.ToString(), dataParameters);
                if (dt.Rows.Count > 0)
                {
                    messageList.Add(new MessageItem("Opportunità collegata ad almeno un documento, si vuole comunque modificare l'anagrafica?", -1, MessageType.Question));
                }
            }

            // Reports whether the whole list is empty, including messages added by earlier checks.
            return messageList.IsEmpty;
        }


        /// <summary>
        /// The description is composed here, before Update writes, because the Modified branch
        /// compares the entity with the row as it is still stored in the database.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            Entity.TimeLineDescription = this.ComponiTimeLineEventOpportunita();
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);

            // An empty description, such as a modification with none of the tracked fields
            // changed, writes no timeline event.
            if (!string.IsNullOrWhiteSpace(Entity.TimeLineDescription))
            {
                // Runs on the same DataDB passed to Update. The event author is the external user
                // name when one is set, else the current user.
                this.AppendTimelineEvent("Opportunita", Entity.IdOpportunita, Entity.ExternalUserName ?? UserContext.Current.User, Entity.TimeLineDescription, db);
            }
        }

        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            // Publishes the opportunity number under the key DettaglioMovimenti for whatever reads
            // the data bag after the update.
            dataBag.Add("DettaglioMovimenti", Entity.IdOpportunita);
        }

        #endregion Protected Methods

        #region Public Methodss

        /// <summary>
        /// Reads the current SysCounters value for CRMOpportunita on its own connection without
        /// advancing it; returns 0 when the table has no row for it.
        /// </summary>
        public int LeggiUltimoIdOpportunita()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            string strSql = "SELECT IDCounter FROM SysCounters WHERE TableName = 'CRMOpportunita'";
            db.ExecuteRead(dt, strSql);
            if (dt.Rows.Count > 0)
            {
                return DataTableHelper.GetField<int>(dt.Rows[0], "IDCounter");
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Gets the next number through the SYSGetNextCounter stored procedure on the caller's
        /// DataDB. RetValue goes in as 0 and the value the procedure writes back is returned.
        /// </summary>
        public int ProssimoOpportunita(DataDB db)
        {
            DataTable pDataTable = new DataTable();
            int retValue = 0;
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("TableName", DataType.String, "CRMOpportunita"));
            pars.Add(new DataParameter("RetValue", DataType.Int, retValue, StoredProcedureDirection.InputOutput));

            // The result table is not read; only the output parameter carries the result.
            db.ExecuteStoredProc(pDataTable, "SYSGetNextCounter", pars);
            return (int)pars["RetValue"].Value;
        }

        #endregion Public Methodss

        #region Private Methods

        /// <summary>
        /// Copies the company's sales settings for dates of validity, discounts and the number of
        /// discount levels onto the entity; the number of discounts is cast to int.
        /// </summary>
        private void ImpostaParametriAzienda()
        {
            ParametriAziendaVendite parametriCRM = AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor);
            Entity.AbilitaGestioneDateValidita = parametriCRM.AbilitaGestioneDateValidita;
            Entity.NoScontoSuOmaggio = parametriCRM.NoScontoSuOmaggio;
            Entity.ScontoAValoreUnitario = parametriCRM.ScontoAValoreUnitario;
            Entity.TipoScontoListino = parametriCRM.TipoScontoListino;
            Entity.NumeroSconti = (int)parametriCRM.NumeroScontiVendita;
        }

        /// <summary>
        /// Returns an HTML fragment: for Added cards a snapshot of the main fields, for Modified
        /// cards one line per changed field, and an empty string for any other state. Text values
        /// are HTML-encoded, and blank values print as "(nessun dato)".
        /// </summary>
        protected virtual string ComponiTimeLineEventOpportunita()
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            if (Entity.EntityState == CardEntityState.Added)
            {
                sb.Append("<b>Inserimento Opportunità</b><br/>");
                sb.AppendFormat("<b>Id:</b>  {0} <br/>", Entity.IdOpportunita);
                sb.AppendFormat("<b>Descrizione:</b>  {0} <br/>", WebUtility.HtmlEncode(Entity.Descrizione));

                string anagrafica = string.Empty;
                // Leads are read from the leads registry and any other type as a customer, the
                // same split used by ImpostaControparte.
                if (Entity.IdAnagrafica > 0)
                {
                    IAnagrafica anagraficaEnt = null;
                    if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
                    {
                        anagraficaEnt = AlbeTorCommon.GetAnagraficaLeads(this.AlbeTor, Entity.IdAnagrafica);
                    }
                    else
                    {
                        anagraficaEnt = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, Entity.IdAnagrafica);
                    }
                    anagrafica = anagraficaEnt.RagioneSociale;
                }
                sb.AppendFormat("<b>Anagrafica:</b>  {0} <br/>", string.IsNullOrWhiteSpace(anagrafica) ? "(nessun dato)" : WebUtility.HtmlEncode(anagrafica));

                string agente = string.Empty;

                if (Entity.IdAgente > 0)
                {
                    AnagraficaAgente anagraficaEnt = AlbeTorCommon.GetAnagraficaAgente(this.AlbeTor, Entity.IdAgente);
                    agente = anagraficaEnt.RagioneSociale;
                }
                sb.AppendFormat("<b>Agente:</b>  {0} <br/>", string.IsNullOrWhiteSpace(agente) ? "(nessun dato)" : WebUtility.HtmlEncode(agente));

                string pipeline = string.Empty;
                // The pipeline code comes from a direct query on CRMPipelineTesta; an id of 0 or
                // no matching row prints "(nessun dato)".
                if (Entity.IdPipeline > 0)
                {
                    DataTable dtPipeline = new DataTable();
                    StringBuilder pSB = new StringBuilder();
                    DataParameters pDataparameters = new DataParameters();
                    pDataparameters.Add(new DataParameter("@IdPipeline", DataType.Int, Entity.IdPipeline));
                    pSB.Append("SELECT IdPipeline, CodPipeline ");
                    pSB.Append("FROM CRMPipelineTesta ");
                    pSB.Append("WHERE IdPipeline = @IdPipeline ");

                    db.ExecuteRead(dtPipeline, pSB.ToString(), pDataparameters);
                    if (dtPipeline.Rows.Count > 0)
                    {
                        pipeline = DataTableHelper.GetField<string>(dtPipeline.Rows[0], "CodPipeline");
                    }
                }
                sb.AppendFormat("<b>Pipeline:</b>  {0} <br/>", string.IsNullOrWhiteSpace(pipeline) ? "(nessun dato)" : WebUtility.HtmlEncode(pipeline));

                StatoOpportunita statoOpportunita = AlbeTorCRM.GetStatoOpportunita(this.AlbeTor, Entity.IdStatoOpportunita);
                string descrizioneStato = string.Empty;
                // An invalid state leaves the description empty, which prints as "(nessun dato)".
                if (statoOpportunita.IsValid)
                {
                    descrizioneStato = statoOpportunita.Descrizione;
                }
                sb.AppendFormat("<b>Stato Opportunità:</b>  {0} <br/>", string.IsNullOrWhiteSpace(descrizioneStato) ? "(nessun dato)" : WebUtility.HtmlEncode(descrizioneStato));
            }
            else if (Entity.EntityState == CardEntityState.Modified)
            {
                StringBuilder msSelect = new StringBuilder();
                DataParameters dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("@IdOpportunita", DataType.Int, Entity.IdOpportunita));

                // One query fetches the stored values with their descriptions through left joins,
                // so a missing state, pipeline, currency or counterpart yields nulls rather than
                // dropping the row.
                msSelect.Append("SELECT O.IdStatoOpportunita, S.Descrizione AS DescrizioneStatoOpportunita, O.DataChiusura, S.ChiudiOpportunita, S.ChiusaSuccesso, O.IdPipeline, P.CodPipeline, O.CodTipologiaOpportunita, ");
                msSelect.Append("O.Descrizione, O.DataInizio, O.DataFine, O.ProbabilitaChiusura, O.Ricavo, O.RicavoEffettivo, O.IdAnagrafica, O.CodDivisa, D.Simbolo, O.CodProprieta, VA.RagioneSociale, O.TipoAnagrafica, ");
                msSelect.Append("O.IdAgente, A.RagioneSociale AS RagioneSocialeAgente ");
                msSelect.Append("FROM CRMOpportunita O ");
                msSelect.Append("LEFT JOIN CRMStatoOpportunita S ON O.IdStatoOpportunita = S.IdStatoOpportunita ");
                msSelect.Append("LEFT JOIN CRMPipelineTesta P ON O.IdPipeline = P.IdPipeline ");
                msSelect.Append("LEFT JOIN STDDivise D ON O.CodDivisa = D.CodDivisa ");
                msSelect.Append("LEFT OUTER JOIN STDViewAnagraficheClientiFornitoriLeads VA ON O.IdAnagrafica = VA.IdAnagrafica AND O.TipoAnagrafica = VA.TipoAnagrafica ");
                msSelect.Append("LEFT OUTER JOIN STDAnagrafiche A ON O.IdAgente = A.IdAnagrafica ");
                msSelect.Append("WHERE O.IdOpportunita = @IdOpportunita ");


                DataTable dt = new DataTable();
                db.ExecuteRead(dt, msSelect.ToString(), dataParameters);
                // With no stored row the result stays empty, not even the header, so Update writes
                // no event.
                if (dt.Rows.Count > 0)
                {
                    sb.Append("<b>Modifica Opportunità</b><br/>");
                    string descrizioneOld = DataTableHelper.GetField<string>(dt.Rows[0], nameof(Entity.Descrizione));
                    if (descrizioneOld != Entity.Descrizione)
                    {
                        sb.AppendFormat("<b>Descrizione</b> modificata da {0} a {1}<br/>", WebUtility.HtmlEncode(descrizioneOld), WebUtility.HtmlEncode(Entity.Descrizione));
                    }

                    string codTipologiaOriginale = DataTableHelper.GetField<string>(dt.Rows[0], nameof(Entity.CodTipologiaOpportunita));
                    // Compared only when at least one side is non-blank, so a null stored value
                    // and an empty entity value do not produce a false change line.
                    if (!string.IsNullOrWhiteSpace(codTipologiaOriginale) || !string.IsNullOrWhiteSpace(Entity.CodTipologiaOpportunita))
                    {
                        if (codTipologiaOriginale != Entity.CodTipologiaOpportunita)
                        {
                            sb.AppendFormat("<b>Tipologia Opportunità</b> modificata da {0} a {1}<br/>", string.IsNullOrWhiteSpace(codTipologiaOriginale) ? "(nessun dato)" : WebUtility.HtmlEncode(codTipologiaOriginale), string.IsNullOrWhiteSpace(Entity.CodTipologiaOpportunita) ? "(nessun dato)" : WebUtility.HtmlEncode(Entity.CodTipologiaOpportunita));
                        }
                    }

                    int idanagrafica = DataTableHelper.GetField<int>(dt.Rows[0], nameof(Entity.IdAnagrafica));
                    TipoAnagraficaClienteFornitoreLeads tipoAnagrafica = DataTableHelper.GetField<TipoAnagraficaClienteFornitoreLeads>(dt.Rows[0], nameof(Entity.TipoAnagrafica));
                    // A change of either id or type counts. The old name comes from the joined
                    // view, the new one from the registry of the entity's current type.
                    if (idanagrafica != Entity.IdAnagrafica || tipoAnagrafica != Entity.TipoAnagrafica)
                    {
                        string anagrafica = DataTableHelper.GetField<string>(dt.Rows[0], "RagioneSociale");

                        IAnagrafica anagraficaEnt = null;
                        if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
                        {
                            anagraficaEnt = AlbeTorCommon.GetAnagraficaLeads(this.AlbeTor, Entity.IdAnagrafica);
                        }
                        else
                        {
                            anagraficaEnt = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, Entity.IdAnagrafica);
                        }
                        sb.AppendFormat("<b>Anagrafica</b> modificata da {0} a {1}<br/>", string.IsNullOrWhiteSpace(anagrafica) ? "(nessun dato)" : WebUtility.HtmlEncode(anagrafica), string.IsNullOrWhiteSpace(anagraficaEnt.RagioneSociale) ? "(nessun dato)" : WebUtility.HtmlEncode(anagraficaEnt.RagioneSociale));
                    }

                    int idAgente = DataTableHelper.GetField<int>(dt.Rows[0], nameof(Entity.IdAgente));
                    if (idAgente != Entity.IdAgente)
                    {
                        string agente = DataTableHelper.GetField<string>(dt.Rows[0], "RagioneSocialeAgente");
                        AnagraficaAgente anagraficaEnt = AlbeTorCommon.GetAnagraficaAgente(this.AlbeTor, Entity.IdAgente);
                        sb.AppendFormat("<b>Agente</b> modificato da {0} a {1}<br/>", string.IsNullOrWhiteSpace(agente) ? "(nessun dato)" : WebUtility.HtmlEncode(agente), string.IsNullOrWhiteSpace(anagraficaEnt.RagioneSociale) ? "(nessun dato)" : WebUtility.HtmlEncode(anagraficaEnt.RagioneSociale));
                    }

                    decimal probabilitaChiusura = DataTableHelper.GetField<decimal>(dt.Rows[0], nameof(Entity.ProbabilitaChiusura));
                    if (probabilitaChiusura != Entity.ProbabilitaChiusura)
                    {
                        // Values are printed raw with a percent sign, so a stored 25 and a new 40
                        // read "da 25% a 40%".
                        sb.AppendFormat("<b>Probabilita Chiusura</b> modificata da {0}% a {1}%<br/>", probabilitaChiusura, Entity.ProbabilitaChiusura);
                    }

                    decimal ricavo = DataTableHelper.GetField<decimal>(dt.Rows[0], nameof(Entity.Ricavo));
                    if (ricavo != Entity.Ricavo)
                    {
                        // The old symbol comes from the stored currency and the new one from the
                        // entity's ValutaDocumento, so a currency change shows each amount in its
                        // own symbol.
                        string simboloValuta = DataTableHelper.GetField<string>(dt.Rows[0], nameof(Common.Valuta.Simbolo));
                        sb.AppendFormat("<b>Ricavo Previsto</b> modificato da {0} {1} a {2} {3}<br/>", WebUtility.HtmlEncode(simboloValuta), ricavo, WebUtility.HtmlEncode(Entity.ValutaDocumento.Simbolo), Entity.Ricavo);
                    }

                    decimal ricavoEffettivo = DataTableHelper.GetField<decimal>(dt.Rows[0], nameof(Entity.RicavoEffettivo));
                    if (ricavoEffettivo != Entity.RicavoEffettivo)
                    {
                        string simboloValuta = DataTableHelper.GetField<string>(dt.Rows[0], nameof(Common.Valuta.Simbolo));
                        sb.AppendFormat("<b>Ricavo Effettivo</b> modificato da {0} {1} a {2} {3}<br/>", WebUtility.HtmlEncode(simboloValuta), ricavoEffettivo, WebUtility.HtmlEncode(Entity.ValutaDocumento.Simbolo), Entity.RicavoEffettivo);
                    }

                    string codiceProprietaOriginale = DataTableHelper.GetField<string>(dt.Rows[0], "CodProprieta");
                    if (codiceProprietaOriginale != Entity.CodiceProprieta)
                    {
                        sb.AppendFormat("<b>Proprietà</b> modificata da {0} a {1}<br/>", string.IsNullOrWhiteSpace(codiceProprietaOriginale) ? "(nessun dato)" : WebUtility.HtmlEncode(codiceProprietaOriginale), string.IsNullOrWhiteSpace(Entity.CodiceProprieta) ? "(nessun dato)" : WebUtility.HtmlEncode(Entity.CodiceProprieta));
                    }

                    string codiceDivisaOriginale = DataTableHelper.GetField<string>(dt.Rows[0], "CodDivisa");
                    if (codiceDivisaOriginale != Entity.Divisa)
                    {
                        sb.AppendFormat("<b>Divisa</b> modificata da {0} a {1}<br/>", string.IsNullOrWhiteSpace(codiceDivisaOriginale) ? "(nessun dato)" : WebUtility.HtmlEncode(codiceDivisaOriginale), string.IsNullOrWhiteSpace(Entity.Divisa) ? "(nessun dato)" : WebUtility.HtmlEncode(Entity.Divisa));
                    }



                    DateTime dataInizioOriginale = DataTableHelper.GetField<DateTime>(dt.Rows[0], nameof(Entity.DataInizio));
                    if (dataInizioOriginale != Entity.DataInizio)
                    {
                        // Each date is printed in short form, and a null date prints as "(nessun
                        // dato)".
                        sb.AppendFormat("<b>Data Inizio</b> modificata da {0} a {1}<br/>", DBHelper.IsNullDate(dataInizioOriginale) ? "(nessun dato)" : dataInizioOriginale.ToShortDateString(), DBHelper.IsNullDate(Entity.DataInizio) ? "(nessun dato)" : Entity.DataInizio.ToShortDateString());
                    }

                    DateTime dataFineOriginale = DataTableHelper.GetField<DateTime>(dt.Rows[0], nameof(Entity.DataFine));
                    if (dataFineOriginale != Entity.DataFine)
                    {
                        sb.AppendFormat("<b>Data Fine</b> modificata da {0} a {1}<br/>", DBHelper.IsNullDate(dataFineOriginale) ? "(nessun dato)" : dataFineOriginale.ToShortDateString(), DBHelper.IsNullDate(Entity.DataFine) ? "(nessun dato)" : Entity.DataFine.ToShortDateString());
                    }

                    // The new pipeline code is queried fresh; if the new id matches no row the
                    // text stays "(nessun dato)".
                    int idPipeline = DataTableHelper.GetField<int>(dt.Rows[0], nameof(Entity.IdPipeline));
                    if (idPipeline != Entity.IdPipeline)
                    {
                        string pipelineOriginale = DataTableHelper.GetField<string>(dt.Rows[0], "CodPipeline");

                        DataTable dtPipeline = new DataTable();
                        StringBuilder pSB = new StringBuilder();
                        DataParameters pDataparameters = new DataParameters();
                        pDataparameters.Add(new DataParameter("@IdPipeline", DataType.Int, Entity.IdPipeline));
                        pSB.Append("SELECT IdPipeline, CodPipeline ");
                        pSB.Append("FROM CRMPipelineTesta ");
                        pSB.Append("WHERE IdPipeline = @IdPipeline ");

                        db.ExecuteRead(dtPipeline, pSB.ToString(), pDataparameters);

                        string pipeline = "(nessun dato)";
                        if (dtPipeline.Rows.Count > 0)
                        {
                            pipeline = DataTableHelper.GetField<string>(dtPipeline.Rows[0], "CodPipeline");
                        }
                        sb.AppendFormat("<b>Pipeline</b> modificata da {0} a {1}<br/>", string.IsNullOrWhiteSpace(pipelineOriginale) ? "(nessun dato)" : WebUtility.HtmlEncode(pipelineOriginale), WebUtility.HtmlEncode(pipeline));
                    }

                    int idStatoOpp = DataTableHelper.GetField<int>(dt.Rows[0], nameof(Entity.IdStatoOpportunita));
                    if (idStatoOpp != Entity.IdStatoOpportunita)
                    {
                        string statoOppOriginaleDesc = DataTableHelper.GetField<string>(dt.Rows[0], "DescrizioneStatoOpportunita");

                        // The new state's description is read from the CRM settings, and an
                        // invalid state prints "(nessun dato)".
                        StatoOpportunita statoOpportunita = AlbeTorCRM.GetStatoOpportunita(this.AlbeTor, Entity.IdStatoOpportunita);
                        string descrizioneStato = "(nessun dato)";
                        if (statoOpportunita.IsValid)
                        {
                            descrizioneStato = statoOpportunita.Descrizione;
                        }

                        sb.AppendFormat("<b>Stato Opportunità</b> modificato da {0} a {1}<br/>", WebUtility.HtmlEncode(statoOppOriginaleDesc), WebUtility.HtmlEncode(descrizioneStato));
                    }

                    // The old closure comes from the stored state's ChiudiOpportunita flag through
                    // the join, not from a closure column: a closing stored state with an Aperta
                    // entity prints "da Chiusa a Aperta".
                    bool statoChiusura = DataTableHelper.GetField<bool>(dt.Rows[0], nameof(StatoOpportunita.ChiudiOpportunita));
                    if ((statoChiusura && Entity.StatoChiusura == StatoChiusuraAttivitaOpportunita.Aperta) || (!statoChiusura && Entity.StatoChiusura == StatoChiusuraAttivitaOpportunita.Chiusa))
                    {
                        sb.AppendFormat("<b>Stato Chiusura</b> modificato da {0} a {1}<br/>", statoChiusura ? "Chiusa" : "Aperta", Entity.StatoChiusura == StatoChiusuraAttivitaOpportunita.Aperta ? "Aperta" : "Chiusa");
                    }

                    // Compared against the stored state's ChiusaSuccesso flag from the join,
                    // printed as Si or No.
                    bool chiusaSuccesso = DataTableHelper.GetField<bool>(dt.Rows[0], "ChiusaSuccesso");
                    if (chiusaSuccesso != Entity.ChiusaConSuccesso)
                    {
                        sb.AppendFormat("<b>Chiusa Con Successo</b> modificato da {0} a {1}<br/>", chiusaSuccesso ? "Si" : "No", Entity.ChiusaConSuccesso ? "Si" : "No");
                    }

                    DateTime dataChiusura = DataTableHelper.GetField<DateTime>(dt.Rows[0], nameof(Entity.DataChiusura));
                    if (dataChiusura != Entity.DataChiusura)
                    {
                        sb.AppendFormat("<b>Data Chiusura</b> modificata da {0} a {1}<br/>", DBHelper.IsNullDate(dataChiusura) ? "(nessun dato)" : dataChiusura.ToShortDateString(), DBHelper.IsNullDate(Entity.DataChiusura) ? "(nessun dato)" : Entity.DataChiusura.ToShortDateString());
                    }
                }
            }
            // Empty for states other than Added or Modified, and Update skips empty descriptions.
            return sb.ToString();
        }
        #endregion Private Methods
    }
}
