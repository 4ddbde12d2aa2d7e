/*
 * Holds a year and a percentage (Anno, PercentualeIstat) in the same compare, notify and store
 * setter pattern, plus a validation hook that reports a missing year.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiIstatEntity : AbstractCardEntity
    {
        [DataMember, Column(Name = "Anno")]
        [Required]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }
        private short mAnno;

        [DataMember, Column(Name = "PercIstat")]
        public decimal PercentualeIstat
        {
            get { return mPercentualeIstat; }
            set
            {
                if (mPercentualeIstat != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeIstat");
                    mPercentualeIstat = value;
                    RaiseNotifyPropertyChanged("PercentualeIstat");
                }
            }
        }
        private decimal mPercentualeIstat;

        /// <summary>
        /// This override only appends to messageList and never clears it, so messages already in
        /// the list are kept.
        /// </summary>
        override protected void OnIsValid(MessageList messageList)
        {
            // Anno is a short defaulting to 0, so a new entity fails this check until a year is
            // set; any nonzero value, even a negative one, passes, and the error is tied to the
            // Anno property name.
            if (Anno == 0)
            {
                messageList.Add(new MessageItem("Indicare l'Anno.", -1, "Anno", MessageType.Error));
            }
        }
    }
}
