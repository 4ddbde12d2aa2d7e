namespace Pellarex.Enum
{
    /// <summary>
    /// State of a bank statement row (or of an accounting row) in the bank reconciliation.
    /// NonRiconciliata is 0; the others follow the order first met.
    /// </summary>
    public enum StatoRigaEstratto
    {
        NonRiconciliata = 0,

        SbilanciataRiconciliata = 1,

        EliminaRiconciliazione = 2,

        ParzialmenteRiconciliata = 3,

        Sbilanciata = 4,

        RiconciliataTotalmente = 5,

        DaRiconciliareAutomatico = 6,

        DaAnnullare = 7,

        Effetto = 8,

        Insoluto = 9,
    }
}
