/*
 * Two int codes; Esatta is 0 and so the default.
 */
namespace Pellarex.Enum
{
    public enum TipoDecodifica
    {
        Esatta = 0,

        QualunqueValoreFinale = 1,
    }
}
