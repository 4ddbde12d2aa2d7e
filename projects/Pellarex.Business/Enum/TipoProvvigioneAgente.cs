/*
 * Int codes 0 to 3; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoProvvigioneAgente
    {
        Nessuno = 0,

        AnagraficaAgenti = 1,

        Matrice = 2,
        Articolo = 3,
    }
}
