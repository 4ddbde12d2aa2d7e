/*
 * Three int codes; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoNuovoInserimentoLeads
    {
        Nessuno = 0,

        Nuovo = 1,

        Aggiornamento = 2
    }
}
