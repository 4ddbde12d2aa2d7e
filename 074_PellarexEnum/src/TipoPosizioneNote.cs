namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuna is 2, not 0; default(TipoPosizioneNote) is RigheFine.
    /// </summary>
    public enum TipoPosizioneNote
    {
        RigheFine = 0,

        InFondo = 1,

        Nessuna = 2,

        RigheInizio = 3,
    }
}
