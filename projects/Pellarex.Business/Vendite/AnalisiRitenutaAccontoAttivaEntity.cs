/*
 * Holds the selection parameters for a withholding-tax report on the sales side: a customer id, a
 * document-date range, a payment-date range, a company-name string and a TipoStampaRate value.
 * Every property is a data member and raises change notifications around its write. Only
 * IdAnagrafica declares a DataParameter record selection. The four date properties carry
 * DynamicDate defaults that together span the year.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class AnalisiRitenutaAccontoAttivaEntity : InvioMailBaseReportEntity
	{
		/// <summary>
		/// Backing fields; inside this class each one is assigned only in its property setter, so a
		/// write through the property always passes through the notification guard.
		/// </summary>
		private int mIdAnagrafica;
		private DateTime mDataDocumentoDa;
		private DateTime mDataDocumentoA;
		private DateTime mDataPagamentoDa;
		private DateTime mDataPagamentoA;
		private string mRagioneSociale;
		private TipoStampaRate mTipoStampaRate;

		/// <summary>
		/// Declared as a RecordSelections parameter matching ATTDocTeste.IdAnagrafica with Equal
		/// and IgnoreIfDefault; for an int the default that flag concerns is 0.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", Name = "IdAnagrafica", FieldName = "IdAnagrafica", IgnoreIfDefault = true, TableName = "ATTDocTeste", Operator = Operator.Equal)]
		public override int IdAnagrafica
		{
			get
			{
				return mIdAnagrafica;
			}	
			set
			{
				// The equality guard makes assigning the same value a no-op, so no events are
				// raised. When the value differs, Changing is raised before the store and Changed
				// after it, so listeners see the old value first and the new one second. Every
				// setter in these files follows this pattern.
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		/// <summary>
		/// Start of the document-date range. Its DynamicDate default is FirstDayOfYear, paired with
		/// LastDayOfYear on DataDocumentoA.
		/// </summary>
		[DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
		public DateTime DataDocumentoDa
		{
			get
			{
				return mDataDocumentoDa;
			}	
			set
			{
				if (mDataDocumentoDa != value)
				{
					RaiseNotifyPropertyChanging("DataDocumentoDa");
					mDataDocumentoDa = value;
					RaiseNotifyPropertyChanged("DataDocumentoDa");
				}
			}
		}

		[DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
		public DateTime DataDocumentoA
		{
			get
			{
				return mDataDocumentoA;
			}	
			set
			{
				if (mDataDocumentoA != value)
				{
					RaiseNotifyPropertyChanging("DataDocumentoA");
					mDataDocumentoA = value;
					RaiseNotifyPropertyChanged("DataDocumentoA");
				}
			}
		}

		/// <summary>
		/// Payment-date range start, with the same year-spanning DynamicDate defaults as the
		/// document-date range.
		/// </summary>
		[DataMember]
		[DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
		public DateTime DataPagamentoDa
		{
			get
			{
				return mDataPagamentoDa;
			}	
			set
			{
				if (mDataPagamentoDa != value)
				{
					RaiseNotifyPropertyChanging("DataPagamentoDa");
					mDataPagamentoDa = value;
					RaiseNotifyPropertyChanged("DataPagamentoDa");
				}
			}
		}

		[DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
		public DateTime DataPagamentoA
		{
			get
			{
				return mDataPagamentoA;
			}	
			set
			{
				if (mDataPagamentoA != value)
				{
					RaiseNotifyPropertyChanging("DataPagamentoA");
					mDataPagamentoA = value;
					RaiseNotifyPropertyChanged("DataPagamentoA");
				}
			}
		}

		/// <summary>
		/// The string != operator compares values, so going from null to an empty string counts as
		/// a change and raises both events.
		/// </summary>
		[DataMember]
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

		[DataMember]
		public TipoStampaRate TipoStampaRate
		{
			get
			{
				return mTipoStampaRate;
			}	
			set
			{
				if (mTipoStampaRate != value)
				{
					RaiseNotifyPropertyChanging("TipoStampaRate");
					mTipoStampaRate = value;
					RaiseNotifyPropertyChanged("TipoStampaRate");
				}
			}
		}
	}
}
