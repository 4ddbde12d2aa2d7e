/*
 * A serializable, logic-free result that pairs an Esercizio with six boolean state flags and two
 * message holders: a MessageList for errors and a single MessageItem for information. The empty
 * constructor leaves every reference null and every flag false.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

#pragma warning disable 1591

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EsercizioResult : EntityDataInfoBase
    {
        public EsercizioResult()
        {
        }

        [DataMember]
        public Esercizio Esercizio { get; set; }

        [DataMember]
        public bool ContabilitaChiusa { get; set; }

        [DataMember]
        public bool EsercizioChiuso { get; set; }

        [DataMember]
        public bool MagazzinoChiuso { get; set; }

        [DataMember]
        public bool ContabilitaInfraDaAggiornare { get; set; }

        [DataMember]
        public bool EsercizioTemporaneo { get; set; }

        [DataMember]
        public bool MagazzinoDaAggiornare { get; set; }

        [DataMember]
        public MessageList MessaggioErrore { get; set; }

        [DataMember]
        public MessageItem MessaggioInfo { get; set; }
    }
}
