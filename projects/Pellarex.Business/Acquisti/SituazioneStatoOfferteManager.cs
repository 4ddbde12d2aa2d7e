/*
 * Configures the shared offer-status screen for requests for quotation to suppliers. After the
 * base OnInit, it binds the class, status and counterparty lookups to their supplier-side views.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class SituazioneStatoOfferteManager : SituazioneStatoOfferteOperativiManager
    {

        #region Metodi AF

        public SituazioneStatoOfferteManager() : base()
        {
        }

        public SituazioneStatoOfferteEntity Entity { get { return mEntity as SituazioneStatoOfferteEntity; } }

        public override void OnInit()
        {
            base.OnInit();

            ClasseOfferta.ViewName = "CodClasseRichOfferteForn";
            StatoOfferta.ViewName = "StatoRichiestaOffertaFornitore";
            Anagrafica.ViewName = "AnagraficaFornitori";
        }

        #endregion

    }
}
