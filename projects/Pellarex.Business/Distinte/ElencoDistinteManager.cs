using Pellarex.EstroAF;
using Pellarex.Common;


namespace Pellarex.Distinte
{
    /// <summary>
    /// Manager dell'UI per l'elenco delle distinte
    /// </summary>
    public class ElencoDistinteManager : UIManagerBase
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
        public ElencoDistinteEntity Entity
        {
            get
            {
                return mEntity as ElencoDistinteEntity;
            }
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

            // ContoCassa
            this.ContoCassa.Mask = CurrentUserContext.MaskConto(UserContext.Current);

            this.ContoCassa.BrowserStart = UIUtility.BrowserStartPDC;

            this.BancheDitta.ViewName = "BancheDitta";
            this.ContoCassa.ViewName = "PianoDeiContiSoloSottoconti";

            // ContoCassa
            this.ContoCassa.BrowserStart = UIUtility.BrowserStartPDC;
        }

        /// <summary>
        /// Scatta dopo il caricamento dei dati
        /// </summary>
        protected override void OnDataLoaded()
        {
            // This runs on every load, so the hidden list must not grow.
            base.OnDataLoaded();

            // Nascondo lo starte "Distinte in corso" che deve essere presente solo per ElencoDistinteInCorso
            this.StatoDistinta.HiddenValues.Clear();
            // Because the list is cleared just above, Emessa stays the only hidden state however
            // often data is reloaded.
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

                // Only the upper bounds trigger completion. This form has no OnBeforeAction, so a
                // lone lower bound stays as typed.
                case "DataDistintaA":

                    this.CheckLimit();

                    break;

                case "NumeroDistintaA":

                    this.CheckLimit();

                    break;
            }
        }

        #endregion Eventi overridati

        #region Metodi Privati

        private void CheckLimit()
        {
            // A single bound becomes a one-value range. For example, Da empty and A "15" gives Da
            // "15" and A "15". Both empty or both set are left unchanged.
            if (string.IsNullOrWhiteSpace(this.Entity.NumeroDistintaDa) && !string.IsNullOrWhiteSpace(this.Entity.NumeroDistintaA))
            {
                //Setto come estremo di ricerca da il la stesso valore di a
                this.Entity.NumeroDistintaDa = this.Entity.NumeroDistintaA;
            }
            else if (!string.IsNullOrWhiteSpace(this.Entity.NumeroDistintaDa) && string.IsNullOrWhiteSpace(this.Entity.NumeroDistintaA))
            {
                //Setto come estremo di ricerca a lo stesso valore di da
                this.Entity.NumeroDistintaA = this.Entity.NumeroDistintaDa;
            }

            // Same rule for dates, with DBHelper.IsNullDate deciding what counts as empty.
            if (DBHelper.IsNullDate(this.Entity.DataDistintaDa) && !DBHelper.IsNullDate(this.Entity.DataDistintaA))
            {
                //Setto come estremo di ricerca da il la stesso valore di a
                this.Entity.DataDistintaDa = this.Entity.DataDistintaA;
            }
            else if (!DBHelper.IsNullDate(this.Entity.DataDistintaDa) && DBHelper.IsNullDate(this.Entity.DataDistintaA))
            {
                //Setto come estremo di ricerca a lo stesso valore di da
                this.Entity.DataDistintaA = this.Entity.DataDistintaDa;
            }
        }

        #endregion Metodi Privati

    }
}
