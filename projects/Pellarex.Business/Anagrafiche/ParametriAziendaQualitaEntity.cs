/*
 * Validates the quality-rating parameter tables inherited from ParametriAziendaAvanzatiEntity.
 * Each non-empty table must contain a row whose value is zero: Giorni for punctuality,
 * PercScostamento for prices and PercDifetti for goods quality.
 */
using Pellarex.EstroAF;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAziendaQualitaEntity : ParametriAziendaAvanzatiEntity
    {
        protected override void OnIsValid(MessageList messageList)
        {
            // The checks are independent and an empty table is skipped. For example, punctuality
            // rows with Giorni 5 and 10 add one message with code -1, and adding a row with Giorni
            // 0 removes it. Up to three messages can result.
            if (ParametriPuntualita.Count > 0)
            {
                if (ParametriPuntualita.Where(a => a.Giorni == 0).Count() == 0)
                {

                    messageList.Add(new MessageItem("Occorre specificare i valori per numero giorni di ritardo nullo per il coefficiente di puntualità.", -1));
                }
            }
            if (ParametriPrezzi.Count > 0)
            {
                if (ParametriPrezzi.Where(a => a.PercScostamento == 0).Count() == 0)
                {
                    messageList.Add(new MessageItem("Occorre specificare i valori per lo scostamento nullo per il coefficiente di prezzo.", -1));
                }
            }
            if (ParametriQualitaMerce.Count > 0)
            {
                if (ParametriQualitaMerce.Where(a => a.PercDifetti == 0).Count() == 0)
                {
                    messageList.Add(new MessageItem("Occorre specificare i valori per numero diffetti nullo per il coefficiente di qualità merce.", -1));
                }
            }

        }

        public ParametriAziendaQualitaEntity()
        {
        }
    }
}
