/*
 * Holds one INPS scaglione record: a code, a descrizione and two decimal percentages. Each
 * property has a Column attribute naming its column and a DataMember for serialization. Setters
 * store a value only when it differs, raising changing before the store and changed after it.
 * OnIsValid adds no messages.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Percipienti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScaglioniInpsEntity : AbstractCardEntity
    {
        /// <summary>
        /// Fields start as null strings and zero percentages until a setter assigns them.
        /// </summary>
        private string mScaglione;
        private string mDescrizione;
        private decimal mPercentualeInps;
        private decimal mPercentualeRiduzione;


        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember]
        [Column(Name = "CodScaglione")]
        public string Scaglione
        {
            get { return mScaglione; }
            set
            {
                if (mScaglione != value)
                {
                    RaiseNotifyPropertyChanging("Scaglione");
                    mScaglione = value;
                    RaiseNotifyPropertyChanged("Scaglione");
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
        /// Required is placed on a decimal, whose default is 0 rather than null. Decimal equality
        /// ignores scale, so replacing 10.0 with 10.00 raises no events and keeps the stored scale.
        /// </summary>
        [DataMember]
        [Required(Title = "Percentuale Inps")]
        [Column(Name = "PercInps")]
        public decimal PercentualeInps
        {
            get { return mPercentualeInps; }
            set
            {
                if (mPercentualeInps != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeInps");
                    mPercentualeInps = value;
                    RaiseNotifyPropertyChanged("PercentualeInps");
                }
            }
        }


        /// <summary>
        /// Column PercRiduzForfettaria differs from the property name, and the property has no
        /// Required attribute. The setter accepts any decimal, including negatives.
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
