/*
 * Carries IdBollato, Anno, Periodo, Mese and Trimestrale for a print-state record and serves as
 * the base for the Acquisti and Cessioni types. Each of these properties follows the same setter
 * pattern: compare with the backing field and return if equal, otherwise raise a changing
 * notification, assign, then raise a changed notification. TipoElencoIntrastat is a plain virtual
 * auto-property with no [DataMember] and no notifications. The subclasses override it to mark it
 * for serialization, and they set it in their constructors.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Intrastat {
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StatoStampeIntrastatEntity : AbstractCardEntity {
        #region Fields

        private int mIdBollato;
        private short mAnno;
        private int mPeriodo;
        private short mMese;
        private bool mTrimestrale;

        #endregion Fields

        public StatoStampeIntrastatEntity() {
        }

        #region Public Properties

        /// <summary>
        /// When this class is constructed directly, the property keeps the enum's default value,
        /// since only the subclass constructors assign it.
        /// </summary>
        public virtual TipoElencoIntrastat TipoElencoIntrastat { get; set; }

        [DataMember]
        [Column(Name = "IdBollato")]
        public int IdBollato {
            get => mIdBollato;
            set {
                // The equality check keeps a same-value assignment from raising any notification;
                // every other setter here applies the same rule.
                if (mIdBollato == value)
                    return;

                RaiseNotifyPropertyChanging(nameof(IdBollato));
                mIdBollato = value;
                RaiseNotifyPropertyChanged(nameof(IdBollato));
            }
        }

        [DataMember]
        [Column(Name = "Anno")]
        public short Anno {
            get => mAnno;
            set {
                if (mAnno == value)
                    return;

                RaiseNotifyPropertyChanging(nameof(Anno));
                mAnno = value;
                RaiseNotifyPropertyChanged(nameof(Anno));
            }
        }

        /// <summary>
        /// Periodo and Trimestrale carry [DataMember] but no Column attribute, unlike IdBollato,
        /// Anno and Mese.
        /// </summary>
        [DataMember]
        public int Periodo {
            get => mPeriodo;
            set {
                if (mPeriodo == value)
                    return;

                RaiseNotifyPropertyChanging(nameof(Periodo));
                mPeriodo = value;
                RaiseNotifyPropertyChanged(nameof(Periodo));
            }
        }

        [DataMember]
        [Column(Name = "Mese")]
        public short Mese {
            get => mMese;
            set {
                if (mMese == value)
                    return;

                RaiseNotifyPropertyChanging(nameof(Mese));
                mMese = value;
                RaiseNotifyPropertyChanged(nameof(Mese));
            }
        }

        [DataMember]
        public bool Trimestrale {
            get => mTrimestrale;
            set {
                if (mTrimestrale == value)
                    return;

                RaiseNotifyPropertyChanging(nameof(Trimestrale));
                mTrimestrale = value;
                RaiseNotifyPropertyChanged(nameof(Trimestrale));
            }
        }

        #endregion Public Properties
        #region Protected Methods

        /// <summary>
        /// Empty, so this type contributes no validation messages.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) {
        }

        #endregion Protected Methods
    }
}
