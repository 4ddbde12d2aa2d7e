/*
 * Holds the settings and working data of a multi-step wizard that posts distinte to accounting.
 * The data covers filter ranges, posting dates, fixing values, the accounting reason and section,
 * and four temporary tables: distinte to post, prime note to generate, those posted and those with
 * a negative outcome. Each notifying setter compares the new value with the stored one. Only on a
 * difference does it raise a changing notification, store the value and raise a changed
 * notification, so reassigning an equal value stays silent. The company accounting parameters must
 * be supplied through SetParametriAziendaContabili before GestioneInfragruppo or
 * AssegnaSezionaleContabile read them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Serialized as a data contract, so only members marked DataMember travel with the entity; a
    /// new field needs the attribute to survive serialization.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ContabilizzazioneDistinteEntity : AbstractWizardEntity
    {
	#region Variables
	/// <summary>
	/// Backing fields for the notifying properties below; assign them through the properties so
	/// that change notifications fire.
	/// </summary>
	TipoDistintaDaContabilizzare mTipoDistintaContabilizzare;
	DateTime mDallaDataDistinta;
	DateTime mAllaDataDistinta;
	String mCondizionePagamentoPN;
	bool mEnasarcoGestitoCliFor;
	Int32 mIdAnagrafica;
	Int32 mBancaDitta;
	String mContoCassa;
	bool mSoloDistintePerCassa;
	String mDalNumeroDistinta;
	String mAlNumeroDistinta;
	String mDivisa;
	DateTime mDataRegistrazione;
	DateTime mDataDocumento;
	short mEsercizio;
	DateTime mDataCompetenza;
	DateTime mDataFixing;
	bool mFixingManuale;
	decimal mFixing;
	DateTime mDataPresentazione;
	TipoPrimaNota mTipoPrimaNota;
	TipoCriterioGenerazioneRiga mCriterioRigaAnagrafica;
	TipoCriterioGenerazioneRiga mCriterioRigaCambi;
	String mCausaleContabile;
	String mSezionaleContabile;
	bool mRegistrazioniRitenuteDettagliate;
	bool mWarningBloccanti;
	bool mDistintaInDivisa;

	/// <summary>
	/// Temporary tables passed between wizard steps; their setters compare by reference, so editing
	/// rows inside the same table instance raises no property notification here.
	/// </summary>
	private TempTable1N mDistinteDaContabilizzare;
	private TempTable mPrimeNoteDaContabilizzare;
	private TempTable mContabilizzate;
	private TempTable1N mEsitoNegativo;
	#endregion
	/// <summary>
	/// Both row criteria start as one row per client, the accounting reason starts as "INC" and
	/// warnings start as blocking. Every other field keeps its CLR default (DateTime.MinValue,
	/// zero, false or null) until assigned.
	/// </summary>
	public ContabilizzazioneDistinteEntity()
	{
	    CriterioRigaAnagrafica = TipoCriterioGenerazioneRiga.UnaRigaPerCliente;
		CriterioRigaCambi = TipoCriterioGenerazioneRiga.UnaRigaPerCliente;
		CausaleContabile = "INC";
		WarningBloccanti = true;
	}

	#region Properties
	[DataMember]
	public TipoDistintaDaContabilizzare TipoDistintaContabilizzare
	{
	    get
	    {
		return mTipoDistintaContabilizzare;
	    }
	    set
	    {
		if (mTipoDistintaContabilizzare != value)
		{
		    RaiseNotifyPropertyChanging("TipoDistintaContabilizzare");
		    mTipoDistintaContabilizzare = value;
		    RaiseNotifyPropertyChanged("TipoDistintaContabilizzare");
		}
	    }
	}

	/// <summary>
	/// The DynamicDate attribute declares a first-day-of-month default, and Required supplies the
	/// title shown for this field; it pairs with AllaDataDistinta, whose declared default is the
	/// month's last day.
	/// </summary>
	[DataMember]
	[DynamicDate(DefaultValue=DynamicDateValues.FirstDayOfMonth)]
	[Required(Title="Dalla Data Distinta")]
	public DateTime DallaDataDistinta
	{
	    get
	    {
		return mDallaDataDistinta;
	    }
	    set
	    {
		if (mDallaDataDistinta != value)
		{
		    RaiseNotifyPropertyChanging("DallaDataDistinta");
		    mDallaDataDistinta = value;
		    RaiseNotifyPropertyChanged("DallaDataDistinta");
		}
	    }
	}

	[DataMember]
	[DynamicDate(DefaultValue=DynamicDateValues.LastDayOfMonth)]
	[Required(Title="Alla Data Distinta")]
	public DateTime AllaDataDistinta
	{
	    get
	    {
		return mAllaDataDistinta;
	    }
	    set
	    {
		if (mAllaDataDistinta != value)
		{
		    RaiseNotifyPropertyChanging("AllaDataDistinta");
		    mAllaDataDistinta = value;
		    RaiseNotifyPropertyChanged("AllaDataDistinta");
		}
	    }
	}

	[DataMember]
	public String CondizionePagamentoPN
	{
	    get
	    {
		return mCondizionePagamentoPN;
	    }
	    set
	    {
		// Strings compare by value here, so assigning an equal string from another source does not
		// notify.
		if (mCondizionePagamentoPN != value)
		{
		    RaiseNotifyPropertyChanging("CondizionePagamentoPN");
		    mCondizionePagamentoPN = value;
		    RaiseNotifyPropertyChanged("CondizionePagamentoPN");
		}
	    }
	}

	[DataMember]
	public bool EnasarcoGestitoCliFor
	{
	    get
	    {
		return mEnasarcoGestitoCliFor;
	    }
	    set
	    {
		if (mEnasarcoGestitoCliFor != value)
		{
		    RaiseNotifyPropertyChanging("EnasarcoGestitoCliFor");
		    mEnasarcoGestitoCliFor = value;
		    RaiseNotifyPropertyChanged("EnasarcoGestitoCliFor");
		}
	    }
	}

	[DataMember]
	public Int32 IdAnagrafica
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

	[DataMember]
	public Int32 BancaDitta
	{
	    get
	    {
		return mBancaDitta;
	    }
	    set
	    {
		if (mBancaDitta != value)
		{
		    RaiseNotifyPropertyChanging("BancaDitta");
		    mBancaDitta = value;
		    RaiseNotifyPropertyChanged("BancaDitta");
		}
	    }
	}

	[DataMember]
	public String ContoCassa
	{
	    get
	    {
		return mContoCassa;
	    }
	    set
	    {
		if (mContoCassa != value)
		{
		    RaiseNotifyPropertyChanging("ContoCassa");
		    mContoCassa = value;
		    RaiseNotifyPropertyChanged("ContoCassa");
		}
	    }
	}

	[DataMember]
	public bool SoloDistintePerCassa
	{
	    get
	    {
		return mSoloDistintePerCassa;
	    }
	    set
	    {
		if (mSoloDistintePerCassa != value)
		{
		    RaiseNotifyPropertyChanging("SoloDistintePerCassa");
		    mSoloDistintePerCassa = value;
		    RaiseNotifyPropertyChanged("SoloDistintePerCassa");
		}
	    }
	}

	/// <summary>
	/// StringLen caps the value at 15 characters; like AlNumeroDistinta, the number range is held
	/// as strings rather than numbers.
	/// </summary>
	[DataMember]
	[StringLen(15)]
	public String DalNumeroDistinta
	{
	    get
	    {
		return mDalNumeroDistinta;
	    }
	    set
	    {
		if (mDalNumeroDistinta != value)
		{
		    RaiseNotifyPropertyChanging("DalNumeroDistinta");
		    mDalNumeroDistinta = value;
		    RaiseNotifyPropertyChanged("DalNumeroDistinta");
		}
	    }
	}

	[DataMember]
	[StringLen(15)]
	public String AlNumeroDistinta
	{
	    get
	    {
		return mAlNumeroDistinta;
	    }
	    set
	    {
		if (mAlNumeroDistinta != value)
		{
		    RaiseNotifyPropertyChanging("AlNumeroDistinta");
		    mAlNumeroDistinta = value;
		    RaiseNotifyPropertyChanged("AlNumeroDistinta");
		}
	    }
	}

	[DataMember]
	public String Divisa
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
	/// Like DataDocumento, DataCompetenza, DataFixing and DataPresentazione, this date declares the
	/// application date as its dynamic default.
	/// </summary>
	[DataMember]
	[DynamicDate(DefaultValue=DynamicDateValues.AppDate)]
	public DateTime DataRegistrazione
	{
	    get
	    {
		return mDataRegistrazione;
	    }
	    set
	    {
		if (mDataRegistrazione != value)
		{
		    RaiseNotifyPropertyChanging("DataRegistrazione");
		    mDataRegistrazione = value;
		    RaiseNotifyPropertyChanged("DataRegistrazione");
		}
	    }
	}

	[DataMember]
	[DynamicDate(DefaultValue=DynamicDateValues.AppDate)]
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

	/// <summary>
	/// Stored as a 16-bit short; the setter performs no range check.
	/// </summary>
	[DataMember]
	public short Esercizio
	{
	    get
	    {
		return mEsercizio;
	    }
	    set
	    {
		if (mEsercizio != value)
		{
		    RaiseNotifyPropertyChanging("Esercizio");
		    mEsercizio = value;
		    RaiseNotifyPropertyChanged("Esercizio");
		}
	    }
	}

	[DataMember]
	[DynamicDate(DefaultValue=DynamicDateValues.AppDate)]
	public DateTime DataCompetenza
	{
	    get
	    {
		return mDataCompetenza;
	    }
	    set
	    {
		if (mDataCompetenza != value)
		{
		    RaiseNotifyPropertyChanging("DataCompetenza");
		    mDataCompetenza = value;
		    RaiseNotifyPropertyChanged("DataCompetenza");
		}
	    }
	}

	[DataMember]
	[DynamicDate(DefaultValue=DynamicDateValues.AppDate)]
	public DateTime DataFixing
	{
	    get
	    {
		return mDataFixing;
	    }
	    set
	    {
		if (mDataFixing != value)
		{
		    RaiseNotifyPropertyChanging("DataFixing");
		    mDataFixing = value;
		    RaiseNotifyPropertyChanged("DataFixing");
		}
	    }
	}

	[DataMember]
	public bool FixingManuale
	{
	    get
	    {
		return mFixingManuale;
	    }
	    set
	    {
		if (mFixingManuale != value)
		{
		    RaiseNotifyPropertyChanging("FixingManuale");
		    mFixingManuale = value;
		    RaiseNotifyPropertyChanged("FixingManuale");
		}
	    }
	}

	/// <summary>
	/// The setter accepts any decimal, zero included; nothing in this class ties its value to
	/// FixingManuale or DataFixing.
	/// </summary>
	[DataMember]
	public decimal Fixing
	{
	    get
	    {
		return mFixing;
	    }
	    set
	    {
		if (mFixing != value)
		{
		    RaiseNotifyPropertyChanging("Fixing");
		    mFixing = value;
		    RaiseNotifyPropertyChanged("Fixing");
		}
	    }
	}

	[DataMember]
	[DynamicDate(DefaultValue=DynamicDateValues.AppDate)]
	public DateTime DataPresentazione
	{
	    get
	    {
		return mDataPresentazione;
	    }
	    set
	    {
		if (mDataPresentazione != value)
		{
		    RaiseNotifyPropertyChanging("DataPresentazione");
		    mDataPresentazione = value;
		    RaiseNotifyPropertyChanged("DataPresentazione");
		}
	    }
	}

	[DataMember]
	public TipoPrimaNota TipoPrimaNota
	{
	    get
	    {
		return mTipoPrimaNota;
	    }
	    set
	    {
		if (mTipoPrimaNota != value)
		{
		    RaiseNotifyPropertyChanging("TipoPrimaNota");
		    mTipoPrimaNota = value;
		    RaiseNotifyPropertyChanged("TipoPrimaNota");
		}
	    }
	}

	[DataMember]
	public TipoCriterioGenerazioneRiga CriterioRigaAnagrafica
	{
	    get
	    {
		return mCriterioRigaAnagrafica;
	    }
	    set
	    {
		if (mCriterioRigaAnagrafica != value)
		{
		    RaiseNotifyPropertyChanging("CriterioRigaAnagrafica");
		    mCriterioRigaAnagrafica = value;
		    RaiseNotifyPropertyChanged("CriterioRigaAnagrafica");
		}
	    }
	}

	[DataMember]
	public TipoCriterioGenerazioneRiga CriterioRigaCambi
	{
	    get
	    {
		return mCriterioRigaCambi;
	    }
	    set
	    {
		if (mCriterioRigaCambi != value)
		{
		    RaiseNotifyPropertyChanging("CriterioRigaCambi");
		    mCriterioRigaCambi = value;
		    RaiseNotifyPropertyChanged("CriterioRigaCambi");
		}
	    }
	}

	/// <summary>
	/// Starts as "INC" from the constructor; OnIsValid reports it as missing when it is null, empty
	/// or whitespace while the state is "Impostazioni".
	/// </summary>
	[DataMember]
	public String CausaleContabile
	{
	    get
	    {
		return mCausaleContabile;
	    }
	    set
	    {
		if (mCausaleContabile != value)
		{
		    RaiseNotifyPropertyChanging("CausaleContabile");
		    mCausaleContabile = value;
		    RaiseNotifyPropertyChanged("CausaleContabile");
		}
	    }
	}

	/// <summary>
	/// When left empty, AssegnaSezionaleContabile falls back to a section from the company
	/// parameters, yet OnIsValid still requires a value in the "Impostazioni" state.
	/// </summary>
	[DataMember]
	public String SezionaleContabile
	{
	    get
	    {
		return mSezionaleContabile;
	    }
	    set
	    {
		if (mSezionaleContabile != value)
		{
		    RaiseNotifyPropertyChanging("SezionaleContabile");
		    mSezionaleContabile = value;
		    RaiseNotifyPropertyChanged("SezionaleContabile");
		}
	    }
	}

	[DataMember]
	public bool RegistrazioniRitenuteDettagliate
	{
	    get
	    {
		return mRegistrazioniRitenuteDettagliate;
	    }
	    set
	    {
		if (mRegistrazioniRitenuteDettagliate != value)
		{
		    RaiseNotifyPropertyChanging("RegistrazioniRitenuteDettagliate");
		    mRegistrazioniRitenuteDettagliate = value;
		    RaiseNotifyPropertyChanged("RegistrazioniRitenuteDettagliate");
		}
	    }
	}

	/// <summary>
	/// True by default from the constructor.
	/// </summary>
	[DataMember]
	public bool WarningBloccanti
	{
	    get
	    {
		return mWarningBloccanti;
	    }
	    set
	    {
		if (mWarningBloccanti != value)
		{
		    RaiseNotifyPropertyChanging("WarningBloccanti");
		    mWarningBloccanti = value;
		    RaiseNotifyPropertyChanged("WarningBloccanti");
		}
	    }
	}

	[DataMember]
	public bool DistintaInDivisa
	{
	    get
	    {
		return mDistintaInDivisa;
	    }
	    set
	    {
		if (mDistintaInDivisa != value)
		{
		    RaiseNotifyPropertyChanging("DistintaInDivisa");
		    mDistintaInDivisa = value;
		    RaiseNotifyPropertyChanged("DistintaInDivisa");
		}
	    }
	}

	[DataMember]
	public TempTable1N DistinteDaContabilizzare
	{
	    get
	    {
		return mDistinteDaContabilizzare;
	    }
	    set
	    {
		// The (object) casts force a reference comparison that bypasses any == overload, so only
		// assigning a different instance, or null, raises notifications.
		if ((object)mDistinteDaContabilizzare != (object)value)
		{
		    RaiseNotifyPropertyChanging("DistinteDaContabilizzare");
		    mDistinteDaContabilizzare = value;
		    RaiseNotifyPropertyChanged("DistinteDaContabilizzare");
		}
	    }
	}

	[DataMember]
	public TempTable PrimeNoteDaContabilizzare
	{
	    get
	    {
		return mPrimeNoteDaContabilizzare;
	    }
	    set
	    {
		if ((object)mPrimeNoteDaContabilizzare != (object)value)
		{
		    RaiseNotifyPropertyChanging("PrimeNoteDaContabilizzare");
		    mPrimeNoteDaContabilizzare = value;
		    RaiseNotifyPropertyChanged("PrimeNoteDaContabilizzare");
		}
	    }
	}

	[DataMember]
	public TempTable Contabilizzate
	{
	    get
	    {
		return mContabilizzate;
	    }
	    set
	    {
		if ((object)mContabilizzate != (object)value)
		{
		    RaiseNotifyPropertyChanging("Contabilizzate");
		    mContabilizzate = value;
		    RaiseNotifyPropertyChanged("Contabilizzate");
		}
	    }
	}

	[DataMember]
	public TempTable1N EsitoNegativo
	{
	    get
	    {
		return mEsitoNegativo;
	    }
	    set
	    {
		if ((object)mEsitoNegativo != (object)value)
		{
		    RaiseNotifyPropertyChanging("EsitoNegativo");
		    mEsitoNegativo = value;
		    RaiseNotifyPropertyChanged("EsitoNegativo");
		}
	    }
	}

	/// <summary>
	/// The protected setter means outside code assigns it through SetParametriAziendaContabili, and
	/// DataMember still serializes it. It stays null until assigned, and the methods below
	/// dereference it.
	/// </summary>
	[DataMember]
	public ParametriAziendaContabili ParametriAziendaEDI { get; protected set; }

	/// <summary>
	/// Auto-property with no change notifications, unlike the fields above, so listeners are not
	/// told when it changes.
	/// </summary>
	[DataMember]
	public bool AbilitaAutorizzazioneDistintaPagamenti { get; set; }
	#endregion

	/// <summary>
	/// Assigns ParametriAziendaEDI directly without raising any property notification.
	/// </summary>
	public void SetParametriAziendaContabili(ParametriAziendaContabili parametriAziendaContabili)
	{
	    ParametriAziendaEDI = parametriAziendaContabili;
	}

	#region Implementazione Funzioni Astratte

	/// <summary>
	/// Step names in order, returned to the base wizard class; a new step must be inserted here at
	/// its position in the sequence.
	/// </summary>
	protected override List<String> GetEntityStates()
	{
	    return new List<String>(new String[] { "Filtri", "DaContabilizzare", "Simulazione", "ListaControllo", "Esito" });
	}

	/// <summary>
	/// Base validation runs first. The extra checks apply only while CurrentState is
	/// "Impostazioni", and in any other state only the base rules add messages.
	/// </summary>
	protected override void OnIsValid(MessageList messageList)
	{
	    base.OnIsValid(messageList);            
	    if (CurrentState == "Impostazioni")
	    {
		// Each missing field adds one Error message tied to its property name. DBHelper.IsNullDate
		// decides whether a date is empty, while strings count as missing when null, empty or
		// whitespace, so " " fails.
		if (DBHelper.IsNullDate(DataRegistrazione))
		{
                    messageList.Add(new MessageItem("Compilare la Data Registrazione", -1, "DataRegistrazione", MessageType.Error));
		}
		if (DBHelper.IsNullDate(DataCompetenza))
		{
                    messageList.Add(new MessageItem("Compilare la Data Competenza", -1, "DataCompetenza", MessageType.Error));
		}
		if (String.IsNullOrWhiteSpace(CausaleContabile))
		{
                    messageList.Add(new MessageItem("Compilare la Causale Contabile", -1, "CausaleContabile", MessageType.Error));
		}
		if (String.IsNullOrWhiteSpace(SezionaleContabile))
		{
                    messageList.Add(new MessageItem("Compilare il Sezionale Contabile", -1, "SezionaleContabile", MessageType.Error));
		}
	    }
	}

	#endregion

	#region Metodi

	/// <summary>
	/// True only when the Infragruppo module is licensed and the parameters enable
	/// GestisciPrimeNoteInfragruppo. The &amp;&amp; short-circuits, so ParametriAziendaEDI is read
	/// only after the licence check passes and must be set by then.
	/// </summary>
	public bool GestioneInfragruppo()
	{
	    return LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) && ParametriAziendaEDI.GestisciPrimeNoteInfragruppo;
	}

	/// <summary>
	/// Returns the explicit section when one is set. Otherwise it picks one of four parameter
	/// sections by prime-note type (Provvisoria versus any other value) and distinta type
	/// (DistintaIncassi versus any other value). Example: an empty section with Provvisoria and
	/// DistintaIncassi returns SezionaleIncassiProvvisorio, while a non-Provvisoria type with a
	/// payments distinta returns SezionalePagamentiDefinitivo. The chosen value is not stored back
	/// into SezionaleContabile.
	/// </summary>
	public String AssegnaSezionaleContabile()
	{
	    // A whitespace-only value counts as empty and triggers the fallback to the parameters.
	    if (String.IsNullOrWhiteSpace(SezionaleContabile))
	    {
		if (TipoPrimaNota == TipoPrimaNota.Provvisoria)
		{
		    if (TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
		    {
			return ParametriAziendaEDI.SezionaleIncassiProvvisorio;
		    }
		    else
		    {
			return ParametriAziendaEDI.SezionalePagamentiProvvisorio;
		    }
		}
		else
		{
		    if (TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
		    {
			return ParametriAziendaEDI.SezionaleIncassiDefinitivo;
		    }
		    else
		    {
			return ParametriAziendaEDI.SezionalePagamentiDefinitivo;
		    }
		}
	    }
	    else
	    {
		return SezionaleContabile;
	    }
	}

	#endregion
    }
}
