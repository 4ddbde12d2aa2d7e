namespace Pellarex.Enum
{
    /// <summary>
    /// NonDefinito is 0; ManodoperaEsterna = 9 is last, not next to Manodopera = 2.
    /// </summary>
    public enum TipoMovimentoAnalitico
    {
        NonDefinito = 0,

        Materiale = 1,

        Manodopera = 2,

        LavorazioneInterna = 3,

        LavorazioneEsterna = 4,

        Generico = 5,

        Servizio = 6,

        MaterialeAcquistatiCommessa = 7,

        MaterialiRilevatiCommessa = 8,
        
        ManodoperaEsterna=9
    }
}
