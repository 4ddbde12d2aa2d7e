/*
 * Drives a screen of invoiced receipts that supports a manual VAT scorporo. Refresh and Save go to
 * the server through mServerCommand, which OnInit creates, and that method also binds the customer
 * picker to the customer registry. The selected row can open either its invoice or its receipt.
 */
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
namespace Pellarex.Contabilita
{
    /// <summary>
    /// View model della schermata <b>Scorporo Scontrini fatturati manuale</b>.
    /// </summary>
    public class ScorporoIvaScontriniFatturatiManager : UIManagerBase
    {

        #region fields

        protected ActionViewCommand mServerCommand;

        #endregion fields

        #region proprietà pubbliche

        /// <summary>
        /// Entità principale del modello
        /// </summary>
        public ScorporoIvaScontriniFatturatiEntity Entity
        {
            // A direct cast, so an entity of another type throws InvalidCastException instead of
            // giving null.
            get { return (ScorporoIvaScontriniFatturatiEntity)mEntity; }
        }

        /// <summary>
        /// Descrittore del controllo <b>IdAnagrafica</b>
        /// </summary>
        public CodeControlDescriptor IdAnagrafica
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>RigheScontrini</b>
        /// </summary>
        public ListViewControlDescriptor RigheScontrini
        {
            get;
            protected set;
        }


        #endregion proprietà pubbliche

        #region metodi

        #region metodi public 
        public ScorporoIvaScontriniFatturatiManager() : base()
        {
        }
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
            IdAnagrafica.ViewName = "AnagraficaClienti";
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
        protected override void OnAction(string action)
        {
            var result = new ResultEntity();
            switch (action)
            {
                case "Refresh":
                    mServerCommand.ExecuteAction("Refresh", this.Entity);
                    break;

                case "Save":
                    // The server result is not checked, and no message is shown here.
                    mServerCommand.ExecuteAction("Save", this.Entity);
                    break;

                case "CMVisualizzaFattura":
                    VisualizzaDocumento(TipologiaDocumento.FatturaEmessa);
                    break;

                case "CMVisualizzaScontrino":
                    VisualizzaDocumento(TipologiaDocumento.FatturaVenditaAlDettaglio);
                    break;
            }
        }
        #endregion metodi public 

        #region metodi protected
        protected virtual void VisualizzaDocumento(TipologiaDocumento tipologiaDocumento)
        {
            ScontrinoDaScorporare rigaScontrino = RigheScontrini.CurrentItem as ScontrinoDaScorporare;
            if (rigaScontrino != null)
            {
                // FatturaEmessa opens the row's IdDoc and any other type opens IdDocScontrino. The
                // card name comes from the type through ItemName.GetItemName. With no current row
                // nothing opens.
                int idDocVis = tipologiaDocumento == TipologiaDocumento.FatturaEmessa ? rigaScontrino.IdDoc : rigaScontrino.IdDocScontrino;
                ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName(tipologiaDocumento), idDocVis);
            }
        }

        #endregion metodi protected

        #endregion metodi

    }
}
