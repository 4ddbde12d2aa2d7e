/*
 * Lists origins for production and purchasing, numbered 0 to 42 with no gaps, so an unset field
 * reads as Nessuno.
 */
namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; Magazzino = 6 closes a contiguous range of origins.
    /// </summary>
    public enum TipoProvenienza
    {
        Nessuno = 0,

        ProduzioneInterna = 1,

        Fornitore = 2,

        ClienteCommittente = 3,

        FornitoTerzista = 4,

        ProdottoDaTerzista = 5,

        Magazzino = 6,
        /// <summary>
        /// Standard = 7 follows Magazzino directly, so a test for values up to 6 leaves out every
        /// later origin, such as OrdineAFornitore.
        /// </summary>
        Standard = 7,
        /// <summary>
        /// OrdineAFornitore is 8 here but 11 in TipoMovimentazioneCruscottoCommessa, so convert
        /// between the two enums by name, not by casting.
        /// </summary>
        OrdineAFornitore = 8,
        OrdineProduzione = 9,
        OrdineTerzista = 10,
        OrdiniFornitoreDaFabbisogni = 11,
        OrdiniFornitoreDaOrdiniProduzione = 12,
        OrdiniLavorazioneDaFabbisogni = 13,
        OrdiniLavorazioneDaOrdiniProduzione = 14,
        OrdiniProduzioneDaImpegni = 15,
        OrdiniProduzioneDaMPS = 16,
        Esterna = 17,
        MessaPronta = 18,
        AdHoc = 19,
        CCL = 20,
        Generica = 21,
        MDL = 22,
        MinimoScorta = 23,
        ProtProduzione = 24,
        CatalogoFornitore = 25,
        CatalogoTerzista = 26,
        Lavorazione = 27,
        Riordino = 28,
        ConfigurazioneTerzista = 29,
        StrutturaDistinta = 30,
        AcquistoMateriale = 31,
        AnalisiFabbisogni = 32,
        /// <summary>
        /// The three Testa_Proposta kinds are the separate values 33 to 35. The underscores are
        /// part of the names that Enum.Parse must match.
        /// </summary>
        Testa_Proposta = 33,
        Testa_Proposta_Terzista = 34,
        Testa_Proposta_TerzistaEsterno = 35,
        Configuratore = 36,
        DB = 37,
        MRP = 38,
        Manuale = 39,
        Fabbisogno = 40,
        StimaFabbisogno = 41,
        TerzistaNonValorizzati = 42,
    }
}
