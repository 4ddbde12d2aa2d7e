/*
 * Holds packing-list settings on Common.ImpostazioniBase. DettagliMovimentazioneObbligatori is
 * overridden as a plain wrapper over the inherited field, and SetDettagliMovimentazione sets it
 * together with the inherited ScaricaDettagliAutomatici and CaricaDettagliAutomatici in one call.
 */
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImpostazioniPackingList : Common.ImpostazioniBase
    {
        public override bool DettagliMovimentazioneObbligatori
        {
            // Writes the inherited field directly, with no equality check and no change
            // notification, unlike the entity setters in this namespace.
            set => mDettagliMovimentazioneObbligatori = value;
            get => mDettagliMovimentazioneObbligatori;
        }

        public void SetDettagliMovimentazione(bool obbligatori,
            bool scaricaDettagliAutomatici, bool caricaDettagliAutomatici)
        {
            DettagliMovimentazioneObbligatori = obbligatori;
            ScaricaDettagliAutomatici = scaricaDettagliAutomatici;
            CaricaDettagliAutomatici = caricaDettagliAutomatici;
        }
    }
}
