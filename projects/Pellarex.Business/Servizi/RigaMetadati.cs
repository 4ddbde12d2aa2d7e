/*
 * Describes one metadata row for numbering: a tag, a description, a mandatory flag, data and
 * control types, and lookup settings, each mapped to a column. Unlike the numbering cards, it
 * derives from AbstractUpdatableEntity, is sealed and has no validation. Each setter that uses a
 * backing field changes it only on a different value, between the changing and changed
 * notifications. Predefinito is an auto-property with a protected setter and raises no
 * notifications.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Xml.Serialization;

namespace Pellarex.Servizi
{
	///<summary>
	///Riga dei Metadati per la numerazione
	///</summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaMetadati : AbstractUpdatableEntity
		{
		/// <summary>
		/// The columns for the id fields are spelled IDClasse, IDRiga and IDTag, while the
		/// properties use IdClasse, IdRiga and IdTag.
		/// </summary>
		private int mIdClasse;
		private int mIdRiga;
		private int mNrRiga;
		private int mIdTag;
		/// <summary>
		/// Backs Tag, which maps to column TipoTag rather than to a column named Tag.
		/// </summary>
		private string mTag;
		private string mDescrizione;
		private bool mObbligatorio;
		/// <summary>
		/// Backs Vista, which maps to column SorgenteControllo.
		/// </summary>
		private string mVista;
		/// <summary>
		/// Compared with != in its setter like the other fields, so an equal value raises no
		/// notification.
		/// </summary>
		private DataType mTipoDato;
		private int mTipoControllo;
		private string mSqlLookup;
		private string mCampoLookup;

		[DataMember]
		[Column(Name = "IDClasse")]
		public int IdClasse
			{
			get { return mIdClasse; }

			set
				{
				// Setting the value already held does nothing.
				if (mIdClasse != value)
					{
					RaiseNotifyPropertyChanging("IdClasse");
					mIdClasse = value;
					RaiseNotifyPropertyChanged("IdClasse");
					}
				}
			}

		[DataMember]
		[Column(Name = "IDRiga")]
		public int IdRiga
			{
			get { return mIdRiga; }

			set
				{
				if (mIdRiga != value)
					{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
					}
				}
			}

		[DataMember]
		[Column(Name = "NrRiga")]
		public int NrRiga
			{
			get { return mNrRiga; }

			set
				{
				if (mNrRiga != value)
					{
					RaiseNotifyPropertyChanging("NrRiga");
					mNrRiga = value;
					RaiseNotifyPropertyChanged("NrRiga");
					}
				}
			}

		[DataMember]
		[Column(Name = "IDTag")]
		public int IdTag
			{
			get { return mIdTag; }

			set
				{
				if (mIdTag != value)
					{
					RaiseNotifyPropertyChanging("IdTag");
					mIdTag = value;
					RaiseNotifyPropertyChanged("IdTag");
					}
				}
			}

		[DataMember]
		[Column(Name = "TipoTag")]
		public string Tag
			{
			get { return mTag; }

			set
				{
				if (mTag != value)
					{
					RaiseNotifyPropertyChanging("Tag");
					mTag = value;
					RaiseNotifyPropertyChanged("Tag");
					}
				}
			}

		[DataMember]
		[Column(Name = "Descrizione")]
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

		[DataMember]
		[Column(Name = "Obbligatorio")]
		public bool Obbligatorio
			{
			get { return mObbligatorio; }

			set
				{
				if (mObbligatorio != value)
					{
					RaiseNotifyPropertyChanging("Obbligatorio");
					mObbligatorio = value;
					RaiseNotifyPropertyChanged("Obbligatorio");
					}
				}
			}

		[DataMember]
		[Column(Name = "SorgenteControllo")]
		public string Vista
			{
			get { return mVista; }

			set
				{
				if (mVista != value)
					{
					RaiseNotifyPropertyChanging("Vista");
					mVista = value;
					RaiseNotifyPropertyChanged("Vista");
					}
				}
			}

		[DataMember]
		[Column(Name = "TipoDato")]
		public DataType TipoDato
			{
			get { return mTipoDato; }

			set
				{
				if (mTipoDato != value)
					{
					RaiseNotifyPropertyChanging("TipoDato");
					mTipoDato = value;
					RaiseNotifyPropertyChanged("TipoDato");
					}
				}
			}

		[DataMember]
		[Column(Name = "TipoControllo")]
		public int TipoControllo
			{
			get { return mTipoControllo; }

			set
				{
				if (mTipoControllo != value)
					{
					RaiseNotifyPropertyChanging("TipoControllo");
					mTipoControllo = value;
					RaiseNotifyPropertyChanged("TipoControllo");
					}
				}
			}

		/// <summary>
		/// A protected setter in a sealed class lets only this class's own code assign it. Being an
		/// auto-property, it raises no change notifications.
		/// </summary>
		[DataMember]
		[Column(Name = "Predefinito")]
		public bool Predefinito { get; protected set; }

		/// <summary>
		/// Stored exactly as given; nothing in this class checks or runs the text.
		/// </summary>
		[DataMember]
		[Column(Name = "SqlLookup")]
		public string SqlLookup
			{
			get { return mSqlLookup; }

			set
				{
				if (mSqlLookup != value)
					{
					RaiseNotifyPropertyChanging("SqlLookup");
					mSqlLookup = value;
					RaiseNotifyPropertyChanged("SqlLookup");
					}
				}
			}

		/// <summary>
		/// A plain string, like SqlLookup, written only when it differs from the current value.
		/// </summary>
		[DataMember]
		[Column(Name = "CampoLookup")]
		public string CampoLookup
			{
			get { return mCampoLookup; }

			set
				{
				if (mCampoLookup != value)
					{
					RaiseNotifyPropertyChanging("CampoLookup");
					mCampoLookup = value;
					RaiseNotifyPropertyChanged("CampoLookup");
					}
				}
			}

		} // class RigaMetadati
} // Pellarex.Servizi
