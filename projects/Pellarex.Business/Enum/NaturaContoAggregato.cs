namespace Pellarex.Enum
{
    /// <summary>
    /// Nature of an account of the aggregated (consolidated) chart of accounts, filtered on the column
    /// Natura of CNSPianoDeiConti. The SQL reads Natura 4 as a note account (NotaIntegrativa); Nessuna
    /// (not set) is 0; the others follow the order first met.
    /// </summary>
    public enum NaturaContoAggregato
    {
        Nessuna = 0,

        Economico = 1,

        UtilePerditaPortatoANuovo = 2,

        Patrimoniale = 3,

        NotaIntegrativa = 4,

        Conto = 5,

        Passivo = 6,

        Attivo = 7,

        BilancioOrdinaria = 8,

        MovimentoCoscrizioneRaccolta = 9,

        InformativoNonValorizzato = 10,
    }
}
