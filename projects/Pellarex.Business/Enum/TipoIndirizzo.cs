/*
 * Int codes 0 to 13 with no gaps for a kind of address. SedeAmministrativa is 0, so an unset field
 * reads as SedeAmministrativa, while Principale is 6.
 */
namespace Pellarex.Enum
{
    public enum TipoIndirizzo
    {
        SedeAmministrativa = 0,

        SpedizioneMerce = 1,

        Riba = 2,

        Solleciti = 3,

        EstrattoConto = 4,

        UbicazioneProdotto = 5,
        Principale = 6,
        SedeLegale = 7,
        Fatturazione = 8,
        IndUHCantiere = 9,
        Banca = 10,
        SpedizioneFatturato = 11,
        Fornitori = 12,
        Secondario = 13,

    }
}
