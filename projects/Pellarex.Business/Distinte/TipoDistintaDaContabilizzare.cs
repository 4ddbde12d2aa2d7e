namespace Pellarex.Distinte
{
    /// <summary>
    /// Enumerazione dei valori possibili in cui può presentarsi una distinta da contabilizzare
    /// </summary>
    public enum TipoDistintaDaContabilizzare
    {
        /// <summary>
        /// DistintaIncassi is the default (0) value of this enum.
        /// </summary>
        DistintaIncassi,
        DistintaPagamenti,
        EstinzioneEffetti,
        EffettoPassivo,
        DistinteBonificoRibaRid
    }
}
