/*
 * Int codes 0 to 4; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoLivelloIspezione
    {
        Nessuno = 0,

        AccettazioneFiduciaria = 1,

        Ridotto = 2,

        Ordinario = 3,

        Rinforzato = 4
    }
}
