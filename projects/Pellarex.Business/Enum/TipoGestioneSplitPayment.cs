/*
 * Numbers split payment handling modes from 0 to 14 with no gaps, so an unset field reads as
 * Nessuna.
 */
namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuna is 0; AllIncasso and EmissioneFattura are 1 and 2.
    /// </summary>
    public enum TipoGestioneSplitPayment
    {
        Nessuna = 0,

        AllIncasso = 1,

        EmissioneFattura = 2,
        /// <summary>
        /// The modes from Automatica on follow EmissioneFattura one by one, up to VeicolaSoloScCorr
        /// = 14.
        /// </summary>
        Automatica = 3,
        GirocontoAutomatico = 4,
        GestioneIntegrata = 5,
        SplitPayment = 6,
        TuttiGliAcquisti = 7,
        SoloGiroConto = 8,
        Manuale = 9,
        GestioneCompleta = 10,
        SplitPaymentAttivo = 11,
        MezzoModelloF24 = 12,
        Attiva = 13,
        VeicolaSoloScCorr = 14
    }
}
