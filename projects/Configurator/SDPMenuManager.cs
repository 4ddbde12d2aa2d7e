using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    /// <summary>
    /// Manager per l'entity cartella del menu.
    /// </summary> 
    public class SDPMenuManager : CommonUIManager
    {                 
        protected CardCommand mServerCommand;
        /// <summary>
        /// Descrittore di controllo per codifica
        /// </summary>
        public TextControlDescriptor ItemControlDescriptor { get; protected set; }

        /// <summary>
        /// Descrittore di controllo per la selezione del db sorgente.
        /// </summary>
        public ModalControlDescriptor ChooseDBSourceDescriptor { get; protected set; }

        /// <summary>
        /// Descrittore di controllo per la selezione dell'elemento padre in albero.
        /// </summary>
        public ModalControlDescriptor ParentDescriptor { get; protected set; }

        /// <summary>
        /// Entity.
        /// </summary>
        public SDPMenuEntity Entity => (SDPMenuEntity)mEntity;

        /// <summary>
        /// Inizializza i descrittori di controllo.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
            ChooseDBSourceDescriptor.ItemName = "ChooseDBSource";
            // The chooser receives the entity's DBSources as its client parameter.
            ChooseDBSourceDescriptor.BeforeOpen = this.ChooseDBSource_BeforeOpen;

            // The item name matches the ChooseParentInTree manager in ManagerLocator.
            this.ParentDescriptor.ItemName = "ChooseParentInTree";
            this.ParentDescriptor.ModalValidation = true;

            this.ParentDescriptor.BeforeOpen = delegate (BeforeOpenArg arg)
            {
                // The current parent is passed so the tree chooser opens on it.
                arg.ClientParam = Entity.Parent;
            };
        }

        /// <summary>
        /// Azioni da eseguire al termine del caricamento dei dati.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            this.CheckSDPOperation();
        }

        /// <summary>
        /// Azioni da eseguire dopo l'azione in ingresso.
        /// </summary>
        /// <param name="action">Nome dell'azione.</param>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            switch (action)
            {
                case "Modify":
                    // The item code is locked only when Modify leaves the card in Modify state.
                    // Any other action makes it editable again.
                    if (Entity.EntityState == CardEntityState.Modified)
                        ItemControlDescriptor.IsReadOnly = true;
                    break;
                default: ItemControlDescriptor.IsReadOnly = false; break;
            }
        }

        private void ChooseDBSource_BeforeOpen(BeforeOpenArg arg)
        {
            arg.ClientParam = Entity.DBSources;
        }

        /// <summary>
        /// Gestisce se l'azione passata in input è permessa oppure no.
        /// </summary>
        /// <param name="action">Il nome dell'azione.</param>
        /// <returns>True se l'azione è permessa, false altrimenti.</returns>
        protected override bool OnAllowAction(string action)
        {
            // If CheckSDPOperation returns a message, every action is refused, including OpenMemo
            // and templates. The message itself is not shown here.
            MessageItem message = EstroHelper.CheckSDPOperation();
            if (message != null)
                return false;
            switch (action)
            {
                case "OpenMemo":
                    return true;
                case "SelectTemplate":
                case "SaveTemplate":
                case "DeleteTemplate":
                    if (Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant != 1) return false;
                    else return base.OnAllowAction(action);
                default: return base.OnAllowAction(action);
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
        }
    }    
}
