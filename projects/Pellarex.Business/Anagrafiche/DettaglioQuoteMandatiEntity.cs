/*
 * Validates the agent quota rows of one registry record and fills in the keys of a row before it
 * joins that list. OnIsValid walks the rows sorted by agent. It reports repeated agents, the
 * record's own agent, percentages outside 0–100 and a total other than 100. SetRigaDettaglio
 * copies identifiers from ParametriDettagli, so ParametriDettagli must be set before either method
 * runs.
 */
using Pellarex.EstroAF;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract]
    public class DettaglioQuoteMandatiEntity : AbstractModalEntity
    {
        ObservableList<RigaQuoteMandati> mDettagliQuoteMandati;

        [DataMember]
        public DettaglioQuoteParametri ParametriDettagli { get; set; }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // An empty list adds no message at all, not even the failed total.
            if (DettaglioQuoteMandati.Count > 0)
            {
                decimal perc = 0;
                int previus = 0;
                foreach (RigaQuoteMandati item in DettaglioQuoteMandati.OrderBy(a => a.IdAgente))
                {
                    // Sorting puts equal agents next to each other, so comparing each row with the
                    // previous one finds every repeat. An agent id of 0 sets previus back to 0, so
                    // rows with agent 0 are never reported as repeats.
                    if (previus == 0)
                        previus = item.IdAgente;
                    else
                    {
                        if (previus == item.IdAgente)
                            messageList.Add(new MessageItem("Inserire la Ragione Sociale nella quote mandati", -1));
                        else
                            previus = item.IdAgente;
                    }

                    if (item.IdAgente != 0 && item.PercQuota != 0 && item.IdAgente == ParametriDettagli.IdAnagrafica)
                        messageList.Add(new MessageItem($"Non è possibile inserire la Ragione Sociale uguale alla Ragione Sociale dell'agente", -1));

                    // A row outside the range is still added to the total below.
                    if(item.PercQuota < 0 || item.PercQuota > 100)
                        messageList.Add(new MessageItem("Impostare una percentuale di quota compresa tra 0 e 100", -1));

                    perc += item.PercQuota;
                }

                // The test is exact. For example, 60 + 40 passes, while 60 + 30 or 60 + 50 adds
                // this message.
                if (perc != 100)
                    messageList.Add(new MessageItem("La somma delle percentuali di quota deve essere 100", -1));
            }
            
        }

        [DataMember]
        public ObservableList<RigaQuoteMandati> DettaglioQuoteMandati
        {
            get
            {
                return mDettagliQuoteMandati;
            }
            set
            {
                if (mDettagliQuoteMandati != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DettaglioQuoteMandati));
                    mDettagliQuoteMandati = value;
                    RaiseNotifyPropertyChanged(nameof(DettaglioQuoteMandati));
                }
            }
        }

        public void SetRigaDettaglio(RigaQuoteMandati rigaQuoteMandati)
        {
            rigaQuoteMandati.IdAnagrafica = ParametriDettagli.IdAnagrafica;
            rigaQuoteMandati.IdValidita = ParametriDettagli.IdValidita;

            // A new row gets one more than the highest IdRiga in the list, so rows 1 and 3 give 4.
            // Max throws on an empty sequence, so the list must already hold at least one row.
            if (rigaQuoteMandati.IdRiga == 0)
            {
                rigaQuoteMandati.IdRiga = DettaglioQuoteMandati.Max(a => a.IdRiga) + 1;
            }
        }
    }
}
