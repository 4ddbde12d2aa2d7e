namespace Pellarex.Distinte
{
    /// <summary>
    /// Kinds of bill list (distinta) whose choices SituazioneEffettiManager makes read-only
    /// together; values in the order the code first names them.
    /// </summary>
    public enum TipoDistinta
    {
        Cessione = 0,
        SbfPerCasse = 1,
        SbfTramiteBanca = 2,
    }
}
