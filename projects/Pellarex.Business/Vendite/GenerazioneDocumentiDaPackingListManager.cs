using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Wizard manager for generating sales documents from packing lists. The steps run on the
    /// server through the wizard command (GenerazioneDocumentiDaPackingListEngine); the counterpart
    /// lookup lists customers.
    /// </summary>
    public class GenerazioneDocumentiDaPackingListManager : UIManagerBase
    {
        protected WizardCommand mServerCommand;

        public GenerazioneDocumentiDaPackingListEntity Entity
        {
            get { return mEntity as GenerazioneDocumentiDaPackingListEntity; }
        }

        #region Control Descriptors

        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        #endregion

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<WizardCommand>();
            IdAnagrafica.ViewName = "AnagraficaClienti";
        }
    }
}
