/*
 * Defines a sealed, serializable, updatable row entity that pairs a supply code, a row id and a
 * row number with an activity-category code and a description. Each setter returns early when the
 * value is unchanged. Otherwise it raises RaiseNotifyPropertyChanging, writes the field and raises
 * RaiseNotifyPropertyChanged, passing the property name as a string literal.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaAttivitaGratuite : AbstractUpdatableEntity
    {

        /// <summary>
        /// The field name follows the column CodFornitura, while the property and its notifications
        /// use CondizioneGeneraleFornitura. A rename must keep the literals in step with the
        /// property.
        /// </summary>
        private string mCodFornitura;
        private int mIdRiga;
        private int mNumeroRiga;
        private string mCategoriaAttivitaTicket;
        private string mDescrizione;

        [DataMember]
        [Column(Name = "CodFornitura")]
        public string CondizioneGeneraleFornitura
        {
            get { return mCodFornitura; }
            set
            {
                if (mCodFornitura != value)
                {
                    this.RaiseNotifyPropertyChanging("CondizioneGeneraleFornitura");
                    mCodFornitura = value;
                    this.RaiseNotifyPropertyChanged("CondizioneGeneraleFornitura");
                }
            }
        }

        /// <summary>
        /// IdRiga and NumeroRiga are unrelated as far as this class goes. Both default to 0, so
        /// assigning 0 to a new row raises nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Among these row classes, only this property carries NoTemplate; otherwise it uses the
        /// same guarded setter as the rest.
        /// </summary>
        [DataMember]
        [NoTemplate]
        [Column(Name = "CodCategoriaAttivitaTicket")]
        public string CategoriaAttivitaTicket
        {
            get { return mCategoriaAttivitaTicket; }
            set
            {
                if (mCategoriaAttivitaTicket != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaAttivitaTicket");
                    mCategoriaAttivitaTicket = value;
                    this.RaiseNotifyPropertyChanged("CategoriaAttivitaTicket");
                }
            }
        }

        /// <summary>
        /// The 50-character limit lives only in the StringLen attribute. A longer string passes
        /// this setter unchanged, and the equality check compares full text.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [StringLen(50)]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }
}
