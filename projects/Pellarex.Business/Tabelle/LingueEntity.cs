/*
 * Holds one row of the languages table as a serializable, change-notifying record. It has four
 * properties, each stored in a private field, given a column name and exposed to data contract
 * serialization. A setter writes only when the value actually changes, raising the changing
 * notification before the store and the changed notification after it. Validation adds no rules of
 * its own.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class LingueEntity : AbstractCardEntity
    {
        #region Properties

        private string mLingua;
        [DataMember]
        [Column(Name = "CodLingua")]
        public string Lingua
        {
            get { return mLingua; }

            set
            {
                // Strings are compared by value, so assigning an equal string raises no
                // notifications, while going from null to "" counts as a change.
                if (mLingua != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Lingua));
                    mLingua = value;
                    RaiseNotifyPropertyChanged(nameof(Lingua));
                }
            }
        }


        /// <summary>
        /// Descrizione is the only property in this class marked Required; the Lingua code carries
        /// no such marker.
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }

            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(nameof(Descrizione));
                }
            }
        }

        private bool mPredefinito;
        [DataMember]
        [Column(Name = "Predefinito")]
        public bool Predefinito
        {
            get { return mPredefinito; }

            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Predefinito));
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged(nameof(Predefinito));
                }
            }
        }
        
        /// <summary>
        /// Predefinito and NoCanc are plain flags, and nothing in this class reads them.
        /// </summary>
        private bool mNoCanc;
        [DataMember]
        [Column(Name = "NoCanc")]
        public bool NoCanc
        {
            get { return mNoCanc; }

            set
            {
                if (mNoCanc != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NoCanc));
                    mNoCanc = value;
                    RaiseNotifyPropertyChanged(nameof(NoCanc));
                }
            }
        }
        #endregion


        /// <summary>
        /// Left empty, so this class adds no messages to messageList during validation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
    }
}
