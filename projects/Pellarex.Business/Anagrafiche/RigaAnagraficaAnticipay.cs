/*
 * Temp-table row describing a company's credit profile: identity and tax codes, balance-sheet year
 * and figures, risk flags, rating and score texts, status and a trade credit limit. Each property
 * is bound to a column by the Column attribute and serialized under its own property name, since
 * DataMember is given no Name. Every setter follows one pattern: if the value equals the current
 * one, nothing happens. Otherwise it raises the changing notification, assigns, then raises the
 * changed notification. The constructor only calls the base, so fields start at their type
 * defaults: null strings, zero numbers, false flags and DateTime.MinValue.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche {
  public class RigaAnagraficaAnticipay : AbstractTempTableItem {
    public RigaAnagraficaAnticipay()
            : base() {
    }
    /// <summary>
    /// Strings are compared by content, but null and empty are distinct, so replacing null with ""
    /// raises both notifications.
    /// </summary>
    private string mRagioneSociale;
    [DataMember()]
    [Column(Name = "RagioneSociale")]
    public string RagioneSociale {
      get { return mRagioneSociale; }
      set {
        if (this.mRagioneSociale != value) {
          RaiseNotifyPropertyChanging("RagioneSociale");
          this.mRagioneSociale = value;
          RaiseNotifyPropertyChanged("RagioneSociale");
        }
      }
    }
    /// <summary>
    /// Comparison is by value, so setting 0 on a new row raises nothing because 0 is already the
    /// default.
    /// </summary>
    private int mIdAnagrafica;
    [DataMember()]
    [Column(Name = "IdAnagrafica")]
    public int IdAnagrafica {
      get { return mIdAnagrafica; }
      set {
        if (this.mIdAnagrafica != value) {
          RaiseNotifyPropertyChanging("IdAnagrafica");
          this.mIdAnagrafica = value;
          RaiseNotifyPropertyChanged("IdAnagrafica");
        }
      }
    }

    /// <summary>
    /// Compared with !=, so any enum value different from the current one is stored and notified,
    /// including one outside the enum's declared members.
    /// </summary>
    private TipoAnagrafica mTipoAnagrafica;
    [DataMember()]
    [Column(Name = "TipoAnagrafica")]
    public TipoAnagrafica TipoAnagrafica {
      get { return mTipoAnagrafica; }
      set {
        if (this.mTipoAnagrafica != value) {
          RaiseNotifyPropertyChanging("TipoAnagrafica");
          this.mTipoAnagrafica = value;
          RaiseNotifyPropertyChanged("TipoAnagrafica");
        }
      }
    }
    private string mCodiceFiscale;
    [DataMember()]
    [Column(Name = "CodiceFiscale")]
    public string CodiceFiscale {
      get { return mCodiceFiscale; }
      set {
        if (this.mCodiceFiscale != value) {
          RaiseNotifyPropertyChanging("CodiceFiscale");
          this.mCodiceFiscale = value;
          RaiseNotifyPropertyChanged("CodiceFiscale");
        }
      }
    }
    /// <summary>
    /// Unlike the cancellation detail row, no StringLen is declared here, so no length is attached
    /// to this value.
    /// </summary>
    private String mPartitaIva;
    [DataMember()]
    [Column(Name = "PartitaIva")]
    public String PartitaIva {
      get { return mPartitaIva; }
      set {
        if (this.mPartitaIva != value) {
          RaiseNotifyPropertyChanging("PartitaIva");
          this.mPartitaIva = value;
          RaiseNotifyPropertyChanged("PartitaIva");
        }
      }
    }
    /// <summary>
    /// A plain Int32 with no range check: any year, including zero or a negative number, is
    /// accepted.
    /// </summary>
    private Int32 mUltimoAnnoBilancio;
    [DataMember()]
    [Column(Name = "UltimoAnnoBilancio")]
    public Int32 UltimoAnnoBilancio {
      get { return mUltimoAnnoBilancio; }
      set {
        if (this.mUltimoAnnoBilancio != value) {
          RaiseNotifyPropertyChanging("UltimoAnnoBilancio");
          this.mUltimoAnnoBilancio = value;
          RaiseNotifyPropertyChanged("UltimoAnnoBilancio");
        }
      }
    }
    /// <summary>
    /// The property is spelled AppartieneaGruppo but the column is "AppartieneAGruppo". The
    /// notifications use the property spelling, so bindings must match that exact casing.
    /// </summary>
    private Boolean mAppartieneaGruppo;
    [DataMember()]
    [Column(Name = "AppartieneAGruppo")]
    public Boolean AppartieneaGruppo {
      get { return mAppartieneaGruppo; }
      set {
        if (this.mAppartieneaGruppo != value) {
          RaiseNotifyPropertyChanging("AppartieneaGruppo");
          this.mAppartieneaGruppo = value;
          RaiseNotifyPropertyChanged("AppartieneaGruppo");
        }
      }
    }
    /// <summary>
    /// Like the other Boolean flags below, it starts false and notifies only when the value flips
    /// between true and false.
    /// </summary>
    private Boolean mScioglimenti;
    [DataMember()]
    [Column(Name = "Scioglimenti")]
    public Boolean Scioglimenti {
      get { return mScioglimenti; }
      set {
        if (this.mScioglimenti != value) {
          RaiseNotifyPropertyChanging("Scioglimenti");
          this.mScioglimenti = value;
          RaiseNotifyPropertyChanged("Scioglimenti");
        }
      }
    }
    private Boolean mProcedureConcorsuali;
    [DataMember()]
    [Column(Name = "ProcedureConcorsuali")]
    public Boolean ProcedureConcorsuali {
      get { return mProcedureConcorsuali; }
      set {
        if (this.mProcedureConcorsuali != value) {
          RaiseNotifyPropertyChanging("ProcedureConcorsuali");
          this.mProcedureConcorsuali = value;
          RaiseNotifyPropertyChanged("ProcedureConcorsuali");
        }
      }
    }
    private Boolean mProtesti;
    [DataMember()]
    [Column(Name = "Protesti")]
    public Boolean Protesti {
      get { return mProtesti; }
      set {
        if (this.mProtesti != value) {
          RaiseNotifyPropertyChanging("Protesti");
          this.mProtesti = value;
          RaiseNotifyPropertyChanged("Protesti");
        }
      }
    }
    private Boolean mPunteggioInRevisione;
    [DataMember()]
    [Column(Name = "PunteggioInRevisione")]
    public Boolean PunteggioInRevisione {
      get { return mPunteggioInRevisione; }
      set {
        if (this.mPunteggioInRevisione != value) {
          RaiseNotifyPropertyChanging("PunteggioInRevisione");
          this.mPunteggioInRevisione = value;
          RaiseNotifyPropertyChanged("PunteggioInRevisione");
        }
      }
    }
    private String mDescrizioneRating;
    [DataMember()]
    [Column(Name = "DescrizioneRating")]
    public String DescrizioneRating {
      get { return mDescrizioneRating; }
      set {
        if (this.mDescrizioneRating != value) {
          RaiseNotifyPropertyChanging("DescrizioneRating");
          this.mDescrizioneRating = value;
          RaiseNotifyPropertyChanged("DescrizioneRating");
        }
      }
    }
    /// <summary>
    /// ValoreRating is a String, not a number, so it is stored and compared as text, and "1" and
    /// "01" count as different.
    /// </summary>
    private String mValoreRating;
    [DataMember()]
    [Column(Name = "ValoreRating")]
    public String ValoreRating {
      get { return mValoreRating; }
      set {
        if (this.mValoreRating != value) {
          RaiseNotifyPropertyChanging("ValoreRating");
          this.mValoreRating = value;
          RaiseNotifyPropertyChanged("ValoreRating");
        }
      }
    }
    /// <summary>
    /// DateTime equality compares ticks and ignores Kind, so a value that differs only in Kind
    /// leaves the field unchanged and raises no events.
    /// </summary>
    private DateTime mUltimoAggiornamento;
    [DataMember()]
    [Column(Name = "UltimoAggiornamento")]
    public DateTime UltimoAggiornamento {
      get { return mUltimoAggiornamento; }
      set {
        if (this.mUltimoAggiornamento != value) {
          RaiseNotifyPropertyChanging("UltimoAggiornamento");
          this.mUltimoAggiornamento = value;
          RaiseNotifyPropertyChanged("UltimoAggiornamento");
        }
      }
    }
    /// <summary>
    /// Decimal equality ignores scale. With 1.0 stored, assigning 1.00 compares equal, so nothing
    /// is raised and 1.0 is kept.
    /// </summary>
    private Decimal mPatrimonioNetto;
    [DataMember()]
    [Column(Name = "PatrimonioNetto")]
    public Decimal PatrimonioNetto {
      get { return mPatrimonioNetto; }
      set {
        if (this.mPatrimonioNetto != value) {
          RaiseNotifyPropertyChanging("PatrimonioNetto");
          this.mPatrimonioNetto = value;
          RaiseNotifyPropertyChanged("PatrimonioNetto");
        }
      }
    }
    private Decimal mProfittoNetto;
    [DataMember()]
    [Column(Name = "ProfittoNetto")]
    public Decimal ProfittoNetto {
      get { return mProfittoNetto; }
      set {
        if (this.mProfittoNetto != value) {
          RaiseNotifyPropertyChanging("ProfittoNetto");
          this.mProfittoNetto = value;
          RaiseNotifyPropertyChanged("ProfittoNetto");
        }
      }
    }
    /// <summary>
    /// The same scale-insensitive Decimal comparison as PatrimonioNetto applies here and to
    /// ProfittoNetto.
    /// </summary>
    private Decimal mFatturato;
    [DataMember()]
    [Column(Name = "Fatturato")]
    public Decimal Fatturato {
      get { return mFatturato; }
      set {
        if (this.mFatturato != value) {
          RaiseNotifyPropertyChanging("Fatturato");
          this.mFatturato = value;
          RaiseNotifyPropertyChanged("Fatturato");
        }
      }
    }
    /// <summary>
    /// The score is held as text next to its description in DescrizionePunteggioRischio, and
    /// neither is parsed here.
    /// </summary>
    private String mPunteggioRischio;
    [DataMember()]
    [Column(Name = "PunteggioRischio")]
    public String PunteggioRischio {
      get { return mPunteggioRischio; }
      set {
        if (this.mPunteggioRischio != value) {
          RaiseNotifyPropertyChanging("PunteggioRischio");
          this.mPunteggioRischio = value;
          RaiseNotifyPropertyChanged("PunteggioRischio");
        }
      }
    }
    private String mDescrizionePunteggioRischio;
    [DataMember()]
    [Column(Name = "DescrizionePunteggioRischio")]
    public String DescrizionePunteggioRischio {
      get { return mDescrizionePunteggioRischio; }
      set {
        if (this.mDescrizionePunteggioRischio != value) {
          RaiseNotifyPropertyChanging("DescrizionePunteggioRischio");
          this.mDescrizionePunteggioRischio = value;
          RaiseNotifyPropertyChanged("DescrizionePunteggioRischio");
        }
      }
    }
    private String mStatoAzienda;
    [DataMember()]
    [Column(Name = "StatoAzienda")]
    public String StatoAzienda {
      get { return mStatoAzienda; }
      set {
        if (this.mStatoAzienda != value) {
          RaiseNotifyPropertyChanging("StatoAzienda");
          this.mStatoAzienda = value;
          RaiseNotifyPropertyChanged("StatoAzienda");
        }
      }
    }
    /// <summary>
    /// No sign or range check: negative and zero limits are stored like any other amount.
    /// </summary>
    private Decimal mFidoCommerciale;
    [DataMember()]
    [Column(Name = "FidoCommerciale")]
    public Decimal FidoCommerciale {
      get { return mFidoCommerciale; }
      set {
        if (this.mFidoCommerciale != value) {
          RaiseNotifyPropertyChanging("FidoCommerciale");
          this.mFidoCommerciale = value;
          RaiseNotifyPropertyChanged("FidoCommerciale");
        }
      }
    }

  }
}
