/*
 * Holds one row of the intra transaction nature table. It has a code, a required description and
 * two flags, each stored in a private field, given a column name and exposed to data contract
 * serialization. Setters raise changing, write, then raise changed, and only when the new value
 * differs from the stored one. Validation adds nothing of its own.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class NaturaTransazioniIntraEntity : AbstractCardEntity
    {
        #region Properties

        private string mNatura;
        [DataMember]
        [Column(Name = "CodNatura")]
        public string Natura
        {
            get { return mNatura; }

            set
            {
                // Compared by string value, so an equal assignment fires no notifications, while
                // null to "" does.
                if (mNatura != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Natura));
                    mNatura = value;
                    RaiseNotifyPropertyChanged(nameof(Natura));
                }
            }
        }

        /// <summary>
        /// Required is declared here before Column; the order of attributes has no effect on what
        /// either one marks.
        /// </summary>
        private string mDescrizione;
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
        /// Like Predefinito, this flag is never read within this class.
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
        /// Contributes no messages, so this class places no rule on the code or the flags.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
    }
}
