/*
 * Runs an editing card for a payment record built from a year, a tabulated period and two linked
 * grids: bank rows as masters and payment rows as slaves. OnInit must run first, because it
 * creates mServerCommand, which every later parameter, liquidation and bank lookup depends on, and
 * it wires the grid and browser callbacks. OnDataLoaded seeds a new card from the ClientParam
 * liquidation settings. From then on, changes to Anno or PeriodoTabellato drive
 * EffettuaSceltaPeriodo, CalcolaLiquidazione and SetDateDefault. Bank-row edits fill in bank
 * details and a due date and push the bank and date down to the payment rows. On Save,
 * OnBeforeAction can ask for registration data in a modal and sets Entity.Genera from the answer.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Pellarex.Contabilita
{
    public class VersamentiIvaManager : UIManagerBase
    {
        /// <summary>
        /// Periodo values matched by SetDateDefault to get fixed December dates; any other non-zero
        /// Periodo goes to the default branch and is treated as a month number.
        /// </summary>
        private const int ACCONTO = 13;
        private const int ANNUALE = 14;
        /// <summary>
        /// Created in OnInit and used for every AlbeTor lookup, so it is null if any of those
        /// lookups runs before OnInit.
        /// </summary>
        protected CardCommand mServerCommand;

        /// <summary>
        /// Typed view of the base entity; the cast gives null if the loaded entity is of another
        /// type, and every handler below would then fail.
        /// </summary>
        public VersamentiIvaEntity Entity
        {
            get
            {
                return mEntity as VersamentiIvaEntity;
            }
        }

        public VersamentiIvaManager()
            : base()
        {
        }

        public ControlDescriptor Anno { get; protected set; }
        /// <summary>
        /// Its CurrentItem is read as a RigaBanche, the same type as RigheVersamenti.Master, so
        /// this grid shows the master side of the payment rows.
        /// </summary>
        public GridControlDescriptor RigheBanche { get; protected set; }
        public CodeControlDescriptor PeriodoTabellato { get; protected set; }
        public CodeControlDescriptor RigheBanche_Banca { get; protected set; }
        public GridControlDescriptor RigheVersamenti { get; protected set; }
        public CodeControlDescriptor RigheVersamenti_CodiceTributo { get; protected set; }

        /// <summary>
        /// Both grids share one BeforeDataEdit guard, so neither can be edited until a period has
        /// been chosen.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            RigheVersamenti_CodiceTributo.BrowserFilter = RigheVersamenti_CodiceTributo_BrowserFilter;

            RigheBanche.BeforeDataEdit = Righe_BeforeDataEdit;
            RigheBanche.AfterDelete = RigheBanche_AfterDelete;
            RigheVersamenti.BeforeDataEdit = Righe_BeforeDataEdit;
            PeriodoTabellato.ViewName = "IvaPeriodi";
            PeriodoTabellato.BrowserFilter = PeriodoTabellato_BrowserFilter;            
        }

        /// <summary>
        /// Trims the period browser to the frequency set for the entity's year. If
        /// ParametriIvaTrimestrali maps that year to true, periods of type Mensile are hidden; if
        /// it maps to false, periods of type Trimestrale are hidden.
        /// </summary>
        private void PeriodoTabellato_BrowserFilter(BrowserFilterArg arg)
        {
            bool trimestrale = false;
            // TryGetValue leaves trimestrale false when the year has no entry, so an unknown year
            // is filtered as monthly.
            Entity.ParametriIvaTrimestrali.TryGetValue(Entity.Anno, out trimestrale);
            if (trimestrale)
                arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, DataType.Int, Operator.NotEqual, TipoPeriodoLiquidazioneIva.Mensile));
            else
                arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, DataType.Int, Operator.NotEqual, TipoPeriodoLiquidazioneIva.Trimestrale));
        }

        /// <summary>
        /// Deleting a bank row cascades to its payment rows, matched by IdRiga. UnfilteredSlave is
        /// searched so that rows outside the current filter are removed too.
        /// </summary>
        private void RigheBanche_AfterDelete(AfterDeleteArg arg)
        {
            RigaBanche currentRow = (arg as Slave1NArgBase).CurrentItem as RigaBanche;
            // ToList takes a snapshot first, because removing from UnfilteredSlave while
            // enumerating the query over it would break the enumeration.
            List<RigaVersamenti> rowsToDelete = Entity.RigheVersamenti.UnfilteredSlave.Where(rv => rv.IdRiga == currentRow.IdRiga).ToList();
            foreach (RigaVersamenti r in rowsToDelete)
            {
                Entity.RigheVersamenti.UnfilteredSlave.Remove(r);
            }
        }

        /// <summary>
        /// Settings from ClientParam are applied only to newly added cards; a card that has been
        /// opened again keeps its stored values.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // This only sets a starting value, because DisabilitaControlli at the end of the
            // method decides the final read-only state of Anno.
            Anno.IsReadOnly = false;
            RigheBanche_Banca.ViewName = "BancheDittaLinked";
            RigheVersamenti_CodiceTributo.ViewName = "TributiIva";

            // The as-cast gives null when the card was opened without liquidation settings, and
            // that also skips the seeding below.
            ImpostazioniLiquidazione impLiq = ClientParam as ImpostazioniLiquidazione;
            if (impLiq != null && Entity.EntityState == CardEntityState.Added)
            {
                Entity.Anno = impLiq.Anno;
                Entity.Periodo = impLiq.Periodo;
                Entity.PeriodoTabellato = impLiq.PeriodoTabellato;
                Entity.Trimestrale = impLiq.Trimestrale;
                // Called after Anno, Periodo, PeriodoTabellato and Trimestrale are copied, so it
                // works from the seeded values; SetDateDefault then reads the same Anno and
                // Periodo.
                Entity.AggiornaTipoLiquidazione();
                Entity.SetLiquidazioneIva(impLiq.IVALiquidazioneArrotondata, impLiq.Interessi);
                SetDateDefault();
            }
            // Anno and PeriodoTabellato are locked unless this is a new card opened without
            // liquidation settings, which overrides the read-only change made above.
            DisabilitaControlli(impLiq != null || Entity.EntityState != CardEntityState.Added);
        }

        /// <summary>
        /// The messages from the base call are returned unchanged; this override only adjusts
        /// Entity.Genera and the registration fields.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList res = base.OnBeforeAction(action);

            switch (action)
            {
                case "Delete":
                    Entity.Genera = true;
                    break;
                case "Save":
                    // The modal is opened only when automatic registrations are enabled. It is
                    // pre-filled with the current registration date, linked document, year and
                    // period.
                    if (Entity.RegAutomaticheAbilitate)
                    {
                        DatiRegistrazioneParamEntity datiRegParam = new DatiRegistrazioneParamEntity();
                        datiRegParam.DataDefault = Entity.DataRegistrazione;
                        datiRegParam.IdPrimaNotaCollegata = Entity.IdDocumentoCollegato;
                        datiRegParam.TipoLiquidazioneIva = false;
                        datiRegParam.Trimestrale = Entity.Trimestrale;
                        datiRegParam.Anno = Entity.Anno;
                        datiRegParam.Periodo = Entity.Periodo;
                        DatiRegistrazioneEntity datiReg = ClientCommand.ShowModal<DatiRegistrazioneEntity>("DatiRegistrazione", null, null, datiRegParam);
                        // A null result means the dialog produced no data, so Genera is set to
                        // false and the registration fields keep their previous values.
                        if (datiReg != null)
                        {
                            Entity.SezionaleRegistrazioni = datiReg.SezionaleRegistrazioni;
                            Entity.CodProprietaRegistrazioni = datiReg.CodProprietaRegistrazioni;
                            Entity.DataRegistrazione = datiReg.DataRegistrazione;
                            Entity.CausaleRegAutomatica = datiReg.CausaleRegAutomatica;
                            Entity.CommentoRegAutomatica = datiReg.CommentoRegAutomatica;
                            Entity.Genera = true;
                            Entity.DataCompetenzaContabile = datiReg.DataCompetenzaContabile;
                        }
                        else
                        {
                            Entity.Genera = false;
                        }
                    }
                    break;
            }

            return res;
        }

        /// <summary>
        /// A PeriodoTabellato of 0 means no period has been picked yet, so a row edit in either
        /// grid is cancelled with a warning.
        /// </summary>
        private void Righe_BeforeDataEdit(BeforeDataEditArg arg)
        {
            if (Entity.PeriodoTabellato == 0)
                arg.CancelMessage = new MessageItem("Impostare il periodo", MessageType.Warning);
        }

        /// <summary>
        /// Filters the tribute-code browser. Rows whose Disattivo column is true are always
        /// excluded, and the named parameters are then combined through ForceWherePattern. For
        /// example, a Periodica, Trimestrale card matches UsoTributo equal to
        /// PeriodicitaTrimestrale or equal to 0, and the row must not be disabled. Any other
        /// TipoLiquidazioneIva keeps only the Disattivo filter.
        /// </summary>
        private void RigheVersamenti_CodiceTributo_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Attivo", "Disattivo", "COGIvaVersamentiTributi", DataType.Boolean, Operator.NotEqual, true));
            switch (Entity.TipoLiquidazioneIva)
            {
                case TipoLiquidazioneIva.Periodica:
                    {
                        // The pattern refers to the parameters by their first argument, so the
                        // names added below must match these tokens exactly.
                        arg.Filters.ForceWherePattern = "(UsoTributoPeriodica OR UsoTributoTutti) AND Attivo";
                        if (Entity.Trimestrale)
                            arg.Filters.Add(new DataParameter("UsoTributoPeriodica", "UsoTributo", "COGIvaVersamentiTributi", DataType.Int,
                                Operator.Equal, TipoUsoTributo.PeriodicitaTrimestrale));
                        else
                            arg.Filters.Add(new DataParameter("UsoTributoPeriodica", "UsoTributo", "COGIvaVersamentiTributi", DataType.Int,
                               Operator.Equal, TipoUsoTributo.PeriodicitaMensile));

                        // UsoTributoTutti matches UsoTributo 0; the pattern ORs it with the
                        // case-specific parameter.
                        arg.Filters.Add(new DataParameter("UsoTributoTutti", "UsoTributo", "COGIvaVersamentiTributi", DataType.Int,
                              Operator.Equal, 0));
                        break;
                    }
                case TipoLiquidazioneIva.Annuale:
                    {
                        arg.Filters.ForceWherePattern = "(UsoTributoAnnuale OR UsoTributoTutti) AND Attivo";

                        arg.Filters.Add(new DataParameter("UsoTributoAnnuale", "UsoTributo", "COGIvaVersamentiTributi", DataType.Int, Operator.Equal,
                                       TipoUsoTributo.Annuale));
                        arg.Filters.Add(new DataParameter("UsoTributoTutti", "UsoTributo", "COGIvaVersamentiTributi", DataType.Int,
                               Operator.Equal, 0));
                        break;
                    }
                case TipoLiquidazioneIva.Acconto:
                    {
                        arg.Filters.ForceWherePattern = "(UsoTributoAcconto OR UsoTributoTutti) AND Attivo";

                        arg.Filters.Add(new DataParameter("UsoTributoAcconto", "UsoTributo", "COGIvaVersamentiTributi", DataType.Int,
                            Operator.Equal, TipoUsoTributo.Acconto));
                        arg.Filters.Add(new DataParameter("UsoTributoTutti", "UsoTributo", "COGIvaVersamentiTributi", DataType.Int,
                                   Operator.Equal, 0));

                        break;
                    }
            }
        }

        /// <summary>
        /// Does nothing unless automatic registrations are on and Periodo is non-zero. Libera uses
        /// the application date for both dates. Rigida uses a fixed date: for example, Periodo 3
        /// gives the last day of month 3 of Anno, through UltimoGiornoMese. Any other ChiusuraIva
        /// value leaves both dates as they are.
        /// </summary>
        private void SetDateDefault()
        {
            if (Entity.RegAutomaticheAbilitate && Entity.Periodo != 0)
            {
                switch (Entity.ChiusuraIva)
                {
                    case ChiusuraIva.Libera:
                        Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
                        Entity.DataCompetenzaContabile = UserContext.Current.DataApplicazione;
                        break;
                    case ChiusuraIva.Rigida:
                        switch (Entity.Periodo)
                        {
                            case ACCONTO:
                                Entity.DataRegistrazione = new DateTime(Entity.Anno, 12, 27);
                                Entity.DataCompetenzaContabile = new DateTime(Entity.Anno, 12, 27);
                                break;
                            case ANNUALE:
                                Entity.DataRegistrazione = new DateTime(Entity.Anno, 12, 31);
                                Entity.DataCompetenzaContabile = new DateTime(Entity.Anno, 12, 31);
                                break;
                            default:
                                Entity.DataRegistrazione = DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno);
                                Entity.DataCompetenzaContabile = DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno);
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Refreshes Trimestrale from the parameters for the current year. When none exist,
        /// Trimestrale keeps its old value and a warning tied to the Anno field is shown.
        /// </summary>
        private void LeggiParametriIva()
        {
            ParametriIva parIva = AlbeTorCommon.GetParametriIva(mServerCommand.AlbeTor, Entity.Anno);
            if (parIva.IsValid)
            {
                Entity.Trimestrale = parIva.IvaTrimestrale;
            }
            else
            {
                MessageList res = new MessageList();
                res.Add(new MessageItem("Non esistono i parametri iva per l'anno selezionato", MessageType.Warning, "Anno"));
                ClientCommand.ShowUserMessage(new MessageItem("Attenzione", MessageType.Warning), res);
            }
        }

        /// <summary>
        /// Periodo is set to the raw tabulated value first so that AggiornaTipoLiquidazione can
        /// classify it. Only for Periodica is it then replaced with the value decoded from
        /// Trimestrale. A result of 0 prompts the user instead of calculating.
        /// </summary>
        private void EffettuaSceltaPeriodo()
        {
            Entity.Periodo = Entity.PeriodoTabellato;
            Entity.AggiornaTipoLiquidazione();
            if (Entity.TipoLiquidazioneIva == TipoLiquidazioneIva.Periodica)
            {
                Entity.Periodo = UtilityGestionale.DecodificaPeriodoTabellato(Entity.Trimestrale, Entity.PeriodoTabellato);
            }
            if (Entity.Periodo != 0)
            {
                CalcolaLiquidazione(TipoCalcoloLiquidazione.Rapido, true);
            }
            else
            {
                ClientCommand.ShowUserMessage(new MessageItem("Selezionare il periodo", MessageType.Warning), UserMessageButton.OK);
            }
        }

        /// <summary>
        /// Returns at once while Periodo is 0, for example when the year changes before a period
        /// has been picked. A valid liquidation loads its amounts and locks Anno and
        /// PeriodoTabellato, even if VersamentoAbilitato then warns.
        /// </summary>
        private void CalcolaLiquidazione(TipoCalcoloLiquidazione tipoCalcoloLiquidazione, bool fromPeriodo)
        {
            if (Entity.Periodo == 0)
                return;
            LiquidazioneIva liq = AlbeTorContabilita.GetLiquidazioneIva(mServerCommand.AlbeTor, Entity.Anno, Entity.TipoLiquidazioneIva, Entity.Periodo);
            if (liq.IsValid)
            {
                MessageList res = new MessageList();
                Entity.SetLiquidazioneIva(liq.IVALiquidazioneArrotondata, liq.Interessi);
                DisabilitaControlli(true);
                if (!VersamentoAbilitato(liq, res))
                {
                    ClientCommand.ShowUserMessage(new MessageItem("Attenzione", MessageType.Warning), res);
                }
            }
            else
            {
                MessageList res = new MessageList();
                // The fromPeriodo flag only selects the message: calls from a period choice attach
                // it to the DecodificaMese field, while calls from a year change leave it
                // unattached.
                if (fromPeriodo)
                {
                    res.Add(new MessageItem("Non esiste una liquidazione iva per il periodo selezionato", MessageType.Warning, "DecodificaMese"));
                }
                else
                {
                    res.Add(new MessageItem("Non esiste una liquidazione iva per il tipo di liquidazione selezionato", MessageType.Warning));
                }
                ClientCommand.ShowUserMessage(new MessageItem("Attenzione", MessageType.Warning), res);
            }
        }

        /// <summary>
        /// Appends at most one warning to the caller's list and returns false on it. A negative
        /// liquidation is reported as credit before the company parameters are read. The minimum
        /// stays 0 if those parameters are invalid. For example, with a minimum of 100, a
        /// liquidation of 80 fails, while 0 with no minimum passes because the check is strictly
        /// less-than.
        /// </summary>
        private bool VersamentoAbilitato(LiquidazioneIva liqIva, MessageList message)
        {
            decimal impMinimo = 0;
            if (liqIva.Liquidazione < 0)
            {
                message.Add(new MessageItem("La liquidazione per il periodo selezionato risulta a Credito", MessageType.Warning));
                return false;
            }

            ParametriAziendaContabili parAzienda = AlbeTorCommon.GetParametriAziendaContabili(mServerCommand.AlbeTor);
            if (parAzienda.IsValid)
                impMinimo = parAzienda.ImportoLiquidazioneMinimaIVA;

            if (liqIva.Liquidazione < impMinimo)
            {
                message.Add(new MessageItem("Il saldo della liquidazione per il periodo selezionato risulta inferiore all'Importo minimo definito nei Parametri Azienda", MessageType.Warning));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Anno and PeriodoTabellato are always locked or unlocked together.
        /// </summary>
        private void DisabilitaControlli(bool disabilita)
        {
            Anno.IsReadOnly = disabilita;
            PeriodoTabellato.IsReadOnly = disabilita;
        }

        /// <summary>
        /// Builds a due date on day 16. Trimestrale Periodo 3 gives month 5, while Periodo 12 moves
        /// to March of Anno + 1. Monthly Periodo 5 gives month 6, while Periodo 12 moves to January
        /// of Anno + 1. Acconto gives 27 December of Anno and Annuale gives 16 March of Anno + 1.
        /// Any other type falls back to the application date.
        /// </summary>
        private DateTime CompilaDataVersamento()
        {
            switch (Entity.TipoLiquidazioneIva)
            {
                case TipoLiquidazioneIva.Periodica:
                    {
                        if (Entity.Trimestrale)
                        {
                            if (Entity.Periodo == 12)
                                return new DateTime(Entity.Anno + 1, 3, 16);
                            else
                                return new DateTime(Entity.Anno, Entity.Periodo + 2, 16);
                        }
                        else
                        {
                            // Mensile
                            if (Entity.Periodo == 12)
                                return new DateTime(Entity.Anno + 1, 1, 16);
                            else
                                return new DateTime(Entity.Anno, Entity.Periodo + 1, 16);
                        }
                    }
                case TipoLiquidazioneIva.Acconto:
                    {
                        return new DateTime(Entity.Anno, 12, 27);
                    }
                case TipoLiquidazioneIva.Annuale:
                    {
                        return new DateTime(Entity.Anno + 1, 3, 16);
                    }
            }
            return UserContext.Current.DataApplicazione;
        }

        /// <summary>
        /// Hands the current year and tabulated period to a StampaF24 entity from the server
        /// command and opens it as an action view.
        /// </summary>
        private void StampaF24()
        {
            StampaF24Entity stamp = mServerCommand.GetEntity<StampaF24Entity>("StampaF24");
            stamp.PeriodoTabellato = Entity.PeriodoTabellato;
            stamp.Anno = Entity.Anno;
            ClientCommand.ShowActionView("StampaF24", stamp, null, null);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                // A year of 0 is ignored. Otherwise the year's frequency is read before the
                // liquidation is recalculated for the period already chosen.
                case "Anno":
                    if (Entity.Anno == 0)
                        break;
                    LeggiParametriIva();
                    CalcolaLiquidazione(TipoCalcoloLiquidazione.Rapido, false);
                    break;
                case "PeriodoTabellato":
                    // EffettuaSceltaPeriodo runs first because SetDateDefault reads the Periodo
                    // value that it sets.
                    EffettuaSceltaPeriodo();
                    SetDateDefault();
                    break;
            }
        }

        /// <summary>
        /// Only the payment grid's master and slave changes are handled; any other DataSlave name
        /// is ignored.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            switch (e.DataSlave)
            {
                case "RigheVersamenti.Master":
                    OnDataSlaveChanged_RigheVersamentiMaster(e);
                    break;
                case "RigheVersamenti.Slave":
                    OnDataSlaveChanged_RigheVersamentiSlave(e);
                    break;
            }
        }

        /// <summary>
        /// A payment row that lacks IdRiga, IdBanca or a date takes all three from the currently
        /// selected bank row.
        /// </summary>
        private void OnDataSlaveChanged_RigheVersamentiSlave(DataSlaveChangedEventArgs e)
        {
            RigaVersamenti currentRow = e.CurrentItem as RigaVersamenti;
            if (currentRow.IdRiga == 0 || currentRow.IdBanca == 0 || DBHelper.IsNullDate(currentRow.DataVersamento))
            {
                RigaBanche master = RigheBanche.CurrentItem as RigaBanche;
                currentRow.IdRiga = master.IdRiga;
                currentRow.IdBanca = master.IdBanca;
                currentRow.DataVersamento = master.DataVersamento;
            }

            // Choosing a tribute code proposes the amount still to cover: Totale minus the sum
            // over UnfilteredSlave. For example, with a total of 1000 and rows summing to 600 the
            // result is 400; rows summing to 1200 give -200, which is clamped to 0.
            if (e.Property == "CodiceTributo")
            {
                currentRow.AnnoRiferimentoVersamento = Entity.Anno;
                currentRow.ImportoTributo = Entity.Totale - Entity.RigheVersamenti.UnfilteredSlave.Sum(a => a.ImportoTributo);
                if (currentRow.ImportoTributo < 0)
                    currentRow.ImportoTributo = 0;

            }
        }

        /// <summary>
        /// A new bank row gets the next IdRiga: 1 when Master is empty, otherwise the highest
        /// IdRiga plus 1. For example, existing ids 1 and 3 give 4. Payment rows link to their bank
        /// row through this number.
        /// </summary>
        private void OnDataSlaveChanged_RigheVersamentiMaster(DataSlaveChangedEventArgs e)
        {
            RigaBanche currentRow = e.CurrentItem as RigaBanche;
            if (currentRow.IdRiga == 0)
            {
                currentRow.IdRiga = Entity.RigheVersamenti.Master.Count() == 0 ? 1 : Entity.RigheVersamenti.Master.Max(m => m.IdRiga) + 1;
            }

            switch (e.Property)
            {
                case "IdBanca":
                case "Descrizione":
                    {
                        if (currentRow.IdBanca != 0)
                        {
                            // The description comes from the last pick made in the bank browser,
                            // so it reflects that browser selection rather than a lookup by
                            // IdBanca.
                            currentRow.Descrizione = RigheBanche_Banca.LastBrowserResult.Description;
                            BancaDitta bancaDitta = AlbeTorCommon.GetBancheDitta(mServerCommand.AlbeTor, currentRow.IdBanca);
                            if (bancaDitta.IsValid)
                            {
                                currentRow.Agenzia = bancaDitta.Agenzia;
                                currentRow.CodiceABI = bancaDitta.CodiceABI;
                                currentRow.CodiceCAB = bancaDitta.CodiceCAB;
                                currentRow.Citta = bancaDitta.Citta;
                                currentRow.Provincia = bancaDitta.Provincia;
                                currentRow.DataVersamento = CompilaDataVersamento();

                                // Here a duplicate bank and date only clears the date, with no
                                // message; the DataVersamento branch below warns as well.
                                if (CheckBanca_DataVersamento(currentRow))
                                    currentRow.DataVersamento = DBHelper.NullDateValue;
                            }
                        }
                        UpdateRigheVersamentiSlave(currentRow);
                    }
                    break;
                case "DataVersamento":
                    if (CheckBanca_DataVersamento(currentRow))
                    {
                        currentRow.DataVersamento = DBHelper.NullDateValue;
                        ClientCommand.ShowUserMessage(new MessageItem("Non è possibile selezionare due volte la stessa banca nella medesima data versamento", MessageType.Warning));
                    }
                    UpdateRigheVersamentiSlave(currentRow);
                    break;
            }
        }

        /// <summary>
        /// The count must exceed 1 because the current row is itself in Master and always matches
        /// itself. A null date or a bank of 0 never counts as a duplicate.
        /// </summary>
        private bool CheckBanca_DataVersamento(RigaBanche currentRow)
        {
            return Entity.RigheVersamenti.Master.Where(a => a.IdBanca == currentRow.IdBanca && a.DataVersamento == currentRow.DataVersamento).Count() > 1
                && !DBHelper.IsNullDate(currentRow.DataVersamento)
                && currentRow.IdBanca != 0;
        }

        /// <summary>
        /// Iterates Slave rather than UnfilteredSlave, copying the bank and date to every row that
        /// the slave view currently exposes.
        /// </summary>
        private void UpdateRigheVersamentiSlave(RigaBanche currentRow)
        {
            if (currentRow != null)
            {
                foreach (RigaVersamenti r in Entity.RigheVersamenti.Slave)
                {
                    r.IdBanca = currentRow.IdBanca;
                    r.DataVersamento = currentRow.DataVersamento;
                }
            }
        }

        /// <summary>
        /// Template saving and duplication are always refused. ApriPN is allowed only once a linked
        /// document id exists.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "SaveTemplate":
                case "Duplicate":
                    return false;
                case "ApriPN":
                    return Entity.IdDocumentoCollegato != 0;
                default:
                    return base.OnAllowAction(action);
            }
        }

        /// <summary>
        /// The base handling runs before the card-specific actions.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "ApriPN":
                    ApriPrimaNotaLinked();
                    break;
                case "StampaF24":
                    StampaF24();
                    break;
            }
        }

        /// <summary>
        /// Relies on OnAllowAction having checked that IdDocumentoCollegato is non-zero.
        /// </summary>
        private void ApriPrimaNotaLinked()
        {
            ClientCommand.ShowCard("PrimeNoteContabili", Entity.IdDocumentoCollegato);
        }


    }
}
