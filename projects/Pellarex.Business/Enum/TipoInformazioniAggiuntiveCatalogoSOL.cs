namespace Pellarex.Enum
{
    /// <summary>
    /// SoloDescrizione is 0, so an unset option falls back to the catalogue description alone.
    /// </summary>
    public enum TipoInformazioniAggiuntiveCatalogoSOL
    {
        /// <summary>
        /// Solo descrizione del prodotto da catalogo
        /// </summary>
        SoloDescrizione = 0,

        /// <summary>
        /// Descrizione più campi aggiuntivi scelti dalla maschera
        /// </summary>
        DescrizioneECampiAggiuntivi = 1,

        /// <summary>
        /// Solo campi aggiuntivi scelti dalla maschera
        /// </summary>
        SoloCampiAggiuntivi = 2
    }
}
