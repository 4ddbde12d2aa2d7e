using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Enum;
namespace Pellarex.Statistiche
{
/// <summary>
/// Classe di entities utilizata per la stampa dei documenti di acquisto in base all'azienda del fornitore
/// </summary>
[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
public class AcquistatoAziendaStatisticheEntity : FatturatoAcquistatoAziendaEntity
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
	public AcquistatoAziendaStatisticheEntity()
	{
		// Marks the entity as purchase family, matching the PAS tables below.
		TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
	}
	/// <summary>
	/// Tabella di testa dei documenti
	/// </summary>
	public override string TabellaTeste
	{
		get
		{
			// PAS document tables are paired with the supplier anagrafica table.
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
			// The current period runs from the first day of MeseDa to the last day of MeseA. For
			// example, MeseDa 3 and MeseA 5 cover months 3 to 5 of AnnoDa.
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
			// Both ends take AnnoDa, so MeseDa greater than MeseA puts the start after the end.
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
			// The previous period uses the same months in AnnoA, so both periods compare month by
			// month.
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
				// The comparison flag picks AcquistatoAziendaComparatoStat, otherwise
				// AcquistatoAziendaStat.
				if (TipoStampaComparata)
					ReportSources.SelectedItem = ReportSources["AcquistatoAziendaComparatoStat"];
				else
					ReportSources.SelectedItem = ReportSources["AcquistatoAziendaStat"];
			}
		}
	}	
}
}
