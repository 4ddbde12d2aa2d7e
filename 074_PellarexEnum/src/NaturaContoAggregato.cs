namespace Pellarex.Enum
{
    /// <summary>
    /// Nature of an account of the aggregated (consolidated) chart of accounts, filtered on the column
    /// Natura of CNSPianoDeiConti. Nessuna (not set) is 0; the others follow the order first met.
    /// </summary>
    public enum NaturaContoAggregato
    {
        Nessuna = 0,

        NotaIntegrativa = 1,

        Economico = 2,

        UtilePerditaPortatoANuovo = 3,

        Patrimoniale = 4,

        Conto = 5,

        Passivo = 6,

        Attivo = 7,

        BilancioOrdinaria = 8,

        MovimentoCoscrizioneRaccolta = 9,

        InformativoNonValorizzato = 10,
    }
}
