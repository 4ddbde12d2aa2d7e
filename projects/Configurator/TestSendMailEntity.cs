/*
 * Modal entity collecting a Receiver, a MailType and an EmailLayout for a test send. Each setter
 * raises a changing event, stores the value, then raises a changed event, and stays silent when
 * the value is equal.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
    #region TestSendMailEntity

    [DataContract]
	public class TestSendMailEntity : AbstractModalEntity
	{
		#region Fields

		String mReceiver;

		[DataMember]
		public String Receiver
		{
			get
			{
				return mReceiver;
			}
			set
			{
				if (mReceiver != value)
				{
					// Raising the changing event before the store lets listeners still read the
					// old receiver.
					this.RaiseNotifyPropertyChanging("Receiver");
					
					mReceiver = value;

					this.RaiseNotifyPropertyChanged("Receiver");
				}
			}
		}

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
					this.RaiseNotifyPropertyChanging("MailType");

					mMailType = value;

					this.RaiseNotifyPropertyChanged("MailType");
				}
			}
		}

		String mEmailLayout;

		[DataMember]
		public String EmailLayout
		{
			get
			{
				return mEmailLayout;
			}
			set
			{
				if (mEmailLayout != value)
				{
					this.RaiseNotifyPropertyChanging("EmailLayout");

					mEmailLayout = value;

					this.RaiseNotifyPropertyChanged("EmailLayout");
				}
			}
		}

		

		#endregion
	}

	#endregion
}
