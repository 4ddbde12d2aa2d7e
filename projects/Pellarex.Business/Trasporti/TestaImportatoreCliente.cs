/*
 * Abstract base for header-level items of a customer import temporary table. It holds document
 * type, dates, number, references and other header data, each mapped through Column and
 * DataMember. Setters share one pattern: they skip an equal value, raise the changing notification
 * with the property name, store the value, then raise the changed notification. Three properties
 * map to a column whose name differs from the property name, while their notifications still use
 * the property name.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
	/// <summary>
	/// Classe di testata di C3_TrasportiXXX_ImportatoreCliente
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public abstract class TestaImportatoreCliente : AbstractTempTableItem
	{
		#region Proprietà

		/// <summary>
		/// Starts at 0; Column and DataMember both use the name IdDoc, as the IdDoc of the row
		/// classes does.
		/// </summary>
		private Int32 mIdDoc;
		/// <summary>
		/// Ottiene o imposta IdDoc
		/// </summary>
		[DataMember]		
		[Column(Name = "IdDoc")]
		public Int32 IdDoc
		{
			get { return mIdDoc; }
			set
			{
				if (mIdDoc != value)
				{
					this.RaiseNotifyPropertyChanging("IdDoc");
					mIdDoc = value;
					this.RaiseNotifyPropertyChanged("IdDoc");
				}
			}
		}

		/// <summary>
		/// Uses TipologiaDocumento, the same enum as the linked-document type in
		/// RigaDocumentoClienteImportatore; an unset header holds the enum's zero value.
		/// </summary>
		private TipologiaDocumento mTipoDocumento;
		/// <summary>
		/// Ottiene o imposta TipoDocumento
		/// </summary>
		[DataMember]
		[Column(Name = "TipoDocumento")]
		public TipologiaDocumento TipoDocumento
		{
			get { return mTipoDocumento; }
			set
			{
				if (mTipoDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					this.RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}

		/// <summary>
		/// Plain Int32 with no range check, so any value, including a negative one, is stored and
		/// notified.
		/// </summary>
		private Int32 mPriorita;
		/// <summary>
		/// Ottiene o imposta Priorita
		/// </summary>
		[DataMember]
		[Column(Name = "Priorita")]
		public Int32 Priorita
		{
			get { return mPriorita; }
			set
			{
				if (mPriorita != value)
				{
					this.RaiseNotifyPropertyChanging("Priorita");
					mPriorita = value;
					this.RaiseNotifyPropertyChanged("Priorita");
				}
			}
		}

		private DateTime mDataEvasione;
		/// <summary>
		/// Ottiene o imposta DataEvasione
		/// </summary>
		[DataMember]
		[Column(Name = "DataEvasione")]
		public DateTime DataEvasione
		{
			get { return mDataEvasione; }
			set
			{
				// DataEvasione starts at DateTime.MinValue and is compared by ticks only, so a
				// value that differs only in Kind neither notifies nor replaces the stored one.
				if (mDataEvasione != value)
				{
					this.RaiseNotifyPropertyChanging("DataEvasione");
					mDataEvasione = value;
					this.RaiseNotifyPropertyChanged("DataEvasione");
				}
			}
		}

		private DateTime mDataDocumento;
		/// <summary>
		/// Ottiene o imposta DataDocumento
		/// </summary>
		[DataMember]		
		[Column(Name = "DataDocumento")]
		public DateTime DataDocumento
		{
			get { return mDataDocumento; }
			set
			{
				if (mDataDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					this.RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		/// <summary>
		/// Kept as text, so leading zeros such as "007" survive, and "007" versus "7" counts as a
		/// change.
		/// </summary>
		private String mNumeroDocumento;
		/// <summary>
		/// Ottiene o imposta NumeroDocumento
		/// </summary>
		[DataMember]		
		[Column(Name = "NumeroDocumento")]
		public String NumeroDocumento
		{
			get { return mNumeroDocumento; }
			set
			{
				if (mNumeroDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		/// <summary>
		/// Any string, null or empty included, is stored without a format check.
		/// </summary>
		private String mCodDivisa;
		/// <summary>
		/// Ottiene o imposta CodDivisa
		/// </summary>
		[DataMember]		
		[Column(Name = "CodDivisa")]
		public String CodDivisa
		{
			get { return mCodDivisa; }
			set
			{
				if (mCodDivisa != value)
				{
					this.RaiseNotifyPropertyChanging("CodDivisa");
					mCodDivisa = value;
					this.RaiseNotifyPropertyChanged("CodDivisa");
				}
			}
		}

		/// <summary>
		/// Defaults to false, so setting false on a new instance raises nothing.
		/// </summary>
		private Boolean mLeads;
		/// <summary>
		/// Ottiene o imposta Leads
		/// </summary>
		[DataMember]		
		[Column(Name = "Leads")]
		public Boolean Leads
		{
			get { return mLeads; }
			set
			{
				if (mLeads != value)
				{
					this.RaiseNotifyPropertyChanging("Leads");
					mLeads = value;
					this.RaiseNotifyPropertyChanged("Leads");
				}
			}
		}

		private String mRagioneSociale;
		/// <summary>
		/// Ottiene o imposta RagioneSociale
		/// </summary>
		[DataMember]
		[Column(Name = "RagioneSociale")]
		public String RagioneSociale
		{
			get { return mRagioneSociale; }
			set
			{
				if (mRagioneSociale != value)
				{
					this.RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

		private String mCodiceCIG;
		/// <summary>
		/// Unlike most neighbours, this setter calls the notify methods without the this prefix; it
		/// is the same call on the inherited members.
		/// </summary>
		[DataMember]
		[Column(Name = "CodiceCIG")]
		public String CodiceCIG
		{
			get { return mCodiceCIG; }
			set
			{
				if (mCodiceCIG != value)
				{
					RaiseNotifyPropertyChanging("CodiceCIG");
					mCodiceCIG = value;
					RaiseNotifyPropertyChanged("CodiceCIG");
				}
			}
		}

		private String mCodiceCUP;
		/// <summary>
		/// Ottiene o imposta CodiceCUP
		/// </summary>
		[DataMember]
		[Column(Name = "CodiceCUP")]
		public String CodiceCUP
		{
			get { return mCodiceCUP; }
			set
			{
				if (mCodiceCUP != value)
				{
					RaiseNotifyPropertyChanging("CodiceCUP");
					mCodiceCUP = value;
					RaiseNotifyPropertyChanged("CodiceCUP");
				}
			}
		}

		private String mReparto;
		/// <summary>
		/// Ottiene o imposta Reparto
		/// </summary>
		[DataMember]
		[Column(Name = "CodReparto")]
		public String Reparto
		{
			get { return mReparto; }
			set
			{
				if (mReparto != value)
				{
					RaiseNotifyPropertyChanging("Reparto");
					mReparto = value;
					RaiseNotifyPropertyChanged("Reparto");
				}
			}
		}

		/// <summary>
		/// Only a stored flag; nothing in this class reads it or changes how other values are set.
		/// </summary>
		private Boolean mChiusuraAValore;
		/// <summary>
		/// Ottiene o imposta la Chiusura a Valore
		/// </summary>
		[DataMember]
		[Column(Name = "ChiusuraAValore")]
		public Boolean ChiusuraAValore
		{
			get { return mChiusuraAValore; }
			set
			{
				if (mChiusuraAValore != value)
				{
					this.RaiseNotifyPropertyChanging("ChiusuraAValore");
					mChiusuraAValore = value;
					this.RaiseNotifyPropertyChanged("ChiusuraAValore");
				}
			}
		}

		/// <summary>
		/// Declared with the string keyword instead of String; both are the same type and compare
		/// the same way.
		/// </summary>
		private string mCodArea;
		/// <summary>
		/// Ottiene o imposta l'area paese per l'ordine.
		/// </summary>
		[DataMember]
		[Column(Name = "CodArea")]
		public string CodArea
		{
			get { return mCodArea; }
			set
			{
				if (mCodArea != value)
				{
					this.RaiseNotifyPropertyChanging("CodArea");
					mCodArea = value;
					this.RaiseNotifyPropertyChanged("CodArea");
				}
			}
		}

		private String mNostroRiferimento;
		/// <summary>
		/// Ottiene o imposta NostroRiferimento
		/// </summary>
		[DataMember]
		[Column(Name = "NostroRif")]
		public String NostroRiferimento
		{
			get { return mNostroRiferimento; }
			set
			{
				if (mNostroRiferimento != value)
				{
					this.RaiseNotifyPropertyChanging("NostroRiferimento");
					mNostroRiferimento = value;
					this.RaiseNotifyPropertyChanged("NostroRiferimento");
				}
			}
		}

		private String mVostroRiferimento;
		/// <summary>
		/// Ottiene o imposta VostroRiferimento
		/// </summary>
		[DataMember]
		[Column(Name = "VostroRif")]
		public String VostroRiferimento
		{
			get { return mVostroRiferimento; }
			set
			{
				if (mVostroRiferimento != value)
				{
					this.RaiseNotifyPropertyChanging("VostroRiferimento");
					mVostroRiferimento = value;
					this.RaiseNotifyPropertyChanged("VostroRiferimento");
				}
			}
		}

		/// <summary>
		/// Starts at 0 and accepts any int; nothing here checks that it refers to an existing
		/// record.
		/// </summary>
		private int mNCP_IdAnagraficaRiferimento;

		[DataMember]
		[Column(Name = "NCP_IdAnagraficaRiferimento")]
		public int NCP_IdAnagraficaRiferimento
		{
			get { return mNCP_IdAnagraficaRiferimento; }
			set
			{
				if (mNCP_IdAnagraficaRiferimento != value)
				{
					this.RaiseNotifyPropertyChanging("NCP_IdAnagraficaRiferimento");
					mNCP_IdAnagraficaRiferimento = value;
					this.RaiseNotifyPropertyChanged("NCP_IdAnagraficaRiferimento");
				}
			}
		}

		/// <summary>
		/// Stored separately from NCP_IdAnagraficaRiferimento, so the two ids may be equal or
		/// differ freely.
		/// </summary>
		private int mNCP_IdAnagraficaSpedizione;

		[DataMember]
		[Column(Name = "NCP_IdAnagraficaSpedizione")]
		public int NCP_IdAnagraficaSpedizione
		{
			get { return mNCP_IdAnagraficaSpedizione; }
			set
			{
				if (mNCP_IdAnagraficaSpedizione != value)
				{
					this.RaiseNotifyPropertyChanging("NCP_IdAnagraficaSpedizione");
					mNCP_IdAnagraficaSpedizione = value;
					this.RaiseNotifyPropertyChanged("NCP_IdAnagraficaSpedizione");
				}
			}
		}

		#endregion

		#region costruttori
		/// <summary>
		/// Protected, so only subclasses instantiate headers; it only chains to the base
		/// constructor, leaving strings null, numbers 0, dates at MinValue and flags false.
		/// </summary>
		protected TestaImportatoreCliente() : base() { }
		#endregion
	}
}
