/*
 * Drives the input form of a report: OnInit creates the report command and sets up the CodAttivita
 * and Sezionale lookups. OnDataLoaded sets defaults and read-only states from
 * GestioneAttivitaSeparate. OnDataChanged keeps dependent controls and values consistent as the
 * user edits. OnAllowAction and OnBeforeAction gate the preview, filling in missing dates and
 * rejecting ranges that cross a calendar year. GestisciDettaglioSplitPayment ties
 * DettaglioSplitPayment to StampaPerCompetenza and runs both on load and whenever
 * StampaPerCompetenza changes.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.Contabilita
{
    public class RiepilogoAnnualeAliquoteSezionaliManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public RiepilogoAnnualeAliquoteSezionaliEntity Entity => mEntity as RiepilogoAnnualeAliquoteSezionaliEntity;
        public CodeControlDescriptor CodAttivita { get; protected set; }
        public CodeControlDescriptor Sezionale { get; protected set; }
        public ComboControlDescriptor TipoRegIva { get; protected set; }
        public ChecklistControlDescriptor RaggruppaPerCodAttivita { get; protected set; }
        public ChecklistControlDescriptor StampaPerCompetenza { get; protected set; }
        public ControlDescriptor DettaglioSplitPayment { get; protected set; }

        public RiepilogoAnnualeAliquoteSezionaliManager()
            : base()
        {

        }

        public override void OnInit()
        {
            // The command is created before the lookups are configured; it is stored for the
            // manager and is not read again within this class.
            mServerCommand = CreateCommand<ReportCommand>();
            CodAttivita.ViewName = "AttivitaSeparate";
            CodAttivita.IsReadOnly = true;
            Sezionale.ViewName = "SezionaliIVA";
            // The filter is evaluated when the lookup is browsed, so the offered rows always
            // follow the entity's current DataDa and TipoRegIva rather than the values present at
            // init.
            Sezionale.BrowserFilter = Sezionale_BrowserFilter;
        }

        private void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            // Only the year of DataDa is used, which is why OnDataChanged clears Sezionale when
            // DataDa and DataA fall in different years: a code picked for one year could not match
            // a range spanning two.
            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataDa.Year));
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.Equal, Entity.TipoRegIva));
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            GestisciDettaglioSplitPayment();
            // Sezionale starts read-only; it is unlocked only when TipoRegIva is changed to a
            // value other than Tutti.
            Entity.StampaTuttiRegistri = true;
            Sezionale.IsReadOnly = true;
            // With separate activities, CodAttivita and grouping are editable and printing
            // defaults to all activities; otherwise the code is emptied and both controls are
            // locked, so no leftover code from a previous load reaches the report.
            if (Entity.GestioneAttivitaSeparate)
            {
                CodAttivita.IsReadOnly = false;
                Entity.StampaTutteAttivita = true;
                RaggruppaPerCodAttivita.IsReadOnly = false;
            }
            else
            {
                CodAttivita.IsReadOnly = true;
                Entity.StampaTutteAttivita = false;
                Entity.CodAttivita = string.Empty;
                RaggruppaPerCodAttivita.IsReadOnly = true;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "DataDa":
                case "DataA":
                    // For example, if DataDa is in year Y and DataA is moved into Y+1, the chosen
                    // Sezionale is emptied.
                    if ((Entity.DataDa.Year != Entity.DataA.Year))
                    {
                        Entity.Sezionale = string.Empty;
                    }
                    break;
                case "TipoRegIva":
                    // In both branches Sezionale is emptied afterwards, because the lookup filter
                    // depends on TipoRegIva and the previous choice may belong to another register
                    // type.
                    if (Entity.TipoRegIva == RiepilogoAnnualeAliquoteSezionaliEntity.TipoRegistroIva.Tutti)
                    {
                        Sezionale.IsReadOnly = true;
                    }
                    else
                    {
                        Sezionale.IsReadOnly = false;
                    }
                    Entity.Sezionale = string.Empty;
                    break;
                case "RaggruppaPerCodAttivita":
                    // Grouping by activity and choosing a single CodAttivita exclude each other:
                    // while either one is set, the control of the other is locked, and clearing it
                    // unlocks the other again.
                    if (Entity.RaggruppaPerCodAttivita)
                    {
                        CodAttivita.IsReadOnly = true;
                    }
                    else
                    {
                        CodAttivita.IsReadOnly = false;
                    }
                    break;
                case "CodAttivita":
                    if (string.IsNullOrEmpty(Entity.CodAttivita))
                    {
                        RaggruppaPerCodAttivita.IsReadOnly = false;
                    }
                    else
                    {
                        RaggruppaPerCodAttivita.IsReadOnly = true;
                    }
                    break;
                case "StampaPerCompetenza":
                    GestisciDettaglioSplitPayment();
                    break;
                default:
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // Preview is refused only in one case: activities are managed separately, printing of
            // all activities is off, and no CodAttivita has been chosen. PreviewNew is not checked
            // here and goes to the base implementation.
            if (action == UIManagerBaseCommands.Preview)
            {
                if (Entity.GestioneAttivitaSeparate && !Entity.StampaTutteAttivita && string.IsNullOrEmpty(Entity.CodAttivita))
                {
                    return false;
                }
                return true;
            }
            return base.OnAllowAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);
            // Only the messages built here are returned; Export adds none.
            MessageList messages = new MessageList();
           

            switch (action)
            {
                case UIManagerBaseCommands.Export:
                    break;
                case UIManagerBaseCommands.Preview:
                case UIManagerBaseCommands.PreviewNew:
                    // Missing dates are filled in: if both are empty, the whole year of the
                    // application date is used; if only DataDa is empty, it becomes the first day
                    // of the application year; if only DataA is empty, it becomes the last day of
                    // DataDa's year.
                    if (DBHelper.IsNullDate(Entity.DataDa) && DBHelper.IsNullDate(Entity.DataA))
                    {
                        Entity.DataDa = DateHelper.FirstDayOfYear(UserContext.Current.DataApplicazione);
                        Entity.DataA = DateHelper.LastDayOfTheYear(UserContext.Current.DataApplicazione);
                    }
                    else
                    {
                        if (DBHelper.IsNullDate(Entity.DataDa))
                        {
                            Entity.DataDa = DateHelper.FirstDayOfYear(UserContext.Current.DataApplicazione);
                        }

                        if (DBHelper.IsNullDate(Entity.DataA))
                        {
                            // DataDa is already set at this point, so DataA always lands in the
                            // same year as DataDa.
                            Entity.DataA = DateHelper.LastDayOfTheYear(Entity.DataDa);
                        }
                    }

                    // For example, if only DataA is set, in year Y-1, while the application date
                    // is in year Y, DataDa becomes the first day of Y and this error is returned.
                    if (Entity.DataDa.Year != Entity.DataA.Year)
                    {
                        messages.Add(new MessageItem("Non è possibile eseguire la stampa su più anni", -1, MessageType.Error));
                    }
                    break;
                default:
                    break;
            }
            return messages;
        }

        private void GestisciDettaglioSplitPayment()
        {
            // Outside StampaPerCompetenza, the detail flag is forced to false before the control
            // is locked, so a value set earlier cannot stay true while it is not editable.
            if (Entity.StampaPerCompetenza)
            {
                DettaglioSplitPayment.IsReadOnly = false;
            }
            else
            {
                Entity.DettaglioSplitPayment = false;
                DettaglioSplitPayment.IsReadOnly = true;
            }
        }
        
    }//end of Task RiepilogoAnnualeAliquoteSezionaliManager
}
