using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Enum;
namespace Pellarex.Statistiche 
	{ 
		/// <summary>
		/// Classe di entities per la stampa dei documenti in base alla regione
		/// </summary>
		[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
		public class FatturatoRegioneStatisticheEntity : FatturatoAcquistatoEntity
		{
		/// <summary>
		/// Backing fields are written only through the setters below, which notify around each real
		/// change.
		/// </summary>
		private bool mTipoStampaComparata;
		private int mAnagraficaAgente;
		private string mRegioneDa;
		private string mRegioneA;
		/// <summary>
		/// Tabella di testa dei documenti
		/// </summary>
		public override string TabellaTeste
		{
			get
			{
				return "ATTDocTeste";
			}
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Tabella di riga dei documenti
		/// </summary>
		public override string TabellaRighe
		{
			get
			{
				return "ATTDocRighe";
			}
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Tabella di coda dei documenti
		/// </summary>
		public override string TabellaCoda
		{
			get
			{
				return "ATTDocCoda";
			}
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Tabella delle anagrafiche dei documenti
		/// </summary>
		public override string TabellaAnagrafiche
		{
			get
			{
				// Here the anagrafica table is the client table itself.
				return "STDAnagraficaClienti";
			}
		}
		//-----------------------------------------------------------------------
			/// <summary>
		/// Controlla la validità dell'entità
		/// </summary>
		/// <param name="messageList"></param>
		protected override void OnIsValid(MessageList messageList)
		{

		}
		//-------------------------------------------------------
		// Proprietà
		//-------------------------------------------------------
		/// <summary>
		/// indica se è stato selezionato il tipo di stampa comparata
		/// </summary>
		[DataMember]
			public bool TipoStampaComparata
			{
				get
				{
					return mTipoStampaComparata;
				}
				set
				{
					if (mTipoStampaComparata != value)
					{
						RaiseNotifyPropertyChanging("TipoStampaComparata");
						mTipoStampaComparata = value;
						RaiseNotifyPropertyChanged("TipoStampaComparata");
					}
				}
			}
			/// <summary>
			/// Id dell'agente dell'anagrafica
			/// </summary>
			[DataMember]
			[DataParameter(Group = "RecordSelections", TableName = "TESTA", FieldName = "IdAgente", Operator = Operator.Equal, IgnoreIfDefault = true)]
			   public int AnagraficaAgenti
			   {
				   // This filters on IdAgente of the document head. IgnoreIfDefault is set, so 0
				   // adds no agent condition.
				   get
				   {
				   	return mAnagraficaAgente;
				   }
				   set
				   {
				   	if (mAnagraficaAgente != value)
				   	{
				   		RaiseNotifyPropertyChanging("AnagraficaAgente");
				   		mAnagraficaAgente = value;
				   		RaiseNotifyPropertyChanged("AnagraficaAgente");
				   	}
				   }
			   }
			/// <summary>
			/// Codice della Regione del documento
			/// </summary>
			[DataMember]
			[DataParameter(Group = "RecordSelections", TableName = "TESTA", FieldName = "CodRegione", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
			public string RegioneDa
			{
				// This is the lower string bound on CodRegione. Null, the default, leaves the
				// lower end open. A missing bound is not filled from the other one, so RegioneDa
				// alone selects every region from it onward.
				get
				{
					return mRegioneDa;
				}
				set
				{
					if (mRegioneDa != value)
					{
						RaiseNotifyPropertyChanging("RegioneDa");
						mRegioneDa = value;
						RaiseNotifyPropertyChanged("RegioneDa");
					}
				}
			}
			/// <summary>
			/// Codice della Regione del documento
			/// </summary>
			[DataMember]
			[DataParameter(Group = "RecordSelections", TableName = "TESTA", FieldName = "CodRegione", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
			public string RegioneA
			{
				// This is the upper string bound on CodRegione. Codes compare as text, so "10"
				// sorts before "9".
				get
				{
					return mRegioneA;
				}
				set
				{
					if (mRegioneA != value)
					{
						RaiseNotifyPropertyChanging("RegioneA");
						mRegioneA = value;
						RaiseNotifyPropertyChanged("RegioneA");
					}
				}
			}
		protected override void FetchReportSource(string propertyName)
		{
			// The base runs first, so ReportSources is filled before a layout is picked from it.
			base.FetchReportSource(propertyName);
			// With no layouts loaded nothing is selected.
			if (ReportSources != null && ReportSources.Count > 0)
			{
				// Besides a layout reload and the comparison flag, a change to
				// DettaglioSpedizioneMerce also reselects the layout.
				if (propertyName == "ReportSources" || propertyName == "TipoStampaComparata" || propertyName == "DettaglioSpedizioneMerce")
				{
					// The comparison flag picks FatturatoRegioneComparatoStat, otherwise
					// FatturatoRegioneStat.
					if (TipoStampaComparata)
						ReportSources.SelectedItem = ReportSources["FatturatoRegioneComparatoStat"];
					else
						ReportSources.SelectedItem = ReportSources["FatturatoRegioneStat"];
				}
			}
		}	
	}
}
