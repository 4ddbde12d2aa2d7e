using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;


namespace Pellarex.Distinte
{
    /// <summary>
    /// Manager della distinta di presentazione in corso
    /// </summary>
    public class IncPagInCorsoManager : UIManagerBase
    {
        #region Variabili private

        /// <summary>
        /// Serve per eseguire i metodi lato server
        /// </summary>
        protected ReportCommand mServerCommand;

        #endregion Variabili private

        #region Propietà

        /// <summary>
        /// Riferimento all'Entity
        /// </summary>
        public DistinteInCorsoEntity Entity
        {
            get
            {
                return mEntity as DistinteInCorsoEntity;
            }
        }

        /// <summary>
        /// Riferimento all'IdAnagrafica
        /// </summary>
        public CodeControlDescriptor IdAnagrafica
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento alla banca
        /// </summary>
        public CodeControlDescriptor BancheDitta
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento al conto cassa
        /// </summary>
        public CodeControlDescriptor ContoCassa
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento allo stato della distinta
        /// </summary>
        public ComboControlDescriptor StatoDistinta
        {
            get;
            protected set;
        }

        #endregion Propietà


        #region Eventi overridati

        /// <summary>
        /// Scatta alla creazione del manager
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = CreateCommand<ReportCommand>();

            // Sposto qui il settaggio della mask e browserStart altrimenti non verrebbero scatenati nei manager successivi
            this.IdAnagrafica.ViewName = "AnagraficaClienti";
            this.BancheDitta.ViewName = "BancheDitta";
            this.ContoCassa.ViewName = "PianoDeiContiSoloSottoconti";

            // The cash account code follows the account mask of the current user context.
            this.ContoCassa.Mask = CurrentUserContext.MaskConto(UserContext.Current);

            this.ContoCassa.BrowserStart = UIUtility.BrowserStartPDC;
            this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }

        /// <summary>
        /// Scatta dopo il caricamento dei dati
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Se è un incasso carico i clienti
            if (this.Entity.TipoDocumento == TipologiaDocumento.Incassi)
            {
                this.IdAnagrafica.ViewName = "AnagraficaClienti";
            }
            else
            {
                this.IdAnagrafica.ViewName = "AnagraficaFornitori";
            }

            // Nascondo lo starte "Distinte in corso" che deve essere presente solo per ElencoDistinteInCorso
            this.StatoDistinta.HiddenValues.Add((int)Enum.TipoStatoDistinteIncassiPagamenti.Emessa); ;
        }

        /// <summary>
        /// Scatta al cambio di un dato
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {

                // The bank and the cash account are alternative filters: picking a bank clears the
                // cash account.
                case "BancheDitta":

                    if (this.Entity.BancheDitta != 0)
                        this.Entity.ContoCassa = string.Empty;

                    break;

                case "ContoCassa":

                    // Entering a cash account drops the bank. Clearing the account leaves the bank
                    // as it is.
                    if (!string.IsNullOrWhiteSpace(this.Entity.ContoCassa))
                        this.Entity.BancheDitta = 0;

                    break;

                case "IdAnagrafica":

                    // The name comes from the browser, which lists clients or suppliers according
                    // to the document type. 0 means none selected.
                    if(this.Entity.IdAnagrafica != 0)
                        this.Entity.RagioneSociale = this.IdAnagrafica.LastBrowserResult.Description;

                    break;

            }
        }

        #endregion Eventi overridati
    }
}
