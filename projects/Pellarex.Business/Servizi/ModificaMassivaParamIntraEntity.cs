/*
 * Holds the options of a bulk edit of Intrastat settings, separately for the Cessioni side and the
 * Acquisti side: a flag saying whether that side is to be changed and the periodicity to apply to
 * it. Each setter compares the incoming value first and, only when it differs, raises the changing
 * notice, writes the field and raises the changed notice.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class ModificaMassivaParamIntraEntity : AbstractModalEntity
    {
        /// <summary>
        /// Both flags start false on a new instance.
        /// </summary>
        private bool mModificaCessioni;
        private bool mModificaAcquisti;
        /// <summary>
        /// Periodicities start at the enum's default (zero) value until a caller sets them.
        /// </summary>
        private TipoPeriodicitaIntrastat mPeriodicitaCessioni;
        private TipoPeriodicitaIntrastat mPeriodicitaAcquisti;

        /// <summary>
        /// No checks are added, so a flag set to true while its periodicity was never set is not
        /// reported by this override.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            ;
        }

        [DataMemberAttribute]
        public bool ModificaCessioni
        {
            get { return mModificaCessioni; }
            set
            {
                if (mModificaCessioni != value)
                {
                    // Changing is raised before the field is written, so its handlers still read
                    // the old value; Changed follows once the new value is stored.
                    RaiseNotifyPropertyChanging("ModificaCessioni");
                    this.mModificaCessioni = value;
                    RaiseNotifyPropertyChanged("ModificaCessioni");
                }
            }
        }

        [DataMemberAttribute]
        public bool ModificaAcquisti
        {
            get { return mModificaAcquisti; }
            set
            {
                if (mModificaAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("ModificaAcquisti");
                    this.mModificaAcquisti = value;
                    RaiseNotifyPropertyChanged("ModificaAcquisti");
                }
            }
        }

        [DataMemberAttribute]
        public TipoPeriodicitaIntrastat PeriodicitaCessioni
        {
            get { return mPeriodicitaCessioni; }
            set
            {
                // Enum values compare by their underlying number, so assigning the current
                // periodicity again raises neither notification.
                if (mPeriodicitaCessioni != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaCessioni");
                    this.mPeriodicitaCessioni = value;
                    RaiseNotifyPropertyChanged("PeriodicitaCessioni");
                }
            }
        }

        [DataMemberAttribute]
        public TipoPeriodicitaIntrastat PeriodicitaAcquisti
        {
            get { return mPeriodicitaAcquisti; }
            set
            {
                if (mPeriodicitaAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaAcquisti");
                    this.mPeriodicitaAcquisti = value;
                    RaiseNotifyPropertyChanged("PeriodicitaAcquisti");
                }
            }
        }
    }
}
