/*
 * Int codes 0 to 11 with no gaps; Nessuno (0) is the default. Each value is explicit, so inserting
 * a member between others shifts none of them.
 */
namespace Pellarex.Enum
{
    public enum TipoPresentazioneAnticipi
    {
        Nessuno = 0,

        Incasso = 1,

        CessioneCredito = 2,
        BancaSconta = 3,
        AnticipoFattura = 4,
        ScontoEFinanziamento = 5,
        Definitiva = 6,
        TransitoriaDefinitiva = 7,
        RIBA = 8,
        SBF = 9,
        DistintaAnticipi = 10,
        Estinzioni = 11,
    }
}
