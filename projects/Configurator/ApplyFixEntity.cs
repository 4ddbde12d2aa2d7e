/*
 * Modal entity with three text values, DBSource, DBRealease and FixVersion, each raising a
 * changing event before and a changed event after a real change, and nothing when the value is
 * equal.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
	#region ApplyFixEntity
	[DataContract]
	public class ApplyFixEntity : AbstractModalEntity
	{
		#region Fields

		String mDBSource;

		[DataMember]
		public String DBSource
		{
			get
			{
				return mDBSource;
			}
			set
			{
				if (mDBSource != value)
				{
					this.RaiseNotifyPropertyChanging("DBSource");

					mDBSource = value;

					this.RaiseNotifyPropertyChanged("DBSource");
				}
			}
		}

		String mDBRealease;

		[DataMember]
		public String DBRealease
		{
			get
			{
				return mDBRealease;
			}
			set
			{
				if (mDBRealease != value)
				{
					this.RaiseNotifyPropertyChanging("DBRealease");

					mDBRealease = value;

					this.RaiseNotifyPropertyChanged("DBRealease");
				}
			}
		}

		String mFixVersion;

		[DataMember]
		public String FixVersion
		{
			get
			{
				return mFixVersion;
			}
			set
			{
				if (mFixVersion != value)
				{
					this.RaiseNotifyPropertyChanging("FixVersion");

					mFixVersion = value;

					this.RaiseNotifyPropertyChanged("FixVersion");
				}
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Adds no messages and does not call the base implementation, so this entity reports
		/// nothing of its own when validated.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		#endregion

	}
	#endregion
}
