
/*
 * Drives a card of documents whose grid rows open a detail screen. Modify is refused, and opening
 * a row fetches a DettaglioFirrEntity from the server keyed by the document and row ids.
 */
namespace Pellarex.Agenti
{
    using Pellarex.EstroAF;
    using Pellarex.Agenti;

    public class DocumentiFirrManager : UIManagerBase
    {
        private CardCommand mServerCommand;

        public GridControlDescriptor RigheDocumentiFirr { get; protected set; }

        public DocumentiFirrManager()
            : base()
        {
        }

        public new DocumentiFirrEntity Entity
        {
            get
            {
                return mEntity as DocumentiFirrEntity;
            }
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = this.CreateCommand<CardCommand>();

            this.RigheDocumentiFirr.DetailItemName = "DettaglioFirr";
            this.RigheDocumentiFirr.OnDetailGetEntity = RigheDocumentiFirr_OnDetailGetEntity;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override bool OnAllowAction(string action)
        {
            // Modify is refused in every state. All other actions fall through to the base rules.
            if (action == "Modify")
                return false;

            return base.OnAllowAction(action);
        }

        private void RigheDocumentiFirr_OnDetailGetEntity(OpenDetailArg arg)
        {
            var riga = this.RigheDocumentiFirr.CurrentItem as RigaDocumentiFirr;

            // Keyed by the card's IdDocumento plus the selected row's IdRiga. The name passed to
            // GetEntity matches the DetailItemName set in OnInit.
            DettaglioDocumentiFirrParamEntity parameters = new DettaglioDocumentiFirrParamEntity();
            parameters.IdDocumento = this.Entity.IdDocumento;
            parameters.IdRiga = riga.IdRiga;

            var uiEntity = this.mServerCommand.GetEntity<DettaglioFirrEntity>("DettaglioFirr", parameters);
            arg.InputEntity = uiEntity;
        }
    }
}
