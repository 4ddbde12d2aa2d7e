/*
 * Maintains a single account of the accounting chart of accounts and keeps the related analytic,
 * balance, reclassification and economic-budget tables in step with it. A read loads the account
 * through the base engine and then fills in flags such as simplified-chart parameters, analytic
 * movement existence and whether the account has been moved. Before saving, CheckUpdate collects
 * warnings and info messages, and PrepareUpdate numbers new reclassification rows. Update then
 * calls the base save first and, depending on the entity state, writes the analytic chart, the
 * reclassification links and the budget settings inherited by sub-accounts, all on the same DataDB
 * passed in.
 */
using System;
using System.Data;
using System.Text;

using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Linq;

namespace Pellarex.Tabelle
{
    /// <summary>
    ///  Engine gestione Pianco dei Conti Contabile
    /// </summary>
    public class PianoDeiContiContabileEngine : PianoDeiContiEngine
    {
        #region Costructor & Destructor

        protected PianoDeiContiContabileEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Typed view of the base engine's business entity; null if mBusinessEntity is not a
        /// PianoDeiContiContabileEntity.
        /// </summary>
        protected PianoDeiContiContabileEntity Entity
        {
            get
            {
                return mBusinessEntity as PianoDeiContiContabileEntity;
            }
        }

        #endregion

        #region Methods

        #region Create

        #endregion

        #region Read

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The base read must run first because every following step reads Entity.Conto and
            // writes onto the entity it loaded.
            base.Read(pkValue, onlyBrowsing);

