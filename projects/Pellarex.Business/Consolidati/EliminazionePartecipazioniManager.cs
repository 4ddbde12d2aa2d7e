/*
 * Drives the pages of a multi-step wizard, based on the state name that the entity holds in
 * CurrentState. OnInit sets up the lookup fields and grids and attaches two handlers: a filter for
 * the period browser and a row-select action on the final result grid. Before each navigation
 * action, OnAllowAction reads the state and the negative result on the entity to allow or block
 * the step. After the action, OnAfterAction reads the state the wizard has reached and either
 * shows warning messages or chooses whether a result grid shows its negative rows.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    public class EliminazionePartecipazioniManager : UIManagerBase
    {

        protected WizardCommand mServerCommand;

        #region Grids

        public GridControlDescriptor GridSelezioneAziende
        {
            get;
            set;
        }

        public CodeControlDescriptor Causale
        {
            get;
            protected set;
        }

        public CodeControlDescriptor Periodo
        {
            get;
            protected set;
        }

        public GridControlDescriptor GridSelezionePartecipazioneTeste
        {
            get;
            set;
        }

        public GridControlDescriptor GridSelezionePartecipazioneRighe
        {
            get;
            set;
        }

        /// <summary>
        /// Both result descriptors have ShowNegativeResult set in OnAfterAction: GridSimulazione
        /// after reaching "Simulazione" and GridEsito after reaching "Esito".
        /// </summary>
        public OperationResultControlDescriptor GridEsito { get; protected set; }
        public OperationResultControlDescriptor GridSimulazione { get; protected set; }

        #endregion Grids


        #region Entity
        /// <summary>
        /// Casts the inherited mEntity on every read, so a null mEntity gives null and an mEntity
        /// of another type throws InvalidCastException.
        /// </summary>
        public EliminazionePartecipazioniEntity Entity
        {
            get { return (EliminazionePartecipazioniEntity)mEntity; }
        }

        #endregion Entity
        public override void OnInit()
        {
            base.OnInit();

            Causale.ViewName = "CausaliScritture";

            Periodo.ViewName = "PeriodiBilanci";
            // The period lookup list is narrowed by the filter that Periodo_BrowserFilter adds
            // each time the browser opens.
            Periodo.BrowserFilter = Periodo_BrowserFilter;

            // The three selection grids only show rows for selection, so the user cannot append
            // rows to them.
            GridSelezioneAziende.AllowAddNew = false;
            GridSelezionePartecipazioneTeste.AllowAddNew = false;
            GridSelezionePartecipazioneRighe.AllowAddNew = false;

            // Selecting a row in the positive part of the final result grid opens the matching
            // record's card.
            GridEsito.PositiveControlDescriptor.UserSelect = GridEsito_PositiveControlDescriptor_UserSelect;

            Causale.IsReadOnly = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        /// <summary>
        /// Blocks navigation while a simulation has errors. For example, if CurrentState is
        /// "Simulazione" and EsitoNegativo.Master has rows, both NextPhase and LastPhase return
        /// false. If EsitoNegativo is null, the case breaks and the method returns true.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "PreviousPhase":
                    // Going back is allowed in every state except "Esito".
                    return Entity.CurrentState != "Esito";
                case "LastPhase":
                    switch (Entity.CurrentState)
                    {
                        case "Esito":
                            return false;
                        case "Simulazione":
                            if (Entity.EsitoNegativo != null)
                                return Entity.EsitoNegativo.Master.IsEmpty;
                            break;
                        default:
                            // Jumping to the last phase is allowed in any state other than "Esito"
                            // and "Simulazione".
                            return true;
                    }
                    break;
                case "NextPhase":
                    if (Entity.CurrentState == "Simulazione")
                    {
                        if (Entity.EsitoNegativo != null)
                            return Entity.EsitoNegativo.Master.IsEmpty;
                    }
                    break;
                default:
                    // Actions not handled here are decided by the base class.
                    return base.OnAllowAction(action);
            }
            return true;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            // The same list is used for both warning blocks in "Selezione". When both collections
            // have items, the second message also repeats the first block's warnings.
            MessageList warningsList = new MessageList();

            switch (action)
            {
                case "FirstPhase":
                    break;
                case "LastPhase":
                case "NextPhase":
                    // This switch reads the state after the base action has run, so it is the
                    // state the wizard has just reached.
                    switch (this.Entity.CurrentState)
                    {
                        case "Selezione":

                            if (Entity.PartecipazioniGiaElaborate != null && Entity.PartecipazioniGiaElaborate.Count > 0)
                            {
                                foreach (var partecipazione in this.Entity.PartecipazioniGiaElaborate)
                                {
                                    // The format arguments fill the placeholders in order: company
                                    // name into {0}, period description into {1}.
                                    warningsList.Add(new MessageItem("Scrittura già creata per la società {0} nel periodo {1}", -1, MessageType.Warning, partecipazione.NomeSocieta, partecipazione.DescrizionePeriodo));
                                }
                                ClientCommand.ShowUserMessage(new TextItem("Attenzione! Ci sono delle Partecipazioni già elaborate in precedenza", -1), warningsList);
                            }
                            if (Entity.PartecipazioniSuccessive != null && Entity.PartecipazioniSuccessive.Count > 0)
                            {
                                foreach (var partecipazione in this.Entity.PartecipazioniSuccessive)
                                {
                                    // Here the placeholder order is reversed compared with the
                                    // block above: period description first, then company name.
                                    warningsList.Add(new MessageItem("Periodo {0} precedente alla data di Consolidamento dell' Azienda {1}", -1, MessageType.Warning, partecipazione.DescrizionePeriodo, partecipazione.NomeSocieta));
                                }
                                ClientCommand.ShowUserMessage(new TextItem("Attenzione! Ci sono delle Partecipazioni successive al periodo in chiusura che non verranno considerate", -1), warningsList);
                            }
                            break;
                        case "Simulazione":
                            // A null negative result and an empty one are both treated as a
                            // simulation without errors.
                            if (this.Entity.EsitoNegativo == null || this.Entity.EsitoNegativo.Master.IsEmpty)
                            {
                                warningsList.Add(new MessageItem("Simulazione eseguita senza errori.", -1, MessageType.Info));
                                ClientCommand.ShowUserMessage(new TextItem("Eliminazione Partecipazioni", -1), warningsList);
                                this.GridSimulazione.ShowNegativeResult = false;
                            }
                            else this.GridSimulazione.ShowNegativeResult = true;
                            break;
                        case "Esito":
                            if (this.Entity.EsitoNegativo == null || this.Entity.EsitoNegativo.Master.IsEmpty)
                            {
                                this.GridEsito.ShowNegativeResult = false;
                            }
                            else
                            {
                                this.GridEsito.ShowNegativeResult = true;
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case "PreviousPhase":
                    break;
                case "CompensaCliente":
                    break;
                default:
                    break;
            }
        }


        private void GridEsito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            // The result window stays open, so the user can open several records one after
            // another.
            arg.CloseWindow = false;
            RigaEsitoGenerazioneScrittura selectedScrittura = arg.CurrentItem as RigaEsitoGenerazioneScrittura;

            this.ClientCommand.ShowCard("ScrittureBilanci", selectedScrittura.IdScrittura);
        }


        void Periodo_BrowserFilter(BrowserFilterArg arg)
        {
            // Only periods whose Chiuso column in CNSPeriodi equals false pass this filter.
            arg.Filters.Add(new DataParameter("Chiuso", "Chiuso", "CNSPeriodi", DataType.Boolean, Operator.Equal, false));
        }

    }
}
