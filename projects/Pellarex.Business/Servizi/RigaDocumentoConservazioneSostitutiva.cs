/*
 * Holds one row of data about a document identified by IdDoc, as a serializable, column-mapped
 * item built on AbstractTempTableItem. Each mapped property wraps a private field. Its setter
 * writes only when the new value differs, and it brackets the write with
 * RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged calls that carry the property name.
 * Every property has a DataMember attribute for contract serialization, and every property except
 * ContenutoFile also has a Column attribute naming its column. ContenutoFile is serialized only
 * and raises no notifications.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{

	/// <summary>
	/// The contract namespace is the same one used by the other row classes in these files, so
	/// serialized rows of every kind share one XML namespace.
	/// </summary>
	[DataContract(Namespace = "http://www.vendor.example/entity")]
	public class RigaDocumentoConservazioneSostitutiva : AbstractTempTableItem
	{
		private int mIdDoc;
		private TipologiaDocumento mTipoDocumento;
		private string mItemName;
		private string mReportItem;
		private DateTime mDataDocumento;
		private DateTime mDataRegistrazione;
		private string mNumeroDocumento;
		private string mCodiceFiscale;
		private string mPartitaIva;
		private string mRagioneSociale;
		private int mAnnoFiscale;
		private bool mClasseLibera;
		private bool mAllegatoPresente;
		private bool mGeneraFincato;
		private int mIdFile;
		private TipoMacroClasse mTipoMacroClasse;
		private Pellarex.EstroAF.Core.DMSStatoConservazioneEnum mStatoConservazione;
		/// <summary>
		/// The attribute sits on this private field as well as on the NomeAllegato property, so the
		/// serializer emits the value twice: once under the member name mNomeAllegato and once
		/// under NomeAllegato.
		/// </summary>
		[DataMember]
		private string mNomeAllegato;
		private string mNomeFilePortale;

		[DataMember]
		[Column(Name = "IdDoc")]
		public int IdDoc
		{
			get => mIdDoc;
			// Every mapped property in this class follows this setter pattern. For example,
			// assigning 7 when mIdDoc is 5 calls RaiseNotifyPropertyChanging("IdDoc"), stores 7,
			// then calls RaiseNotifyPropertyChanged("IdDoc"); assigning 5 again makes no call at
			// all.
			set
			{
				if (mIdDoc != value)
				{
					// The changing call comes before the write, so while it runs the getter still
					// returns the old value; the changed call comes after, when the getter already
					// returns the new one.
					RaiseNotifyPropertyChanging("IdDoc");
					mIdDoc = value;
					// The name literal matches the property and its Column name; renaming the
					// property without editing the literal leaves the notification carrying the
					// old name.
					RaiseNotifyPropertyChanged("IdDoc");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoDocumento")]
		public TipologiaDocumento TipoDocumento
		{
			get => mTipoDocumento;
			set
			{
				// Enum values compare by their underlying number, so a value cast from outside the
				// declared members is stored and notified like any other.
				if (mTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}

		[DataMember]
		[Column(Name = "ItemName")]
		public string ItemName
		{
			get => mItemName;
			set
			{
				// String inequality here is ordinal and case-sensitive, and null differs from the
				// empty string, so replacing null with "" raises both notifications.
				if (mItemName != value)
				{
					RaiseNotifyPropertyChanging("ItemName");
					mItemName = value;
					RaiseNotifyPropertyChanged("ItemName");
				}
			}
		}

		[DataMember]
		[Column(Name = "ReportItem")]
		public string ReportItem
		{
			get => mReportItem;
			set
			{
				if (mReportItem != value)
				{
					RaiseNotifyPropertyChanging("ReportItem");
					mReportItem = value;
					RaiseNotifyPropertyChanged("ReportItem");
				}
			}
		}

		[DataMember]
		[Column(Name = "DataDocumento")]
		public DateTime DataDocumento
		{
			get => mDataDocumento;
			set
			{
				// DateTime inequality compares ticks only, so a value that differs just in Kind
				// (local versus UTC) counts as unchanged and is not stored.
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		[DataMember]
		[Column(Name = "DataRegistrazione")]
		public DateTime DataRegistrazione
		{
			get => mDataRegistrazione;
			set
			{
				if (mDataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		[DataMember]
		[Column(Name = "NumeroDocumento")]
		public string NumeroDocumento
		{
			get => mNumeroDocumento;
			set
			{
				if (mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodiceFiscale")]
		public string CodiceFiscale
		{
			get => mCodiceFiscale;
			set
			{
				if (mCodiceFiscale != value)
				{
					RaiseNotifyPropertyChanging("CodiceFiscale");
					mCodiceFiscale = value;
					RaiseNotifyPropertyChanged("CodiceFiscale");
				}
			}
		}

		[DataMember]
		[Column(Name = "PartitaIva")]
		public string PartitaIva
		{
			get => mPartitaIva;
			set
			{
				if (mPartitaIva != value)
				{
					RaiseNotifyPropertyChanging("PartitaIva");
					mPartitaIva = value;
					RaiseNotifyPropertyChanged("PartitaIva");
				}
			}
		}

		[DataMember]
		[Column(Name = "RagioneSociale")]
		public string RagioneSociale
		{
			get => mRagioneSociale;
			set
			{
				if (mRagioneSociale != value)
				{
					RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

		[DataMember]
		[Column(Name = "AnnoFiscale")]
		public int AnnoFiscale
		{
			get => mAnnoFiscale;
			set
			{
				// No range check is made; any int, including zero or a negative number, is
				// accepted.
				if (mAnnoFiscale != value)
				{
					RaiseNotifyPropertyChanging("AnnoFiscale");
					mAnnoFiscale = value;
					RaiseNotifyPropertyChanged("AnnoFiscale");
				}
			}
		}

		[DataMember]
		[Column(Name = "ClasseLibera")]
		public bool ClasseLibera
		{
			get => mClasseLibera;
			set
			{
				if (mClasseLibera != value)
				{
					RaiseNotifyPropertyChanging("ClasseLibera");
					mClasseLibera = value;
					RaiseNotifyPropertyChanged("ClasseLibera");
				}
			}
		}

		[DataMember]
		[Column(Name = "AllegatoPresente")]
		public bool AllegatoPresente
		{
			get => mAllegatoPresente;
			set
			{
				if (mAllegatoPresente != value)
				{
					RaiseNotifyPropertyChanging("AllegatoPresente");
					mAllegatoPresente = value;
					RaiseNotifyPropertyChanged("AllegatoPresente");
				}
			}
		}

		[DataMember]
		[Column(Name = "GeneraFincato")]
		public bool GeneraFincato
		{
			get => mGeneraFincato;
			set
			{
				if (mGeneraFincato != value)
				{
					RaiseNotifyPropertyChanging("GeneraFincato");
					mGeneraFincato = value;
					RaiseNotifyPropertyChanged("GeneraFincato");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdFile")]
		public int IdFile
		{
			get => mIdFile;
			set
			{
				if (mIdFile != value)
				{
					RaiseNotifyPropertyChanging("IdFile");
					mIdFile = value;
					RaiseNotifyPropertyChanged("IdFile");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoMacroClasse")]
		public TipoMacroClasse TipoMacroClasse
		{
			get => mTipoMacroClasse;
			set
			{
				if (mTipoMacroClasse != value)
				{
					RaiseNotifyPropertyChanging("TipoMacroClasse");
					mTipoMacroClasse = value;
					RaiseNotifyPropertyChanged("TipoMacroClasse");
				}
			}
		}

		[DataMember]
		[Column(Name = "StatoConservazione")]
		public Pellarex.EstroAF.Core.DMSStatoConservazioneEnum StatoConservazione
		{
			get => mStatoConservazione;
			set
			{
				// The enum type is written fully qualified, so it resolves to the one in
				// Pellarex.EstroAF.Core regardless of the using directives above.
				if (mStatoConservazione != value)
				{
					RaiseNotifyPropertyChanging("StatoConservazione");
					mStatoConservazione = value;
					RaiseNotifyPropertyChanged("StatoConservazione");
				}
			}
		}

		[DataMember]
		[Column(Name = "NomeAllegato")]
		public string NomeAllegato
		{
			get => mNomeAllegato;
			set
			{
				if (mNomeAllegato != value)
				{
					RaiseNotifyPropertyChanging("NomeAllegato");
					mNomeAllegato = value;
					RaiseNotifyPropertyChanged("NomeAllegato");
				}
			}
		}

		[DataMember]
		[Column(Name = "NomeFilePortale")]
		public string NomeFilePortale
		{
			get => mNomeFilePortale;
			set
			{
				if (mNomeFilePortale != value)
				{
					RaiseNotifyPropertyChanging("NomeFilePortale");
					mNomeFilePortale = value;
					RaiseNotifyPropertyChanged("NomeFilePortale");
				}
			}
		}
		/// <summary>
		/// This auto-property has no Column attribute and no change check. The bytes travel only
		/// through serialization, and assigning them, even a different array, raises no
		/// notification.
		/// </summary>
		[DataMember]
		public byte[] ContenutoFile { get; set; }
	}
}
