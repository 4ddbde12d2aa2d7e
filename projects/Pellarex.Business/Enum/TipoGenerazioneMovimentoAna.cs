/*
 * Int codes 0 to 11, each explicit and consecutive; Nessuna (0) is the default. Inserting a member
 * between two others leaves every existing number unchanged.
 */
namespace Pellarex.Enum
{
    public enum TipoGenerazioneMovimentoAna
    {
        Nessuna = 0,

        SoloProdottoFinito = 1,

        TutteLeMaterieELavorazioni = 2,

        MaterieDaFatturareELavorazioni = 3,
        SenzaMovimento = 4,
        SenzaCausale = 5,
        Ordine = 6,
        Manodopera = 7,
        MerceNonFatturabile = 8,
        ComponenteConsegnatoEProdottoConcordato = 9,
        ProdottoConsegnato = 10,
        AllaFatturazione = 11
    }
}
