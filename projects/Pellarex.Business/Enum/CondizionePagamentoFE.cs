namespace Pellarex.Enum
{
    /// <summary>
    /// How an electronic invoice gets its payment condition: from the counterpart's record first, from
    /// the file first, or left empty.
    /// </summary>
    public enum CondizionePagamentoFE
    {
        primaAnagrafica = 0,

        secondoFile = 1,

        NonCompilare = 2,
        CPCalcoloAutomatico = 3,
        CPValoreAnagrafica = 4,
        CPValoreAnagraficaLocked = 5,
    }
}
