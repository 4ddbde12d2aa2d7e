/*
 * Drives a modal quick-insert form for an asset record. On init it creates the modal server
 * command. On "Ok" it sends the entity to the server, then either keeps the returned messages or
 * copies Codice and Descrizione into the key, edit and label values.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Manager per quickinsert anagrafiche cespiti
    /// </summary>
    public class QuickInsertAnagraficaCespitiManager : UIManagerBase
    {
        #region Campi ed elementi di servizio

        /// <summary>
        /// Istanza del Command del server per l'interazione
        /// </summary>
        protected ModalCommand mServerCommand;
        #endregion

        #region Alias

        /// <summary>
        /// Alias per Entity
        /// </summary>
        public new QuickInsertAnagraficaCespitiEntity Entity
        {
            get { return (QuickInsertAnagraficaCespitiEntity)this.mEntity; }
        }
        #endregion

        #region Eventi

        /// <summary>
        /// Inizializzazione
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            #region Impostazione dei comandi di questa entity
            this.mServerCommand = base.CreateCommand<ModalCommand>();
            #endregion
        }

        #endregion


        #region Action

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Ok")
            {
                // The server call comes first because the key and label values are filled in only
                // when it returns no messages.
                ResultEntity result = this.mServerCommand.ExecuteAction(action, Entity);
                if (result.HasMessages)
                {
                    Entity.Result = result;
                }
                else
                {
                    // Codice serves as both the key and the edit value, and Descrizione serves as
                    // the displayed label.
                    Entity.PkValue = Entity.Codice;
                    Entity.EditValue = Entity.Codice;
                    Entity.LabelValue = Entity.Descrizione;
                }
            }
            // This runs after every action, including an "Ok" that returned messages, so the
            // entity replaces any result stored above.
            Entity.Result = this.Entity;
        }
        #endregion
    }
}
