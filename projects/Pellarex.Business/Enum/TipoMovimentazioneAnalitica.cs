/*
 * Int codes 0 to 5; Nessuna (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoMovimentazioneAnalitica
    {
        Nessuna = 0,

        CDC = 1,

        Commessa = 2,
        Contabilita = 3,
        Generico = 4,
        IncoroporatoDaFattura = 5,
    }
}
