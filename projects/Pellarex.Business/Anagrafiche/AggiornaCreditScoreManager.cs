/*
 * Drives a wizard for updating credit scores of registry entries (customers, suppliers, leads). On
 * init it binds the category pickers to their lists, locks row insertion in the grid and hooks row
 * selection in the result panel. When data loads it warns about an expired Try & Buy licence or an
 * unauthorised user, then sets which category fields are editable from the chosen registry type.
 * Phase navigation is gated on the user's authorisation, and selecting a row in either the grid or
 * the positive result opens that entry's card.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    public partial class AggiornaCreditScoreManager : UIManagerBase
    {
        private WizardCommand mServerCommand;

        public GridControlDescriptor RigheAnagrafiche { get; protected set; }
        public OperationResultControlDescriptor Esito { get; protected set; }
        public CodeControlDescriptor CategoriaClienti { get; protected set; }
        public CodeControlDescriptor CategoriaFornitori { get; protected set; }

        public AggiornaCreditScoreManager()
        { }

        public AggiornaCreditScoreEntity Entity
        {
            get { return (AggiornaCreditScoreEntity)mEntity; }
        }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<WizardCommand>();

            CategoriaClienti.ViewName = ListNames.CategorieClienti;
            CategoriaFornitori.ViewName = ListNames.CategorieFornitori;

            RigheAnagrafiche.AllowAddNew = false;

            Esito.PositiveControlDescriptor.UserSelect = Esito_PositiveControlDescriptor_UserSelect;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            CheckAperturaMaschera();

            ImpostaVisibilitaCategorieAnagrafiche();
        }

        /// <summary>
        /// Moving to the next or last phase is allowed only when the user record is valid and
        /// authorised. An invalid user breaks out of the switch and reaches the final false.
        /// Opening a registry card requires a selected grid row.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case UIActions.Command.NextPhase:
                case UIActions.Command.LastPhase:
                {
                    if(Entity.UtenteAnticipay.IsValid)
                        return Entity.UtenteAnticipay.AutorizzatoVisualizzazione;
                }
                break;
                case UIActions.Command.CMApriAnagrafica:
                    return (RigheAnagrafiche.CurrentItem != null);
                default:
                    return base.OnAllowAction(action);
            }
            return false;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // Runs only when a forward step has just landed on the result page, so results from
            // other steps do not reset the panel.
            if(action == UIActions.Command.NextPhase && Entity.CurrentState == Page.Esito)
            {
                if(Entity.EsitoPositivo != null)
                {
                    Esito.PositiveControlDescriptor.AllowFilterBar = true;
                }

                // The negative section is hidden both when no negative result exists and when it
                // exists but its Master part is empty; it is shown only when it has content.
                if(Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                {
                    Esito.ShowNegativeResult = false;
                }
                else
                {
                    Esito.ShowNegativeResult = true;
                }
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == Property.TipoAnagrafica)
            {
                ImpostaVisibilitaCategorieAnagrafiche();
            }
        }

        protected override void OnAction(string action)
        {
            // CMApriAnagrafica is enabled only with a current row (see OnAllowAction), so the row
            // read here is the one the user selected.
            if(action == UIActions.Command.CMApriAnagrafica)
            {
                var vRiga = RigheAnagrafiche.CurrentItem as RigaAnagraficaAnticipay;
                OnAction_ApriAnagrafica(vRiga.TipoAnagrafica, vRiga.IdAnagrafica);
            }
        }

        private void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            // Keeping the window open lets the user open several cards from the result list one
            // after another. An empty selection is ignored.
            arg.CloseWindow = false;
            if (arg.CurrentItem != null)
            {
                var vRiga = arg.CurrentItem as RigaAggiornamentoAnagraficaAnticipay;

                OnAction_ApriAnagrafica(vRiga.TipoAnagrafica,vRiga.IdAnagrafica);                               
            }
        }

        private void OnAction_ApriAnagrafica(TipoAnagrafica tipoAnagrafica, int idAnagrafica)
        {
            // Tutti and any other type not listed fall to default and open nothing.
            switch (tipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    ClientCommand.ShowCard(ItemName.AnagraficaClienti, idAnagrafica);
                    break;
                case TipoAnagrafica.Fornitore:
                    ClientCommand.ShowCard(ItemName.AnagraficaFornitori, idAnagrafica);
                    break;
                case TipoAnagrafica.Lead:
                    ClientCommand.ShowCard(ItemName.AnagraficaLeads, idAnagrafica);
                    break;
                default: 
                    break;
            }
        }

        private void CheckAperturaMaschera()
        {
            // An unset end date counts as no limit. Otherwise the licence is expired once its end
            // date is before the application date, not the system date. The message is informative
            // only and does not stop the wizard.
            if ((!DBHelper.IsNullDate(Entity.ParametriAnticipay.DataFineTryAndBuy) && Entity.ParametriAnticipay.DataFineTryAndBuy < UserContext.Current.DataApplicazione))
            {
                ClientCommand.ShowUserMessage(new TextItem("La licenza di Try & Buy risulta scaduta. In caso sia già stata acquistata una licenza, proseguire con l'aggiornamento delle anagrafiche"));
            }

            // This check is independent of the licence check, so both messages can appear.
            // Blocking happens later, in OnAllowAction.
            if(!Entity.UtenteAnticipay.IsValid || !Entity.UtenteAnticipay.AutorizzatoVisualizzazione)
            {
                MessageList vMessageList = new MessageList();
                vMessageList.Add(new MessageItem("Utente non abilitato alla visualizzazione e all'aggiornamento dei Credit Score"));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), vMessageList);
            }
        }

        /// <summary>
        /// Called on load and whenever TipoAnagrafica changes, so the editable category always
        /// matches the type. A category that no longer applies is cleared so it cannot filter the
        /// update. With Cliente, for example, the supplier category becomes read-only and empty.
        /// Types not listed, such as Lead, leave both fields as they were.
        /// </summary>
        private void ImpostaVisibilitaCategorieAnagrafiche()
        {
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagrafica.Tutti:
                {
                    CategoriaClienti.IsReadOnly = true;
                    CategoriaFornitori.IsReadOnly = true;

                    Entity.CategoriaClienti = string.Empty;
                    Entity.CategoriaFornitori = string.Empty;
                }
                break;
                case TipoAnagrafica.Cliente:
                {
                    CategoriaClienti.IsReadOnly = false;
                    CategoriaFornitori.IsReadOnly = true;

                    Entity.CategoriaFornitori = string.Empty;
                }
                break;
                case TipoAnagrafica.Fornitore:
                {
                    CategoriaClienti.IsReadOnly = true;
                    CategoriaFornitori.IsReadOnly = false;

                    Entity.CategoriaClienti = string.Empty;
                }
                break;
            }
        }
    }
}
