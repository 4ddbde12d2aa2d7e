/*
 * Drives a screen that selects balance entries for deletion by company, open period and cause.
 * Refresh asks the server to load the matching entries into the entity, and Cancel clears the
 * list. Save sends a Cancella action and reports success only when no messages come back. Picking
 * a row opens that entry's card without closing the window, and the Clean action resets the
 * filters afterwards.
 */
using System;

using Pellarex.Common;
using System.Windows;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    public class CancellazioneScrittureManager : UIManagerBase
    {
        protected ActionViewCommand mServerCommand;

        #region Public Properties

        public CancellazioneScrittureEntity Entity
        {
            get { return mEntity as CancellazioneScrittureEntity; }
        }

        #endregion

        #region Constructor

        public CancellazioneScrittureManager()
        {
        }

        #endregion


        #region Control Descriptors

        public CodeControlDescriptor Azienda { get; protected set; }

        public CodeControlDescriptor Periodo { get; protected set; }

        public CodeControlDescriptor Causale { get; protected set; }

        public ListViewControlDescriptor Scritture { get; protected set; }
        #endregion

        #region Control Save & Load Methods


        #endregion

        #region Public Methods

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ActionViewCommand>();
            Azienda.ViewName = "PerimetroConsolidamento";
            Periodo.ViewName = "PeriodiBilanci";
            Periodo.BrowserFilter = Periodo_BrowserFilter;
            Causale.ViewName = "CausaliScritture";
            Scritture.UserSelect = Documenti_UserSelect;
        }

        /// <summary>
        /// CloseWindow is set false so the selection list stays open behind the card opened for the
        /// chosen entry's IdScrittura.
        /// </summary>
        private void Documenti_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem != null)
            {
                arg.CloseWindow = false;
                RigaScritturaDaCancellare riga = arg.CurrentItem as RigaScritturaDaCancellare;
                ClientCommand.ShowCard("ScrittureBilanci", riga.IdScrittura);
            }
        }

        #endregion
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case Actions.Refresh:
                    mServerCommand.ExecuteAction(Actions.Refresh, Entity);
                    break;
                case Actions.Cancel:
                    Entity.Scritture = null;
                    break;
                case Actions.Save:
                    // Save maps to the server action named Cancella. A null result, or any message
                    // in it, suppresses the success note.
                    ResultEntity resulte = mServerCommand.ExecuteAction("Cancella", Entity);

                    if (resulte != null && !resulte.HasMessages)
                        ClientCommand.ShowUserMessage(new TextItem("Cancellazione avvenuta con successo"));

                    break;
                default:
                    break;
            }
            // The base handler runs after the switch, so it sees the entity after the server call
            // or the list reset.
            base.OnAction(action);
        }


        #region private

        /// <summary>
        /// Only periods whose Chiuso flag is false are offered.
        /// </summary>
        private void Periodo_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Chiuso", "Chiuso", "CNSPeriodi", DataType.Boolean, Operator.Equal, false));
        }

        #endregion

        protected override void OnAfterAction(string action)
        {
            if (action == "Clean")
            {
                Entity.ResetFiltri();
            }

        }

    }
}
