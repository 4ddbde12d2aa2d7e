/*
 * Describes a numbering series for withdrawals: year, document family, class, description,
 * optional prefix and suffix, and the last number and date. All of these are mapped to columns and
 * serialized, plus one serialized flag with no column. Setters assign only when the value differs,
 * calling RaiseNotifyPropertyChanging before and RaiseNotifyPropertyChanged after. OnIsValid
 * appends errors for year, family, description and combined prefix and suffix length without
 * stopping at the first failure. The rules match the refund numbering entity except for the added
 * family check.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class NumerazioneRitiriEntity : AbstractCardEntity
    {
        #region Entity
        /// <summary>
        /// Campo : Anno
        /// </summary>
        private short mAnno;
        /// <summary>
        /// Marked Required, and OnIsValid separately rejects values of 0 or less, so the default 0
        /// fails in this class.
        /// </summary>
        [DataMember]
        [Required]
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
        /// Campo : Descrizione
        /// </summary>
        private string mDescrizione;
        /// <summary>
        /// Required carries the Title Descrizione; OnIsValid separately rejects null, empty or
        /// whitespace-only text.
        /// </summary>
        [DataMember]
        [Required(Title = "Descrizione")]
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
        /// Campo : IdClasse
        /// </summary>
        private int mIdClasse;
        /// <summary>
        /// IdClasse has no Required attribute and no rule in OnIsValid, so 0 is accepted.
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
        /// Campo : Prefisso
        /// </summary>
        private string mPrefisso;
        /// <summary>
        /// Prefisso is optional on its own; only its length combined with Suffisso is limited, in
        /// OnIsValid.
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
        /// <summary>
        /// Suffisso shares the six-character combined limit with Prefisso.
        /// </summary>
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
        /// Campo : TipoFamiglia
        /// </summary>
        private TipoFamigliaDocumento mTipoFamiglia;
        /// <summary>
        /// Leaving this at TipoFamigliaDocumento.Nessuno fails validation, so a new record needs a
        /// family chosen explicitly.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "TipoFamiglia")]
        public TipoFamigliaDocumento TipoFamiglia
        {
            get { return mTipoFamiglia; }
            set
            {
                if (this.mTipoFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("TipoFamiglia");
                    mTipoFamiglia = value;
                    RaiseNotifyPropertyChanged("TipoFamiglia");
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
        /// Campo : UltimoNumero
        /// </summary>
        private int mUltimoNumero;
        /// <summary>
        /// UltimoNumero and UltimaData carry no validation in this class, so any value passes,
        /// including zero and DateTime.MinValue.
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
        #endregion



        #region Campi non mappati
        /// <summary>
        /// Serialized through DataMember without a Column attribute, so it is carried in the
        /// contract but not mapped to a column. No rule in this class reads it.
        /// </summary>
        private bool mNumerazioneRitiriUtilizzata;
        [DataMember]
        public bool NumerazioneRitiriUtilizzata
        {
            get { return mNumerazioneRitiriUtilizzata; }
            set
            {
                if (this.mNumerazioneRitiriUtilizzata != value)
                {
                    RaiseNotifyPropertyChanging("NumerazioneRitiriUtilizzata");
                    mNumerazioneRitiriUtilizzata = value;
                    RaiseNotifyPropertyChanged("NumerazioneRitiriUtilizzata");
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
            // Zero, the default for a new record, and negative years both add the error keyed to
            // Anno.
            if (Anno <= 0)
                messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));
            // Nessuno is treated as "not set" here, even though Required is also declared on the
            // property.
            if (TipoFamiglia == TipoFamigliaDocumento.Nessuno)
                messageList.Add(new MessageItem("Impostare il Tipo Famiglia Documento", -1, "TipoFamiglia", MessageType.Error));
            // Null, empty and whitespace-only descriptions are rejected with an error keyed to
            // Descrizione.
            if (String.IsNullOrWhiteSpace(Descrizione))
                messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione", MessageType.Error));
            // Length is counted after RemoveBraces and trimming, and a part that is blank after
            // RemoveBraces counts as 0. For example, measured lengths 2 and 5 sum to 7 and fail,
            // while 2 and 4 sum to 6 and pass. The error has no property name, and the literal 6
            // appears both in the test and as the message's format argument, so the two must be
            // kept equal.
            if ((String.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(Prefisso.Trim()).Length) + (String.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(Suffisso.Trim()).Length) > 6)
                messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, 6.ToString()));
        }
    }
}
