/*
 * Gives int codes 0 to 11 to the kinds of counterpart, with Nessuno at 0 as the value of any
 * unassigned field.
 */
namespace Pellarex.Enum
{
    public enum TipoControparte
    {
        Nessuno = 0,

        Cliente = 1,

        Fornitore = 2,

        CassaCorrispettivi = 3,
        Gestionale = 4,
        Entrambi = 5,
        Varia = 6,
        Azienda = 7,
        DaNumero = 8,
        DaData = 9,
        ANumero = 10,
        Controparte = 11
    }
}
