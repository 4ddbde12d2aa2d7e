/*
 * Holds a data-contract entity made of ticket-related codes, a description, two note texts and
 * three flags, built on AbstractCardEntity. Each property is backed by a private field. Its setter
 * compares the incoming value with that field and, only when they differ, calls
 * RaiseNotifyPropertyChanging, stores the value, then calls RaiseNotifyPropertyChanged with the
 * property's own name. Each property also carries a Column attribute whose name often differs from
 * the property name. DataMember marks every property for data-contract serialization.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    /// <summary>
    /// The DataContract namespace fixes the XML namespace the serializer writes and expects, so
    /// changing it breaks exchange with any peer still using the old one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PrecompilazioneAttivitaTicketEntity : AbstractCardEntity
    {

        /// <summary>
        /// These are the backing fields for the properties below, and assigning them directly skips
        /// the change notifications that the setters raise.
        /// </summary>
        private string mPrecompilazione;
        private string mDescrizione;
        private string mOperatoreAssegnazione;
        private string mGruppoAssegnazione;
        /// <summary>
        /// This field starts at 0 and the bool fields start at false, so assigning those same
        /// values to a fresh instance raises no notifications.
        /// </summary>
        private int mIdStatoTicket;
        private string mTipologiaTicket;
        private string mCodiceAttivitaTicket;
        private string mNote;
        private string mNoteRisposta;
        private bool mAssegnaAttivitaAMeStesso;
        private bool mTestoDomandaTicketInAttivita;
        private bool mTestoAttivitaInRispostaTicket;

        /// <summary>
        /// The column name CodPrecompilazione differs from the property name, but the notification
        /// calls use the property name, so renaming the property means updating both string
        /// literals too.
        /// </summary>
        [DataMember]
        [Column(Name = "CodPrecompilazione")]
        public string Precompilazione
        {
            get { return mPrecompilazione; }
            set
            {
                // The != check keeps repeated assignments silent: setting "A" twice raises only
                // one Changing/Changed pair. For strings, null and "" count as different, so
                // replacing null with "" still notifies.
                if (mPrecompilazione != value)
                {
                    // Changing runs while mPrecompilazione still holds the old value, and Changed
                    // runs only after the new value is stored; every setter in this class keeps
                    // the same order.
                    this.RaiseNotifyPropertyChanging("Precompilazione");
                    mPrecompilazione = value;
                    this.RaiseNotifyPropertyChanged("Precompilazione");
                }
            }
        }

        /// <summary>
        /// Required appears only on this property in this class, and the setter itself still
        /// accepts null or empty text without complaint.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "Descrizione")]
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

        /// <summary>
        /// Maps to column CodOperaioAss, and the code is stored exactly as given, with no lookup or
        /// trimming.
        /// </summary>
        [DataMember]
        [Column(Name = "CodOperaioAss")]
        public string OperatoreAssegnazione
        {
            get { return mOperatoreAssegnazione; }
            set
            {
                if (mOperatoreAssegnazione != value)
                {
                    this.RaiseNotifyPropertyChanging("OperatoreAssegnazione");
                    mOperatoreAssegnazione = value;
                    this.RaiseNotifyPropertyChanged("OperatoreAssegnazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodiceGruppoAss")]
        public string GruppoAssegnazione
        {
            get { return mGruppoAssegnazione; }
            set
            {
                if (mGruppoAssegnazione != value)
                {
                    this.RaiseNotifyPropertyChanging("GruppoAssegnazione");
                    mGruppoAssegnazione = value;
                    this.RaiseNotifyPropertyChanged("GruppoAssegnazione");
                }
            }
        }

        /// <summary>
        /// A plain int with no range check, so zero or negative state ids are stored like any other
        /// value.
        /// </summary>
        [DataMember]
        [Column(Name = "IdStatoTicket")]
        public int IdStatoTicket
        {
            get { return mIdStatoTicket; }
            set
            {
                if (mIdStatoTicket != value)
                {
                    this.RaiseNotifyPropertyChanging("IdStatoTicket");
                    mIdStatoTicket = value;
                    this.RaiseNotifyPropertyChanged("IdStatoTicket");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodTipologiaTicket")]
        public string TipologiaTicket
        {
            get { return mTipologiaTicket; }
            set
            {
                if (mTipologiaTicket != value)
                {
                    this.RaiseNotifyPropertyChanging("TipologiaTicket");
                    mTipologiaTicket = value;
                    this.RaiseNotifyPropertyChanged("TipologiaTicket");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodAttivitaTicket")]
        public string CodiceAttivitaTicket
        {
            get { return mCodiceAttivitaTicket; }
            set
            {
                if (mCodiceAttivitaTicket != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceAttivitaTicket");
                    mCodiceAttivitaTicket = value;
                    this.RaiseNotifyPropertyChanged("CodiceAttivitaTicket");
                }
            }
        }

        [DataMember]
        [Column(Name = "Note")]
        public string Note
        {
            get { return mNote; }
            set
            {
                if (mNote != value)
                {
                    this.RaiseNotifyPropertyChanging("Note");
                    mNote = value;
                    this.RaiseNotifyPropertyChanged("Note");
                }
            }
        }
        /// <summary>
        /// Kept separate from Note: the two strings use distinct columns and raise notifications
        /// under their own names.
        /// </summary>
        [DataMember]
        [Column(Name = "NoteRisposta")]
        public string NoteRisposta
        {
            get { return mNoteRisposta; }
            set
            {
                if (mNoteRisposta != value)
                {
                    this.RaiseNotifyPropertyChanging("NoteRisposta");
                    mNoteRisposta = value;
                    this.RaiseNotifyPropertyChanged("NoteRisposta");
                }
            }
        }

        /// <summary>
        /// The three bool flags use the same guarded setter and map to shorter column names:
        /// AssegnaAMeStesso, TestoDomandaInAttivita and TestoAttivitaInRisposta.
        /// </summary>
        [DataMember]
        [Column(Name = "AssegnaAMeStesso")]
        public bool AssegnaAttivitaAMeStesso
        {
            get { return mAssegnaAttivitaAMeStesso; }
            set
            {
                if (mAssegnaAttivitaAMeStesso != value)
                {
                    this.RaiseNotifyPropertyChanging("AssegnaAttivitaAMeStesso");
                    mAssegnaAttivitaAMeStesso = value;
                    this.RaiseNotifyPropertyChanged("AssegnaAttivitaAMeStesso");
                }
            }
        }

        [DataMember]
        [Column(Name = "TestoDomandaInAttivita")]
        public bool TestoDomandaTicketInAttivita
        {
            get { return mTestoDomandaTicketInAttivita; }
            set
            {
                if (mTestoDomandaTicketInAttivita != value)
                {
                    this.RaiseNotifyPropertyChanging("TestoDomandaTicketInAttivita");
                    mTestoDomandaTicketInAttivita = value;
                    this.RaiseNotifyPropertyChanged("TestoDomandaTicketInAttivita");
                }
            }
        }

        [DataMember]
        [Column(Name = "TestoAttivitaInRisposta")]
        public bool TestoAttivitaInRispostaTicket
        {
            get { return mTestoAttivitaInRispostaTicket; }
            set
            {
                if (mTestoAttivitaInRispostaTicket != value)
                {
                    this.RaiseNotifyPropertyChanging("TestoAttivitaInRispostaTicket");
                    mTestoAttivitaInRispostaTicket = value;
                    this.RaiseNotifyPropertyChanged("TestoAttivitaInRispostaTicket");
                }
            }
        }


        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
