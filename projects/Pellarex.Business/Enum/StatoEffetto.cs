namespace Pellarex.Enum
{
    /// <summary>
    /// State of a bill (StatoEffetto of the instalments), with the stored values of the declared
    /// ListaStatoEffetti: 0 to be issued, 1 issued, 2 collected, 3 unpaid, 4 recalled.
    /// </summary>
    public enum StatoEffetto
    {
        Da_Emettere = 0,

        Emesso = 1,

        Incassato = 2,

        Insoluto = 3,

        Richiamato = 4,

        Effetto = 5,

        EffettoProtestato = 6,

        PagatoInContanti = 7,

        NonComparso = 8,
    }
}
