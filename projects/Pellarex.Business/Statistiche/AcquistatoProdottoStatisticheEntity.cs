using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Enum;
namespace Pellarex.Statistiche 
	{ 
		/// <summary>
		/// Classe di entities utilizata per la stampa delle righe degli ordini in base agli articoli
		/// </summary>
		[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
		public class AcquistatoProdottoStatisticheEntity : FatturatoAcquistatoProdottoEntity
		{
		/// <summary>
		/// Written only through TipoStampaComparata, which notifies only on a real change.
		/// </summary>
		private bool mTipoStampaComparata;
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);
		}
		/// <summary>
		/// Costruttore per la classe di entities
		/// </summary>
		public AcquistatoProdottoStatisticheEntity()
		{
			// Marks the entity as purchase family. The sales product entity sets no family in a
			// constructor of its own.
			TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
		}
		/// <summary>
		/// Tabella di testa dei documenti
		/// </summary>
		public override string TabellaTeste
		{
			get
			{
				// PAS tables are read here, paired with the supplier anagrafica table, where the
				// sales product entity reads ATT tables with clients.
				return "PASDocTeste";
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
				return "PASDocRighe";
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
				return "PASDocCoda";
			}
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Tabella delle anagrafiche dei fornitori
		/// </summary>
		public override string TabellaAnagrafiche
		{
			get
			{
				return "STDAnagraficaFornitori";
			}
		}
		
		#region Filtri Dettaglio
		
		//---------------------------------------------------------
		/// <summary>
		/// Data di inizio dell'ultimo periodo di interesse dell'estrazione
		/// </summary>
		[DataParameter(Name = "DataRegistrazioneDa", TableName = "TESTA", FieldName = "DataRegistrazione", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
		public DateTime PeriodoDa
		{
			get
			{
				// The current period runs from the first day of MeseDa to the last day of MeseA.
				// For example, MeseDa 3 and MeseA 5 cover months 3 to 5 of AnnoDa.
				return DateUtility.PrimoGiornoMese(MeseDa , AnnoDa);
			}
		}
		//---------------------------------------------------------
		/// <summary>
		/// Data di fine dell'ultimo periodo di interesse dell'estrazione
		/// </summary>
		[DataParameter(Name = "DataRegistrazioneA", TableName = "TESTA", FieldName = "DataRegistrazione", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
		public DateTime PeriodoA
		{
			get
			{
				// Both ends take AnnoDa, so MeseDa 11 with MeseA 2 puts the start after the end.
				return DateUtility.UltimoGiornoMese(MeseA , AnnoDa);
			}
		}
		//---------------------------------------------------------
		/// <summary>
		/// Data di inizio del periodo precedente di interesse dell'estrazione
		/// </summary>
		[DataParameter(Name = "DataRegistrazioneDa", TableName = "TESTA", FieldName = "DataRegistrazione", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
		public DateTime PeriodoDaPrec
		{
			get
			{
				// The previous period uses the same months in AnnoA. MeseDa 3 and MeseA 5 give
				// months 3 to 5 of AnnoA.
				return DateUtility.PrimoGiornoMese(MeseDa , AnnoA);
			}
		}
		//---------------------------------------------------------
		/// <summary>
		/// Data di fine del periodo precedente di interesse dell'estrazione
		/// </summary>
		[DataParameter(Name = "DataRegistrazioneA", TableName = "TESTA", FieldName = "DataRegistrazione", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
		public DateTime PeriodoAPrec
		{
			get
			{
				// The end of the previous period also takes AnnoA.
				return DateUtility.UltimoGiornoMese(MeseA , AnnoA);
			}
		}
		
		#endregion
		
		#region Proprieta
		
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
		#endregion
		/// <summary>
		/// Carica il report di stampa appropriato alle caratteristiche dell'entità
		/// </summary>
		/// <param name="propertyName">Il nome della proprietà su cui è stato eseguito l'update</param>
		protected override void FetchReportSource(string propertyName)
		{
			// The base runs first, so ReportSources is filled before a layout is picked.
			base.FetchReportSource(propertyName);
			// With no layouts loaded nothing is selected.
			if (ReportSources != null && ReportSources.Count > 0)
			{
				// Only a layout reload or a change of the comparison flag reselects.
				if (propertyName == "ReportSources" || propertyName == "TipoStampaComparata")
				{
					// The comparison flag picks AcquistatoProdottoComparatoStat, otherwise
					// AcquistatoProdottoStat.
					if (TipoStampaComparata)
						ReportSources.SelectedItem = ReportSources["AcquistatoProdottoComparatoStat"];
					else
						ReportSources.SelectedItem = ReportSources["AcquistatoProdottoStat"];
				}
			}
		}	
		}
	}
