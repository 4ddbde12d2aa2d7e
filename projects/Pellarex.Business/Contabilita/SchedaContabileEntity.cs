/*
 * Gathers the options for an accounting-card report and exposes them as a serializable entity that
 * notifies on change. These options cover prime-note types, ordering, the anagrafica, currency,
 * competence and registration date ranges, an account range and a list of account rows.
 * FetchReportSource receives a property name. When that name is one of three switches, it
 * reselects one of several named report sources from TipoSchedaRichiesta, DettaglioCliFor and
 * SopprimiTutteLeContropartite. OnIsValid appends a message for half-set or inverted date ranges,
 * for the month-end rule on Infrannuale, for the prime-note-type rule (which depends on a licensed
 * module) and for a missing currency. ImpostaDate and ImpostaOpzioniTipoSchedaRichiesta normalise
 * dates and type-dependent flags when called, and SetDivisa copies currency formatting.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class SchedaContabileEntity : InvioMailBaseReportEntity
  {
    /// <summary>
    /// These backing fields are assigned only inside their property setters in this class, which
    /// keeps every change visible through PropertyChanging and PropertyChanged.
    /// </summary>
    private bool mPrimeNoteProvvisorie;
    private bool mPrimeNoteDefinitive;
    private TipoOrdinamento mOrdinamento;
    private bool mSopprimiContropartitaAperturaChiusura;
    private TipoAnagraficaOperativa mTipoAnagrafica;
    private bool mDettaglioCliFor;
    private Int32 mIdAnagrafica;
    private String mRagioneSociale;
    private Boolean mInValuta;
    private String mDivisa;
    private DateTime mDataCompetenzaDal;
    private DateTime mDataCompetenzaAl;
    private DateTime mDataRegistrazioneDal;
    private DateTime mDataRegistrazioneAl;
    private String mContoDal;
    private String mContoAl;
    private bool mIncludiContiConSaldoZero;
    private bool mUnContoPerPagina;
    private Boolean mEsercizioTemporaneo;
    private Boolean mDataOraUtente;
    private Int32 mDivisaDecimali;
    private String mDivisaSimbolo;
    private TipoSchedaContabile mTipoSchedaRichiesta;
    private Boolean mSopprimiTutteLeContropartite;
    private ObservableList<RigaPianoConti> mRigheConti;
    private bool mAbilitaConservazioneSostitutiva;
    private bool mEscludiVerificate;
    private bool mInfrannuale;

    /// <summary>
    /// Nothing is initialised here, so RigheConti and ContiSelezionati start null, dates start at
    /// DateTime.MinValue, and every flag starts false until a caller or the DynamicDate defaults
    /// fill them in.
    /// </summary>
    public SchedaContabileEntity()
    {
    }

		#region Properties

		[DataMember]
    [MapInputProperty]
    public bool PrimeNoteProvvisorie
    {
      get
      {
        return mPrimeNoteProvvisorie;
      }
      set
      {
        if (mPrimeNoteProvvisorie != value)
        {
          RaiseNotifyPropertyChanging("PrimeNoteProvvisorie");
          mPrimeNoteProvvisorie = value;
          RaiseNotifyPropertyChanged("PrimeNoteProvvisorie");
        }
      }
    }

    [DataMember]
    [MapInputProperty]
    public bool PrimeNoteDefinitive
    {
      get
      {
        return mPrimeNoteDefinitive;
      }
      set
      {
        if (mPrimeNoteDefinitive != value)
        {
          RaiseNotifyPropertyChanging("PrimeNoteDefinitive");
          mPrimeNoteDefinitive = value;
          RaiseNotifyPropertyChanged("PrimeNoteDefinitive");
        }
      }
    }

    [DataMember]
    [MapInputProperty]
    public TipoOrdinamento Ordinamento
    {
      get
      {
        return mOrdinamento;
      }
      set
      {
        if (mOrdinamento != value)
        {
          RaiseNotifyPropertyChanging("Ordinamento");
          mOrdinamento = value;
          RaiseNotifyPropertyChanged("Ordinamento");
        }
      }
    }

    [DataMember]
    public bool SopprimiContropartitaAperturaChiusura
    {
      get
      {
        return mSopprimiContropartitaAperturaChiusura;
      }
      set
      {
        if (mSopprimiContropartitaAperturaChiusura != value)
        {
          RaiseNotifyPropertyChanging("SopprimiContropartitaAperturaChiusura");
          mSopprimiContropartitaAperturaChiusura = value;
          RaiseNotifyPropertyChanged("SopprimiContropartitaAperturaChiusura");
        }
      }
    }

    [DataMember]
    [MapInputProperty]
    public TipoAnagraficaOperativa TipoAnagrafica
    {
      get
      {
        return mTipoAnagrafica;
      }
      set
      {
        if (mTipoAnagrafica != value)
        {
          RaiseNotifyPropertyChanging("TipoAnagrafica");
          mTipoAnagrafica = value;
          RaiseNotifyPropertyChanged("TipoAnagrafica");
        }
      }
    }

    [DataMember]
    [MapInputProperty]
    public bool DettaglioCliFor
    {
      get
      {
        return mDettaglioCliFor;
      }
      set
      {
        if (mDettaglioCliFor != value)
        {
          RaiseNotifyPropertyChanging("DettaglioCliFor");
          mDettaglioCliFor = value;
          RaiseNotifyPropertyChanged("DettaglioCliFor");
        }
      }
    }

    /// <summary>
    /// This overrides the base IdAnagrafica and keeps its own field. A value of 0 is what
    /// StampaTotaliConto treats as no single anagrafica selected.
    /// </summary>
    [DataMember]
    [MapInputProperty]
    public override Int32  IdAnagrafica 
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
    [MapInputProperty]
    public String RagioneSociale 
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
    [MapInputProperty]
    public Boolean  InValuta
    {
      get
      {
        return mInValuta;
      }
      set
      {
        if (mInValuta != value)
        {
          RaiseNotifyPropertyChanging("InValuta");
          mInValuta = value;
          RaiseNotifyPropertyChanged("InValuta");
        }
      }
    }

    [DataMember]
    [MapInputProperty]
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
    /// The competence range declares year start and year end as dynamic defaults, while both
    /// registration dates below default to AppDate. ImpostaDate later clears whichever range the
    /// ordering does not use.
    /// </summary>
    [DataMember]
    [MapInputProperty]
    [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
    public DateTime  DataCompetenzaDal
    {
      get
      {

        return mDataCompetenzaDal;

      }
      set
      {
        if (mDataCompetenzaDal != value)
        {
          RaiseNotifyPropertyChanging("DataCompetenzaDal");
          mDataCompetenzaDal = value;
          RaiseNotifyPropertyChanged("DataCompetenzaDal");
        }
      }
    }

    [DataMember]
    [MapInputProperty]
    [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
    public DateTime  DataCompetenzaAl
    {
      get
      {

        return mDataCompetenzaAl;

      }
      set
      {
        if (mDataCompetenzaAl != value)
        {
          RaiseNotifyPropertyChanging("DataCompetenzaAl");
          mDataCompetenzaAl = value;
          RaiseNotifyPropertyChanged("DataCompetenzaAl");
        }
      }
    }

    [DataMember]
    [MapInputProperty]
    [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
    public DateTime  DataRegistrazioneDal
    {
      get
      {
        return mDataRegistrazioneDal;
      }
      set
      {
        if (mDataRegistrazioneDal != value)
        {
          RaiseNotifyPropertyChanging("DataRegistrazioneDal");
          mDataRegistrazioneDal = value;
          RaiseNotifyPropertyChanged("DataRegistrazioneDal");
        }
      }
    }

    [DataMember]
    [MapInputProperty]
    [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
    public DateTime  DataRegistrazioneAl
    {
      get
      {
        return mDataRegistrazioneAl;
      }
      set
      {
        if (mDataRegistrazioneAl != value)
        {
          RaiseNotifyPropertyChanging("DataRegistrazioneAl");
          mDataRegistrazioneAl = value;
          RaiseNotifyPropertyChanged("DataRegistrazioneAl");
        }
      }
    }

    /// <summary>
    /// The account range bounds are plain strings. Nothing in this class checks that ContoDal is
    /// not after ContoAl.
    /// </summary>
    [DataMember]
    [MapInputProperty]
    public String ContoDal 
    {
      get
      {

        return mContoDal;

      }
      set
      {
        if (mContoDal != value)
        {
          RaiseNotifyPropertyChanging("ContoDal");
          mContoDal = value;
          RaiseNotifyPropertyChanged("ContoDal");
        }
      }
    }

    [DataMember]
    [MapInputProperty]
    public String ContoAl 
    {
      get
      {
        return mContoAl;
      }
      set
      {
        if (mContoAl != value)
        {
          RaiseNotifyPropertyChanging("ContoAl");
          mContoAl = value;
          RaiseNotifyPropertyChanged("ContoAl");
        }
      }
    }

    [DataMember]
    public bool IncludiContiConSaldoZero
    {
      get
      {
        return mIncludiContiConSaldoZero;
      }
      set
      {
        if (mIncludiContiConSaldoZero != value)
        {
          RaiseNotifyPropertyChanging("IncludiContiConSaldoZero");
          mIncludiContiConSaldoZero = value;
          RaiseNotifyPropertyChanged("IncludiContiConSaldoZero");
        }
      }
    }

    [DataMember]
    public bool UnContoPerPagina
    {
      get
      {
        return mUnContoPerPagina;
      }
      set
      {
        if (mUnContoPerPagina != value)
        {
          RaiseNotifyPropertyChanging("UnContoPerPagina");
          mUnContoPerPagina = value;
          RaiseNotifyPropertyChanged("UnContoPerPagina");
        }
      }
    }

    /// <summary>
    /// This value is computed rather than stored. It is true only when DettaglioCliFor is set and
    /// IdAnagrafica is 0. For example, DettaglioCliFor true with IdAnagrafica 0 gives true, and
    /// with IdAnagrafica 15 gives false. The empty setter accepts assignments and discards them.
    /// </summary>
    public bool StampaTotaliConto
    {
      get
      {
        return DettaglioCliFor && IdAnagrafica == 0;
      }
      set
      {
      }
    }

    /// <summary>
    /// This is always the negation of InValuta. It has no field of its own, and its setter ignores
    /// the value.
    /// </summary>
    public bool StampaInDivisaBase
    {
      get { return !InValuta; }
      set { }
    }

    [DataMember]
    public Boolean  EsercizioTemporaneo
    {
      get
      {
        return mEsercizioTemporaneo;
      }
      set
      {
        if (mEsercizioTemporaneo != value)
        {
          RaiseNotifyPropertyChanging("EsercizioTemporaneo");
          mEsercizioTemporaneo = value;
          RaiseNotifyPropertyChanged("EsercizioTemporaneo");
        }
      }
    }

    [DataMember]
    public Boolean  DataOraUtente
    {
      get
      {
        return mDataOraUtente;
      }
      set
      {
        if (mDataOraUtente != value)
        {
          RaiseNotifyPropertyChanging("DataOraUtente");
          mDataOraUtente = value;
          RaiseNotifyPropertyChanged("DataOraUtente");
        }
      }
    }

    [DataMember]
    public Int32  DivisaDecimali
    {
      get
      {
        return mDivisaDecimali;
      }
      set
      {
        if (mDivisaDecimali != value)
        {
          RaiseNotifyPropertyChanging("DivisaDecimali");
          mDivisaDecimali = value;
          RaiseNotifyPropertyChanged("DivisaDecimali");
        }
      }
    }

    [DataMember]
    public String DivisaSimbolo 
    {
      get
      {

        return mDivisaSimbolo;

      }
      set
      {
        if (mDivisaSimbolo != value)
        {
          RaiseNotifyPropertyChanging("DivisaSimbolo");
          mDivisaSimbolo = value;
          RaiseNotifyPropertyChanged("DivisaSimbolo");
        }
      }
    }

    [DataMember]
    [MapInputProperty]
    public TipoSchedaContabile  TipoSchedaRichiesta
    {

      get
      {

        return mTipoSchedaRichiesta;

      }
      set
      {

        if (mTipoSchedaRichiesta != value)
        {
          RaiseNotifyPropertyChanging("TipoSchedaRichiesta");
          mTipoSchedaRichiesta = value;
          RaiseNotifyPropertyChanged("TipoSchedaRichiesta");
        }
      }
    }

    [DataMember]
    public Boolean SopprimiTutteLeContropartite
    {
      get
      {
        return mSopprimiTutteLeContropartite;
      }
      set
      {
        if (mSopprimiTutteLeContropartite != value)
        {
          RaiseNotifyPropertyChanging("SopprimiTutteLeContropartite");
          mSopprimiTutteLeContropartite = value;
          RaiseNotifyPropertyChanged("SopprimiTutteLeContropartite");
        }
      }
    }

    /// <summary>
    /// Unlike the properties above, these auto-properties raise no change notifications when
    /// assigned.
    /// </summary>
    [DataMember]
    public bool PartitaDaNumeroDocumento { get; set; }

    /// <summary>
    /// The DataParameter publishes this property in the Formulas group under the name
    /// IncludiNonMovimentati, which differs from the property name. IgnoreIfDefault is set, so the
    /// default value false is ignored.
    /// </summary>
    [DataMember]
    [DataParameter(Group = "Formulas", Name = "IncludiNonMovimentati", IgnoreIfDefault = true)]
    public bool IncludiContiNonMovimentati { get; set; }

    /// <summary>
    /// Only replacing the list reference raises notifications. Adding or removing rows inside the
    /// same list does not pass through this setter.
    /// </summary>
    [DataMember]
    [NoTemplate]
    public ObservableList<RigaPianoConti> RigheConti
    {
      get { return mRigheConti; }
      set
      {
        if (mRigheConti != value)
        {
          RaiseNotifyPropertyChanging("RigheConti");
          mRigheConti = value;
          RaiseNotifyPropertyChanged("RigheConti");
        }
      }
    }

    [DataMember]
    public bool AbilitaConservazioneSostitutiva
    {
      get
      {
        return mAbilitaConservazioneSostitutiva;
      }
      set
      {
        if (mAbilitaConservazioneSostitutiva != value)
        {
          RaiseNotifyPropertyChanging("AbilitaConservazioneSostitutiva");
          mAbilitaConservazioneSostitutiva = value;
          RaiseNotifyPropertyChanged("AbilitaConservazioneSostitutiva");
        }
      }
    }

    /// <summary>
    /// This is a plain list with no initializer, so it is null until a caller assigns it.
    /// </summary>
    [DataMember]
    public List<string> ContiSelezionati { get; set; }

    [DataMember]
    [MapInputProperty]
    [DataParameter(Group = "Formulas", IgnoreIfDefault = true)]
    public bool EscludiVerificate
    {
      get
      {
        return mEscludiVerificate;
      }
      set
      {
        if (mEscludiVerificate != value)
        {
          RaiseNotifyPropertyChanging("EscludiVerificate");
          mEscludiVerificate = value;
          RaiseNotifyPropertyChanged("EscludiVerificate");
        }
      }
    }

    /// <summary>
    /// The SourcePropertyName given to MapInputProperty is the same as the property's own name.
    /// Infrannuale also drives the month-end check in OnIsValid.
    /// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName = "Infrannuale")]
    public bool Infrannuale
    {
      get { return mInfrannuale; }
      set
      {
        if (mInfrannuale != value)
        {
          RaiseNotifyPropertyChanging("Infrannuale");
          mInfrannuale = value;
          RaiseNotifyPropertyChanged("Infrannuale");
        }
      }
    }

    /// <summary>
    /// This auto-property is serialized but not read anywhere in this class.
    /// </summary>
    [DataMember]
    public DateTime DataInizioEsercizio { get; set; }
    #endregion


    #region Metodi overridati
    /// <summary>
    /// The base implementation runs first. Reselection happens only for the three names tested
    /// below; any other property name leaves ReportSources.SelectedItem as the base left it.
    /// </summary>
    protected override void FetchReportSource (string propertyName)
    {
			base.FetchReportSource(propertyName);

			if (propertyName == "DettaglioCliFor" || propertyName == "TipoSchedaRichiesta" || propertyName == "SopprimiTutteLeContropartite")
			{
				// The report source is chosen by string key, so each key here must match a report
				// source name exactly.
				switch (TipoSchedaRichiesta)
				{
					case TipoSchedaContabile.Normale:
					case TipoSchedaContabile.Piano: // In questo caso: TipoSchedaContabile.Piano => TipoSchedaContabile.Normale poichè il piano dei conti viene gia selezionato singolarmente mentre nella query dei valori vengono considerati tutti i movimenti
					// Because default shares this block, any type not matched by another case
					// falls into the two-by-two choice below. For example, DettaglioCliFor false
					// with SopprimiTutteLeContropartite true selects
					// SchedaContabileNoCliForNoControp.
					default:
					if (DettaglioCliFor)
					{
						if (SopprimiTutteLeContropartite)
						{
							ReportSources.SelectedItem = ReportSources["SchedaContabileNoControp"];
						}
						else
						{
							ReportSources.SelectedItem = ReportSources["SchedaContabile"];
						}
					}
					else
					{
						if (SopprimiTutteLeContropartite)
						{
							ReportSources.SelectedItem = ReportSources["SchedaContabileNoCliForNoControp"];
						}
						else
						{
							ReportSources.SelectedItem = ReportSources["SchedaContabileNoCliFor"];
						}
					}
					break;

					// For MeseSolare only DettaglioCliFor matters, and
					// SopprimiTutteLeContropartite is not consulted.
					case TipoSchedaContabile.MeseSolare:
					if (DettaglioCliFor)
					{
						ReportSources.SelectedItem = ReportSources["SoloValori"];
					}
					else
					{
						ReportSources.SelectedItem = ReportSources["SoloValoriNoCliFor"];
					}

					break;

					// SoloSaldi always maps to the single SoloSaldi source, whatever the two flags
					// hold.
					case TipoSchedaContabile.SoloSaldi:
					ReportSources.SelectedItem = ReportSources["SoloSaldi"];
					break;
				}
      }
    }

    /// <summary>
    /// The base checks run first, and then each rule below appends its own message without stopping
    /// at the first failure. The third argument of each MessageItem names the property the message
    /// is attached to.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      base.OnIsValid(messageList);

      // Each date range is checked pair by pair, and exactly one end set produces one message on
      // the missing end. Two null dates pass, and ImpostaDate relies on that for the range it
      // clears.
      if (!DBHelper.IsNullDate(DataCompetenzaDal) && DBHelper.IsNullDate(DataCompetenzaAl))
      {
        messageList.Add(new MessageItem("Impostare una data di fine competenza", -1, "DataCompetenzaAl"));
      }

      if (DBHelper.IsNullDate(DataCompetenzaDal) && !DBHelper.IsNullDate(DataCompetenzaAl))
      {
        messageList.Add(new MessageItem("Impostare una data di inizio competenza", -1, "DataCompetenzaDal"));
      }

      if (!DBHelper.IsNullDate(DataRegistrazioneDal) && DBHelper.IsNullDate(DataRegistrazioneAl))
      {
        messageList.Add(new MessageItem("Impostare una data di fine registrazione", -1, "DataRegistrazioneAl"));
      }

      if (DBHelper.IsNullDate(DataRegistrazioneDal) && !DBHelper.IsNullDate(DataRegistrazioneAl))
      {
        messageList.Add(new MessageItem("Impostare una data di inizio registrazione", -1, "DataRegistrazioneDal"));
      }

      // The order check runs only when both ends are set, so a half-set range reports only the
      // missing-end message above. The non-short-circuit & evaluates every operand but gives the
      // same result as && on these booleans.
      if (!DBHelper.IsNullDate(DataCompetenzaDal) & !DBHelper.IsNullDate(DataCompetenzaAl) & DataCompetenzaDal > DataCompetenzaAl)
      {
        messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, "DataCompetenzaDal"));
      }

      if (!DBHelper.IsNullDate(DataRegistrazioneDal) & !DBHelper.IsNullDate(DataRegistrazioneAl) & (DataRegistrazioneDal > DataRegistrazioneAl))
      {
        messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, "DataRegistrazioneDal"));
      }

      // This rule uses an explicit MessageType.Error and an array of property names. For example,
      // a DataCompetenzaAl on the 15th of a month fails this check, while the last day of that
      // month passes.
      if (Infrannuale && DataCompetenzaAl != DateUtility.UltimoGiornoMese(DataCompetenzaAl))
        messageList.Add(new MessageItem("In caso di elaborazione infrannuale il periodo di competenza finale deve corrispondere all'ultimo giorno del mese", -1, MessageType.Error, new string[] { "DataCompetenzaAl" }));

      // When the PrimeNoteProvvisorie module is licensed, at least one of the two types must be
      // chosen, and the same text is attached to both fields. Without the license,
      // PrimeNoteDefinitive alone is required.
      if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
      {
        if (!PrimeNoteProvvisorie && !PrimeNoteDefinitive)
        {
          messageList.Add(new MessageItem("Impostare una delle due tipologie di prima nota", -1, "PrimeNoteProvvisorie"));
          messageList.Add(new MessageItem("Impostare una delle due tipologie di prima nota", -1, "PrimeNoteDefinitive"));
        }
      }
			else
			{
        if(!PrimeNoteDefinitive)
        {
          messageList.Add(new MessageItem("Impostare l'elaborazione per prime note definitive", -1, "PrimeNoteDefinitive"));
        }
			}
        
      // A Divisa that is empty or only whitespace counts as missing, but only when InValuta is
      // set.
      if (InValuta && string.IsNullOrWhiteSpace(Divisa))
      {
        messageList.Add(new MessageItem("Impostare la divisa", -1, "Divisa"));
      }
    }

		#endregion

		/// <summary>
		/// This reads divisaReport.FormatInfoValuta directly, so a null divisaReport throws. The
		/// symbol and decimal count are assigned through the notifying setters.
		/// </summary>
		public void SetDivisa(Valuta divisaReport)
		{
      DivisaSimbolo = divisaReport.FormatInfoValuta.Symbol;
			DivisaDecimali = divisaReport.FormatInfoValuta.DecimalNumber;
		}

    /// <summary>
    /// The value of Ordinamento decides which date range survives. With DataRegistrazione ordering,
    /// the registration range is kept and the competence range is set to DBHelper.NullDateValue.
    /// Any other ordering does the reverse.
    /// </summary>
    public void ImpostaDate()
    {
      if (Ordinamento == TipoOrdinamento.DataRegistrazione)
      {
        // The kept range is filled only when both ends are null, from DateUtility.PrimoGiornoMese
        // and UltimoGiornoMese for the month and year of UserContext.Current.DataApplicazione. A
        // range with one end set is left as it is, and OnIsValid then reports the missing end.
        if (DBHelper.IsNullDate(DataRegistrazioneDal) && DBHelper.IsNullDate(DataRegistrazioneAl))
        {
          DataRegistrazioneDal = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
          DataRegistrazioneAl = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
        }

        DataCompetenzaDal = DBHelper.NullDateValue;
        DataCompetenzaAl = DBHelper.NullDateValue;
      }
      else
      {
        if (DBHelper.IsNullDate(DataCompetenzaDal) && DBHelper.IsNullDate(DataCompetenzaAl))
        {
          DataCompetenzaDal = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
          DataCompetenzaAl = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
        }

        DataRegistrazioneDal = DBHelper.NullDateValue;
        DataRegistrazioneAl = DBHelper.NullDateValue;
      }
    }

    /// <summary>
    /// This clears flags that do not apply to the chosen TipoSchedaRichiesta, and each assignment
    /// goes through a notifying setter.
    /// </summary>
    public void ImpostaOpzioniTipoSchedaRichiesta()
    {
      if(TipoSchedaRichiesta != TipoSchedaContabile.Piano)
      {
        SopprimiContropartitaAperturaChiusura = false;
      }

    	// Only SoloSaldi forces UnContoPerPagina off. Every other type leaves that flag as it was.
    	if (TipoSchedaRichiesta == TipoSchedaContabile.SoloSaldi)
      {
        UnContoPerPagina = false;
      }
      
    	// Only Normale keeps SopprimiTutteLeContropartite. Piano passes the first check but is
    	// caught by this one, so after this method SopprimiContropartitaAperturaChiusura is false
    	// whatever the type.
    	if (TipoSchedaRichiesta != TipoSchedaContabile.Normale)
      {
        SopprimiTutteLeContropartite = false;
				 SopprimiContropartitaAperturaChiusura = false;
      }
    }
  }
}
