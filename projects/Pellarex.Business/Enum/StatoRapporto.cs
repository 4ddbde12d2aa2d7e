namespace Pellarex.Enum
{
    /// <summary>
    /// State of a test report (and of a supplier questionnaire): Nessuno (0), to fill in, being filled
    /// in, filled in and to print, closed.
    /// </summary>
    public enum StatoRapporto
    {
        Nessuno = 0,

        DaCompilare = 1,

        InCompilazione = 2,

        DaStampare = 3,

        Chiuso = 4,

        FornitoreSottoAudit = 5,
    }
}
