namespace Pellarex.Enum
{
    /// <summary>
    /// State of a free bank transfer. No number is implied by the code, so the members follow the
    /// order first met.
    /// </summary>
    public enum StatoBonificiLiberi
    {
        DaAutorizzare = 0,

        DefinitivoNonTrasmesso = 1,

        Cancellato = 2,
    }
}
