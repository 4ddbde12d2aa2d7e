/*
 * Selection parameters for a self-invoice form over prime-note headers: a document-date range, a
 * document-number range, a customer id and a VAT sectional. Each range pairs GreatEqual and
 * LessEqual on the same COGPrimeNoteTeste field, so both ends are included. IdAnagrafica alone
 * reads from COGPrimeNoteTesteIntra. Every property carries MapInputProperty; the range bounds
 * name a shared source property.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract]
	public class FincatoAutofatturaEntity : InvioMailBaseReportEntity
	{
		private DateTime mDataDocumentoDa;
		private DateTime mDataDocumentoA;
		private string mDaNumeroDocumento;
		private string mANumeroDocumento;
		private int mIdAnagrafica;
		private string mSezionaleIva;

		/// <summary>
		/// Does not call the base implementation, so any checks there are skipped, and it adds no
		/// messages of its own.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		/// <summary>
		/// Lower date bound, with GreatEqual, defaulting through DynamicDate to FirstDayOfMonth.
		/// Together with DataDocumentoA, which defaults to LastDayOfMonth, the default range covers
		/// the current month.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "DataDocumento", IgnoreIfDefault = true, TableName = "COGPrimeNoteTeste", Operator = Operator.GreatEqual)]
		[MapInputProperty(SourcePropertyName = "DataDocumento")]
		[DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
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

		/// <summary>
		/// The only property also declared in LocationParameters, under the name DataDocumento. Its
		/// two DataParameter attributes make it both the upper date bound and that location value.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "DataDocumento")]
		[DataParameter(Group = "RecordSelections", FieldName = "DataDocumento", IgnoreIfDefault = true, TableName = "COGPrimeNoteTeste", Operator = Operator.LessEqual)]
		[MapInputProperty(SourcePropertyName = "DataDocumento")]
		[DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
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
		/// Capped at 20 characters by StringLen. It pairs with ANumeroDocumento on the same
		/// NumeroDocumento field to form a number range with both ends included.
		/// </summary>
		[DataMember]
		[StringLen(20)]
		[DataParameter(Group = "RecordSelections", FieldName = "NumeroDocumento", IgnoreIfDefault = true, TableName = "COGPrimeNoteTeste", Operator = Operator.GreatEqual)]
		[MapInputProperty(SourcePropertyName = "NumeroDocumento")]
		public string DaNumeroDocumento
		{
			get
			{
				return mDaNumeroDocumento;
			}
			set
			{
				if (mDaNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("DaNumeroDocumento");
					mDaNumeroDocumento = value;
					RaiseNotifyPropertyChanged("DaNumeroDocumento");
				}
			}
		}

		[DataMember]
		[StringLen(20)]
		[DataParameter(Group = "RecordSelections", FieldName = "NumeroDocumento", IgnoreIfDefault = true, TableName = "COGPrimeNoteTeste", Operator = Operator.LessEqual)]
		[MapInputProperty(SourcePropertyName = "NumeroDocumento")]
		public string ANumeroDocumento
		{
			get
			{
				return mANumeroDocumento;
			}
			set
			{
				if (mANumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("ANumeroDocumento");
					mANumeroDocumento = value;
					RaiseNotifyPropertyChanged("ANumeroDocumento");
				}
			}
		}

		/// <summary>
		/// Filters with Equal on COGPrimeNoteTesteIntra, rather than on the COGPrimeNoteTeste table
		/// that the other selections use.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "IdAnagrafica", IgnoreIfDefault = true, TableName = "COGPrimeNoteTesteIntra", Operator = Operator.Equal)]
		[MapInputProperty]
		public override int IdAnagrafica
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

		/// <summary>
		/// Equal match on COGPrimeNoteTeste.SezionaleIva; null is the string default that
		/// IgnoreIfDefault concerns.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "SezionaleIva", IgnoreIfDefault = true, TableName = "COGPrimeNoteTeste", Operator = Operator.Equal)]
		[MapInputProperty]
		public string SezionaleIva
		{
			get
			{
				return mSezionaleIva;
			}
			set
			{
				if (mSezionaleIva != value)
				{
					RaiseNotifyPropertyChanging("SezionaleIva");
					mSezionaleIva = value;
					RaiseNotifyPropertyChanged("SezionaleIva");
				}
			}
		}
	}
}
