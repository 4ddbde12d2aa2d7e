/*
 * Describes one row of a temporary table of offers, with each property bound by Column to a table
 * column and marked DataMember. Setters follow a compare, notify changing, store, notify changed
 * order, so only real changes raise events. String properties compare with the string != operator,
 * which checks contents, so assigning equal text from another instance stays silent.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
namespace Pellarex.Vendite
{
	public class SelezioneManutenzioneStatoOfferte : AbstractTempTableItem
	{
		private int mIdDoc;
		[DataMember]
		[Column(Name = "IdDoc")]
		public int IdDoc
		{
			get
			{
				return mIdDoc;

			}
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

		/// <summary>
		/// DateTime values compare by ticks, so two dates with the same ticks raise no events even
		/// if their Kind differs.
		/// </summary>
		private DateTime mDataDocumento;
		[DataMember]
		[Column(Name = "DataDocumento")]
		public DateTime DataDocumento
		{
			get
			{
				return mDataDocumento;

			}
			set
			{
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		private DateTime mDataFineValidita;
		[DataMember]
		[Column(Name = "DataFineValidita")]
		public DateTime DataFineValidita
		{
			get
			{
				return mDataFineValidita;

			}
			set
			{
				if (mDataFineValidita != value)
				{
					RaiseNotifyPropertyChanging("DataFineValidita");
					mDataFineValidita = value;
					RaiseNotifyPropertyChanged("DataFineValidita");
				}
			}
		}

		/// <summary>
		/// NumeroDocumento is text, like the number range bounds on ManutenzioneStatoOfferteEntity.
		/// </summary>
		private string mNumeroDocumento;
		[DataMember]
		[Column(Name = "NumeroDocumento")]
		public string NumeroDocumento
		{
			get
			{
				return mNumeroDocumento;

			}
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

		/// <summary>
		/// The column name CodDivisa differs from the property name Divisa. The mapping follows the
		/// Column Name, while events follow the property name.
		/// </summary>
		private string mDivisa;
		[DataMember]
		[Column(Name = "CodDivisa")]
		public string Divisa
		{
			get
			{
				return mDivisa;

			}
			set
			{
				if (mDivisa != value)
				{
					RaiseNotifyPropertyChanging("Divisa");
					mDivisa = value;
					RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}

		/// <summary>
		/// Unlike the Leads flag on ManutenzioneStatoOfferteEntity, this one is a DataMember and is
		/// mapped to a column.
		/// </summary>
		private Boolean mLeads;
		[DataMember]
		[Column(Name = "Leads")]
		public Boolean Leads
		{
			get
			{
				return mLeads;

			}
			set
			{
				if (mLeads != value)
				{
					RaiseNotifyPropertyChanging("Leads");
					mLeads = value;
					RaiseNotifyPropertyChanged("Leads");
				}
			}
		}

		private int mIdAnagrafica;
		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get
			{
				return mIdAnagrafica;

			}
			set
			{
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");	
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		private string mRagioneSociale;
		[DataMember]
		[Column(Name = "RagioneSociale")]
		public string RagioneSociale
		{
			get
			{
				return mRagioneSociale;

			}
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

		/// <summary>
		/// The numeric state is read from column IdStatoOfferta, while its text comes separately
		/// through DescrizioneStatoOfferta, and setting one does not update the other.
		/// </summary>
		private int mStatoOfferta;
		[DataMember]
		[Column(Name = "IdStatoOfferta")]
		public int StatoOfferta
		{
			get
			{
				return mStatoOfferta;

			}
			set
			{
				if (mStatoOfferta != value)
				{
					RaiseNotifyPropertyChanging("StatoOfferta");
					mStatoOfferta = value;
					RaiseNotifyPropertyChanged("StatoOfferta");
				}
			}
		}

		private string mDescrizioneStatoOfferta;
		[DataMember]
		[Column(Name = "DescrizioneStatoOfferta")]
		public string DescrizioneStatoOfferta
		{
			get
			{
				return mDescrizioneStatoOfferta;

			}
			set
			{
				if (mDescrizioneStatoOfferta != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneStatoOfferta");
					mDescrizioneStatoOfferta = value;
					RaiseNotifyPropertyChanged("DescrizioneStatoOfferta");
				}
			}
		}
	}
}
