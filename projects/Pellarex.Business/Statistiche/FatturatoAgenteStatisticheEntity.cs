using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Enum;
namespace Pellarex.Statistiche
{
/// <summary>
/// Classe di entities per la stampa dei documenti in base agli agenti
/// </summary>
[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
public class FatturatoAgenteStatisticheEntity : FatturatoAcquistatoEntity
{
/// <summary>
/// Backing fields are changed only through the property setters, which raise Changing and Changed
/// around each real change.
/// </summary>
private bool mTipoStampaComparata;
private int mAgente;
private string mRagioneSocialeAgente;
private bool mOrdinatoPerAgente;
private bool mOrdinatoPerFatturato;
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
/// Tabella delle anagrafiche
/// </summary>
public override string TabellaAnagrafiche
{
get
{
    // This returns the generic anagrafica table, where the region and area entities return the
    // client table. The client table is exposed separately through TabellaAnagraficaClienti.
    return "STDAnagrafiche";
}
}
//-----------------------------------------------------------------------
/// <summary>
/// Tabella delle anagrafiche dei clienti
/// </summary>
public string TabellaAnagraficaClienti
{
get
{
    return "STDAnagraficaClienti";
}
}
//---------------------------------------------------------
/// <summary>
/// Data di inizio dell'ultimo periodo di interesse dell'estrazione
/// </summary>
[DataParameter(Name = "DataRegistrazioneDa", TableName = "TESTA", FieldName = "DataRegistrazione", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
public DateTime PeriodoDa
{
get
{
    // The current period runs from the first day of MeseDa to the last day of MeseA. For example,
    // MeseDa 3 and MeseA 5 cover months 3 to 5 of AnnoDa.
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
    // Both ends of the current period take AnnoDa. A range that crosses the year end cannot be
    // expressed: MeseDa 11 with MeseA 2 puts the start after the end.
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
    // The previous period uses the same months in AnnoA, so the two periods line up month by
    // month. MeseDa 3 and MeseA 5 give months 3 to 5 of AnnoA.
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
    // The end of the previous period also takes AnnoA, so both ends of this range share one year.
    return DateUtility.UltimoGiornoMese(MeseA , AnnoA);
}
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
			// Equal values are skipped, so no notification fires when nothing changes.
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
	[DataParameter(Group = "RecordSelections", TableName = "ANAGRAFICA", FieldName = "IdAnagrafica", Operator = Operator.Equal, IgnoreIfDefault = true)]
	public int Agente
	{
		// The agent id is matched against IdAnagrafica of the anagrafica table, not a field of the
		// document head. IgnoreIfDefault is set, so 0 adds no agent condition.
		get
		{
			return mAgente;
		}
		set
		{
			if (mAgente != value)
			{
				RaiseNotifyPropertyChanging("Agente");
				mAgente = value;
				RaiseNotifyPropertyChanged("Agente");
			}
		}
	}
	/// <summary>
	/// Indica la ragione sociale dell'agente
	/// </summary>
	[DataMember]
	[StringLen(80)]
	public string RagioneSocialeAgente
	{
		get
		{
			return mRagioneSocialeAgente;
		}
		set
		{
			if (mRagioneSocialeAgente != value)
			{
				RaiseNotifyPropertyChanging("RagioneSocialeAgente");
				mRagioneSocialeAgente = value;
				RaiseNotifyPropertyChanged("RagioneSocialeAgente");
			}
		}
	}
	/// <summary>
	/// Indica se l'ordinamento deve essere fatto in base al agente
	/// </summary>
	[DataMember]
	public bool OrdinatoPerAgente
	{
		get
		{
			return mOrdinatoPerAgente;
		}
		set
		{
			if (mOrdinatoPerAgente != value)
			{
				RaiseNotifyPropertyChanging("OrdinatoPerAgente");
				mOrdinatoPerAgente = value;
				RaiseNotifyPropertyChanged("OrdinatoPerAgente");
			}
		}
	}
	/// <summary>
	/// Indica se l'ordinamento deve essere fatto in base al fatturato
	/// </summary>
	[DataMember]
	public bool OrdinatoPerFatturato
	{
		get
		{
			return mOrdinatoPerFatturato;
		}
		set
		{
			if (mOrdinatoPerFatturato != value)
			{
				RaiseNotifyPropertyChanging("OrdinatoPerFatturato");
				mOrdinatoPerFatturato = value;
				RaiseNotifyPropertyChanged("OrdinatoPerFatturato");
			}
		}
	}
	/// <summary>
	/// Carica il report di stampa appropriato alle caratteristiche dell'entità
	/// </summary>
	/// <param name="propertyName">Il nome della proprietà su cui è stato eseguito l'update</param>
	protected override void FetchReportSource(string propertyName)
	{
		// The base runs first, so ReportSources is filled before a layout is picked from it.
		base.FetchReportSource(propertyName);
		// With no layouts loaded there is nothing to select, and the current selection is left as
		// it is.
		if (ReportSources != null && ReportSources.Count > 0)
		{
			// Only a reload of the layouts or a change of the comparison flag reselects. Other
			// property changes keep the layout already chosen.
			if (propertyName == "ReportSources" || propertyName == "TipoStampaComparata")
			{
				// The comparison flag picks the FatturatoAgenteComparatoStat layout, otherwise
				// FatturatoAgenteStat. Both are looked up by key in ReportSources.
				if (TipoStampaComparata)
					ReportSources.SelectedItem = ReportSources["FatturatoAgenteComparatoStat"];
				else
					ReportSources.SelectedItem = ReportSources["FatturatoAgenteStat"];
			}
		}
	}	
}
}
