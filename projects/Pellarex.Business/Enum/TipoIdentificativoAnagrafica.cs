/*
 * Int codes 0 to 5; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoIdentificativoAnagrafica
    {
        Nessuno = 0,

        RagioneSociale = 1,

        RagioneSociale2 = 2,

        PartitaIva = 3,

        CodiceFiscale = 4,

        VecchioCodice = 5
    }
}
