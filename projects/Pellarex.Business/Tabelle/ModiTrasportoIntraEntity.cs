/*
 * Holds one row of the intra transport modes table. Its four serializable, column-mapped
 * properties notify before and after each write, and only when the value actually changes.
 * Validation adds no checks beyond those the base class performs.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ModiTrasportoIntraEntity : AbstractCardEntity
    {
        #region Properties

        private string mModoTrasporto;
        [DataMember]
        [Column(Name = "CodModoTrasporto")]
        public string ModoTrasporto
        {
            get { return mModoTrasporto; }

            set
            {
                // String comparison is by value, so reassigning the same code raises nothing,
                // while null and "" count as different.
                if (mModoTrasporto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ModoTrasporto));
                    mModoTrasporto = value;
                    RaiseNotifyPropertyChanged(nameof(ModoTrasporto));
                }
            }
        }

        /// <summary>
        /// The only property here marked Required; the ModoTrasporto code has no such marker.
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

        /// <summary>
        /// Predefinito and NoCanc are simple flags that this class stores and notifies but never
        /// reads.
        /// </summary>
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
        /// Empty on purpose in effect: this entity adds nothing to messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
    }
}
