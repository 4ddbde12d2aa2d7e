using Pellarex.EstroAF;


namespace Pellarex.Distinte
{
    /// <summary>
    /// Manager dei bonifici
    /// </summary>
    public class BonificiManager : UIManagerBase
    {
        #region Variabili private

        /// <summary>
        /// Serve per eseguire i metodi lato server
        /// </summary>
        protected ReportCommand mServerCommand;

        #endregion Variabili private

        #region Propietà

        /// <summary>
        /// Riferimento al radio descriptor per la tipologia di bonifico
        /// </summary>
        public RadiolistControlDescriptor TipologiaBonifico
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento all'Entity
        /// </summary>
        public BonificiEntity Entity
        {
            get
            {
                return mEntity as BonificiEntity;
            }
        }

        #endregion Propietà


        #region Eventi overridati

        /// <summary>
        /// Scatta alla creazione del manager
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = CreateCommand<ReportCommand>();

            // The ControPartita type is hidden from the transfer type radio list, so it can never
            // be chosen on this form.
            this.TipologiaBonifico.HiddenValues.Add((int)Enum.TipologiaBonifico.ControPartita);
        }

        #endregion Eventi overridati
    }
}
