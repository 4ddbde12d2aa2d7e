/*
 * Holds one accounting numbering record tied to a sectional as a data-contract entity whose
 * properties map to columns. Its fields are CodiceEsercizio, sectional, description, numbering id,
 * prefix, suffix, last protocol number and last date. Each setter raises the changing
 * notification, stores the value and raises the changed notification, only when the value differs
 * from the stored one. OnIsValid checks a single rule, adding an error when prefix and suffix
 * together exceed 6 characters. The other fields carry Required attributes but get no check in
 * this method.
 */
using Pellarex.Common;
using Pellarex.Entity;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// NumerazioniContabiliEntity fornisce le informazioni sulle numerazioni dei conti ad aperti ad uno specifico sezionale che puo' essere sia in sola lettura (record) al fine di riversare il tutto
    /// sui DTO delle Scadenze Dell'azienda 
    /// ,che per la scrittura.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioniContabiliEntity : AbstractCardEntity
    {
        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public NumerazioniContabiliEntity()
        {
        }

        /// <summary>
        /// OnIsValid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Each side counts 0 when RemoveBraces returns a null, empty or whitespace value;
            // otherwise the length of RemoveBraces over the trimmed text counts. For example,
            // lengths of 6 and 1 give 7, over the limit, so the error is added; 6 and 0 pass.
            if ((string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(Prefisso.Trim()).Length) + (string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(Suffisso.Trim()).Length) > 6)
            {
                // This is the only message the entity produces itself; it is an Error with the
                // limit 6 passed as the string for the {0} placeholder.
                messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, 6.ToString()));
            }
        }

        /// <summary>
        /// Backing field for CodiceEsercizio; a short that defaults to 0, and nothing in OnIsValid
        /// rejects that value.
        /// </summary>
        private short mCodiceEsercizio;
        /// <summary>
        /// CodiceEsercizio.
        /// </summary>
        [DataMember]
        [Column(Name = "CodEsercizio")]
        [Required(Title = "Esercizio")]
        public short CodiceEsercizio
        {
            get { return mCodiceEsercizio; }
            set
            {
                // Unchanged values skip the block, so assigning the current code raises no
                // notification.
                if (mCodiceEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("CodiceEsercizio");
                    mCodiceEsercizio = value;
                    RaiseNotifyPropertyChanged("CodiceEsercizio");
                }
            }
        }

        private string mDescrizione;
        /// <summary>
        /// Descrizione.
        /// </summary>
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
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// The property Numerazione maps to the idNumerazione column; it is not validated here and
        /// defaults to 0.
        /// </summary>
        private int mNumerazione;
        /// <summary>
        /// Numerazione.
        /// </summary>
        [DataMember]
        [Column(Name = "idNumerazione")]
        public int Numerazione
        {
            get { return mNumerazione; }
            set
            {
                if (mNumerazione != value)
                {
                    RaiseNotifyPropertyChanging("Numerazione");
                    mNumerazione = value;
                    RaiseNotifyPropertyChanged("Numerazione");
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

        /// <summary>
        /// Sezionale is Required by attribute but not checked by OnIsValid, so a null value adds no
        /// message from this method.
        /// </summary>
        private string mSezionale;
        /// <summary>
        /// Sezionale.
        /// </summary>
        [DataMember]
        [Column(Name = "Sezionale")]
        [Required(Title = "Sezionale")]
        public string Sezionale
        {
            get { return mSezionale; }
            set
            {
                if (mSezionale != value)
                {
                    RaiseNotifyPropertyChanging("Sezionale");
                    mSezionale = value;
                    RaiseNotifyPropertyChanged("Sezionale");
                }
            }
        }

        /// <summary>
        /// Like Prefisso, it may be null; it matters only to the combined length check.
        /// </summary>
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
        /// modifica la inizializzazione di questo campo per il template in maniera che venga esclusa
        /// la dipendenza dal campo UltimaData
        /// </summary>
        private DateTime mUltimaData;
        /// <summary>
        /// UltimaData.
        /// </summary>
        [DataMember]
        [Column(Name = "UltimaData")]
        [NoTemplate]
        public DateTime UltimaData
        {
            // Returns DateTime.MinValue when never set.
            get { return mUltimaData; }
            set
            {
                if (mUltimaData != value)
                {
                    // Changing is raised before the field changes and Changed after, so handlers
                    // see the old and the new date in turn.
                    RaiseNotifyPropertyChanging("UltimaData");
                    mUltimaData = value;
                    RaiseNotifyPropertyChanged("UltimaData");
                }
            }
        }

        /// <summary>
        /// Not validated in this class; it starts at 0 and nothing here increments it.
        /// </summary>
        private int mUltimoProtocollo;
        /// <summary>
        /// UltimoProtocollo.
        /// </summary>
        [DataMember]
        [Column(Name = "UltimoProtocollo")]
        [NoTemplate]
        public int UltimoProtocollo
        {
            get { return mUltimoProtocollo; }
            set
            {
                if (mUltimoProtocollo != value)
                {
                    RaiseNotifyPropertyChanging("UltimoProtocollo");
                    mUltimoProtocollo = value;
                    RaiseNotifyPropertyChanged("UltimoProtocollo");
                }
            }
        }
    }
}
