using Pellarex.EstroAF;


namespace Pellarex.Distinte
{
    /// <summary>
    /// Manager della lista di spunta delle distinte
    /// </summary>
    public class ListaSpuntaDistinteManager : UIManagerBase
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
        public ListaSpuntaDistinteEntity Entity
        {
            get
            {
                return mEntity as ListaSpuntaDistinteEntity;
            }
        }

        /// <summary>
        /// Riferimento al codice banca
        /// </summary>
        public CodeControlDescriptor BancheDitta
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento al combobox della tipologia di distinta
        /// </summary>
        public ComboControlDescriptor TipoDistinta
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

            // The bank code is browsed through the BancheDitta view.
            this.BancheDitta.ViewName = "BancheDitta";
        }

        /// <summary>
        /// Scatta al cambio di un dato
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // Only a change of the upper bound completes the limits. A lone lower bound is
                // completed on Preview.
                case "DataDistintaA":
                case "NumeroDistintaA":

                    this.CheckLimit();

                    break;

                case "BancheDitta":

                    // 0 means no bank, so there is no browser result to read.
                    if (this.Entity.BancheDitta != 0)
                    {
                        this.Entity.DescrizioneBanca = this.BancheDitta.LastBrowserResult.Description;
                    }

                    break;
            }
        }

        /// <summary>
        /// Esegue dei controlli prima di eseguire una azione
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        protected override MessageList OnBeforeAction(string action)
        {
            var iMessageList = new MessageList();

            // Before a preview the missing bounds are filled in. The returned list is always
            // empty, so no action is blocked here.
            if (action == "Preview" || action == "PreviewNew")
            {
                CheckLimit();
            }

            return iMessageList;
        }

        private void CheckLimit()
        {
            // A single bound becomes a one-value range. For example, Da "7" and A empty gives Da
            // "7" and A "7". Whitespace counts as empty, and both empty or both set are left
            // unchanged.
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

        #endregion Eventi overridati
    }
}
