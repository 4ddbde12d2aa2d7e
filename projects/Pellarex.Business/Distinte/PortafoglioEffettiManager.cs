using Pellarex.EstroAF;
using Pellarex.Common;


namespace Pellarex.Distinte
{
    /// <summary>
    /// Manager del portafoglio effetti
    /// </summary>
    public class PortafoglioEffettiManager : UIManagerBase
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
        public EffettiPortafoglioEntity Entity
        {
            get
            {
                return mEntity as EffettiPortafoglioEntity;
            }
        }

        /// <summary>
        /// Riferimento a codice banca ditta
        /// </summary>
        public CodeControlDescriptor BancheDitta
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento al cliente
        /// </summary>
        public CodeControlDescriptor Cliente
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
            // ScadenziarioEffettiManager inherits this setup, including the payment type filter
            // and the clients browser start.
            this.mServerCommand = CreateCommand<ReportCommand>();

            this.BancheDitta.ViewName = "BancheDitta";
            this.Cliente.ViewName = "AnagraficaClienti";
            this.TipologiaPagamento.ViewName = "TipologiePagamento";

            this.TipologiaPagamento.BrowserFilter = TipologiaPagamento_BrowserFilter;
            this.Cliente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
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
                case "IdAnagrafica":

                    // 0 means no client selected; the name is taken from the row just picked in
                    // the browser.
                    if (this.Entity.IdAnagrafica != 0)
                    {
                        this.Entity.RagioneSociale = this.Cliente.LastBrowserResult.Description;
                    }

                    break;

                case "BancheDitta":

                    // 0 means no bank, so there is no browser result to read.
                    if (this.Entity.BancheDitta != 0)
                    {
                        this.Entity.DescrizioneBanca = this.BancheDitta.LastBrowserResult.Description;
                    }

                    break;

                case "TipologiePagamento":

                    if (this.Entity.TipologiePagamento != 0)
                    {
                        this.Entity.DescrizioneTipologiaPagamento = this.TipologiaPagamento.LastBrowserResult.Description;
                    }

                    break;
            }
        }

        #endregion Eventi overridati
    }
}
