/*
 * Report parameters for listing documents of type OffertaDiVendita. The class adds document and
 * offer state filters, an open-documents flag and an IsLeads switch. IsLeads selects which
 * customer registry table AnagraficaTableName reports. Both state properties are declared as
 * RecordSelections parameters.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ElencoOffertaDiVenditaReportEntity : ElencoDocumentiEmessiReportEntity
	{
		private int mStatoDocumento;
		private int mStatoOfferta;
		private bool mSoloDocumentiAperti;

		[DataMember]
		public bool IsLeads { get; set; }

		/// <summary>
		/// Computed on every read: IsLeads true gives CRMAnagraficaClienti, false gives
		/// STDAnagraficaClienti. It is not a data member, so only IsLeads is serialized, and the
		/// table name is recomputed from it on the other side.
		/// </summary>
		public override string AnagraficaTableName
		{
			get
			{
				if (IsLeads)
                    return "CRMAnagraficaClienti";

				return "STDAnagraficaClienti";
            }	
		}

		public ElencoOffertaDiVenditaReportEntity()
		{
			// Set after base construction, so new instances start on the offer document type.
			base.TipoDocumento = TipologiaDocumento.OffertaDiVendita;
		}

		/// <summary>
		/// Matches the Emesso field of TESTA with Equal; with IgnoreIfDefault, the int default 0 is
		/// the value that flag concerns.
		/// </summary>
		[DataMember]
		[DataParameter(FieldName = "Emesso", Group = "RecordSelections", IgnoreIfDefault = true, Name = "Emesso", TableName = "TESTA", Operator = Operator.Equal)]
		public int StatoDocumento
		{
			get
			{
				return mStatoDocumento;
			}
			set
			{
				if (mStatoDocumento != value)
				{
					RaiseNotifyPropertyChanging("StatoDocumento");
					mStatoDocumento = value;
					RaiseNotifyPropertyChanged("StatoDocumento");
				}
			}
		}

		/// <summary>
		/// Matches IdStatoOfferta in ATTDocOfferte; unlike StatoDocumento, no Operator is given.
		/// </summary>
		[DataMember]
		[DataParameter(FieldName = "IdStatoOfferta", Group = "RecordSelections", IgnoreIfDefault = true, Name = "IdStatoOfferta", TableName = "ATTDocOfferte")]
		[StringLen(10)]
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

		[DataMember]
		public bool SoloDocumentiAperti
		{
			get
			{
				return mSoloDocumentiAperti;
			}
			set
			{
				if (mSoloDocumentiAperti != value)
				{
					RaiseNotifyPropertyChanging("SoloDocumentiAperti");
					mSoloDocumentiAperti = value;
					RaiseNotifyPropertyChanged("SoloDocumentiAperti");
				}
			}
		}
	}
}
