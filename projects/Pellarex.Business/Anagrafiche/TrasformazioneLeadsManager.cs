/*
 * Runs the modal step that turns a lead into another kind of registry. The info panel is made
 * read-only once data is loaded. Ok sends the entity to the server and stores the returned
 * ResultEntity as the modal result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// TrasformazioneLeads Manager
    /// </summary>
    public class TrasformazioneLeadsManager: UIManagerBase
    {
        #region Command

        protected ModalCommand mServerCommand;

        #endregion

        #region Descriptors

        /// <summary>
        /// InfoLeads
        /// </summary>
        public ControlDescriptor InfoLeads { get; protected set; }

        #endregion

        /// <summary>
        /// TrasformazioneLeadsEntity
        /// </summary>
        public TrasformazioneLeadsEntity Entity 
        { 
            get { return (TrasformazioneLeadsEntity)mEntity; }
        }                      
        #region OnInit

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ModalCommand>();
        }

        #endregion
               
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The info panel is display-only; it is set after each load, so it does not depend on
            // the loaded data.
            InfoLeads.IsReadOnly = true;
        }

        #region OnAction

        protected override void OnAction(string action)
        {         
            // Base OnAction is not called here, and Cancel leaves Result as it was.
            switch (action)
            {
                case "Ok":
                    ResultEntity result = this.mServerCommand.ExecuteAction("Ok", this.Entity);
                    this.Entity.Result = result;
                    break;
                case "Cancel":                    
                    break;
            }
        }

        #endregion
    }
}
