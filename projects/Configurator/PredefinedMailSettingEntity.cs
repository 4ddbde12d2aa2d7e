/*
 * Modal entity holding a MailType and an SMTPProviderEnum Provider; each setter raises changing,
 * stores the value and then raises changed, skipping both events when the value is unchanged.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    #region PredefinedMailSettingEntity

    [DataContract]
	public class PredefinedMailSettingEntity: AbstractModalEntity
	{

		#region Fields

		MailType mMailType;

		[DataMember]
		public MailType MailType
		{
			get
			{
				return mMailType;
			}
			set
			{
				if (mMailType != value)
				{
					// The string passed must match the property name, or listeners are told about
					// the wrong property.
					this.RaiseNotifyPropertyChanging("MailType");

					mMailType = value;

					this.RaiseNotifyPropertyChanged("MailType");
				}
			}
		}

		SMTPProviderEnum mProvider;

		[DataMember]
		public SMTPProviderEnum Provider
		{
			get
			{
				return mProvider;
			}
			set
			{
				if (mProvider != value)
				{
					this.RaiseNotifyPropertyChanging("Provider");

					mProvider = value;

					this.RaiseNotifyPropertyChanged("Provider");
				}
			}
		}

		#endregion
	}

	#endregion
}
