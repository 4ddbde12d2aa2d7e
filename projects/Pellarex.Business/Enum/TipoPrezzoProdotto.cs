/*
 * Int codes 0 to 14 with no gaps for where a product price comes from; Nessuno (0) is the default.
 */
namespace Pellarex.Enum
{
    public enum TipoPrezzoProdotto
    {
        Nessuno = 0,

        ImportoListino = 1,

        ImportoUltimaOperazione = 2,

        PrezzoProdotto = 3,

        Promozione = 4,

        CostoUltimo = 5,

        CostoMedio = 6,

        CostoStandard = 7,
        /// <summary>
        /// The members from here on continue the explicit sequence at 8, so the next free value is
        /// 15.
        /// </summary>
        PrezzoAcquistiListinoAttivo = 8,
        PrezzoAcquisto = 9,
        Manuale = 10,
        PrezzoDocumenti = 11,
        ValoreUnitarioComplessivo = 12,
        Valore = 13,
        LiquidazioneCoefficienteComponenti = 14,
    }
}
