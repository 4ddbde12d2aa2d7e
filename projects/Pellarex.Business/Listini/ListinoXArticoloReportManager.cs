using Pellarex.EstroAF;
using Pellarex.Listini;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;

namespace Pellarex.Listini
{
    public class ListinoXArticoloReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public ListinoXArticoloReportManager()
        {
        }

        public ListinoXArticoloReportEntity Entity
        {
            get { return this.mEntity as ListinoXArticoloReportEntity; }
        }

        #region Definzione di tutti i controlli della Scheda

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà IdAnagrafica della Scheda
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        /// <summary>
        /// Descrittore di controllo del tipo Combo associato alla proprietà TipoAnagrafica della Scheda
        /// </summary>
        public ComboControlDescriptor TipoAnagraficaCD { get; protected set; }

        #endregion

        /// <summary>
        /// la funzione viene chiamata alla creazione del manager e serve a fare le prime inizializzazioni
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = CreateCommand<ReportCommand>();
            // "Tutti" is hidden, so only customers or suppliers can be chosen. The lookup starts
            // on customers, which matches the default set in OnDataLoaded.
            this.TipoAnagraficaCD.HiddenValues.Add((int)TipoAnagrafica.Tutti);
            this.IdAnagrafica.ViewName = "AnagraficaClienti";
        }

        /// <summary>
        /// Questa funzione viene richiamata dopo avere caricato i dati della Scheda, e permette di effettuare impostazioni del manager,
        /// come ad esempio indicare se le due date selezionabili possono avere valori vuoti, oppure impostare delle date di default
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            this.Entity.TipoAnagrafica = TipoAnagrafica.Cliente;
        }


        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "TipoAnagrafica")
            {
                // An id from one registry means nothing in the other, so it is cleared whenever
                // the type changes. A type other than Clienti or Fornitori clears the id but keeps
                // the current view.
                this.Entity.IdAnagrafica = 0;
                switch (this.Entity.TipoAnagrafica)
                {
                    case TipoAnagrafica.Cliente:
                        this.IdAnagrafica.ViewName = "AnagraficaClienti";
                        break;
                    case TipoAnagrafica.Fornitore:
                        this.IdAnagrafica.ViewName = "AnagraficaFornitori";
                        break;
                }
            }
        }
    }
}
