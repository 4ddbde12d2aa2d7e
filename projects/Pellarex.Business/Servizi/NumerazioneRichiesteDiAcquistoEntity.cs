/*
 * Represents a numbering series for a class and year as a serializable data contract.
 * EstroAF.Column maps its properties to table columns, holding the last number and date, prefix,
 * suffix and user. Column-mapped setters notify through inherited methods before and after the
 * write, but only on a real change. The OnIsValid override collects error messages into the
 * supplied list instead of throwing, so one pass reports every failed rule. The class stores
 * UltimoNumero and UltimaData but never updates them itself.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class NumerazioneRichiesteDiAcquistoEntity : AbstractCardEntity
    {
        /// <summary>
        /// Until set, numbers are 0, strings null and the date DateTime.MinValue, so a new instance
        /// fails three checks in OnIsValid.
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
                // Equal values skip both notifications. Otherwise the changing call precedes the
                // assignment and the changed call follows it.
                if (mIdClasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdClasse));
                    mIdClasse = value;
                    RaiseNotifyPropertyChanged(nameof(IdClasse));
                }
            }
        }

        /// <summary>
        /// Short year. OnIsValid accepts only values above 0.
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
        /// CodiceClasse is stored in column CodClasse, as the attribute names it.
        /// </summary>
        [DataMember]
        [EstroAF.Required]
        [EstroAF.Column(Name = "CodClasse")]
        public string CodiceClasse
        {
            get { return mCodiceClasse; }
            set
            {
                // The != test on strings compares contents, so assigning an equal string is a
                // no-op, but null and empty differ.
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

        /// <summary>
        /// DateTime is a value type, so an unset date reads as DateTime.MinValue, never null.
        /// </summary>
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
        /// Carried through serialization only: it has no Column attribute, and this auto-property
        /// raises no change notifications.
        /// </summary>
        [DataMember]
        public bool ClasseRDAUtilizzata
        {
            get;
            set;
        }

        /// <summary>
        /// Checks do not stop at the first failure. A blank class, zero year and blank description
        /// add three errors in one call.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(CodiceClasse))
            {
                // The message is keyed to Classe, which differs from the property name
                // CodiceClasse.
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
            // A value blank after RemoveBraces counts 0. Otherwise its length is measured after
            // Trim and RemoveBraces. For example, a 4-character prefix and 3-character suffix
            // total 7 and fail, while 4 and 2 total 6 and pass.
            int lenPrefisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(Prefisso.Trim()).Length;
            int lenSuffisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(Suffisso.Trim()).Length;
            // The 6 here and the 6 formatted into the message must stay equal.
            if ((lenPrefisso + lenSuffisso) > 6)
            {
                // The last argument fills {0}. With no field name given, the error is not attached
                // to either affix field.
                messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, 6.ToString()));
            }
        }
    }
}
