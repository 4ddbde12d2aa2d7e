/*
 * Models a numbering series keyed by class and year as a serializable data contract.
 * EstroAF.Column maps the last number and date, class code, description, prefix and suffix to
 * columns. Each setter, the unmapped ClasseTrasferteUtilizzata flag included, compares before
 * writing and notifies through inherited methods only on a real change. OnIsValid adds error
 * messages to the caller's list for a missing class, year or description, and for affixes longer
 * than 6 combined. It never throws, so failures accumulate.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class NumerazioneTrasferteEntity : AbstractCardEntity
    {
        /// <summary>
        /// Unset fields hold 0, null, false and DateTime.MinValue, which the class, year and
        /// description checks in OnIsValid reject.
        /// </summary>
        private short mAnno;
        private int mIdClasse;
        private int mUltimoNumero;
        private DateTime mUltimaData;
        private string mClasse;
        private string mDescrizione;
        private string mPrefisso;
        private string mSuffisso;
        private bool mClasseTrasferteUtilizzata;

        [Required]
        [DataMember]
        [EstroAF.Column(Name = "Anno")]
        public short Anno
        {
            get
            {
                return mAnno;
            }
            set
            {
                // A same-value assignment raises no events. Otherwise the changing call precedes
                // the assignment and the changed call follows it.
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Anno));
                    mAnno = value;
                    // This literal mirrors the nameof above. A property rename leaves it
                    // unchanged, so it must be updated by hand to keep the two event names equal.
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        [DataMember]
        [EstroAF.Column(Name = "IdClasse")]
        public int IdClasse
        {
            get
            {
                return mIdClasse;
            }
            set
            {
                if (mIdClasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdClasse));
                    mIdClasse = value;
                    RaiseNotifyPropertyChanged("IdClasse");
                }
            }
        }

        [DataMember]
        [EstroAF.Column(Name = "UltimoNumero")]
        public int UltimoNumero
        {
            get
            {
                return mUltimoNumero;
            }
            set
            {
                if (mUltimoNumero != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UltimoNumero));
                    mUltimoNumero = value;
                    RaiseNotifyPropertyChanged("UltimoNumero");
                }
            }
        }

        [DataMember]
        [EstroAF.Column(Name = "UltimaData")]
        public DateTime UltimaData
        {
            get
            {
                return mUltimaData;
            }
            set
            {
                if (mUltimaData != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UltimaData));
                    mUltimaData = value;
                    RaiseNotifyPropertyChanged("UltimaData");
                }
            }
        }

        /// <summary>
        /// Classe is stored in column CodClasse, as the attribute names it.
        /// </summary>
        [Required]
        [DataMember]
        [EstroAF.Column(Name = "CodClasse")]
        public string Classe
        {
            get
            {
                return mClasse;
            }
            set
            {
                // The string != is a content comparison. Identical text is ignored, while null
                // versus empty is a change.
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Classe));
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        [Required]
        [DataMember]
        [EstroAF.Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [EstroAF.Column(Name = "Prefisso")]
        public string Prefisso
        {
            get
            {
                return mPrefisso;
            }
            set
            {
                if (mPrefisso != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Prefisso));
                    mPrefisso = value;
                    RaiseNotifyPropertyChanged("Prefisso");
                }
            }
        }

        [DataMember]
        [EstroAF.Column(Name = "Suffisso")]
        public string Suffisso
        {
            get
            {
                return mSuffisso;
            }
            set
            {
                if (mSuffisso != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Suffisso));
                    mSuffisso = value;
                    RaiseNotifyPropertyChanged("Suffisso");
                }
            }
        }

        /// <summary>
        /// It has no Column attribute, so it travels by serialization only, yet its setter raises
        /// notifications like the others.
        /// </summary>
        [DataMember]
        public bool ClasseTrasferteUtilizzata
        {
            get
            {
                return mClasseTrasferteUtilizzata;
            }
            set
            {
                if (mClasseTrasferteUtilizzata != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ClasseTrasferteUtilizzata));
                    mClasseTrasferteUtilizzata = value;
                    RaiseNotifyPropertyChanged("ClasseTrasferteUtilizzata");
                }
            }
        }

        /// <summary>
        /// No check returns early, so all applicable errors are appended in one pass.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(Classe))
            {
                messageList.Add(new MessageItem("Inserire Codice classe", -1, "Classe", MessageType.Error));
            }
            // An unset short year is 0 and is rejected here together with negatives.
            if (Anno <= 0)
            {
                messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));
            }
            if (string.IsNullOrWhiteSpace(Descrizione))
            {
                messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione", MessageType.Error));
            }
            // A value blank after RemoveBraces counts 0, else its length after Trim and
            // RemoveBraces is used. Worked case: prefix 1 and suffix 6 total 7 and fail; prefix 0
            // and suffix 6 total 6 and pass.
            int lenPrefisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(Prefisso.Trim()).Length;
            int lenSuffisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(Suffisso.Trim()).Length;
            // The 6 in this test and the 6 formatted into the message must be kept equal.
            if ((lenPrefisso + lenSuffisso) > 6)
            {
                // The message is formatted with the last argument for {0}. It names no field, so
                // the error attaches to neither affix.
                messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, 6.ToString()));
            }
        }
    }

}
