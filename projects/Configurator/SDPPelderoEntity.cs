/*
 * Holds a print customization: the item it belongs to, a logo file with its folder and binary
 * content, and a list of custom text file rows. OnIsValid allows only a .png logo and requires a
 * description on every text row. The list is created in the constructor and compared by reference
 * in its setter.
 */
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
	[DataContract]
	public class SDPPelderoEntity
			: AbstractCardEntity
	{
		ObservableList<SDPTxtFileRow> mTXTRows;
		string mItem;
		string mLogoFile;
		string mLogoFileFolder;
		BinaryResultEntity mLogoFileBuffer;

		public SDPPelderoEntity()
		{
			TXTRows = new ObservableList<SDPTxtFileRow>();
		}

		protected override void OnIsValid(MessageList messageList)
		{
			// The extension check ignores case, so "logo.PNG" passes and "logo.jpg" fails. A name
			// with no extension, such as "logo", gives an empty extension and also fails. An empty
			// LogoFile skips the check.
			if (!string.IsNullOrEmpty(LogoFile) && System.IO.Path.GetExtension(LogoFile).ToLower() != ".png")
			{
				messageList.Add(new MessageItem("Validi solo i file con estensione png!", -1, MessageType.Error, new string[] {"File"}));
			}

			// Rows are checked whatever their state, deleted ones included. Any number of rows
			// without a description adds a single message.
			if (TXTRows.Where( a => string.IsNullOrWhiteSpace(a.Descrizione)).Count() > 0 )
			{
				messageList.Add(new MessageItem("E' necessario impostare una descrizione per tutti i file personalizzati.", -1, MessageType.Error));
			}
		}

		[DataMember]
		public ObservableList<SDPTxtFileRow> TXTRows
		{
			get
			{
				return mTXTRows;
			}
			set
			{
				if (!ReferenceEquals(mTXTRows, value))
				{
					RaiseNotifyPropertyChanging("TXTRows");
					mTXTRows = value;
					RaiseNotifyPropertyChanged("TXTRows");
				}
			}
		}

		/// <summary>
		/// The Column attribute gives this property the name Item.
		/// </summary>
		[DataMember]
		[Column(Name = "Item")]
		public string Item
		{
			get { return mItem; }
			set
			{
				if (mItem != value)
				{
					RaiseNotifyPropertyChanging("Item");
					mItem = value;
					RaiseNotifyPropertyChanged("Item");
				}
			}
		}

		[DataMember]
		public string LogoFile
		{
			get { return mLogoFile; }
			set
			{
				if (mLogoFile != value)
				{
					RaiseNotifyPropertyChanging("LogoFile");
					mLogoFile = value;
					RaiseNotifyPropertyChanged("LogoFile");
				}
			}
		}

		[DataMember]
		public string LogoFileFolder
		{
			get { return mLogoFileFolder; }
			set
			{
				if (mLogoFileFolder != value)
				{
					RaiseNotifyPropertyChanging("LogoFileFolder");
					mLogoFileFolder = value;
					RaiseNotifyPropertyChanged("LogoFileFolder");
				}
			}
		}

		[DataMember]
		public BinaryResultEntity LogoFileBuffer
		{
			get
			{
				return mLogoFileBuffer;
			}
			set
			{
				if (!ReferenceEquals(mLogoFileBuffer, value))
				{
					RaiseNotifyPropertyChanging("LogoFileBuffer");
					mLogoFileBuffer = value;
					RaiseNotifyPropertyChanged("LogoFileBuffer");
				}
			}
		}
	}
}
