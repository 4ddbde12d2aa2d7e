/*
 * Serializable feedback message with its date, id and message type, each mapped to a column.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class WizardFeedback : AbstractUpdatableEntity
    {
        [DataMember]
        [Column("Message")]
        public string Message
        {
            get;
            set;
        }

        [DataMember]
        [Column("FeedbackDate")]
        public DateTime FeedbackDate
        {
            get;
            set;
        }

        [DataMember]
        [Column("IdFeedback")]
        public int IDFeedback
        {
            get;
            set;
        }

        [DataMember]
        [Column("Type")]
        public MessageType Type
        {
            // Type starts as MessageType.Error when a new instance is created, so feedback counts
            // as an error unless set otherwise.
            get;
            set;
        } = MessageType.Error;
    }
}
