/*
 * Int codes 0 to 6 with no gaps; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoLuogoCaricoSchedaTrasporto
    {
        Nessuno = 0,

        DescrizioneLibera = 1,

        Azienda = 2,

        SpedizioneMerce = 3,
        Deposito = 4,
        CommittenteOMittente = 5,
        Committente = 6
    }
}
