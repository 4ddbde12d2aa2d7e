/*
 * Lists period kinds by fixed integer codes; AccontoIva uses 13.
 */
namespace Pellarex.Contabilita
{
    enum TipoPeriodo :int
    {
        Precedente = 0,
        Corrente = 1,
        Successivo = 2,
        AccontoIva = 13,
    }
}
