namespace Pellarex.Distinte
{
    /// <summary>
    /// Tipo di stampa dell'effetto
    /// </summary>
    public enum TipoStampaEffetti
    {
        /// <summary>
        /// Portafoglio is the default (0) value of this enum.
        /// </summary>
        Portafoglio,
        Scadenziario
    }
}
