/*
 * Edits per-menu-item command timeouts in a grid, where each row pairs a menu item with a timeout.
 * BeforeDataEdit blocks the other columns until a row has an item. OnDataSlaveChanged checks each
 * row change after the base handler: rows not flagged SDP are reverted and reported. For SDP rows,
 * duplicate items and non-positive timeouts are reverted through RestoreOldValue with a message.
 * The item code field browses the MenuItemTimeout view, and its last result supplies the
 * description.
 */
namespace Configurator {
    using System;
    using System.ComponentModel;
    using System.Linq;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;

    /// <summary>
    /// Manager che gestisce i timeout per una UI (SD o SIRPRO)
    /// </summary>
    public class SDPTimeoutManager : UIManagerBase {
        private CardCommand mServerCommand;
        /// <summary>
        /// Descrittore dei comandi
        /// </summary>
        public GridControlDescriptor MenuItemList {
            get;
            protected set;
        }
        /// <summary>
        /// Descrittore di Codice dei Comandi
        /// </summary>
        public CodeControlDescriptor CodeItemName {
            get;
            protected set;
        }
        /// <summary>
        /// Oggetto SDPTimeout
        /// </summary>
        public SDPTimeoutEntity Entity {
            get {
                return (SDPTimeoutEntity)mEntity;
            }
        }
        public SDPTimeoutManager() {
        }
        /// <summary>
        /// OnInit - Inizializzazione descrittori
        /// </summary>
        public override void OnInit() {
            mServerCommand = CreateCommand<CardCommand>();
            MenuItemList.BeforeDataEdit = MenuItemList_BeforeDataEdit;
            CodeItemName.ViewName = "MenuItemTimeout";
        }
        /// <summary>
        /// BeforeDataEdit lista comandi
        /// </summary>
        /// <param name="arg"></param>
        private void MenuItemList_BeforeDataEdit(BeforeDataEditArg arg) {
            var ent = arg.CurrentItem as MenuItemTimeoutEntity;
            if (ent == null) return;
            // On a row with no menu item yet, editing any column except Item is refused.
            if (string.IsNullOrEmpty(ent.Item) && arg.Property != "Item")
                arg.CancelMessage = new TextItem("Definire prima la voce di menu");
        }
        /// <summary>
        /// OnAllowAction - Segnalazione se un action e' disponibile
        /// </summary>
        /// <param name="action">Nome action</param>
        /// <returns></returns>
        protected override bool OnAllowAction(string action) {
            if (action == "SelectTemplate" || action == "SaveTemplate" || action == "DeleteTemplate")
                return false;
            return base.OnAllowAction(action);
        }
        /// <summary>
        /// Aggiorna elementi dipendenti in caso di modifica dati della lista dei comandi
        /// </summary>
        /// <param name="e">Parametri dell'evento</param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e) {
            base.OnDataSlaveChanged(e);
            var ent = e.CurrentItem as MenuItemTimeoutEntity;
            // New rows are flagged SDP; existing rows keep their flag.
            if (ent.State == EntityState.Added)
                ent.SDP = true;

            var messageError = new MessageList();
            // Rows not flagged SDP cannot be changed here: the edited value is put back, and the
            // error names the item when the row has one.
            if (!ent.SDP) {
                this.RestoreOldValue(e, ent);

                if (string.IsNullOrEmpty(ent.Item))
                    messageError.Add(new MessageItem("Il timeout per questa opzione di menu è stato definito incorrettamente in SDKConfig.xml, anziché in SDPConfig.xml.", -1, MessageType.Error));
                else
                    messageError.Add(new MessageItem("Il timeout per l'opzione di menu {0} è stato definito incorrettamente in SDKConfig.xml, anziché in SDPConfig.xml.", -1, MessageType.Error, ent.Item));

                ClientCommand.ShowUserMessage(new TextItem("Operazione non valida"), messageError);
                return;
            }
            // Any accepted change marks the row as no longer standard.
            ent.Standard = false;
            switch (e.Property) {
                case "Item":
                    if (!string.IsNullOrEmpty(ent.Item)) {
                        // The count includes the edited row itself, so more than one match means
                        // the item already appears in another row.
                        if (Entity.MenuItemList.Count(c => c.Item == ent.Item) > 1) {
                            messageError.Add(new MessageItem("Non è possibile inserire più volte la voce di menu {0}", -1, MessageType.Error, ent.Item));
                            RestoreOldValue(e, ent);
                        }
                        else {
                            // The description comes from the last lookup made in the item code
                            // field.
                            ent.Description = this.CodeItemName.LastBrowserResult.Description;
                        }
                    }
                    else {
                        ent.Description = string.Empty;
                    }
                    break;
                case "CommandTimeout":
                    // Zero and negative timeouts are rejected; for example, entering 0 or -5
                    // restores the previous value, and 1 is the smallest accepted value.
                    if (ent.CommandTimeout <= 0) {
                        if (string.IsNullOrEmpty(ent.Item))
                            messageError.Add(new MessageItem("Non è possibile indicare un timeout minore o uguale a 0", -1, MessageType.Error, ent.Item));
                        else
                            messageError.Add(new MessageItem("Non è possibile indicare un timeout minore o uguale a 0 per l'item {0}", -1, MessageType.Error, ent.Item));
                        RestoreOldValue(e, ent);
                    }
                    break;
            }
            if (messageError.Any(m => m.Type == MessageType.Error)) {
                ClientCommand.ShowUserMessage(new TextItem("Operazione non valida"), messageError);
            }
        }
        /// <summary>
        /// Puts back the old value for Item or CommandTimeout only and does nothing for any other
        /// property. A null old item becomes an empty string.
        /// </summary>
        private void RestoreOldValue(DataSlaveChangedEventArgs e, MenuItemTimeoutEntity entity) {
            switch (e.Property) {
                case "Item":
                    entity.Item = e.OldValue as string ?? string.Empty;
                    break;
                case "CommandTimeout":
                    entity.CommandTimeout = (int)e.OldValue;
                    break;
                default:
                    return;
            }
        }
    }
}
