namespace Pellarex.Enum
{
    /// <summary>
    /// NonDefinito is 0, so an unset destination reads as NonDefinito, not Specifico.
    /// </summary>
    public enum TipoDesinazioneRibaltamento
    {
        NonDefinito = 0,

        Specifico = 1,

        Origine = 2,

        DefaultCDC = 3,

        DefaultCom = 4,
    }
}
