namespace Pellarex.Enum
{
    /// <summary>
    /// What a discount matrix does with a discount: no action, apply a discount, apply a value, or
    /// do not apply. NessunaAzione is 0; the others follow the order first met.
    /// </summary>
    public enum TipoAzioneSconto
    {
        NessunaAzione = 0,

        SConto = 1,

        Non_applicare = 2,

        Valore = 3,
    }
}
