/*
 * Describes a numbering series keyed by class and year, as a data contract whose column-mapped
 * properties carry the last number and date, class code, description, prefix and suffix. Every
 * setter, including the unmapped ClasseTimeSheetUtilizzata flag, compares first and raises the
 * inherited changing and changed notifications only when the value differs. The OnIsValid override
 * appends errors for a blank class or description, a non-positive year, and a prefix plus suffix
 * longer than 6. It never throws, so all failures arrive in one list.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class NumerazioneTimeSheetEntity : AbstractCardEntity
    {
        /// <summary>
        /// Fields default to 0, null, false and DateTime.MinValue, so a new instance fails the
        /// class, year and description checks.
        /// </summary>
        private short mAnno;
        private int mIdClasse;
        private int mUltimoNumero;
        private DateTime mUltimaData;
        private string mClasse;
        private string mDescrizione;
        private string mPrefisso;
        private string mSuffisso;
        private bool mClasseTimeSheetUtilizzata;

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
                // An unchanged value raises nothing. Otherwise the changing call comes before the
                // write and the changed call after.
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Anno));
                    mAnno = value;
                    // The changed name is a string literal while the changing name uses nameof. A
                    // rename updates only the nameof, so this literal must be kept in step by
                    // hand.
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
        /// Property Classe maps to column CodClasse via the attribute.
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
                // String != compares contents, so null and empty count as different values.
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
        /// Serialized but given no Column attribute, though its setter still raises change
        /// notifications like the mapped properties.
        /// </summary>
        [DataMember]
        public bool ClasseTimeSheetUtilizzata
        {
            get
            {
                return mClasseTimeSheetUtilizzata;
            }
            set
            {
                if (mClasseTimeSheetUtilizzata != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ClasseTimeSheetUtilizzata));
                    mClasseTimeSheetUtilizzata = value;
                    RaiseNotifyPropertyChanged("ClasseTimeSheetUtilizzata");
                }
            }
        }

        /// <summary>
        /// Every check runs whatever the earlier results, so several errors can be added in one
        /// call.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(Classe))
            {
                messageList.Add(new MessageItem("Inserire Codice classe", -1, "Classe", MessageType.Error));
            }
            // 0 is the unset default of the short year, so an unset year fails here.
            if (Anno <= 0)
            {
                messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));
            }
            if (string.IsNullOrWhiteSpace(Descrizione))
            {
                messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione", MessageType.Error));
            }
            // Lengths are taken after Trim and RemoveBraces, with 0 when RemoveBraces of the raw
            // value is blank. Prefix length 5 and suffix length 2 give 7 and add the error; 3 and
            // 3 give 6 and pass.
            int lenPrefisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(Prefisso.Trim()).Length;
            int lenSuffisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(Suffisso.Trim()).Length;
            // The limit 6 also appears as the message argument, and both must match.
            if ((lenPrefisso + lenSuffisso) > 6)
            {
                // {0} in the text is filled from the last argument. No field name is passed, so
                // the error belongs to neither Prefisso nor Suffisso.
                messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, 6.ToString()));
            }
        }
    }
}
