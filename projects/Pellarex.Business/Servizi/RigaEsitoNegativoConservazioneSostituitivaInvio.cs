/*
 * Holds the same fourteen fields as RigaEsitoNegativoConservazioneSostituitiva, with identical
 * names, types, Column names and change-checked setters. It is a separate serializable,
 * column-mapped item on AbstractTempTableItem, so a value set on one class is not seen by the
 * other.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{

	/// <summary>
	/// This class uses the same contract namespace as the other row classes, but its type name
	/// still keeps the two classes distinct as data contracts.
	/// </summary>
	[DataContract(Namespace = "http://www.vendor.example/entity")]
	public class RigaEsitoNegativoConservazioneSostituitivaInvio : AbstractTempTableItem
	{
		/// <summary>
		/// Backing fields start at their defaults (0, null, false, DateTime.MinValue) and stay
		/// there until a setter assigns a different value.
		/// </summary>
		private int mIdEsito;
		private string mNomeFile;
		private int mIdDoc;
		private string mItemName;
		private DateTime mDataDocumento;
		private DateTime mDataRegistrazione;
		private string mNumeroDocumento;
		private string mCodiceFiscale;
		private string mPartitaIva;
		private string mRagioneSociale;
		private int mAnnoFiscale;
		private bool mClasseLibera;
		private short mTipoErrore;
		private string mMessaggio;

		[DataMember]
		[Column(Name = "IdEsito")]
		public int IdEsito
		{
			get => mIdEsito;
			set
			{
				// For example, setting IdEsito to 12 on a fresh instance passes the guard because
				// 12 differs from the default 0, so both notifications fire with "IdEsito".
				if (mIdEsito != value)
				{
					RaiseNotifyPropertyChanging("IdEsito");
					mIdEsito = value;
					RaiseNotifyPropertyChanged("IdEsito");
				}
			}
		}

		[DataMember]
		[Column(Name = "NomeFile")]
		public string NomeFile
		{
			get => mNomeFile;
			set
			{
				// Assigning null to NomeFile on a fresh instance makes no call, since the field
				// already holds null.
				if (mNomeFile != value)
				{
					RaiseNotifyPropertyChanging("NomeFile");
					mNomeFile = value;
					RaiseNotifyPropertyChanged("NomeFile");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdDoc")]
		public int IdDoc
		{
			get => mIdDoc;
			set
			{
				if (mIdDoc != value)
				{
					RaiseNotifyPropertyChanging("IdDoc");
					mIdDoc = value;
					RaiseNotifyPropertyChanged("IdDoc");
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
				if (mItemName != value)
				{
					RaiseNotifyPropertyChanging("ItemName");
					mItemName = value;
					RaiseNotifyPropertyChanged("ItemName");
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
				// Assigning DateTime.MinValue on a fresh instance makes no call, and a value
				// differing only in Kind from the stored one is ignored.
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
				// NumeroDocumento is kept as text, so leading zeros or letters are preserved and
				// compared exactly.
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
		[Column(Name = "TipoErrore")]
		public short TipoErrore
		{
			get => mTipoErrore;
			set
			{
				// TipoErrore has no range check here; a fresh instance holds 0, so assigning 0
				// first raises nothing.
				if (mTipoErrore != value)
				{
					RaiseNotifyPropertyChanging("TipoErrore");
					mTipoErrore = value;
					RaiseNotifyPropertyChanged("TipoErrore");
				}
			}
		}

		[DataMember]
		[Column(Name = "Messaggio")]
		public string Messaggio
		{
			get => mMessaggio;
			set
			{
				if (mMessaggio != value)
				{
					// Changing fires before the write and Changed after it, so a handler for the
					// first call still reads the old Messaggio through the getter.
					RaiseNotifyPropertyChanging("Messaggio");
					mMessaggio = value;
					RaiseNotifyPropertyChanged("Messaggio");
				}
			}
		}
	}
}
