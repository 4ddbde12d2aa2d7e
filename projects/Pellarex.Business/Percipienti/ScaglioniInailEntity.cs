/*
 * Describes one record with a code, a description and two percentage values, each bound to a
 * column through a Column attribute. Three of the four are marked Required. Every setter ignores
 * an assignment of the current value and otherwise wraps the assignment in changing and changed
 * notifications. No cross-field rule is defined here.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Percipienti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScaglioniInailEntity : AbstractCardEntity
    {
        private string mCodice;
        private string mDescrizione;
        private decimal mPercentualeInail;
        private decimal mPercentualeRiduzione;
        /// <summary>
        /// Empty override, so this class adds no check of its own to messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Exposed as Codice but bound to the CodScaglione column; Required gives it the title
        /// Codice Scaglione.
        /// </summary>
        [DataMember]
        [Required(Title = "Codice Scaglione")]
        [Column(Name = "CodScaglione")]
        public string Codice
        {
            get { return mCodice; }
            set
            {
                // As in the other setters, no notification is raised when the value is unchanged.
                if (mCodice != value)
                {
                    RaiseNotifyPropertyChanging("Codice");
                    mCodice = value;
                    RaiseNotifyPropertyChanged("Codice");
                }
            }
        }

        [DataMember]
        [Required(Title = "Descrizione")]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Decimal with no range check here, so any value, including a negative one or one above
        /// 100, is stored as given.
        /// </summary>
        [DataMember]
        [Required(Title = "Percentuale Inail")]
        [Column(Name = "PercInail")]
        public decimal PercentualeInail
        {
            get { return mPercentualeInail; }
            set
            {
                if (mPercentualeInail != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeInail");
                    mPercentualeInail = value;
                    RaiseNotifyPropertyChanged("PercentualeInail");
                }
            }
        }

        /// <summary>
        /// The only property without Required; it is bound to PercRiduzForfettaria.
        /// </summary>
        [DataMember]
        [Column(Name = "PercRiduzForfettaria")]
        public decimal PercentualeRiduzione
        {
            get { return mPercentualeRiduzione; }
            set
            {
                if (mPercentualeRiduzione != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeRiduzione");
                    mPercentualeRiduzione = value;
                    RaiseNotifyPropertyChanged("PercentualeRiduzione");
                }
            }
        }
    }
}
