/*
 * Drives a production-commands dashboard. OnInit creates the server command, points the Ordine
 * lookup at the production-order view with a PF filter, and hides packing from the command-type
 * combo. The current row of the ComandiProduzioneErrori list decides which context actions
 * OnAllowAction enables and which card OnAction opens. VisualizzaDocumento maps a document type to
 * the card name to show.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;

namespace Pellarex.ProduzioneAvanzata
{
    public class CruscottoComandiProduzioneManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and used only by the Refresh action, so OnInit must run before any
        /// action is handled.
        /// </summary>
        protected DataViewCommand mServerCommand;

        public CruscottoComandiProduzioneManager(){}

        /// <summary>
        /// Typed view of the base mEntity. The cast throws if a different entity type is bound.
        /// </summary>
        public new CruscottoComandiProduzioneEntity Entity
        {
            get { return (CruscottoComandiProduzioneEntity)mEntity; }
        }

        #region Control Descriptor

        public ComboControlDescriptor TipoComandoProduzione { get; protected set; }

        public CodeControlDescriptor Ordine { get; protected set; }

        public ListViewControlDescriptor ComandiProduzioneErrori { get; protected set; }

        #endregion

        /// <summary>
        /// Base initialization runs before the descriptors are configured and the command is
        /// created.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<DataViewCommand>();

            #region Indicazione di start per i control

            Ordine.ViewName = "OrdineProduzione";

            Ordine.BrowserStart = Ordine_BrowserStart;

            // The packing command type stays in the enum but is not offered as a choice in the
            // combo.
            TipoComandoProduzione.HiddenValues.Add((int)Pellarex.Enum.TipoComandoProduzione.GestionePacking);

            #endregion
        }

        #region Control Event Handler

        /// <summary>
        /// Runs every time the order lookup opens, forcing the browser to start on the PF filter.
        /// </summary>
        private void Ordine_BrowserStart(BrowserStartArg arg)
        {
            arg.Key = (short)BrowserOrdineProduzioneFilterEnum.PF;
        }

        #endregion

        #region Command Control Event Handler

        /// <summary>
        /// Each listed action returns false when no row is selected or the needed id is 0. This
        /// lets OnAction dereference currentItem without its own null checks. Example: a row whose
        /// first link is a warehouse movement with id 0 and whose second link is a warehouse
        /// movement with id 42 enables CMVisualizzaMovimentoMagazzino through the second clause.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            RigaCruscottoComandiProduzione currentItem = ComandiProduzioneErrori.CurrentItem as RigaCruscottoComandiProduzione;

            switch (action)
            {
                case "CMVisualizzaComando":
                    return currentItem == null ? false : currentItem.IdComando != 0;
                case "CMVisualizzaOrdineProduzione":
                    return currentItem == null ? false : currentItem.IdDocOrdineProduzione != 0;
                case "CMVisualizzaAvanzamnentoFase":
                    return currentItem == null ? false :
                        (currentItem.TipoDocumentoLink1 == TipologiaDocumento.AvanzamentoFasiCampi && currentItem.IdDocumentoLink1 != 0);
                case "CMVisualizzaMovimentoMagazzino":
                    return (currentItem != null && currentItem.TipoDocumentoLink1 == TipologiaDocumento.MovimentoDiMagazzino && currentItem.IdDocumentoLink1 != 0) ||
                           (currentItem != null && currentItem.TipoDocumentoLink2 == TipologiaDocumento.MovimentoDiMagazzino && currentItem.IdDocumentoLink2 != 0);
            }

            // Actions not listed here, including Refresh, defer to the base rule.
            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            // currentItem may be null here. Refresh does not use it, and the other cases rely on
            // OnAllowAction having blocked the null row.
            RigaCruscottoComandiProduzione currentItem = ComandiProduzioneErrori.CurrentItem as RigaCruscottoComandiProduzione;

            switch (action)
            {
                case "Refresh":
                    mServerCommand.ExecuteAction("Refresh", Entity);
                    break;
                case "CMVisualizzaComando":
                    ClientCommand.ShowCard("ComandoProduzione", currentItem.IdComando);
                    break;
                case "CMVisualizzaOrdineProduzione":
                    VisualizzaDocumento(TipologiaDocumento.OrdineProduzione, currentItem.IdDocOrdineProduzione);
                    break;
                case "CMVisualizzaAvanzamnentoFase":
                    VisualizzaDocumento(currentItem.TipoDocumentoLink1, currentItem.IdDocumentoLink1);
                    break;
                // The two links are checked separately and only by type. If both are warehouse
                // movements, two cards are opened one after the other.
                case "CMVisualizzaMovimentoMagazzino":
                    if (currentItem.TipoDocumentoLink1 == TipologiaDocumento.MovimentoDiMagazzino)
                        VisualizzaDocumento(currentItem.TipoDocumentoLink1, currentItem.IdDocumentoLink1);
                    if (currentItem.TipoDocumentoLink2 == TipologiaDocumento.MovimentoDiMagazzino)
                        VisualizzaDocumento(currentItem.TipoDocumentoLink2, currentItem.IdDocumentoLink2);
                    break;
            }
        }

        /// <summary>
        /// Any document type without a card mapping is ignored and nothing is shown.
        /// </summary>
        private void VisualizzaDocumento(TipologiaDocumento tipoDocumento, int idDocumento)
        {
            switch (tipoDocumento)
            {
                case TipologiaDocumento.MovimentoDiMagazzino:
                    this.ClientCommand.ShowCard("MovimentiMagazzino", idDocumento);
                    break;
                case TipologiaDocumento.OrdineProduzione:
                    this.ClientCommand.ShowCard("OrdineProduzione", idDocumento);
                    break;
                case TipologiaDocumento.AvanzamentoFasiCampi:
                    this.ClientCommand.ShowCard("AvanzamentoFasi", idDocumento);
                    break;
                default:
                    return;
            }
        }

        #endregion
    }
}