            // Setto i parametri della contabilizzazione semplificata
            Entity.SetPianoDeiContiSemplificato(AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, Entity.Conto), false);
            // Depends on ParametriAziendaAnaliticaEDI already being on the loaded entity; see
            // IsSoloContabile.
            Entity.SoloContabile = IsSoloContabile();
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor).AbilitaGestioneDateValidita;

            // Each check runs a separate stored procedure on its own connection, so a read costs
            // two extra round trips here plus one for ContoMovimentato.
            Entity.MovimentiComGenerati = CheckMovimentiGenerati(TipoMovimentazioneAnalitica.Commessa);
            Entity.MovimentiCDCGenerati = CheckMovimentiGenerati(TipoMovimentazioneAnalitica.CDC);

            var dd = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            Entity.ContoMovimentato = dd.ContoMovimentato(Entity.Conto);

            return Entity;
        }

        /// <summary>
        /// Used when the card is filled from another entity rather than from the database; the
        /// resulting card is always flagged as not moved, whatever the source entity held.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            (mBusinessEntity as PianoDeiContiContabileEntity).ContoMovimentato = false;

            return Entity;
        }

        /// <summary>
        /// Reloads the raw row straight from STDPianoDeiConti without the base read, so only the
        /// simplified-chart parameters are recomputed, not the movement and analytic flags set in
        /// Read; pkValue is cast to string and must be the account code.
        /// </summary>
        protected override AbstractCardEntity ReadRegenerate(object pkValue)
        {
            var npars = new DataParameters(new DataParameter("@CodConto", DataType.String, pkValue));
            DataDBFactory.DBCreate().ExecuteRead(Entity, "SELECT * FROM STDPianoDeiConti WHERE CodConto = @CodConto", npars);

            // Setto i parametri della contabilizzazione semplificata   
            Entity.SetPianoDeiContiSemplificato(AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, (string)pkValue), false);

            return Entity;
        }

        #endregion

        #region Delete
        /// <summary>
        /// Balance rows for the account are removed before the base deletion, using the same db.
        /// </summary>
        protected override void Delete(DataDB db)
        {
            // aggiorno la tabella dei saldi
            CancellaTabelleSaldi(db);

            base.Delete(db);
        }

        #endregion

        #region Update

        /// <summary>
        /// Adds messages to messageList and does not throw. Duplicate reclassification rows are
        /// detected by grouping on IdBilancio, NumeroRiga and IdRigaBilancio: for rows (1,1,5),
        /// (1,1,5), (2,1,7) there are 2 groups for 3 rows, so a warning is added. Only when no such
        /// exact duplicate exists is the weaker check on repeated IdBilancio alone run, yielding an
        /// info message.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            if (Entity.RigheRiclassificazione.GroupBy(a => new { a.IdBilancio, a.NumeroRiga, a.IdRigaBilancio }).Count() != Entity.RigheRiclassificazione.Count())
            {
                messageList.Add(new MessageItem("E' stata inserita due volte la stessa Riga di Riclassificazione", -1, MessageType.Warning));
            }
            else
            {
                Entity.RigheRiclassificazione.CheckDuplicatedValueRule("IdBilancio", new MessageItem("Riclassificazione duplicata", -1, MessageType.Info), messageList);
            }

            CheckUpdate_RateiRisconti(messageList);

            // A Mastro with Economico nature must name Costo or Ricavo; Ambo is reported as a
            // warning. For Gruppo or Normale accounts the same combination only yields an info
            // message below.
            if (Entity.TipoConto == TipoConto.Mastro && Entity.Natura == NaturaConto.Economico && Entity.SezioneBilancio == SezioneBilancio.Ambo)
            {
                messageList.Add(new MessageItem("Per i conti di tipo Mastro Economico si deve indicare una Sezione di Bilancio di tipo Costo oppure di tipo Ricavo.", -1, MessageType.Warning));
            }

            if (Entity.TipoConto == TipoConto.Gruppo||Entity.TipoConto == TipoConto.Normale)
            {
                if (Entity.Natura == NaturaConto.Economico && Entity.SezioneBilancio == SezioneBilancio.Ambo)
                {
                    messageList.Add(new MessageItem("Un Gruppo o Sottoconto Economico con Sezione di Bilancio ''Dipende dal Saldo'' potrebbe generare incongruenze.\nSi consiglia di modificare il Mastro.", -1, MessageType.Info));
                }

            }
        }

        /// <summary>
        /// base.Update runs first, so the account row is written before the analytic,
        /// reclassification and budget updates that follow use its code.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);

            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                    // On insert the analytic import runs only when requested, but Update_Analitica
                    // always follows, so the analytic row gets this account's description, end of
                    // validity and type.
                    if (Entity.ImportaContoInAnalitica)
                        Insert_Analitica(db);
                    Update_Analitica(db);
                    if (LicenseHelper.IsEnabled(ModuliGestionali.BudgetEconomico))
                        AggiornaImpostazioniBudgetEconomico(db);
                    break;
                case CardEntityState.Modified:
                    Update_Modified(db);
                    Update_Analitica(db);
                    if (LicenseHelper.IsEnabled(ModuliGestionali.BudgetEconomico))
                        AggiornaImpostazioniBudgetEconomico(db);
                    break;
                case CardEntityState.Deleted:
                    // On delete only the reclassification links are removed here; balances are
                    // removed in Delete.
                    CancellaLinkRiclassificazioneBilancio(db);
                    break;
            }
        }

        /// <summary>
        /// Each newly added reclassification row gets the next NumeroRiga within its balance sheet
        /// row: existing numbers 1, 2 and 4 give 5, and no existing row gives 1. Numbers are read
        /// from the stored data, not from other rows added in the same save.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            foreach (var riga in Entity.RigheRiclassificazione.Where(a => a.State == EntityState.Added))
            {
                var rose = AlbeTorContabilita.GetRiclassificazioneBilancioConti(AlbeTor, riga.IdBilancio, riga.IdRigaBilancio);
                if (rose.Count() == 0)
                {
                    riga.NumeroRiga = 1;
                    continue;
                }
                riga.NumeroRiga = rose.Max(a => a.NumeroRiga);
                riga.NumeroRiga++;
            }
        }

        /// <summary>
        /// Sets MovCont = 1 on every account that FUNStrutturaConto returns for this code, except
        /// the account itself.
        /// </summary>
        protected override void UpdatePadri(DataDB db)
        {

            //Aggiorna MovCont delle Padri ESCLUSA la corrente
            var npars = new DataParameters(new DataParameter("@CodConto", DataType.String, Entity.Conto));

            var sb = new StringBuilder();
            sb.Append("UPDATE UPD ");
            sb.Append("SET MovCont = 1 ");
            sb.Append("FROM STDPianoDeiConti UPD INNER JOIN FUNStrutturaConto(@CodConto) SC ON (UPD.CodConto = SC.Conto) ");
            sb.Append("WHERE SC.Conto <> @CodConto ");

            db.ExecuteCommand(sb.ToString(), npars);
        }
        /// <summary>
        /// With the economic budget licence, the four modification and propagation flags start as
        /// false in the data bag.
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);
            if (LicenseHelper.IsEnabled(ModuliGestionali.BudgetEconomico))
            {
                dataBag.Add("TipoAggregazioneModificato", false);
                dataBag.Add("PropagaTipoAggregazione", false);
                dataBag.Add("EscludiDaBudgetEconomicoModificato", false);
                dataBag.Add("PropagaEscludiDaBudgetEconomico", false);
            }
        }
        /// <summary>
        /// Runs only with the RateiRisconti licence. Each of the four linked accounts (ratei,
        /// risconti, anticipi, posticipi) is looked up in the simplified chart; a warning is added
        /// when it has a currency and that currency differs from the user's base currency. An
        /// account with an empty CodDivisa raises no warning.
        /// </summary>
        private void CheckUpdate_RateiRisconti(MessageList messageList)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
            {
                if (Entity.GeneraRateiRisconti && Entity.SezioneBilancio == SezioneBilancio.Ambo)
                {
                    messageList.Add(new MessageItem("Il conto è gestito a ratei e risconti e la sezione di bilancio è ''Dipende dal saldo''\nPotrebbero verificarsi errori nella contabilizzazione dei ratei e risconti e degli anticipi e posticipi", -1, MessageType.Info));

                }

                var contoSemplificato = new PianoDeiContiSemplificato();
                contoSemplificato = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, Entity.ContoRatei);
                if (!string.IsNullOrEmpty(contoSemplificato.CodDivisa) && contoSemplificato.CodDivisa != CurrentUserContext.DivisaBase(UserContext.Current))
                {
                    messageList.Add(new MessageItem("Il conto ratei ha una divisa diversa dalla divisa base.", -1, MessageType.Warning));
                }

                contoSemplificato = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, Entity.ContoRisconti);
                if (!string.IsNullOrEmpty(contoSemplificato.CodDivisa) && contoSemplificato.CodDivisa != CurrentUserContext.DivisaBase(UserContext.Current))
                {
                    messageList.Add(new MessageItem("Il conto risconti ha una divisa diversa dalla divisa base.", -1, MessageType.Warning));
                }

                contoSemplificato = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, Entity.ContoRateiRiscontiAnticipi);
                if (!string.IsNullOrEmpty(contoSemplificato.CodDivisa) && contoSemplificato.CodDivisa != CurrentUserContext.DivisaBase(UserContext.Current))
                {
                    messageList.Add(new MessageItem("Il conto anticipi ha una divisa diversa dalla divisa base.", -1, MessageType.Warning));
                }

                contoSemplificato = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, Entity.ContoRateiRiscontiPosticipi);
                if (!string.IsNullOrEmpty(contoSemplificato.CodDivisa) && contoSemplificato.CodDivisa != CurrentUserContext.DivisaBase(UserContext.Current))
                {
                    messageList.Add(new MessageItem("Il conto posticipi ha una divisa diversa dalla divisa base.", -1, MessageType.Warning));
                }

            }

        }       

        /// <summary>
        /// Skipped without the Commesse or ControlloDiGestione licence and when the account is
        /// accounting-only, i.e. the analytic chart is Unificato. Only existing ANAPianoConti rows
        /// with the same CodConto are changed; no row is inserted here.
        /// </summary>
        private void Update_Analitica(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse) || LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
            {
                if (Entity.SoloContabile == false)
                {
                    var npars = new DataParameters(
                        new DataParameter("@CodConto", DataType.String, Entity.Conto),
                        new DataParameter("@Descrizione", DataType.String, Entity.Descrizione),
                        new DataParameter("@FineValidita", DataType.Date, Entity.FineValidita),
                        new DataParameter("@TipoConto", DataType.Int, Entity.TipoConto)
                        );

                    var update = new StringBuilder();
                    update.Append("UPDATE ANAPianoConti ");
                    update.Append("SET Descrizione = @Descrizione, FineValidita = @FineValidita, TipoConto = @TipoConto ");
                    update.Append("WHERE CodConto = @CodConto ");

                    db.ExecuteCommand(update.ToString(), npars);
                }
            }
        }

        /// <summary>
        /// Requires the Commesse licence only, unlike Update_Analitica. The stored procedure
        /// receives an empty table name together with this single account and its cost-centre and
        /// job movement flags.
        /// </summary>
        private void Insert_Analitica(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                var npars = new DataParameters(
                    new DataParameter("@ContiContabiliImportabiliTableName", DataType.String, string.Empty),
                    new DataParameter("@ContoContabile", DataType.String, Entity.Conto),
                    new DataParameter("@MovAnaCdc", DataType.Boolean, Entity.GeneraMovimentoCentroDiCosto),
                    new DataParameter("@MovAnaCom", DataType.Boolean, Entity.GeneraMovimentoCommessa)
                    );

                db.ExecuteStoredProc("ANAImportazioneContiAnalitici", npars);
            }
        }

        /// <summary>
        /// For a Mastro, Natura and SezioneBilancio are copied to every account whose code starts
        /// with the Mastro code, the Mastro included: code "05" updates "05", "0501" and "050102".
        /// </summary>
        private void Update_Modified(DataDB db)
        {
            if (Entity.TipoConto == TipoConto.Mastro)
            {
                var npar = new DataParameters(
                    new DataParameter("@conto", DataType.String, Entity.Conto + "%"),
                    new DataParameter("@natura", DataType.Int, Entity.Natura),
                    new DataParameter("@sezioneBilancio", DataType.Int, Entity.SezioneBilancio)
                    );
                db.ExecuteCommand("UPDATE STDPianoDeiConti SET Natura = @natura, SezioneBilancio = @sezioneBilancio WHERE CodConto Like @conto", npar);
            }

            // If any reclassification row is new or changed, all rows are rewritten: each is
            // marked Added, its stored link is deleted by its old keys (OldIdBilancio,
            // OldIdRigaBilancio, OldNrRiga), and ExecuteUpdate then inserts the whole set into
            // COGBilanciLink.
            if (Entity.RigheRiclassificazione.Where(a => a.State == EntityState.Modified || a.State == EntityState.Added).Count() > 0)
            {
                foreach (var r in Entity.RigheRiclassificazione)
                {
                    r.State = EntityState.Added;

                    var npars1 = new DataParameters(
                        new DataParameter("@IdBilancio", DataType.Int, r.OldIdBilancio),
                        new DataParameter("@IdRigaBilancio", DataType.Int, r.OldIdRigaBilancio),
                        new DataParameter("@NrRiga", DataType.Int, r.OldNrRiga)
                        );
                    db.ExecuteCommand("DELETE FROM COGBilanciLink WHERE IdBilancio = @IdBilancio AND IdRigaBilancio = @IdRigaBilancio AND NrRiga = @NrRiga", npars1);
                }
                db.ExecuteUpdate(Entity.RigheRiclassificazione, "select * from COGBilanciLink");
            }
        }
        /// <summary>
        /// Clears every balance table for this code, both the plain and the currency (Divisa)
        /// variants, for COG and CNS intercompany balances alike.
        /// </summary>
        private void CancellaTabelleSaldi(DataDB db)
        {
            var npars = new DataParameters(new DataParameter("@CodConto", DataType.String, Entity.Conto));

            db.ExecuteCommand("DELETE FROM COGContiSaldi WHERE CodConto = @CodConto", npars);
            db.ExecuteCommand("DELETE FROM COGAnagSaldi WHERE CodConto = @CodConto", npars);
            db.ExecuteCommand("DELETE FROM CNSContiSaldiInfragruppo WHERE CodConto = @CodConto", npars);
            db.ExecuteCommand("DELETE FROM CNSAnagSaldiInfragruppo WHERE CodConto = @CodConto", npars);

            db.ExecuteCommand("DELETE FROM COGContiSaldiDivisa WHERE CodConto = @CodConto", npars);
            db.ExecuteCommand("DELETE FROM COGAnagSaldiDivisa WHERE CodConto = @CodConto", npars);
            db.ExecuteCommand("DELETE FROM CNSContiSaldiInfragruppoDivisa WHERE CodConto = @CodConto", npars);
            db.ExecuteCommand("DELETE FROM CNSAnagSaldiInfragruppoDivisa WHERE CodConto = @CodConto", npars);
        }

        /// <summary>
        /// Links are matched on Conto1 only.
        /// </summary>
        private void CancellaLinkRiclassificazioneBilancio(DataDB db)
        {
            var npars = new DataParameters(new DataParameter("@CodConto", DataType.String, Entity.Conto));
            db.ExecuteCommand("DELETE FROM COGBilanciLink WHERE Conto1 = @CodConto", npars);
        }
        #endregion

        /// <summary>
        /// True only when at least one of the Commesse or ControlloDiGestione licences is enabled
        /// and the analytic chart type is Unificato; otherwise false.
        /// </summary>
        private bool IsSoloContabile()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse) || LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
            {
                if (Entity.ParametriAziendaAnaliticaEDI.TipoPianoContiAnalitica == TipoContoAnalitico.Unificato)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens its own DataDB rather than taking one, so it can run during Read outside any
        /// update. Commessa selects the job procedure and every other value the cost-centre one;
        /// the result is true when the procedure returns at least one row.
        /// </summary>
        private bool CheckMovimentiGenerati(TipoMovimentazioneAnalitica tipoMovAnalitica)
        {
            var npars = new DataParameters(new DataParameter("@CodConto", DataType.String, Entity.Conto));
            var db = DataDBFactory.DBCreate();
            var dt = new DataTable();

            if (tipoMovAnalitica == TipoMovimentazioneAnalitica.Commessa)
            {
                db.ExecuteStoredProc(dt, "STDPianoDeiConti_MovimentiAnaliticiCom", npars);
            }
            else
            {
                db.ExecuteStoredProc(dt, "STDPianoDeiConti_MovimentiAnaliticiCDC", npars);
            }
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each enabled propagation copies one budget setting to the descendants of this account by
        /// code prefix, excluding the account itself: for "05", "0501" and "050102" are updated,
        /// "05" is not. The builder is cleared and the parameter list is recreated before each
        /// later statement so that text and parameters from the previous statement are not carried
        /// over.
        /// </summary>
        private void AggiornaImpostazioniBudgetEconomico(DataDB db)
        {
            var sb = new StringBuilder();
            var npars = new DataParameters();

            if (Entity.PropagaTipoAggregazione)
            {
                sb.Append("update STDPianoDeiConti set TipoAggregazionePNBudgetEconomico = @Valore where CodConto like @CodConto + '%' and CodConto <> @CodConto");
                // Parameter names here have no "@" prefix while the SQL uses @Valore and
                // @CodConto; each DataParameter sets its value from the entity at call time.
                npars.Add(new DataParameter("Valore", DataType.Int, Entity.TipoAggregazionePNBudgetEconomico));
                npars.Add(new DataParameter("CodConto", DataType.String, Entity.Conto));
                db.ExecuteCommand(sb.ToString(), npars);
            }

            if (Entity.PropagaEscludiDaBudgetEconomico)
            {
                sb.Clear();
                npars = new DataParameters();
                sb.Append("update STDPianoDeiConti set EscludiDaBudgetEconomico = @Valore where CodConto like @CodConto + '%' and CodConto <> @CodConto");
                npars.Add(new DataParameter("Valore", DataType.Int, Entity.EscludiDaBudgetEconomico));
                npars.Add(new DataParameter("CodConto", DataType.String, Entity.Conto));
                db.ExecuteCommand(sb.ToString(), npars);
            }

            if (Entity.PropagaOperatoreBudgetEconomico)
            {
                sb.Clear();
                npars = new DataParameters();
                // The column written is CodOperaioBudgetEconomici, set from the entity's property
                // of the same name and passed as a string.
                sb.Append("update STDPianoDeiConti set CodOperaioBudgetEconomici = @Valore where CodConto like @CodConto + '%' and CodConto <> @CodConto");
                npars.Add(new DataParameter("Valore", DataType.String, Entity.CodOperaioBudgetEconomici));
                npars.Add(new DataParameter("CodConto", DataType.String, Entity.Conto));
                db.ExecuteCommand(sb.ToString(), npars);
            }

        }
        
        #endregion

    }
}
