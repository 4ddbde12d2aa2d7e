/*
 * Represents one test-report numbering record: class code and id, year, description, prefix,
 * suffix, last number and date, and user. Each field is mapped to a column and exposed through the
 * data contract. OnIsValid collects one error per failed rule into the given list. It checks for a
 * class code, a positive year, a description, and a prefix plus suffix of at most 6 counted
 * characters. Properties with backing fields notify before and after each real change and ignore
 * equal assignments. ClasseOrdineUtilizzata is an auto-property with no column and no
 * notifications.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Xml.Serialization;
using Pellarex.Common;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Entita' Numerazione Rapporto Collaudo
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneRapportiCollaudoEntity : AbstractCardEntity
    {
        #region Metodi

        /// <summary>
        /// Every rule is checked whatever the earlier ones found, and nothing is thrown, so one
        /// call can report all failures.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The code must be non-blank; the numeric IdClasse is not checked here.
            if (string.IsNullOrWhiteSpace(this.CodiceClasse))
                messageList.Add(new MessageItem("Inserire la Classe", -1, "Classe", MessageType.Error));

            // Anno is a short: both the 0 of an unset record and any negative value add the error.
            if (this.Anno <= 0)
                messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));

            // A description made only of whitespace counts as missing.
            if (string.IsNullOrWhiteSpace(this.Descrizione))
                messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione", MessageType.Error));

			// Because Trim runs before RemoveBraces, surrounding spaces never add to the count. A
			// null or blank part is sent to 0 by the blank test, and Trim is never called on it.
			int lunghezzaPrefisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(this.Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(this.Prefisso.Trim()).Length;
			int lunghezzaSuffisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(this.Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(this.Suffisso.Trim()).Length;

			// The limit is on the sum: a 3-character prefix and a 3-character suffix give 6 and
			// pass, while 3 and 4 give 7 and fail. The same 6 is passed as text to fill {0}.
			if (lunghezzaPrefisso + lunghezzaSuffisso > 6)
				messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, new string[] { 6.ToString() }));
        }

        #endregion

        #region [ Proprietà entità ]

        /// <summary>
        /// Numeric class id, kept apart from the CodiceClasse code and not validated.
        /// </summary>
        private int mIdClasse;

        /// <summary>
        /// ID Classe
        /// </summary>
        [DataMember]
        [Column(Name = "IdClasse")]
        public int IdClasse
        {
            get { return this.mIdClasse; }

            set
            {
                // Only a different value triggers, in this order, the changing notification, the
                // write and the changed notification.
                if (this.mIdClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("IdClasse");
                    this.mIdClasse = value;
                    this.RaiseNotifyPropertyChanged("IdClasse");
                }
            }
        }

        private short mAnno;
        /// <summary>
        /// Anno della numerazione
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "Anno")]
        public short Anno
        {
            get { return this.mAnno; }

            set
            {
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// The property is named CodiceClasse but its column is CodClasse. Notifications use the
        /// property name.
        /// </summary>
        private string mCodiceClasse;
        /// <summary>
        /// Classe a cui appartiene la numerazione
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "CodClasse")]
        public string CodiceClasse
        {
            get
            {
                return this.mCodiceClasse;
            }

            set
            {
                if (this.mCodiceClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceClasse");
                    this.mCodiceClasse = value;
                    this.RaiseNotifyPropertyChanged("CodiceClasse");
                }
            }
        }

        private string mDescrizione;
        /// <summary>
        /// Descrizione
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }

            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// An int that is 0 on a new record; nothing in this class checks or increments it.
        /// </summary>
        private int mUltimoNumero;
        /// <summary>
        /// Ultimo numero
        /// </summary>
        [DataMember]
        [Column(Name = "UltimoNumero")]
        public int UltimoNumero
        {
            get
            {
                return this.mUltimoNumero;
            }

            set
            {
                if (this.mUltimoNumero != value)
                {
                    this.RaiseNotifyPropertyChanging("UltimoNumero");
                    this.mUltimoNumero = value;
                    this.RaiseNotifyPropertyChanged("UltimoNumero");
                }
            }
        }

        /// <summary>
        /// Holds DateTime.MinValue until set.
        /// </summary>
        private DateTime mUltimaData;
        /// <summary>
        /// Ultima data per cui è stato fatto l'ultimo numero
        /// </summary>
        [DataMember]
        [Column(Name = "UltimaData")]
        public DateTime UltimaData
        {
            get
            {
                return this.mUltimaData;
            }

            set
            {
                if (this.mUltimaData != value)
                {
                    this.RaiseNotifyPropertyChanging("UltimaData");
                    this.mUltimaData = value;
                    this.RaiseNotifyPropertyChanged("UltimaData");
                }
            }
        }

        private string mPrefisso;
        /// <summary>
        /// Prefisso
        /// </summary>
        [DataMember]
        [Column(Name = "Prefisso")]
        public string Prefisso
        {
            get
            {
                return this.mPrefisso;
            }

            set
            {
                if (this.mPrefisso != value)
                {
                    this.RaiseNotifyPropertyChanging("Prefisso");
                    this.mPrefisso = value;
                    this.RaiseNotifyPropertyChanged("Prefisso");
                }
            }
        }

        private string mSuffisso;
        /// <summary>
        /// Suffisso
        /// </summary>
        [DataMember]
        [Column(Name = "Suffisso")]
        public string Suffisso
        {
            get
            {
                return this.mSuffisso;
            }

            set
            {
                if (this.mSuffisso != value)
                {
                    this.RaiseNotifyPropertyChanging("Suffisso");
                    this.mSuffisso = value;
                    this.RaiseNotifyPropertyChanged("Suffisso");
                }
            }
        }

        /// <summary>
        /// Free text in column Utente, neither required nor validated.
        /// </summary>
        private string mUtente;
        /// <summary>
        /// Utente
        /// </summary>
        [DataMember]
        [Column(Name = "Utente")]
        public string Utente
        {
            get
            {
                return this.mUtente;
            }

            set
            {
                if (this.mUtente != value)
                {
                    this.RaiseNotifyPropertyChanging("Utente");
                    this.mUtente = value;
                    this.RaiseNotifyPropertyChanged("Utente");
                }
            }
        }

        /// <summary>
        /// Se true indica che la classe associata alla numerazione è già utilizzata
        /// </summary>
        [DataMember]
        public bool ClasseOrdineUtilizzata { set; get; }

        #endregion
    }
}
