namespace Pellarex.Operativi
{
    /// <summary>
    /// Engine di stampa per il Fatturato/Acquistato per azienda
    /// </summary>
    public class FatturatoAcquistatoAziendaEngine : FatturatoAcquistatoEngine
    {
        /// <summary>
        /// Initializes a new instance of the FatturatoAcquistatoAziendaEngine class.
        /// </summary>
        /// <param name="itemName">Nome della pagina.</param>
        protected FatturatoAcquistatoAziendaEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Gets l'Entity 
        /// </summary>
        protected FatturatoAcquistatoAziendaEntity Entity
        {
            get
            {
                // Hides the base Entity: methods of FatturatoAcquistatoEngine keep reading their
                // own property, and this one gives null for other entity types.
                return this.mEntity as FatturatoAcquistatoAziendaEntity;
            }
        }
    }
}
