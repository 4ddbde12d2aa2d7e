
/*
 * Backs a read-only detail screen: OnInit creates a modal server command and locks GridDettagli
 * against edits, and Entity exposes the loaded data as DettaglioFirrEntity.
 */
namespace Pellarex.Agenti
{
    using Pellarex.EstroAF;
    using Pellarex.Agenti;

    public class DettaglioFirrManager : UIManagerBase
    {
        private ModalCommand mServerCommand;

        public GridControlDescriptor GridDettagli { get; protected set; }

        /// <summary>
        /// The direct cast throws InvalidCastException when a different entity type is loaded; it
        /// does not return null.
        /// </summary>
        public new DettaglioFirrEntity Entity
        {
            get
            {
                return (DettaglioFirrEntity)mEntity;
            }
        }

        public DettaglioFirrManager()
            : base()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = this.CreateCommand<ModalCommand>();

            this.GridDettagli.IsReadOnly = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
