/*
 * Int codes -1 to 9. The default value 0 is Tutti, not NonConsiderare, so NonConsiderare holds
 * only where -1 is assigned explicitly.
 */
namespace Pellarex.Enum
{
    public enum TipoDisponibile
    {
        NonConsiderare = -1,

        Tutti = 0,

        DisponibileMinoreZero = 1,

        DisponibileMinoreUgualeZero = 2,

        DisponibileUgualeZero = 3,

        DisponibileMaggioreUgualeZero = 4,

        DisponibileMaggioreZero = 5,

        DisponibileDiversoZero = 6,

        ArticoliSottoScorta = 7,
        NA = 8,
        EscludiSempre = 9
    }
}
