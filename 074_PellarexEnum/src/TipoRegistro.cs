namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; values 1 to 8 are contiguous, with the RegIvaAlMargine kinds at 6 to 8.
    /// </summary>
    public enum TipoRegistro
    {
        Nessuno = 0,

        Acquisti = 1,

        Vendite = 2,

        Corrispettivi = 3,

        Giornale = 4,

        RiepilogoRegIva = 5,

        RegIvaAlMargine = 6,

        RegIvaAlMargineGlobaleAcq = 7,

        RegIvaAlMargineGlobaleVen = 8
    }
}
