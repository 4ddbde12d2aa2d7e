/*
 * Holds the input parameters of a per-agent turnover report as a serializable data contract
 * derived from InvioMailBaseReportEntity. Each property has a private backing field. Its setter
 * works only when the new value differs: it raises RaiseNotifyPropertyChanging, stores the value,
 * then raises RaiseNotifyPropertyChanged, so a listener sees the old value during the first event
 * and the new one during the second. The DataParameter attributes declare, for each filter
 * property, a selection in the RecordSelections group with a table, a field, a comparison operator
 * and IgnoreIfDefault set. Validation adds nothing to the base class.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Agenti
{
	// meta:resource:file=FatturatoPerAgenteEntity.resx
	/// <summary>Entity di business per la gestione dei dati richiesti in immissione nel report Elenco.</summary>
	/// <remarks>
	/// Sono presenti tutte le proprietà per impostare l'elenco di dati visualizzato. Sono presenti anche alcune informazioni descrittive
	/// del report.
	/// </remarks>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class FatturatoPerAgenteEntity : InvioMailBaseReportEntity
	{
		// meta:resource:property=IdAnagrafica.displayname=CodiceCliente
		private int mIdAnagrafica;
		/// <summary>
		/// Overrides the base IdAnagrafica with its own backing field, but carries no
		/// DataParameter, so it declares no selection of its own.
		/// </summary>
		[DataMember]
		public override int IdAnagrafica
		{
			get
			{
				return this.mIdAnagrafica;
			}
			set
			{
				// Assigning the value already held raises neither event: setting 5 twice fires the
				// changing/changed pair only on the first call.
				if (this.mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging( "IdAnagrafica" );
					this.mIdAnagrafica = value;
					RaiseNotifyPropertyChanged( "IdAnagrafica" );
				}
			}
		}

		// meta:resource:property=RagioneSociale.displayname=RagioneSociale
		private string mRagioneSociale;
		/// <summary>
		/// RagioneSociale is limited by StringLen to 80 characters and has no DataParameter, so it
		/// declares no selection.
		/// </summary>
		[DataMember]
		[StringLen( 80 )]
		public string RagioneSociale
		{
			get
			{
				return this.mRagioneSociale;
			}
			set
			{
				if (this.mRagioneSociale != value)
				{
					RaiseNotifyPropertyChanging( "RagioneSociale" );
					this.mRagioneSociale = value;
					RaiseNotifyPropertyChanged( "RagioneSociale" );
				}
			}
		}

		// meta:resource:property=DaData.displayname=DaData
		private DateTime mDaDataRegistrazione;
		/// <summary>
		/// Lower bound of the registration-date range. It is a GreatEqual selection on
		/// ATTDocTeste.DataRegistrazione named DataRegistrazioneDa, with a DynamicDate default of
		/// FirstDayOfMonth. Its pair ADataRegistrazione uses LessEqual and LastDayOfMonth on the
		/// same field, so both ends of the range are inclusive.
		/// </summary>
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
			Operator = Operator.GreatEqual,
			TableName = "ATTDocTeste", 
			FieldName = "DataRegistrazione",
			Name = "DataRegistrazioneDa",
            IgnoreIfDefault = true)]
		[DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
		public DateTime DaDataRegistrazione
		{
			get 
			{
				return this.mDaDataRegistrazione; 
			}
			set
			{
				if (this.mDaDataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging( "DaDataRegistrazione" );
					this.mDaDataRegistrazione = value;
					RaiseNotifyPropertyChanged( "DaDataRegistrazione" );
				}
			}
		}

		// meta:resource:property=ADataRegistrazione.displayname=ADataRegistrazione
		private DateTime mADataRegistrazione;
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
			Operator = Operator.LessEqual,
			TableName = "ATTDocTeste", 
			FieldName = "DataRegistrazione",
			Name = "DataRegistrazioneA",
            IgnoreIfDefault = true)]
		[DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
		public DateTime ADataRegistrazione
		{
			get
			{
				return this.mADataRegistrazione;
			}
			set
			{
				if (this.mADataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging( "ADataRegistrazione" );
					this.mADataRegistrazione = value;
					RaiseNotifyPropertyChanged( "ADataRegistrazione" );
				}
			}
		}

		// meta:resource:property=DaData.displayname=DaData
		private DateTime mDaDataDocumento;
		/// <summary>
		/// The document-date pair mirrors the registration-date pair on ATTDocTeste.DataDocumento,
		/// but it declares no DynamicDate default, so it starts from whatever value it is given.
		/// </summary>
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
			Operator = Operator.GreatEqual,
			TableName = "ATTDocTeste", 
			FieldName = "DataDocumento",
			Name = "DataDocumentoDa",
            IgnoreIfDefault = true)]
		public DateTime DaDataDocumento
		{
			get 
			{
				return this.mDaDataDocumento; 
			}
			set
			{
				if (this.mDaDataDocumento != value)
				{
					RaiseNotifyPropertyChanging( "DaDataDocumento" );
					this.mDaDataDocumento = value;
					RaiseNotifyPropertyChanged( "DaDataDocumento" );
				}
			}
		}

		private DateTime mADataDocumento;
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
			Operator = Operator.LessEqual,
			TableName = "ATTDocTeste", 
			FieldName = "DataDocumento",
			Name = "DataDocumentoA",
            IgnoreIfDefault = true)]
		public DateTime ADataDocumento
		{
			get
			{
				return this.mADataDocumento;
			}
			set
			{
				if (this.mADataDocumento != value)
				{
					RaiseNotifyPropertyChanging( "ADataDocumento" );
					this.mADataDocumento = value;
					RaiseNotifyPropertyChanged( "ADataDocumento" );
				}
			}
		}

		private string mArea;
		/// <summary>
		/// Area and CategoriaAnagrafica are exact-match (Equal) selections limited to 10
		/// characters, and neither gives a Name. Area reads ATTDocTeste.CodArea, while the category
		/// reads STDAnagraficaClienti.CodCatCliente, a different table.
		/// </summary>
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
            Operator = Operator.Equal,
			TableName = "ATTDocTeste", 
			FieldName = "CodArea",
            IgnoreIfDefault = true)]
		[StringLen( 10 )]
		public string Area
		{
			get 
			{
				return this.mArea; 
			}
			set
			{
				if (this.mArea != value)
				{
					RaiseNotifyPropertyChanging( "Area" );
					this.mArea = value;
					RaiseNotifyPropertyChanged( "Area" );
				}
			}
		}

		// meta:resource:property=CategoriaAnagrafica.displayname=CategoriaAnagrafica
		private string mCategoriaAnagrafica;
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
            Operator = Operator.Equal,
			TableName = "STDAnagraficaClienti",
			FieldName = "CodCatCliente",
            IgnoreIfDefault = true
        )]
		[StringLen( 10 )]
		public string CategoriaAnagrafica
		{
			get 
			{
				return this.mCategoriaAnagrafica; 
			}
			set
			{
				if (this.mCategoriaAnagrafica != value)
				{
					RaiseNotifyPropertyChanging( "CategoriaAnagrafica" );
					this.mCategoriaAnagrafica = value;
					RaiseNotifyPropertyChanged( "CategoriaAnagrafica" );
				}
			}
		}

		/// <summary>
		/// This flag has no DataParameter, so it declares no selection.
		/// </summary>
		private bool mIncludiFattureNumerate;
		/// <summary>Indica se devono essere incluse le fatture numerate.</summary>
		[DataMember]
		public bool IncludiFattureNumerate
		{
			get
			{
				return this.mIncludiFattureNumerate;
			}
			set
			{
				if (this.mIncludiFattureNumerate != value)
				{
					RaiseNotifyPropertyChanging( "IncludiFattureNumerate" );
					this.mIncludiFattureNumerate = value;
					RaiseNotifyPropertyChanged( "IncludiFattureNumerate" );
				}
			}
		}

		/// <summary>
		/// Only defers to the base validation. No check here ties the start and end of either date
		/// range together, so a start later than its end is not reported by this class.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
            base.OnIsValid(messageList);
		}
	}

}
