/*
 * Int codes 0 to 5; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoPrezzoLavorazione
    {
        Nessuno = 0,

        ImportoListino = 1,

        UltimaTerzista = 2,

        CostoLavorazione = 3,
        ProdottoAcquisto = 4,
        ProdottoUltimoCosto = 5
    }
}
