namespace Pellarex.Enum
{
    /// <summary>
    /// Balance-sheet section of an account or posting row: assets and costs stand on the Dare side,
    /// liabilities and revenues on the Avere side; Ambo takes the side of the balance.
    /// </summary>
    public enum SezioneBilancio
    {
        Nessuno = 0,

        Attivo = 1,

        Passivo = 2,

        Costi = 3,

        Ricavi = 4,

        Ambo = 5,

        Economico = 6,

        Patrimoniale = 7,

        Conto = 8,

        Entrata = 9,

        Uscita = 10,

        Contrapposta = 11,

        NoCee = 12,

        BilancioEsercizio = 13,
    }
}
