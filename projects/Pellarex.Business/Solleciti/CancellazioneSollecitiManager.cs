/*
 * Drives a wizard for removing sent reminders. It points the customer, agent and reminder lookups
 * at their views and limits the reminder lookup to the entity's send-date range. It opens a detail
 * modal for the selected row and enables the phase buttons according to the wizard state and to
 * whether the negative outcome holds rows. All of this state lives in the entity, which each
 * handler reads when it is called.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Solleciti
{
    public class CancellazioneSollecitiManager : UIManagerBase
    {
        /// <summary>
        /// Created by OnInit through CreateCommand.
        /// </summary>
        protected WizardCommand mServerCommand;

        public CancellazioneSollecitiEntity Entity
        {
            get { return (CancellazioneSollecitiEntity)mEntity; }
        }

        public CancellazioneSollecitiManager()
        { }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor IdAgente { get; protected set; }
        public CodeControlDescriptor IdSollecito { get; protected set; }
        public ListViewControlDescriptor RigheSolleciti { get; protected set; }
        public OperationResultControlDescriptor Esito { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<WizardCommand>();


            IdAnagrafica.ViewName = StdViewNames.AnagraficaClienti;
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            IdAgente.ViewName = StdViewNames.AnagraficaAgenti;
            IdAgente.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            IdSollecito.ViewName = StdViewNames.SollecitiInviati;
            // The filter is registered as a delegate, so the date range is read from the entity
            // when the delegate runs, not fixed at init.
            IdSollecito.BrowserFilter = SelezionaInvioDate_BrowserFilter;
        }

        protected override void OnAction(string action)
        {
            // The base handler runs first. Only the view-details action with a current row of type
            // RigaSollecitiDaEliminare opens the modal; with no such row nothing more happens.
            base.OnAction(action);
            RigaSollecitiDaEliminare oSelezione = RigheSolleciti.CurrentItem as RigaSollecitiDaEliminare;

            if (action == StdUIActionViewCommandStrings.CMVisualizzaDettagli && oSelezione != null)
            {
                // Copies four keys of the selected row into the parameter entity passed to the
                // detail modal: IdSollecito, IdAnagrafica, CodDivisa and TipoSollecito.
                DettaglioScadenzeSollecitiParamEntity DSSPE = new DettaglioScadenzeSollecitiParamEntity();
                DSSPE.IdSollecito = oSelezione.IdSollecito;
                DSSPE.IdAnagrafica = oSelezione.IdAnagrafica;
                DSSPE.CodDivisa = oSelezione.CodDivisa;
                DSSPE.TipoSollecito = oSelezione.TipoSollecito;
                ClientCommand.ShowModal(StdModalNames.DettaglioScadenzeSolleciti, null, null, DSSPE, false);
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // PreviousPhase is blocked only in the Esito state. LastPhase is blocked in Esito, and
            // in ListaControllo it is allowed only when there is no negative outcome. NextPhase
            // follows the same ListaControllo rule. Every other action and state falls through to
            // true.
            switch (action)
            {
                case StdUIActionViewCommandStrings.PreviousPhase:
                    return Entity.CurrentState != InvioMailViewCommandStatesStrings.Esito;
                case StdUIActionViewCommandStrings.LastPhase:
                    switch (Entity.CurrentState)
                    {
                        case InvioMailViewCommandStatesStrings.Esito:
                            return false;
                        case InvioMailViewCommandStatesStrings.ListaControllo:
                            // A null EsitoNegativo counts as no errors, and the short-circuit
                            // keeps Master from being read on null.
                            return Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty;
                    }
                    break;
                case StdUIActionViewCommandStrings.NextPhase:
                    if (Entity.CurrentState == InvioMailViewCommandStatesStrings.ListaControllo)
                        return Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty;
                    break;
            }
            return true;
        }

        protected override void OnAfterAction(string action)
        {
            // After each action in the Esito state, the negative-result part is shown only when
            // EsitoNegativo exists and its master is not empty.
            if (Entity.CurrentState == CancellazioneSollecitiViewCommandStatesStrings.Esito)
                Esito.ShowNegativeResult = Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty;
        }

        protected void SelezionaInvioDate_BrowserFilter(BrowserFilterArg arg)
        {
            // Adds zero, one or two filters on the same DataInvio column: DallaDataSollecito as a
            // >= bound and AllaDataSollecito as a <= bound. Each bound is skipped when its date is
            // the null date. The two parameter names differ so both bounds can coexist.
            if (!DBHelper.IsNullDate(Entity.DallaDataSollecito))
            {
                arg.Filters.Add(new DataParameter("DataInvio", CancellazioneSollecitiViewCommandColumnsStrings.DataInvio, null, DataType.Date, Operator.GreatEqual, Entity.DallaDataSollecito));
            }
            if (!DBHelper.IsNullDate(Entity.AllaDataSollecito))
            {
                arg.Filters.Add(new DataParameter("DataInvio2", CancellazioneSollecitiViewCommandColumnsStrings.DataInvio, null, DataType.Date, Operator.LessEqual, Entity.AllaDataSollecito));
            }
        }
    }
}
