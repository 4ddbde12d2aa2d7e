using Pellarex.EstroAF;
using Pellarex.Listini;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;

namespace Pellarex.Listini
{
    public class ListinoReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public ListinoReportManager()
        {
        }

        public ListinoReportEntity Entity
        {
            get { return this.mEntity as ListinoReportEntity; }
        }

        #region Definzione di tutti i controlli della Scheda

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà CodiceListino della Scheda
        /// </summary>
        public CodeControlDescriptor Listino { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà CodiceDivisa della Scheda
        /// </summary>
        public CodeControlDescriptor Divisa { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà Anagrafica della Scheda
        /// </summary>
        public CodeControlDescriptor Anagrafica { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà Prodotto della Scheda
        /// </summary>
        public CodeControlDescriptor Prodotto { get; protected set; }

        /// <summary>
        /// Descrittore di controllo del tipo Combo associato alla proprietà TipoProdotto della Scheda
        /// </summary>
        public ComboControlDescriptor TipoProdotto { get; protected set; }

        #endregion

        /// <summary>
        /// la funzione viene chiamata alla creazione del manager e serve a fare le prime inizializzazioni
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = CreateCommand<ReportCommand>();
            this.Listino.ViewName = "ListinoGriglia";
            this.Divisa.ViewName = "Divise";
            this.Anagrafica.ViewName = "AnagraficaClienti";
            this.Prodotto.ViewName = "AnagraficaArticoliServiziLav";
            this.Listino.BrowserFilter = Listino_BrowserFilter;

            // Raw-material and R_Lav product types are offered only when at least one of the two
            // order-check modules is licensed.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Acquisti)
                && !LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente))
            {
                this.TipoProdotto.HiddenValues.Add((int)TipoProdottoListiniReport.Lavorazione);
                this.TipoProdotto.HiddenValues.Add((int)TipoProdottoListiniReport.R_Lav);
            }
        }

        /// <summary>
        /// Questa funzione viene richiamata dopo avere caricato i dati della Scheda, e permette di effettuare impostazioni del manager,
        /// come ad esempio indicare se le due date selezionabili possono avere valori vuoti, oppure impostare delle date di default
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // With all price-list types selected there is no single customer or supplier registry
            // to pick from, so the field is locked.
            if (this.Entity.TipoListino == TipoListino.Tutti)
                this.Anagrafica.IsReadOnly = true;
        }


        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "TipoProdotto":
                    // Each product type opens its own lookup view; Materia uses the phases view.
                    // Any other value keeps the current view.
                    switch (this.Entity.TipoProdotto)
                    {
                        case TipoProdottoListiniReport.Articolo:
                            this.Prodotto.ViewName = "AnagraficaArticoli";
                            break;
                        case TipoProdottoListiniReport.Servizio:
                            this.Prodotto.ViewName = "AnagraficaServizi";
                            break;
                        case TipoProdottoListiniReport.R_Lav:
                            this.Prodotto.ViewName = "AnagraficaArticoliServiziLav";
                            break;
                        case TipoProdottoListiniReport.Lavorazione:
                            this.Prodotto.ViewName = "AnagraficaFasi";
                            break;
                    }
                    break;
                case "TipoListino":
                    // The list browser filters by TipoListino, so a list chosen under the previous
                    // type may not match the new one.
                    this.Entity.IdListino = 0;
                    switch (this.Entity.TipoListino)
                    {
                        case TipoListino.Tutti:
                            // For "Tutti" any chosen registry entry is cleared as well as locked,
                            // so no stale filter reaches the report.
                            this.Entity.IdAnagrafica = 0;
                            this.Anagrafica.IsReadOnly = true;
                            break;
                        case TipoListino.AziendaleCliente:
                        case TipoListino.AnagraficoCliente:
                            this.Anagrafica.IsReadOnly = false;
                            this.Anagrafica.ViewName = "AnagraficaClienti";
                            break;
                        case TipoListino.AziendaleFornitore:
                        case TipoListino.AnagraficoFornitore:
                            this.Anagrafica.IsReadOnly = false;
                            this.Anagrafica.ViewName = "AnagraficaFornitori";
                            break;
                    }
                    break;
            }
        }


        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = new MessageList();

            // Only a Preview over all list types asks for confirmation. Answering No returns one
            // message in the list. With Yes, or for any other action, the list comes back empty.
            if (action == "Preview" && this.Entity.TipoListino == TipoListino.Tutti)
            {
                if (this.ClientCommand.ShowUserMessage(new TextItem("E' stato scelto di stampare tutte le Tipologie di Listino, l'operazione potrebbe essere lunga si vuole continuare?", -1),
                    UserMessageButton.YesNo) == UserMessageResult.No)
                    messageList.Add(new MessageItem("Operazione intorrotta dall'Utente", -1));
            }
            return messageList;
        }

        private void Listino_BrowserFilter(BrowserFilterArg arg)
        {

            // With "Tutti" no filter is added, so the browser lists every price list.
            if (this.Entity.TipoListino != TipoListino.Tutti)
                arg.Filters.Add(new DataParameter("TipoListino", "TipoListino", null, DataType.Int, Operator.Equal, this.Entity.TipoListino));

        }
    }
}
