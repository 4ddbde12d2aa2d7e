/*
 * Carries the linked activities of one activity as a TempTable, together with a note, a registry
 * type and id, a document type and id, and a flag for deletion. Only AttivitaCollegate and
 * NoteAttivita raise changing and changed notifications; the other members are auto-properties
 * that change silently.
 */
namespace Pellarex.CRM
{
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AttivitaCollegateEntity : AbstractModalEntity
    {
        #region Field Members

        private TempTable mAttivitaCollegate;
        private string mNoteAttivita;

        #endregion Field Members

        #region Present Members

        [DataMember]
        public TempTable AttivitaCollegate
        {
            get { return mAttivitaCollegate; }
            set
            {
                // Skips both notifications when != finds no difference, so a repeated assignment
                // stays silent.
                if (mAttivitaCollegate != value)
                {
                    // Changing is raised while the field still holds the old value and Changed
                    // after the store, so listeners see both states in that order.
                    RaiseNotifyPropertyChanging("AttivitaCollegate");
                    mAttivitaCollegate = value;
                    RaiseNotifyPropertyChanged("AttivitaCollegate");
                }
            }
        }

        [DataMember]
        public string NoteAttivita
        {
            get { return mNoteAttivita; }
            set
            {
                if (mNoteAttivita != value)
                {
                    RaiseNotifyPropertyChanging("NoteAttivita");
                    mNoteAttivita = value;
                    RaiseNotifyPropertyChanged("NoteAttivita");
                }
            }
        }

        [DataMember]
        public int IdAttivita { get; set; }

        [DataMember]
        public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public int IdDocumento { get; set; }

        [DataMember]
        public bool CancellazioneAbilitata { get; set; }

        #endregion

        /// <summary>
        /// Adds nothing to messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
