using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Enum;
namespace Pellarex.Statistiche
{
/// <summary>
/// Classe di entities per la stampa dei documenti in base all'area
/// </summary>
[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
public class FatturatoAreaStatisticheEntity : FatturatoAcquistatoEntity
{
/// <summary>
/// Backing fields are written only through the setters, which notify around each real change.
/// </summary>
private bool mTipoStampaComparata;
private string mAreaDa;
private string mAreaA;
private bool mOrdinatoPerArea;
private bool mOrdinatoPerFatturato;

#region Tabelle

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
    // The client table is returned both here and by TabellaAnagraficaClienti.
    return "STDAnagraficaClienti";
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
//-----------------------------------------------------------------------
#endregion

	protected override void OnIsValid(MessageList messageList)
	{
		// The base checks run before the area bounds are filled in, so they see the values as
		// entered.
		base.OnIsValid(messageList);

		// A single area bound becomes an exact match. If AreaDa is blank and AreaA is "N1", the
		// filter becomes CodArea between "N1" and "N1". Whitespace-only counts as blank. When both
		// bounds are blank or both are set, nothing changes.
		if (string.IsNullOrWhiteSpace(AreaDa) && !string.IsNullOrWhiteSpace(AreaA))
		{
			// Assigning through the property raises change notifications during validation.
			AreaDa = AreaA;
		}
		else if (!string.IsNullOrWhiteSpace(AreaDa) && string.IsNullOrWhiteSpace(AreaA))
			AreaA = AreaDa;
	}

#region Filtri
	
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
    // Both ends of the current period take AnnoDa, so MeseDa greater than MeseA puts the start
    // after the end.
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
    // The previous period uses the same months in AnnoA, so the two periods compare month by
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
	/// Codice dell'Area del documento
	/// </summary>
	[DataMember]
	[DataParameter(Group = "RecordSelections", TableName = "TESTA", FieldName = "CodArea", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
	[StringLen(10)]
	public string AreaDa
	{
		// The lower bound on CodArea is limited to 10 characters. If it is filled alone, OnIsValid
		// copies it into AreaA.
		get
		{
			return mAreaDa;
		}
		set
		{
			if (mAreaDa != value)
			{
				RaiseNotifyPropertyChanging("AreaDa");
				mAreaDa = value;
				RaiseNotifyPropertyChanged("AreaDa");
			}
		}
	}
	/// <summary>
	/// Codice dell'Area del documento
	/// </summary>
	[DataMember]
	[DataParameter(Group = "RecordSelections", TableName = "TESTA", FieldName = "CodArea", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
	[StringLen(10)]
	public string AreaA
	{
		// The upper bound on CodArea. If it is filled alone, OnIsValid copies it into AreaDa.
		get
		{
			return mAreaA;
		}
		set
		{
			if (mAreaA != value)
			{
				RaiseNotifyPropertyChanging("AreaA");
				mAreaA = value;
				RaiseNotifyPropertyChanged("AreaA");
			}
		}
	}
	/// <summary>
	/// Indica se l'ordinamento deve essere fatto in base all'Area
	/// </summary>
	[DataMember]
	public bool OrdinatoPerArea
	{
		get
		{
			return mOrdinatoPerArea;
		}
		set
		{
			if (mOrdinatoPerArea != value)
			{
				RaiseNotifyPropertyChanging("OrdinatoPerArea");
				mOrdinatoPerArea = value;
				RaiseNotifyPropertyChanged("OrdinatoPerArea");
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
		// The base runs first, so ReportSources is filled before a layout is picked.
		base.FetchReportSource(propertyName);
		if (ReportSources != null && ReportSources.Count > 0)
		{
			// Only a layout reload or a change of the comparison flag reselects. Other changes
			// keep the layout already chosen.
			if (propertyName == "ReportSources" || propertyName == "TipoStampaComparata")
			{
				// The comparison flag picks FatturatoAreaComparatoStat, otherwise
				// FatturatoAreaStat.
				if (TipoStampaComparata)
					ReportSources.SelectedItem = ReportSources["FatturatoAreaComparatoStat"];
				else
					ReportSources.SelectedItem = ReportSources["FatturatoAreaStat"];
			}
		}
	}	
}
}
