/*
 * Holds the parameters and results of one export run: a document-date range, an
 * IdCategoriaVettori, a TempTable of rows, a flag, a list of file names, an EMailEntity and a list
 * of RigaEsportazioneVettoriErrore rows. The five backed properties and Errori use the guarded
 * setter that raises notifications only on a changed value. Files and MailEntity are
 * auto-properties and raise none. Every public property is a DataMember, so the whole state
 * crosses a data-contract boundary.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Pellarex.Trasporti

{
    [DataContract]
    public class EsportazioneVettoriEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Both dates start at DateTime.MinValue, and no code here requires DallaDataDocumento
        /// &lt;= AllaDataDocumento.
        /// </summary>
        private DateTime mDallaDataDocumento;
        private DateTime mAllaDataDocumento;
        private int mIdCategoriaVettori;
        private TempTable mRigheDocumenti;
        private bool mAbilitaGestioneDateValidita;

        /// <summary>
        /// This field is public, so assigning mErrori directly bypasses the notifications that the
        /// Errori setter raises.
        /// </summary>
        public ObservableList<RigaEsportazioneVettoriErrore> mErrori;
        /// <summary>
        /// The override adds nothing to messageList, so this class contributes no validation
        /// messages of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        [DataMember]
        public DateTime DallaDataDocumento
        {
            get
            {
                return mDallaDataDocumento;
            }

            set
            {
                // DateTime != compares ticks and ignores Kind, so a Utc value with the same ticks
                // as a stored Local value counts as equal, raises nothing and leaves the Local
                // Kind in place.
                if (mDallaDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DallaDataDocumento");
                    mDallaDataDocumento = value;
                    RaiseNotifyPropertyChanged("DallaDataDocumento");
                }
            }
        }

        [DataMember]
        public DateTime AllaDataDocumento
        {
            get
            {
                return mAllaDataDocumento;
            }

            set
            {
                if (mAllaDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("AllaDataDocumento");
                    mAllaDataDocumento = value;
                    RaiseNotifyPropertyChanged("AllaDataDocumento");
                }
            }
        }

        [DataMember]
        public int IdCategoriaVettori
        {
            get
            {
                return mIdCategoriaVettori;
            }

            set
            {
                if (mIdCategoriaVettori != value)
                {
                    RaiseNotifyPropertyChanging("IdCategoriaVettori");
                    mIdCategoriaVettori = value;
                    RaiseNotifyPropertyChanged("IdCategoriaVettori");
                }
            }
        }

        [DataMember]
        public TempTable RigheDocumenti
        {
            get
            {
                return mRigheDocumenti;
            }

            set
            {
                // Only assigning another table goes through this setter; rows changed inside the
                // current TempTable raise no notification here.
                if (mRigheDocumenti != value)
                {
                    RaiseNotifyPropertyChanging("RigheDocumenti");
                    mRigheDocumenti = value;
                    RaiseNotifyPropertyChanged("RigheDocumenti");
                }
            }
        }

        [DataMember]
        public bool AbilitaGestioneDateValidita
        {
            get
            {
                return mAbilitaGestioneDateValidita;
            }

            set
            {
                if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    mAbilitaGestioneDateValidita = value;
                    RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }

        /// <summary>
        /// Files starts null, and replacing it or MailEntity raises no change notification.
        /// </summary>
        [DataMember]
        public List<string> Files { get; set; }

        [DataMember]
        public EMailEntity MailEntity { get; set; }

        [DataMember]
        public ObservableList<RigaEsportazioneVettoriErrore> Errori
        {
            get { return mErrori; }
            set 
            { 
                // Errori starts null until a list is assigned, so callers must assign one before
                // adding rows.
                if (mErrori != value)
                {
                    RaiseNotifyPropertyChanging("Errori");
                    mErrori = value;
                    RaiseNotifyPropertyChanged("Errori");
                } 
            }
        }
    }
}
