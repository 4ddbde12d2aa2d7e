/*
 * Its constructor sets Gruppo to "Tutti", while every other field starts null, false or the enum
 * default. Each setter raises changing and changed notifications only when the value actually
 * differs: FileBuffer is compared by reference, and the strings and flags by value. ExtendedFile
 * is the one member excluded from the data contract, and it raises no notifications.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Configurator
{
	/// <summary>
	/// One custom text file attached to a print form: file name, folder and content buffer, a
	/// description, and the data source, item, group and viewer type it applies to. It has no
	/// validation of its own. SDPPelderoEntity requires Descrizione on every row.
	/// </summary>
	[DataContract]
	public class SDPTxtFileRow : AbstractUpdatableEntity
	{
		string mOriginalRptFile;
		string mNomeFileRPT;
		string mFile;
		string mFileFolder;
		BinaryResultEntity mFileBuffer;
		string mDescrizione;
		bool mPredefinito;
		string mDBSource;
		string mItemName;
		string mGruppo;
		ReportViewerType mViewerType;

		/// <summary>
		/// Sets the default through the property, so a changing and a changed notification are
		/// raised while the object is being constructed.
		/// </summary>
		public SDPTxtFileRow()
		{
			Gruppo = "Tutti";
		}

		[DataMember]
		public string OriginalRptFile
		{
			get { return mOriginalRptFile; }
			set
			{
				if (mOriginalRptFile != value)
				{
					RaiseNotifyPropertyChanging("OriginalRptFile");
					mOriginalRptFile = value;
					RaiseNotifyPropertyChanged("OriginalRptFile");
				}
			}
		}

		[DataMember]
		public string NomeFileRPT
		{
			get { return mNomeFileRPT; }
			set
			{
				if (mNomeFileRPT != value)
				{
					RaiseNotifyPropertyChanging("NomeFileRPT");
					mNomeFileRPT = value;
					RaiseNotifyPropertyChanged("NomeFileRPT");
				}
			}
		}

		[DataMember]
		public string File
		{
			get { return mFile; }
			set
			{
				// String comparison here is case-sensitive, so renaming "a.txt" to "A.txt" counts
				// as a change.
				if (mFile != value)
				{
					RaiseNotifyPropertyChanging("File");
					mFile = value;
					RaiseNotifyPropertyChanged("File");
				}
			}
		}

		[DataMember]
		public string FileFolder
		{
			get { return mFileFolder; }
			set
			{
				if (mFileFolder != value)
				{
					RaiseNotifyPropertyChanging("FileFolder");
					mFileFolder = value;
					RaiseNotifyPropertyChanged("FileFolder");
				}
			}
		}

		/// <summary>
		/// Replacing the buffer with a different instance raises notifications even if the bytes
		/// are identical. Changes made inside the same instance raise none.
		/// </summary>
		[DataMember]
		public BinaryResultEntity FileBuffer
		{
			get
			{
				return mFileBuffer;
			}
			set
			{
				if (!ReferenceEquals(mFileBuffer, value))
				{
					RaiseNotifyPropertyChanging("FileBuffer");
					mFileBuffer = value;
					RaiseNotifyPropertyChanged("FileBuffer");
				}
			}
		}

		/// <summary>
		/// Must not be empty or whitespace, because SDPPelderoEntity rejects the whole list when
		/// any row lacks it.
		/// </summary>
		[DataMember]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		/// <summary>
		/// False on a new row. The row itself does not stop several rows in a list from being set
		/// to true.
		/// </summary>
		[DataMember]
		public bool Predefinito
		{
			get { return mPredefinito; }
			set
			{
				if (mPredefinito != value)
				{
					RaiseNotifyPropertyChanging("Predefinito");
					mPredefinito = value;
					RaiseNotifyPropertyChanged("Predefinito");
				}
			}
		}

		[DataMember]
		public string DBSource
		{
			get { return mDBSource; }
			set
			{
				if (mDBSource != value)
				{
					RaiseNotifyPropertyChanging("DBSource");
					mDBSource = value;
					RaiseNotifyPropertyChanged("DBSource");
				}
			}
		}

		[DataMember]
		public string ItemName
		{
			get { return mItemName; }
			set
			{
				if (mItemName != value)
				{
					RaiseNotifyPropertyChanging("ItemName");
					mItemName = value;
					RaiseNotifyPropertyChanged("ItemName");
				}
			}
		}

		[DataMember]
		public string Gruppo
		{
			get { return mGruppo; }
			set
			{
				if (mGruppo != value)
				{
					RaiseNotifyPropertyChanging("Gruppo");
					mGruppo = value;
					RaiseNotifyPropertyChanged("Gruppo");
				}
			}
		}

		[DataMember]
		public ReportViewerType ViewerType
		{
			get { return mViewerType; }
			set
			{
				if (mViewerType != value)
				{
					RaiseNotifyPropertyChanging("ViewerType");
					mViewerType = value;
					RaiseNotifyPropertyChanged("ViewerType");
				}
			}
		}

		/// <summary>
		/// Marked IgnoreDataMember, so it is not serialized and is lost after a round trip. Its
		/// setter raises no change notifications.
		/// </summary>
		[IgnoreDataMember]
		public string ExtendedFile	{ get; set; }
	}
}
