/*
 * Describes one address line of a simulated mail send: the kind of address, as a TipoInvioMail
 * value, and the address text. It derives from the bindable base rather than the modal one and
 * overrides no validation; its setters notify only on real changes.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class SimulazioneInvioEmailRiga : AbstractBindableEntity
    {
        private TipoInvioMail mTipoIndirizzo;
        private string mIndirizzoMail;

        [DataMemberAttribute]
        public TipoInvioMail TipoIndirizzo
        {
            get { return mTipoIndirizzo; }
            set
            {
                // Enum comparison is by underlying value, so setting the same kind twice raises
                // nothing.
                if (mTipoIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("TipoIndirizzo");
                    this.mTipoIndirizzo = value;
                    RaiseNotifyPropertyChanged("TipoIndirizzo");
                }
            }
        }

        [DataMemberAttribute]
        public string IndirizzoMail
        {
            get { return mIndirizzoMail; }
            set
            {
                // The address text is stored as given, with no format check, and null differs from
                // an empty string.
                if (mIndirizzoMail != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoMail");
                    this.mIndirizzoMail = value;
                    RaiseNotifyPropertyChanged("IndirizzoMail");
                }
            }
        }
    }
}
