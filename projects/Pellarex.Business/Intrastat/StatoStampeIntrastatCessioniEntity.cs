/*
 * Mirrors the Acquisti print-state type for the Cessioni list type. The constructor sets
 * TipoElencoIntrastat to Cessioni. The Stampato flag maps to its own column,
 * INTRACessioniStampato, and raises changing and changed notifications only when its value
 * actually changes.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Intrastat {
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StatoStampeIntrastatCessioniEntity : StatoStampeIntrastatEntity {
        #region Fields

        private bool mStampato;

        #endregion Fields

        public StatoStampeIntrastatCessioniEntity() : base() {
            TipoElencoIntrastat = Enum.TipoElencoIntrastat.Cessioni;
        }

        #region Public Properties

        /// <summary>
        /// The override only adds [DataMember]; it forwards to the base property.
        /// </summary>
        [DataMember]
        public override Enum.TipoElencoIntrastat TipoElencoIntrastat {
            get => base.TipoElencoIntrastat;
            set => base.TipoElencoIntrastat = value;
        }

        [DataMember]
        [Column(Name = "INTRACessioniStampato")]
        public bool Stampato {
            get => mStampato;
            set {
                if (mStampato == value)
                    return;

                RaiseNotifyPropertyChanging(nameof(Stampato));
                mStampato = value;
                RaiseNotifyPropertyChanged(nameof(Stampato));
            }
        }

        #endregion Public Properties
        #region Protected Methods

        /// <summary>
        /// Empty, so no validation messages are added.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) {
        }

        #endregion Protected Methods
    }
}
