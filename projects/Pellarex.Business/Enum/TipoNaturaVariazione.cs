/*
 * Three int codes; Entrambe is 0, so an unset value means Entrambe.
 */
namespace Pellarex.Enum
{
    public enum TipoNaturaVariazione
    {
        Entrambe = 0,

        Credito = 1,

        Debito = 2
    }
}
