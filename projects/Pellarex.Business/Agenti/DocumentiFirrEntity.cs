/*
 * Holds a head document with an id, a year and a date, plus two child collections:
 * DocumentiFirrRighe as a one-to-many slave and DocumentiFirrDettaglio as an observable list. Its
 * scalar setters raise changing and changed notifications only when the value differs.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    using Pellarex.EstroAF;


    [DataContract]
    public class DocumentiFirrEntity : AbstractCardEntity
    {
        public DocumentiFirrEntity()
        {
            // Only the detail list is created here; DocumentiFirrRighe stays null until it is
            // assigned.
            DocumentiFirrDettaglio = new ObservableList<RigaDettaglioDocumentiFirr>();
        }

        /// <summary>
        /// Adds nothing to messageList, so this entity produces no validation messages of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// The column is named IdDoc while notifications use IdDocumento, so listeners must use the
        /// property name, not the column name.
        /// </summary>
        private int mIdDocumento;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get
            {
                return mIdDocumento;
            }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }
        private int mAnno;
        /// <summary>
        /// Anno and DataDocumento are value types and can never be null. When unset they read as 0
        /// and DateTime.MinValue.
        /// </summary>
        [RequiredAttribute]
        [DataMember]
        [Column(Name = "Anno")]
        public int Anno
        {
            get
            {
                return mAnno;
            }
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
        private DateTime mDataDocumento;
        [RequiredAttribute]
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        [DataMember()]
        public ObservableSlave1N<RigaDocumentiFirr> DocumentiFirrRighe { get; set; }

        /// <summary>
        /// The public setter allows the whole list to be swapped. Anyone holding the old instance
        /// then stops seeing changes.
        /// </summary>
        [DataMember()]
        public ObservableList<RigaDettaglioDocumentiFirr> DocumentiFirrDettaglio { get; set; }

    }
}
