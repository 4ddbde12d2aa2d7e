/*
 * Int codes 0 to 7 with no gaps; Nessuno (0) is the default value of an unset field.
 */
namespace Pellarex.Enum
{
    public enum TipoRapportoCollaudo
    {
        Nessuno = 0,

        Ingresso = 1,

        Produzione = 2,

        Versamento = 3,

        ResoCliente = 4,
        Accettazione = 5,
        DichiarazioneEsterna = 6,
        Controllo = 7
    }
}
