namespace Pellarex.Enum
{
    /// <summary>
    /// Row types of an estimate's progress (SAL) rows, as the estimate screen hides them (values in the
    /// order the code first names them: no stored number found).
    /// </summary>
    public enum TipoRigaSAL
    {
        MateriePrimeConsumabili = 0,
        ProdottiFiniti = 1,
        Provvigioni = 2,
        LavorazioniEsterne = 3,
        CommessaDerivata = 4,
        FasiRilevate = 5,
        Risconto = 6,
    }
}
