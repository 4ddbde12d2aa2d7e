/*
 * Int codes 0 to 6; Nessuna (0) is the default. The last three members continue the count without
 * gaps.
 */
namespace Pellarex.Enum
{
    public enum TipoDefinizioneDescrizione
    {
        Nessuna = 0,

        DescrizioneBaseVariante = 1,

        DescrizioneBaseVarianteCodiciVarianti = 2,

        DescrizioneBaseVarianteDescrizioneVarianti = 3,
        ConDescrizioneArticolo = 4,
        CategoriaVariante = 5,
        DescrizioneVariante = 6,
    }
}
