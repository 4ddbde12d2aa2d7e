/*
 * Holds one Bollettario record: code, description, year, prefix and suffix, last number and last
 * date, type, and a used flag. Each value is a serializable property whose setter raises change
 * notifications only when the value actually changes. The constructor takes the year from the
 * application date of UserContext.Current, so that context must exist before an instance is built.
 * OnIsValid is the base class's validation hook. It does not throw; it appends error messages to
 * the list it is given, covering a required code, a required description and a cap on the combined
 * length of prefix and suffix.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Classe BollettariEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class BollettariEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing fields for the properties below. Outside the constructor's use of Anno, the
        /// shown code writes them only inside their own setters, so every change goes through the
        /// notification pair.
        /// </summary>
        private short mAnno;
        private string mBollettario;
        private string mDescrizione;
        private int mIdBollettario;
        private string mPrefisso;
        private string mSuffisso;
        private DateTime mUltimaData;
        private int mUltimoNumero;
        private TipoBollettario mTipoBollettario;
        private bool mBollettarioUtilizzato;

        /// <summary>
        /// Costruttore: imposta l'anno della data applicazione.
        /// </summary>
        public BollettariEntity()
        {
            // Assigns through the property rather than the field, so the Changing and Changed
            // notifications already fire during construction. The cast to short cannot overflow,
            // because DateTime years run from 1 to 9999.
            this.Anno = (short)UserContext.Current.DataApplicazione.Year;
        }

        /// <summary>
        /// Each rule is checked on its own and adds its own error, so one call can report all three
        /// problems together. Nothing is returned; callers read the outcome from messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // A code made only of whitespace counts as missing, just like null or empty. The
            // message names the Bollettario property so it can be tied to that field.
            if (string.IsNullOrWhiteSpace(this.Bollettario))
            {
                messageList.Add(new MessageItem("Impostare il Codice Bollettario", -1, "Bollettario", MessageType.Error));
            }

            // Each part counts zero when it is blank after RemoveBraces; otherwise it counts the
            // length RemoveBraces leaves after trimming. Example with no braces in either value:
            // prefix " AB " counts 2 and suffix "2024X" counts 5, total 7 > 6, so the error is
            // added. A null prefix counts 0, because the blank check runs before Trim is reached.
            if ((string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(this.Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(this.Prefisso.Trim()).Length) +
                (string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(this.Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(this.Suffisso.Trim()).Length) > 6)
            {
                // The limit 6 is passed as the format argument that fills {0}. No property name is
                // attached, because the rule spans two fields.
                messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, new[] { 6.ToString() }));
            }

            // A blank or whitespace-only description fails, in the same way as the code check
            // above.
            if (string.IsNullOrWhiteSpace(this.Descrizione))
            {
                messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione", MessageType.Error));
            }
        }

        /// <summary>
        /// Anno
        /// </summary>
        [DataMember]
        [Column(Name = "Anno")]
        [Required]
        public short Anno
        {
            get
            {
                return this.mAnno;
            }

            set
            {
                // Every setter in this class follows the same order: compare, raise Changing,
                // assign, then raise Changed. Assigning an equal value is a silent no-op.
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Codice Bollettario
        /// </summary>
        [DataMember]
        [Column(Name = "CodBollettario")]
        [Required]
        public string Bollettario
        {
            get
            {
                return this.mBollettario;
            }

            set
            {
                // For strings, != compares content, so assigning a different instance with the
                // same text raises no notifications.
                if (this.mBollettario != value)
                {
                    this.RaiseNotifyPropertyChanging("Bollettario");
                    this.mBollettario = value;
                    this.RaiseNotifyPropertyChanged("Bollettario");
                }
            }
        }

        /// <summary>
        /// Descrizione
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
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
        /// Id Bollettario
        /// </summary>
        [DataMember]
        [Column(Name = "IdBollettario")]
        public int IdBollettario
        {
            get
            {
                return this.mIdBollettario;
            }

            set
            {
                if (this.mIdBollettario != value)
                {
                    this.RaiseNotifyPropertyChanging("IdBollettario");
                    this.mIdBollettario = value;
                    this.RaiseNotifyPropertyChanged("IdBollettario");
                }
            }
        }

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
        /// Ultima Data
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
                // DateTime inequality compares ticks only, so a value that differs only in
                // DateTimeKind counts as unchanged.
                if (this.mUltimaData != value)
                {
                    this.RaiseNotifyPropertyChanging("UltimaData");
                    this.mUltimaData = value;
                    this.RaiseNotifyPropertyChanged("UltimaData");
                }
            }
        }

        /// <summary>
        /// UltimoNumero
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
        /// Tipo Bollettario
        /// </summary>
        [DataMember]
        [Column(Name = "Vendite")]
        public TipoBollettario TipoBollettario
        {
            // This property maps to the column named "Vendite", not to a column named after the
            // property.
            get
            {
                return this.mTipoBollettario;
            }

            set
            {
                if (this.mTipoBollettario != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoBollettario");
                    this.mTipoBollettario = value;
                    this.RaiseNotifyPropertyChanged("TipoBollettario");
                }
            }
        }

        /// <summary>
        /// Bollettario Utilizzato
        /// </summary>
        [DataMember]
        public bool BollettarioUtilizzato
        {
            // Unlike the other properties, this one has a DataMember attribute but no Column
            // attribute.
            get
            {
                return this.mBollettarioUtilizzato;
            }
            set
            {
                if (this.mBollettarioUtilizzato != value)
                {
                    this.RaiseNotifyPropertyChanging("BollettarioUtilizzato");
                    this.mBollettarioUtilizzato = value;
                    this.RaiseNotifyPropertyChanged("BollettarioUtilizzato");
                }
            }
        }
    }
}
