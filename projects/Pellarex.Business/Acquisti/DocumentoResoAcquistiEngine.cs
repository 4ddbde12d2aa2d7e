namespace Pellarex.Acquisti
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
	using Pellarex.Common;
    using Pellarex.Operativi;
    using Pellarex.Enum;

    /// <summary>
    /// Engine per la gestione dei Documenti di Acquisto
    /// </summary>
    public class DocumentoResoAcquistiEngine : DocumentoResoOperativoEngine
    {
        #region COSTRUTTORI
        /// <summary>
        /// Inizializza una nuova istanza della classe
        /// </summary>
        /// <param name="itemName">Nome dell'oggetto da gestire</param>
        protected DocumentoResoAcquistiEngine(string itemName)
            : base(itemName)
		{ }
        #endregion

        #region PROPRIETA'
        /// <summary>
        /// Entità di gestione
        /// </summary>
        protected DocumentoResoAcquistiEntity Entity
        {
            get
            {
                // The direct cast throws InvalidCastException if mBusinessEntity holds another
                // type.
                return (DocumentoResoAcquistiEntity)mBusinessEntity;
            }
        }
        #endregion

        #region TESTATE
        /// <summary>
        /// Legge la testa dal database
		/// </summary>
		protected override AbstractCardEntity Read()
		{
            // The base result is ignored. The method returns mBusinessEntity as left by the base
            // read.
            base.Read();
			return mBusinessEntity;
        }

        /// <summary>
        /// Legge la testa dal database, utilizzando un modello
		/// </summary>
		protected override AbstractCardEntity ReadFromTemplate(string templateName)
		{
            // As in Read, the returned object is mBusinessEntity, not the base result.
            base.ReadFromTemplate(templateName);
			return mBusinessEntity;
        }
        #endregion
    }
}
