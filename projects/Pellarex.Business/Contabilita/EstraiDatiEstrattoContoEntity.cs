/*
 * Holds the date range, inclusion flags and company cash-flow and split-payment settings that
 * drive a statement-of-account extraction, all exposed as data-contract members. OnIsValid picks
 * its rules from whether the CashFlow module is enabled: when it is, only the start date is
 * required, otherwise both dates are. SetParametriAziendaContabili copies company values in, and
 * InizializzaDefault sets the inclusion flags together. Both go through the property setters, so
 * each actual change raises changing and changed notifications. WarningBanchePrincipali is the one
 * member with no backing field and no notification.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
  /// <summary>
  /// Filters and company parameters for extracting statement-of-account data. The InfoBusiness
  /// license changes which dates are mandatory and whether advance lists can be included.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
  public class EstraiDatiEstrattoContoEntity : AbstractActionViewEntity
  {
    /// <summary>
    /// Backing fields for the notifying properties. The constructor assigns none of them, so a new
    /// instance starts with the dates at default(DateTime), the flags false, the decimal at 0 and
    /// the string null.
    /// </summary>
    private DateTime mDaDataElaborazione;
    private DateTime mADataElaborazione;
    private Boolean mIncludiProvvisorie;
    private Boolean mIncludiDefinitive;
    private Boolean mIncludiNonRegistrati;
    private Boolean mIncludiPrevisionali;
    private Boolean mIncludiDistinteAnticipi;
    private Boolean mDatiPowerBI;
    private Boolean mEliminaDati;
    private Decimal mPercentualeInsoluti;
    private DateTime mEscludiDaCashFlowDocPrimaDi;
    private string mPagamentoCashFlow;
    private Boolean mAziendaSplitPayment;
    private DateTime mDatainizioSplitPayment;
    private Boolean mEsistonoDoCPrevisionaliNoCondizionePagamento;


    /// <summary>
    /// Sets nothing itself, so every filter keeps its default until InizializzaDefault,
    /// SetParametriAziendaContabili or a setter assigns it.
    /// </summary>
    public EstraiDatiEstrattoContoEntity()
      : base()
    {
    }


    /// <summary>
    /// With InfoBusiness licensed, only the start date is checked and an empty end date passes.
    /// Without the license, both dates are mandatory.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      // The module check runs on every validation call. For example, with CashFlow enabled, a
      // start date set and the end date empty, no message is added at all.
      if (LicenseHelper.IsEnabled(ModuliGestionali.CashFlow))
      {
        if (DBHelper.IsNullDate(this.DaDataElaborazione))
        {
          messageList.Add(new MessageItem("Impostare la data di inizio elaborazione", -1, MessageType.Error, "DaDataElaborazione"));
          // Returning here means that, with the module enabled, ADataElaborazione is never
          // examined, whether or not the start date is present.
          return;
        }
      }
      else
      {
        // When both dates are empty, a single combined message is added and the method returns.
        // The two separate messages below therefore appear only when exactly one date is missing.
        if (DBHelper.IsNullDate(this.DaDataElaborazione) && DBHelper.IsNullDate(this.ADataElaborazione))
        {
          // The combined message is keyed to DaDataElaborazione, so it is attached only to the
          // start-date field even though both dates are missing.
          messageList.Add(new MessageItem("Impostare sia la data inizio che la data fine elaborazione", -1, MessageType.Error, "DaDataElaborazione"));
          return;
        }
        // No return separates these two checks, but the combined case above has already returned,
        // so at most one of them fires. A missing start date with an end date set adds only the
        // first; the reverse adds only the second.
        if (DBHelper.IsNullDate(this.DaDataElaborazione))
        {
          messageList.Add(new MessageItem("Impostare la data di inizio elaborazione", -1, MessageType.Error, "DaDataElaborazione"));
        }
        if (DBHelper.IsNullDate(this.ADataElaborazione))
        {
          messageList.Add(new MessageItem("Impostare la data di fine elaborazione", -1, MessageType.Error, "ADataElaborazione"));
        }
      }
    }


    /// <summary>
    /// Overwrites the five company-level cash-flow and split-payment values on this entity and
    /// leaves the user's filters untouched. A null argument throws NullReferenceException on the
    /// first assignment.
    /// </summary>
    public void SetParametriAziendaContabili(Common.ParametriAziendaContabili aziendaContabili)
    {
      // Each assignment goes through its setter, so notifications fire one property at a time in
      // this order, and only for values that differ. A listener can therefore see some company
      // values updated while later ones still hold their old values.
      this.PercentualeInsoluti = aziendaContabili.PercInsoluti;
      this.EscludiDaCashFlowDocPrimaDi = aziendaContabili.EscludiDaCashFlowDocPrimaDi;
      this.PagamentoCashFlow = aziendaContabili.PagamentoCashFlow;
      this.AziendaSplitPayment = aziendaContabili.AziendaSplitPayment;
      this.DatainizioSplitPayment = aziendaContabili.DataInizioSplitPayment;
    }


    /// <summary>
    /// The four inclusion flags simply follow abilita. IncludiDistinteAnticipi is set only when
    /// abilita is true and InfoBusiness is licensed, so without the license this always clears it,
    /// even when abilita is true.
    /// </summary>
    public void InizializzaDefault(Boolean abilita)
    {
      // Example: with abilita true and the module disabled, this branch is skipped, so
      // IncludiDistinteAnticipi becomes false while the four flags below become true.
      if (abilita && LicenseHelper.IsEnabled(ModuliGestionali.CashFlow))
      {
        this.IncludiDistinteAnticipi = true;
      }
      else
      {
        this.IncludiDistinteAnticipi = false;
      }
      // DatiPowerBI and EliminaDati are not touched here, so they keep whatever value they already
      // had.
      this.IncludiDefinitive = abilita;
      this.IncludiProvvisorie = abilita;
      this.IncludiNonRegistrati = abilita;
      this.IncludiPrevisionali = abilita;
    }

    /// <summary>
    /// This is the only property marked Required. ADataElaborazione is mandatory only through
    /// OnIsValid, and only when the module is disabled.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    [Required]
    public DateTime DaDataElaborazione
    {
      get
      {
        return this.mDaDataElaborazione;
      }
      set
      {
        // Changing and changed notifications are raised only when the value differs, so assigning
        // the current value raises nothing. Every backed property in this class follows the same
        // pattern.
        if (this.mDaDataElaborazione != value)
        {
          this.RaiseNotifyPropertyChanging("DaDataElaborazione");
          this.mDaDataElaborazione = value;
          this.RaiseNotifyPropertyChanged("DaDataElaborazione");
        }
      }
    }


    /// <summary>
    /// Carries no Required attribute; whether an empty end date passes is decided entirely in
    /// OnIsValid.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public DateTime ADataElaborazione
    {
      get
      {
        return this.mADataElaborazione;
      }
      set
      {
        if (this.mADataElaborazione != value)
        {
          this.RaiseNotifyPropertyChanging("ADataElaborazione");
          this.mADataElaborazione = value;
          this.RaiseNotifyPropertyChanged("ADataElaborazione");
        }
      }
    }
    [System.Runtime.Serialization.DataMember]
    public Boolean IncludiProvvisorie
    {
      get
      {
        return this.mIncludiProvvisorie;
      }
      set
      {
        if (this.mIncludiProvvisorie != value)
        {
          this.RaiseNotifyPropertyChanging("IncludiProvvisorie");
          this.mIncludiProvvisorie = value;
          this.RaiseNotifyPropertyChanged("IncludiProvvisorie");
        }
      }
    }
    [System.Runtime.Serialization.DataMember]
    public Boolean IncludiDefinitive
    {
      get
      {
        return this.mIncludiDefinitive;
      }
      set
      {
        if (this.mIncludiDefinitive != value)
        {
          this.RaiseNotifyPropertyChanging("IncludiDefinitive");
          this.mIncludiDefinitive = value;
          this.RaiseNotifyPropertyChanged("IncludiDefinitive");
        }
      }
    }
    [System.Runtime.Serialization.DataMember]
    public Boolean IncludiNonRegistrati
    {
      get
      {
        return this.mIncludiNonRegistrati;
      }
      set
      {
        if (this.mIncludiNonRegistrati != value)
        {
          this.RaiseNotifyPropertyChanging("IncludiNonRegistrati");
          this.mIncludiNonRegistrati = value;
          this.RaiseNotifyPropertyChanged("IncludiNonRegistrati");
        }
      }
    }
    [System.Runtime.Serialization.DataMember]
    public Boolean IncludiPrevisionali
    {
      get
      {
        return this.mIncludiPrevisionali;
      }
      set
      {
        if (this.mIncludiPrevisionali != value)
        {
          this.RaiseNotifyPropertyChanging("IncludiPrevisionali");
          this.mIncludiPrevisionali = value;
          this.RaiseNotifyPropertyChanged("IncludiPrevisionali");
        }
      }
    }
    [System.Runtime.Serialization.DataMember]
    public Boolean IncludiDistinteAnticipi
    {
      get
      {
        return this.mIncludiDistinteAnticipi;
      }
      set
      {
        if (this.mIncludiDistinteAnticipi != value)
        {
          this.RaiseNotifyPropertyChanging("IncludiDistinteAnticipi");
          this.mIncludiDistinteAnticipi = value;
          this.RaiseNotifyPropertyChanged("IncludiDistinteAnticipi");
        }
      }
    }
    /// <summary>
    /// Neither InizializzaDefault nor SetParametriAziendaContabili assigns this flag, so it stays
    /// false unless set directly.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public Boolean DatiPowerBI
    {
      get
      {
        return this.mDatiPowerBI;
      }
      set
      {
        if (this.mDatiPowerBI != value)
        {
          this.RaiseNotifyPropertyChanging("DatiPowerBI");
          this.mDatiPowerBI = value;
          this.RaiseNotifyPropertyChanged("DatiPowerBI");
        }
      }
    }
    /// <summary>
    /// Like DatiPowerBI, this flag is assigned only through its own setter and starts false.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public Boolean EliminaDati
    {
      get
      {
        return this.mEliminaDati;
      }
      set
      {
        if (this.mEliminaDati != value)
        {
          this.RaiseNotifyPropertyChanging("EliminaDati");
          this.mEliminaDati = value;
          this.RaiseNotifyPropertyChanged("EliminaDati");
        }
      }
    }
    /// <summary>
    /// Filled from PercInsoluti by SetParametriAziendaContabili. The setter applies no range check,
    /// so any decimal, including a negative one, is stored.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public Decimal PercentualeInsoluti
    {
      get
      {
        return this.mPercentualeInsoluti;
      }
      set
      {
        if (this.mPercentualeInsoluti != value)
        {
          this.RaiseNotifyPropertyChanging("PercentualeInsoluti");
          this.mPercentualeInsoluti = value;
          this.RaiseNotifyPropertyChanged("PercentualeInsoluti");
        }
      }
    }
    [System.Runtime.Serialization.DataMember]
    public DateTime EscludiDaCashFlowDocPrimaDi
    {
      get
      {
        return this.mEscludiDaCashFlowDocPrimaDi;
      }
      set
      {
        // DateTime inequality compares only ticks and ignores Kind, so assigning the same tick
        // value with a different Kind raises no notification and keeps the old Kind.
        if (this.mEscludiDaCashFlowDocPrimaDi != value)
        {
          this.RaiseNotifyPropertyChanging("EscludiDaCashFlowDocPrimaDi");
          this.mEscludiDaCashFlowDocPrimaDi = value;
          this.RaiseNotifyPropertyChanged("EscludiDaCashFlowDocPrimaDi");
        }
      }
    }
    [System.Runtime.Serialization.DataMember]
    public string PagamentoCashFlow
    {
      get
      {
        return this.mPagamentoCashFlow;
      }
      set
      {
        // For strings, != compares contents, so assigning an equal string from another instance
        // raises no notification.
        if (this.mPagamentoCashFlow != value)
        {
          this.RaiseNotifyPropertyChanging("PagamentoCashFlow");
          this.mPagamentoCashFlow = value;
          this.RaiseNotifyPropertyChanged("PagamentoCashFlow");
        }
      }
    }
    /// <summary>
    /// Set together with DatainizioSplitPayment by SetParametriAziendaContabili. The setters do not
    /// tie the two values, so either can change independently when assigned directly.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public Boolean AziendaSplitPayment
    {
      get
      {
        return this.mAziendaSplitPayment;
      }
      set
      {
        if (this.mAziendaSplitPayment != value)
        {
          this.RaiseNotifyPropertyChanging("AziendaSplitPayment");
          this.mAziendaSplitPayment = value;
          this.RaiseNotifyPropertyChanged("AziendaSplitPayment");
        }
      }
    }
    /// <summary>
    /// The date is stored as given, whether or not AziendaSplitPayment is true.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public DateTime DatainizioSplitPayment
    {
      get
      {
        return this.mDatainizioSplitPayment;
      }
      set
      {
        if (this.mDatainizioSplitPayment != value)
        {
          this.RaiseNotifyPropertyChanging("DatainizioSplitPayment");
          this.mDatainizioSplitPayment = value;
          this.RaiseNotifyPropertyChanged("DatainizioSplitPayment");
        }
      }
    }
    /// <summary>
    /// No method in this class assigns this flag. It changes only through its setter and otherwise
    /// stays false.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public Boolean EsistonoDoCPrevisionaliNoCondizionePagamento
    {
      get
      {
        return this.mEsistonoDoCPrevisionaliNoCondizionePagamento;
      }
      set
      {
        if (this.mEsistonoDoCPrevisionaliNoCondizionePagamento != value)
        {
          this.RaiseNotifyPropertyChanging("EsistonoDoCPrevisionaliNoCondizionePagamento");
          this.mEsistonoDoCPrevisionaliNoCondizionePagamento = value;
          this.RaiseNotifyPropertyChanged("EsistonoDoCPrevisionaliNoCondizionePagamento");
        }
      }
    }
    /// <summary>
    /// Auto-property: unlike the backed properties above, setting it raises no property-change
    /// notification.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public Boolean WarningBanchePrincipali { get; set; }
  }
}
