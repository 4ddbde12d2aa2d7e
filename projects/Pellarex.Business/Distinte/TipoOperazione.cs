/*
 * Operation types numbered contiguously: the first five take 0 to 4 implicitly, and the rest are
 * fixed at 5 to 8.
 */
namespace Pellarex.Distinte
{
    /// <summary>
    /// Tipo operazione del documento(ritiro/accettazione/incasso/insoluto)
    /// </summary>
    public enum TipoOperazione
    {
        Presentazione,
        Accettazione,
        Richiamo,
        Incasso,
        Insoluto,
        ContabilizzazioneEffetti = 5,
        InsolutoRichiamo = 6,
        SaldoConto = 7,
        Contabilizza = 8,
    }
}
