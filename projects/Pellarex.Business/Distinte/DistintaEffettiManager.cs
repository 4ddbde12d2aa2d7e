using Pellarex.EstroAF;


namespace Pellarex.Distinte
{
    /// <summary>
    /// Manager della distinta di presentazione
    /// </summary>
    public class DistintaEffettiManager : UIManagerBase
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
        public DistintaEffettiEntity Entity
        {
            get
            {
                return mEntity as DistintaEffettiEntity;
            }
        }

        /// <summary>
        /// Riferimento al conto banca
        /// </summary>
        public CodeControlDescriptor BancheDitta
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento al tipo di distinta
        /// </summary>
        public ComboControlDescriptor TipoDistinta
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento al control dell'iban della distinta
        /// </summary>
        public ControlDescriptor Iban
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento al controllo della data di valutazione
        /// </summary>
        public ControlDescriptor DataValutazione
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento alla tipologia di pagamento
        /// </summary>
        public CodeControlDescriptor TipologiaPagamento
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

            this.BancheDitta.ViewName = "BancheDitta";
            this.TipologiaPagamento.ViewName = "TipologiePagamento";

            this.TipologiaPagamento.BrowserFilter = TipologiaPagamento_BrowserFilter;

            // The valuation date is always read-only here; nothing in this manager unlocks it.
            this.DataValutazione.IsReadOnly = true;
        }

        /// <summary>
        /// Filtra le tipologie di pagamento solo per effetto
        /// </summary>
        /// <param name="arg"></param>
        private void TipologiaPagamento_BrowserFilter(BrowserFilterArg arg)
        {
            // The browser lists only payment types whose Effetto flag is true.
            arg.Filters.Add(new DataParameter("SoloEffetti", "Effetto", null, DataType.Boolean, Operator.Equal, true));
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
                // completed on Preview through OnBeforeAction.
                case "DataDistintaA":
                case "NumeroDistintaA":

                    this.CheckLimit();

                    break;

                case "SoloDettagliScadenze":

                    // On every toggle, in both directions, CodiceIban is reset to false. With only
                    // due-date details the IBAN field is also locked.
                    this.Iban.IsReadOnly = this.Entity.SoloDettagliScadenze;

                    this.Entity.CodiceIban = false;

                    break;

                case "BancaPresentazione":

                    // 0 means no bank. The description is copied from the last browser pick only
                    // for a real selection.
                    if (this.Entity.BancaPresentazione != 0)
                    {
                        this.Entity.DescrizioneBanca = this.BancheDitta.LastBrowserResult.Description;
                    }

                    break;

                case "TipologiePagamento":

                    // 0 means no payment type, so there is no browser result to read.
                    if (this.Entity.TipologiePagamento != 0)
                    {
                        this.Entity.DescrizioneTipologiaPagamento = this.TipologiaPagamento.LastBrowserResult.Description;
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
            // empty, so no action is ever blocked here.
            if (action == "Preview" || action == "PreviewNew")
            {
                CheckLimit();
            }

            return iMessageList;
        }

        private void CheckLimit()
        {
            // A single bound becomes a one-value range. For example, Da empty and A "15" gives Da
            // "15" and A "15". Whitespace counts as empty. Both empty or both set are left
            // unchanged, and no Da <= A check is made.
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
