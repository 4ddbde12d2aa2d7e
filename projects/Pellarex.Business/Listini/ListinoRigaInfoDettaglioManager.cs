using Pellarex.EstroAF;
using Pellarex.Listini;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;

namespace Pellarex.Listini
{
    // classe di partenza per la generazione dei manager delle Schede
    public class ListinoRigaInfoDettaglioManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        /// <summary>
        /// Direct cast: if mEntity holds another entity type this throws InvalidCastException,
        /// where the other managers' "as" casts would yield null.
        /// </summary>
        public ListinoRigaInfoDettaglioEntity Entity
        {
            get { return (ListinoRigaInfoDettaglioEntity)this.mEntity; }
        }

        public ListinoRigaInfoDettaglioManager()
        {
        }

        #region Definzione di tutti i controlli della Scheda

        /// <summary>
        /// Descrittore di controllo del tipo ListView associato alla collezione RighePromozione della Scheda. Lista dati in formato griglia
        /// </summary>
        public ListViewControlDescriptor RighePromozione { get; protected set; }


        /// <summary>
        /// Descrittore di controllo del tipo ListView associato alla collezione RigheListino della Scheda. Lista dati in formato griglia
        /// </summary>
        public ListViewControlDescriptor RigheListino { get; protected set; }

        /// <summary>
        /// Descrittore di controllo del tipo ListView associato alla collezione RigheScalaSconti della Scheda. Lista dati in formato griglia
        /// </summary>
        public ListViewControlDescriptor RigheScalaSconti { get; protected set; }

        #endregion

        /// <summary>
        /// la funzione viene chiamata alla creazione del manager e serve a fare le prime inizializzazioni
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = CreateCommand<ModalCommand>();

            RigheListino.AllowSelection = true;
            RigheScalaSconti.AllowSelection = true;

            // Picking a row in either list fills Entity.Result and closes the window. Only these
            // two lists are selectable; the promotion rows are display-only.
            RigheListino.UserSelect = RigheListino_UserSelect;
            RigheScalaSconti.UserSelect = RigheScalaSconti_UserSelect;
        }



        /// <summary>
        /// Questa funzione viene chiamata dopo il caricamento dei dati, per fare inizializzazioni aggiuntive nel manager,
        /// ad esempio impostazione di ReadOnly dei controlli e delle collezioni
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Runs after base.OnDataLoaded so that Entity.TipoPromozione is already loaded.
            this.ImpostaVisibilitaColonnePromozione();
        }

        /// <summary>
        /// Intercetta le azioni lanciate all'interno della Scheda prima che vengano eseguite, può essere usata
        /// ad esempio per prevenire la cancellazione, o per effettuare controlli e inizializzazioni prima del salvataggio
        /// </summary>
        /// <param name="action">Azione appena terminata</param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);
        }

        protected virtual void RigheListino_UserSelect(UserSelectArg arg)
        {

            // Clearing the selection resets Result to null so a stale choice is not returned. The
            // window stays open.
            if (arg.CurrentItem == null)
            {
                Entity.Result = null;
                return;
            }
            // A current item of any other type leaves Result unchanged and keeps the window open.
            RigaListinoDettaglio rigaListino = arg.CurrentItem as RigaListinoDettaglio;
            if (rigaListino != null)
            {
                ListinoDettaglioSelezioneResult result = new ListinoDettaglioSelezioneResult
                {
                    ValoreUnitario = rigaListino.ValoreUnitario,
                    Sconto1 = rigaListino.Sconto1,
                    Sconto2 = rigaListino.Sconto2,
                    Sconto3 = rigaListino.Sconto3,
                    Sconto4 = rigaListino.Sconto4,
                    ScontoAValore = rigaListino.ImportoSconto,
                    UnitaMisura = rigaListino.UnitaDiMisura,
                    IdListino = rigaListino.IdListino,
                    ApplicaSuSconti = Entity.ApplicaSuSconti,
                };
                Entity.Result = result;
                arg.CloseWindow = true;
            }
        }

        protected virtual void RigheScalaSconti_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem == null)
            {
                Entity.Result = null;
                return;
            }
            RigaSconti rigaListino = arg.CurrentItem as RigaSconti;
            // A discount-tier row carries only price and discounts. Unit of measure and price-list
            // id come from the row currently selected in RigheListino, so nothing is returned
            // until a price-list row is current.
            RigaListinoDettaglio test = RigheListino.CurrentItem as RigaListinoDettaglio;
            if (rigaListino != null && test != null)
            {
                ListinoDettaglioSelezioneResult result = new ListinoDettaglioSelezioneResult
                {
                    ValoreUnitario = rigaListino.ValoreUnitario,
                    Sconto1 = rigaListino.Sconto1,
                    Sconto2 = rigaListino.Sconto2,
                    Sconto3 = rigaListino.Sconto3,
                    Sconto4 = rigaListino.Sconto4,
                    ScontoAValore = rigaListino.ImportoSconto,
                    UnitaMisura = test.UnitaDiMisura,
                    IdListino = test.IdListino,
                    ApplicaSuSconti = Entity.ApplicaSuSconti,
                };
                Entity.Result = result;
                arg.CloseWindow = true;
            }
        }

        /// <summary>
        /// Hides the columns that do not apply to the promotion type. PREZZODEL hides the amount,
        /// unit-value and percentage columns, and CLASSICA hides the quantity columns. Any other
        /// type shows every column.
        /// </summary>
        private void ImpostaVisibilitaColonnePromozione()
        {
            switch (Entity.TipoPromozione)
            {
                case TipoPromozione.PREZZODEL:
                    this.RighePromozione.HiddenColumns.Add("ImportoSconto");
                    this.RighePromozione.HiddenColumns.Add("ValoreUnitario");
                    this.RighePromozione.HiddenColumns.Add("PercentualeSconto1");
                    this.RighePromozione.HiddenColumns.Add("PercentualeSconto2");
                    this.RighePromozione.HiddenColumns.Add("PercentualeSconto3");
                    this.RighePromozione.HiddenColumns.Add("PercentualeSconto4");
                    break;
                case TipoPromozione.CLASSICA:
                    this.RighePromozione.HiddenColumns.Add("QtaPagata");
                    this.RighePromozione.HiddenColumns.Add("QtaTotale");
                    break;
                default:
                    break;
            }
        }
    }
}
