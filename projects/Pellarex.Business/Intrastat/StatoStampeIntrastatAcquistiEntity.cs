/*
 * Holds a Stampato flag on top of the shared print-state entity for the Acquisti list type. The
 * constructor sets TipoElencoIntrastat to Acquisti after the base constructor runs. Stampato's
 * setter wraps the field write in changing and changed notifications, and skips both when the new
 * value equals the current one.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Intrastat {
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StatoStampeIntrastatAcquistiEntity : StatoStampeIntrastatEntity {
        #region Fields

        private bool mStampato;

        #endregion Fields

        public StatoStampeIntrastatAcquistiEntity(): base() {
            TipoElencoIntrastat = Enum.TipoElencoIntrastat.Acquisti;
        }

        #region Public Properties

        /// <summary>
        /// The override only adds [DataMember]; reads and writes go straight to the base
        /// auto-property.
        /// </summary>
        [DataMember]
        public override Enum.TipoElencoIntrastat TipoElencoIntrastat {
            get => base.TipoElencoIntrastat;
            set => base.TipoElencoIntrastat = value;
        }

        [DataMember]
        [Column(Name = "INTRAAcquistiStampato")]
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
        /// Adds no validation rules, so messageList is left as received.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) {
        }

        #endregion Protected Methods
    }
}
