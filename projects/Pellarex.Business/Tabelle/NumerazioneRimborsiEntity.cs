/*
 * Describes a numbering series for refunds by year and class: the last number and date issued, a
 * description, optional prefix and suffix text and a manual-numbering flag, all mapped to columns
 * and serialized. One extra flag travels in the data contract without a column. Setters assign
 * only on a real change and wrap the assignment in RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged with the property name. OnIsValid collects errors in the list instead
 * of stopping, so every failing rule is reported in one pass.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class NumerazioneRimborsiEntity : AbstractCardEntity
    {
        #region Entity
        /// <summary>
        /// Campo : Anno
        /// </summary>
        private short mAnno;
        /// <summary>
        /// Stored as short, so the year must fit in 16 bits. The default 0 is rejected by
        /// OnIsValid, which means a new record needs an explicit year.
        /// </summary>
        [DataMember]
        [Column(Name = "Anno")]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (this.mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Campo : IdClasse
        /// </summary>
        private int mIdClasse;
        /// <summary>
        /// IdClasse has no rule in OnIsValid, so 0 is accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "IdClasse")]
        public int IdClasse
        {
            get { return mIdClasse; }
            set
            {
                if (this.mIdClasse != value)
                {
                    RaiseNotifyPropertyChanging("IdClasse");
                    mIdClasse = value;
                    RaiseNotifyPropertyChanged("IdClasse");
                }
            }
        }

        /// <summary>
        /// Campo : UltimoNumero
        /// </summary>
        private int mUltimoNumero;
        /// <summary>
        /// No rule in this class bounds UltimoNumero or ties it to UltimaData; the two are plain
        /// stored values here.
        /// </summary>
        [DataMember]
        [Column(Name = "UltimoNumero")]
        public int UltimoNumero
        {
            get { return mUltimoNumero; }
            set
            {
                if (this.mUltimoNumero != value)
                {
                    RaiseNotifyPropertyChanging("UltimoNumero");
                    mUltimoNumero = value;
                    RaiseNotifyPropertyChanged("UltimoNumero");
                }
            }
        }

        /// <summary>
        /// Campo : UltimaData
        /// </summary>
        private DateTime mUltimaData;
        [DataMember]
        [Column(Name = "UltimaData")]
        public DateTime UltimaData
        {
            get { return mUltimaData; }
            set
            {
                if (this.mUltimaData != value)
                {
                    RaiseNotifyPropertyChanging("UltimaData");
                    mUltimaData = value;
                    RaiseNotifyPropertyChanged("UltimaData");
                }
            }
        }

        /// <summary>
        /// Campo : Descrizione
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Campo : Prefisso
        /// </summary>
        private string mPrefisso;
        /// <summary>
        /// Prefisso and Suffisso share the combined-length rule in OnIsValid instead of each having
        /// its own limit.
        /// </summary>
        [DataMember]
        [Column(Name = "Prefisso")]
        public string Prefisso
        {
            get { return mPrefisso; }
            set
            {
                if (this.mPrefisso != value)
                {
                    RaiseNotifyPropertyChanging("Prefisso");
                    mPrefisso = value;
                    RaiseNotifyPropertyChanged("Prefisso");
                }
            }
        }

        /// <summary>
        /// Campo : Suffisso
        /// </summary>
        private string mSuffisso;
        [DataMember]
        [Column(Name = "Suffisso")]
        public string Suffisso
        {
            get { return mSuffisso; }
            set
            {
                if (this.mSuffisso != value)
                {
                    RaiseNotifyPropertyChanging("Suffisso");
                    mSuffisso = value;
                    RaiseNotifyPropertyChanged("Suffisso");
                }
            }
        }

        /// <summary>
        /// Campo : NumerazioneManuale
        /// </summary>
        private bool mNumerazioneManuale;
        /// <summary>
        /// NumerazioneManuale is not read by any rule in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "NumerazioneManuale")]
        public bool NumerazioneManuale
        {
            get { return mNumerazioneManuale; }
            set
            {
                if (this.mNumerazioneManuale != value)
                {
                    RaiseNotifyPropertyChanging("NumerazioneManuale");
                    mNumerazioneManuale = value;
                    RaiseNotifyPropertyChanged("NumerazioneManuale");
                }
            }
        }
        #endregion

        #region Campi non mappati
        /// <summary>
        /// Has DataMember but no Column attribute, so it is part of the serialized contract while
        /// not mapped to a column. No validation rule reads it.
        /// </summary>
        private bool mNumerazioneRimborsiUtilizzata;
        [DataMember]
        public bool NumerazioneRimborsiUtilizzata
        {
            get { return mNumerazioneRimborsiUtilizzata; }
            set
            {
                if (this.mNumerazioneRimborsiUtilizzata != value)
                {
                    RaiseNotifyPropertyChanging("NumerazioneRimborsiUtilizzata");
                    mNumerazioneRimborsiUtilizzata = value;
                    RaiseNotifyPropertyChanged("NumerazioneRimborsiUtilizzata");
                }
            }
        }

        #endregion

        /// <summary>
        /// Gestisce la validazione specifica dell'entity
        /// </summary>
        /// <param name="messageList">Lista degli eventuali errori</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Catches both the unset default 0 and negative years; any positive short is accepted.
            if (Anno <= 0)
                messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));
            if (String.IsNullOrWhiteSpace(Descrizione))
                messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione", MessageType.Error));
            // Each part counts 0 if it is blank after RemoveBraces. Otherwise its length is taken
            // from RemoveBraces applied to the trimmed text, so surrounding spaces do not count.
            // For example, parts measuring 3 and 4 give 7, which is above 6 and adds the error,
            // while 3 and 3 give 6 and pass. The message carries no property name and passes 6 as
            // its format argument to match the limit in the comparison, so the two must change
            // together.
            if ((String.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(Prefisso.Trim()).Length) + (String.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(Suffisso.Trim()).Length) > 6)
                messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, 6.ToString()));

        }
    }
}
