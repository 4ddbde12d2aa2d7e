/*
 * Modal entity holding a SelectionMode, a Path and a TextItem Message, each setter raising
 * changing and changed events only when the new value differs.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
    #region  SelectFileOrFolderEntity
    [DataContract]
	public class SelectFileOrFolderEntity : AbstractModalEntity
	{
		#region Fields

		SelectionMode mMode;

		[DataMember]
		public SelectionMode Mode
		{
			get
			{
				return mMode;
			}
			set
			{
				if (mMode != value)
				{
					this.RaiseNotifyPropertyChanging("Mode");

					mMode = value;

					this.RaiseNotifyPropertyChanged("Mode");
				}
			}
		}

		String mPath;

		[DataMember]
		public String Path
		{
			get
			{
				return mPath;
			}
			set
			{
				if (mPath != value)
				{
					this.RaiseNotifyPropertyChanging("Path");

					mPath = value;

					this.RaiseNotifyPropertyChanged("Path");
				}
			}
		}

		TextItem mMessage;

		[DataMember]
		public TextItem Message
		{
			get
			{
				return mMessage;
			}
			set
			{
				// For TextItem this uses that type's != operator, so whether an equal-looking
				// instance counts as a change depends on that operator.
				if (mMessage != value)
				{
					this.RaiseNotifyPropertyChanging("Message");

					mMessage = value;

					this.RaiseNotifyPropertyChanged("Message");
				}
			}
		}
		#endregion

	}

	#endregion
}
