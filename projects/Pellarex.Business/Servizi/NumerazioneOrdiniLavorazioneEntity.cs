/*
 * Holds one numbering record as a data-contract entity mapped to columns through Column
 * attributes: class id and code, year, description, last number and date, prefix, suffix and a
 * user. It has the same shape as NumerazioneOrdiniEntity, but adds Utente and has no order type or
 * manual flag. Setters of the mapped properties raise the changing notification, store the value
 * and raise the changed notification, only when the value differs. ClasseOrdineUtilizzata is a
 * plain auto-property with neither notifications nor a column. OnIsValid adds one message per
 * broken rule: blank class code, non-positive year, blank description, or prefix plus suffix
 * longer than 6 characters.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Entity;
using Pellarex.Common;

namespace Pellarex.Servizi
{
    /// <summary>
    /// NumerazioneOrdiniLavorazioneEntity fornisce...
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneOrdiniLavorazioneEntity : AbstractCardEntity
    {
        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public NumerazioneOrdiniLavorazioneEntity()
        {
        }

        /// <summary>
        /// Not Required and not checked in OnIsValid, so the default 0 passes.
        /// </summary>
        private int mIdClasse;
        /// <summary>
        /// IdClasse.
        /// </summary>
        [DataMember]
        [Column(Name = "IdClasse")]
        public int IdClasse
        {
            get { return mIdClasse; }
            set
            {
                // An unchanged value raises no notification; a changed one raises Changing before
                // the store and Changed after it.
                if (mIdClasse != value)
                {
                    RaiseNotifyPropertyChanging("IdClasse");
                    mIdClasse = value;
                    RaiseNotifyPropertyChanged("IdClasse");
                }
            }
        }

        /// <summary>
        /// Zero by default, so a new instance fails the year check until it is set to a positive
        /// value.
        /// </summary>
        private short mAnno;
        /// <summary>
        /// Anno.
        /// </summary>
        [DataMember]
        [Column(Name = "Anno")]
        [Required]
        public short Anno
        {
            get { return mAnno; }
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

        /// <summary>
        /// The property is named CodiceClasse but is mapped to the CodClasse column; OnIsValid
        /// rejects it when null, empty or whitespace.
        /// </summary>
        private string mCodiceClasse;
        /// <summary>
        /// CodiceClasse.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasse")]
        [Required]
        public string CodiceClasse
        {
            get { return mCodiceClasse; }
            set
            {
                // String contents are compared, so setting an equal string raises no notification.
                if (mCodiceClasse != value)
                {
                    RaiseNotifyPropertyChanging("CodiceClasse");
                    mCodiceClasse = value;
                    RaiseNotifyPropertyChanged("CodiceClasse");
                }
            }
        }

        private string mDescrizione;
        /// <summary>
        /// Descrizione.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required]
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
        /// Defaults to 0; it is neither checked nor changed anywhere in this class.
        /// </summary>
        private int mUltimoNumero;
        /// <summary>
        /// UltimoNumero.
        /// </summary>
        [DataMember]
        [Column(Name = "UltimoNumero")]
        public int UltimoNumero
        {
            get { return mUltimoNumero; }
            set
            {
                if (mUltimoNumero != value)
                {
                    RaiseNotifyPropertyChanging("UltimoNumero");
                    mUltimoNumero = value;
                    RaiseNotifyPropertyChanged("UltimoNumero");
                }
            }
        }

        /// <summary>
        /// When never set, this is DateTime.MinValue; no rule here checks it.
        /// </summary>
        private DateTime mUltimaData;
        /// <summary>
        /// UltimaData.
        /// </summary>
        [DataMember]
        [Column(Name = "UltimaData")]
        public DateTime UltimaData
        {
            get { return mUltimaData; }
            set
            {
                if (mUltimaData != value)
                {
                    RaiseNotifyPropertyChanging("UltimaData");
                    mUltimaData = value;
                    RaiseNotifyPropertyChanged("UltimaData");
                }
            }
        }

        private string mPrefisso;
        /// <summary>
        /// Prefisso.
        /// </summary>
        [DataMember]
        [Column(Name = "Prefisso")]
        public string Prefisso
        {
            get { return mPrefisso; }
            set
            {
                if (mPrefisso != value)
                {
                    RaiseNotifyPropertyChanging("Prefisso");
                    mPrefisso = value;
                    RaiseNotifyPropertyChanged("Prefisso");
                }
            }
        }

        private string mSuffisso;
        /// <summary>
        /// Suffisso.
        /// </summary>
        [DataMember]
        [Column(Name = "Suffisso")]
        public string Suffisso
        {
            get { return mSuffisso; }
            set
            {
                if (mSuffisso != value)
                {
                    RaiseNotifyPropertyChanging("Suffisso");
                    mSuffisso = value;
                    RaiseNotifyPropertyChanged("Suffisso");
                }
            }
        }

        /// <summary>
        /// Utente is not Required and not validated, so it can stay null.
        /// </summary>
        private string mUtente;
        /// <summary>
        /// Utente.
        /// </summary>
        [DataMember]
        [Column(Name = "Utente")]
        public string Utente
        {
            get { return mUtente; }
            set
            {
                if (mUtente != value)
                {
                    RaiseNotifyPropertyChanging("Utente");
                    mUtente = value;
                    RaiseNotifyPropertyChanged("Utente");
                }
            }
        }

        /// <summary>
        /// As an auto-property, this raises no changing or changed notification when set, and with
        /// no Column attribute only DataMember applies.
        /// </summary>
        [DataMember]
        /// Commento stato utilizzo della Numerazione
        public bool ClasseOrdineUtilizzata
        {
            get; set;
        }

        /// <summary>
        /// OnIsValid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Unlike NumerazioneOrdiniEntity, there is no order-type check here; each remaining
            // check adds its own message, so several can be reported at once.
            if (string.IsNullOrWhiteSpace(CodiceClasse))
            {
                messageList.Add(new MessageItem("Inserire la Classe", -1, "Classe"));
            }

            // Catches 0 and negative years alike.
            if (Anno <= 0)
            {
                messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno"));
            }

            if (string.IsNullOrWhiteSpace(this.Descrizione))
            {
                messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione"));
            }

            // Each side counts 0 when the value returned by RemoveBraces is blank; otherwise it
            // counts the length of RemoveBraces over the trimmed text. For example, lengths of 2
            // and 5 total 7, which exceeds 6 and adds the error; 2 and 4 give 6 and pass.
            if ((string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(Prefisso.Trim()).Length) + (string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(Suffisso.Trim()).Length) > 6)
            {
                // Reported as MessageType.Error with no property name, and the limit 6 passed as
                // the string for the {0} placeholder.
                messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, 6.ToString()));
            }
        }
    }
}
