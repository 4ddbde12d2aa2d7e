/*
 * Carries one numbering series, identified by class and year, as a data contract whose properties
 * EstroAF.Column maps to columns: last number and date, prefix, suffix and user. Every
 * column-mapped setter raises the inherited changing and changed notifications around the write,
 * and only when the value differs. The OnIsValid override appends errors to the caller's list
 * rather than throwing, so several problems are reported together. Nothing here advances
 * UltimoNumero or UltimaData.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class NumerazionePianiMPSEntity : AbstractCardEntity
    {
        /// <summary>
        /// Fields start at 0, null and DateTime.MinValue, so a fresh instance fails the class, year
        /// and description checks in OnIsValid.
        /// </summary>
        private int mIdClasse;
        private short mAnno;
        private string mCodiceClasse;
        private string mDescrizione;
        private int mUltimoNumero;
        private DateTime mUltimaData;
        private string mPrefisso;
        private string mSuffisso;
        private string mUtente;

        [DataMember]
        [EstroAF.Column(Name = "IdClasse")]
        public int IdClasse
        {
            get { return mIdClasse; }
            set
            {
                // RaiseNotifyPropertyChanging is called before the write and
                // RaiseNotifyPropertyChanged after it. An equal value skips both, so reassigning
                // the current value is silent.
                if (mIdClasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdClasse));
                    mIdClasse = value;
                    RaiseNotifyPropertyChanged(nameof(IdClasse));
                }
            }
        }

        /// <summary>
        /// Year as a short. OnIsValid rejects the default 0 and any negative value.
        /// </summary>
        [DataMember]
        [EstroAF.Required]
        [EstroAF.Column(Name = "Anno")]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Anno));
                    mAnno = value;
                    RaiseNotifyPropertyChanged(nameof(Anno));
                }
            }
        }

        /// <summary>
        /// The property is CodiceClasse but the column is CodClasse. The attribute sets the
        /// mapping, not the property name.
        /// </summary>
        [DataMember]
        [EstroAF.Required]
        [EstroAF.Column(Name = "CodClasse")]
        public string CodiceClasse
        {
            get { return mCodiceClasse; }
            set
            {
                // Strings compare by value, so an equal string raises nothing, while null to empty
                // counts as a change.
                if (mCodiceClasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodiceClasse));
                    mCodiceClasse = value;
                    RaiseNotifyPropertyChanged(nameof(CodiceClasse));
                }
            }
        }

        [DataMember]
        [EstroAF.Required]
        [EstroAF.Column(Name = "Descrizione")]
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

        [DataMember]
        [EstroAF.Column(Name = "UltimoNumero")]
        public int UltimoNumero
        {
            get { return mUltimoNumero; }
            set
            {
                if (mUltimoNumero != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UltimoNumero));
                    mUltimoNumero = value;
                    RaiseNotifyPropertyChanged(nameof(UltimoNumero));
                }
            }
        }

        [DataMember]
        [EstroAF.Column(Name = "UltimaData")]
        public DateTime UltimaData
        {
            get { return mUltimaData; }
            set
            {
                if (mUltimaData != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UltimaData));
                    mUltimaData = value;
                    RaiseNotifyPropertyChanged(nameof(UltimaData));
                }
            }
        }

        [DataMember]
        [EstroAF.Column(Name = "Prefisso")]
        public string Prefisso
        {
            get { return mPrefisso; }
            set
            {
                if (mPrefisso != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Prefisso));
                    mPrefisso = value;
                    RaiseNotifyPropertyChanged(nameof(Prefisso));
                }
            }
        }

        [DataMember]
        [EstroAF.Column(Name = "Suffisso")]
        public string Suffisso
        {
            get { return mSuffisso; }
            set
            {
                if (mSuffisso != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Suffisso));
                    mSuffisso = value;
                    RaiseNotifyPropertyChanged(nameof(Suffisso));
                }
            }
        }

        [DataMember]
        [EstroAF.Column(Name = "Utente")]
        public string Utente
        {
            get { return mUtente; }
            set
            {
                if (mUtente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Utente));
                    mUtente = value;
                    RaiseNotifyPropertyChanged(nameof(Utente));
                }
            }
        }

        /// <summary>
        /// Serialized but not mapped to a column. As an auto-property, it raises no change
        /// notifications.
        /// </summary>
        [DataMember]
        public bool ClasseOrdineUtilizzata
        {
            get;
            set;
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // Null, empty and blank codes all fail. The message names the field Classe, not the
            // property CodiceClasse.
            if (string.IsNullOrWhiteSpace(CodiceClasse))
            {
                messageList.Add(new MessageItem("Inserire la Classe", -1, "Classe", MessageType.Error));
            }
            if (Anno <= 0)
            {
                messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));
            }
            if (string.IsNullOrWhiteSpace(Descrizione))
            {
                messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione", MessageType.Error));
            }
            // Each length is taken after Trim and RemoveBraces. It counts as 0 when RemoveBraces
            // of the raw value is blank. For example, lengths 3 and 4 give 7, over the limit,
            // while 2 and 4 give 6 and pass.
            int lenPrefisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(Prefisso.Trim()).Length;
            int lenSuffisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(Suffisso.Trim()).Length;
            // The limit 6 is repeated as the message argument, so both must change together.
            if ((lenPrefisso + lenSuffisso) > 6)
            {
                // The {0} in the text is filled from the final argument. No field name is passed,
                // so the error is tied to neither Prefisso nor Suffisso.
                messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, 6.ToString()));
            }
        }
    }
}
