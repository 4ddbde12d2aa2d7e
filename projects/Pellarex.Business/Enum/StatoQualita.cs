namespace Pellarex.Enum
{
    /// <summary>
    /// Quality state of a lot or serial; new ones are Idoneo (0); rework is 2 in the SQL of the phase
    /// progress.
    /// </summary>
    public enum StatoQualita
    {
        Idoneo = 0,

        DaVerificare = 1,

        InRilavorazione = 2,

        InCollaudo = 3,

        Scartato = 4,
    }
}
