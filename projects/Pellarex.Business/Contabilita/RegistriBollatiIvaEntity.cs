using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita {
  /// <summary>
  /// Entity relativa ai registri bollati e riepiloghi iva
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class RegistriBollatiIvaEntity : RegistriBollatiEntity {
    /// <summary>
    /// Sezionale iva da utilizzare
    /// </summary>
    private string mSezionaleIvaDaUsare;

    /// <summary>
    /// Mi dice se dovrò creare o meno le liquidazioni iva differite
    /// </summary>
    private bool mRiepilogoIvaDifferita;

    /// <summary>
    /// Tipo di ventilazione da utilizzare per i registri di ventilazione
    /// </summary>
    public Enum.TipoCorrispettivo mTipoVentilazione;

    private string mDescrizione;


    /// <summary>
    /// True se stampare al fine periodo
    /// </summary>
    private bool mFinePeriodo;

    /// <summary>
    /// True se tutti i periodi corrente sono definitivi in tutti i seguenti sezionali
    /// </summary>
    private bool mPeriodoCorrenteDefinitivoTuttiSezionali;

    /// <summary>
    /// True se tutti i periodi precedenti sono definitivi in tutti i seguenti sezionali
    /// </summary>
    private bool mPeriodoPrecedenteDefinitivoTuttiSezionali;

    private string mCodAttivita;
    private string mDescrizioneAttivita;

    /// <summary>
    /// True se è presente liquidazione
    /// </summary>
    private bool mEsisteLiquidazione;

    /// <summary>
    /// True se la liquidazione è definitiva
    /// </summary>
    private bool mLiquidazioneDefinitiva;


    /// <summary>
    /// Inizializza una nuova istanza della classe <see cref="RegistriBollatiIvaEntity"/>.
    /// </summary>
    public RegistriBollatiIvaEntity()
      : base() {
    }

    /// <summary>
    /// Sezionale iva da utilizzare
    /// </summary>
    [DataMember]
    [DataParameter(Group = "Formulas", Name = "SezionaleIva", IgnoreIfDefault = true)]
    public string SezionaleIvaDaUtilizzare {
      get {
        return mSezionaleIvaDaUsare;
      }
      set {
        // The string comparison is by value, so null and an empty string count as different and
        // switching between them raises change events. FetchReportSource in the subclasses treats
        // both as "all sections".
        if (mSezionaleIvaDaUsare != value) {
          RaiseNotifyPropertyChanging("SezionaleIvaDaUtilizzare");
          mSezionaleIvaDaUsare = value;
          RaiseNotifyPropertyChanged("SezionaleIvaDaUtilizzare");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether Riepilogo Iva differita.
    /// </summary>
    /// <value>True if riepilogo iva differita, false if not.</value>
    [DataMember]
    public bool RiepilogoIvaDifferita {
      get {
        return mRiepilogoIvaDifferita;
      }
      set {
        if (mRiepilogoIvaDifferita != value) {
          RaiseNotifyPropertyChanging("RiepilogoIvaDifferita");
          mRiepilogoIvaDifferita = value;
          RaiseNotifyPropertyChanged("RiepilogoIvaDifferita");
        }
      }
    }

    /// <summary>
    /// Gets or sets the tipo ventilazione.
    /// </summary>
    /// <value>The tipo ventilazione.</value>
    [DataMember]
    public TipoCorrispettivo TipoVentilazione {
      get {
        return mTipoVentilazione;
      }
      set {
        if (mTipoVentilazione != value) {
          RaiseNotifyPropertyChanging("TipoVentilazione");
          mTipoVentilazione = value;
          RaiseNotifyPropertyChanged("TipoVentilazione");
        }
      }
    }

    /// <summary>
    /// Descrizione del registro
    /// </summary>
    [DataMember]
    public string Descrizione {
      get {
        return mDescrizione;
      }
      set {
        if (mDescrizione != value) {
          RaiseNotifyPropertyChanging("Descrizione");
          mDescrizione = value;
          RaiseNotifyPropertyChanged("Descrizione");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether Fine Periodo.
    /// </summary>
    /// <value>True if fine periodo, false if not.</value>
    [DataMember]
    public bool FinePeriodo {
      get {
        return mFinePeriodo;
      }
      set {
        if (mFinePeriodo != value) {
          RaiseNotifyPropertyChanging("FinePeriodo");
          mFinePeriodo = value;
          RaiseNotifyPropertyChanged("FinePeriodo");
        }
      }
    }

    /// <summary>
    /// True se tutti i periodi corrente sono definitivi in tutti i seguenti sezionali
    /// </summary>
    [DataMember]
    public bool PeriodoCorrenteDefinitivoTuttiSezionali {
      get {
        return mPeriodoCorrenteDefinitivoTuttiSezionali;
      }
      set {
        if (mPeriodoCorrenteDefinitivoTuttiSezionali != value) {
          RaiseNotifyPropertyChanging("PeriodoCorrenteDefinitivoTuttiSezionali");
          mPeriodoCorrenteDefinitivoTuttiSezionali = value;
          RaiseNotifyPropertyChanged("PeriodoCorrenteDefinitivoTuttiSezionali");
        }
      }
    }

    /// <summary>
    /// True se tutti i periodi precedenti sono definitivi in tutti i seguenti sezionali
    /// </summary>
    [DataMember]
    public bool PeriodoPrecedenteDefinitivoTuttiSezionali {
      get {
        return mPeriodoPrecedenteDefinitivoTuttiSezionali;
      }
      set {
        if (mPeriodoPrecedenteDefinitivoTuttiSezionali != value) {
          RaiseNotifyPropertyChanging("PeriodoPrecedenteDefinitivoTuttiSezionali");
          mPeriodoPrecedenteDefinitivoTuttiSezionali = value;
          RaiseNotifyPropertyChanged("PeriodoPrecedenteDefinitivoTuttiSezionali");
        }
      }
    }



    /// <summary>
    /// Gets or sets the codice attività
    /// </summary>
    [DataMember]
    public string CodAttivita {
      get {
        return mCodAttivita;
      }
      set {
        if (mCodAttivita != value) {
          RaiseNotifyPropertyChanging("CodAttivita");
          mCodAttivita = value;
          RaiseNotifyPropertyChanged("CodAttivita");
        }
      }
    }

    /// <summary>
    /// Gets or sets the descrizione attività
    /// </summary>
    [DataMember]
    public string DescrizioneAttivita {
      get {
        return mDescrizioneAttivita;
      }
      set {
        if (mDescrizioneAttivita != value) {
          RaiseNotifyPropertyChanging("DescrizioneAttivita");
          mDescrizioneAttivita = value;
          RaiseNotifyPropertyChanged("DescrizioneAttivita");
        }
      }
    }

    /// <summary>
    /// True se è presente liquidazione
    /// </summary>
    [DataMember]
    public bool EsisteLiquidazione {
      get {
        return mEsisteLiquidazione;
      }
      set {
        if (mEsisteLiquidazione != value) {
          RaiseNotifyPropertyChanging("EsisteLiquidazione");
          mEsisteLiquidazione = value;
          RaiseNotifyPropertyChanged("EsisteLiquidazione");
        }
      }
    }

    /// <summary>
    /// True se la liquidazione è definitiva
    /// </summary>
    [DataMember]
    public bool LiquidazioneDefinitiva {
      get {
        return mLiquidazioneDefinitiva;
      }
      set {
        if (mLiquidazioneDefinitiva != value) {
          RaiseNotifyPropertyChanging("LiquidazioneDefinitiva");
          mLiquidazioneDefinitiva = value;
          RaiseNotifyPropertyChanged("LiquidazioneDefinitiva");
        }
      }
    }

    /// <summary>
    /// IsValid
    /// </summary>
    /// <param name="messageList"></param>
    protected override void OnIsValid(MessageList messageList) {
      base.OnIsValid(messageList);
      // This final-print block applies only when a specific section is chosen. With a blank
      // section the rule adds nothing. The all-sections state is kept separately in
      // PeriodoCorrenteDefinitivoTuttiSezionali.
      if (TipoElaborazione == TipoElaborazioneBollati.Definitiva &&
          !string.IsNullOrWhiteSpace(SezionaleIvaDaUtilizzare) &&
          RegistriBollatiEDI.PeriodoCorrenteDefinitivo) {
        messageList.Add(new MessageItem("I bollati per il periodo corrente sono stati stampati in definitivo",
                                        -1,
                                        MessageType.Error));
      }
    }


    /// <summary>
    /// Controlla la validità del periodo
    /// </summary>
    public override MessageList ControllaValiditaPeriodo() {
      // The base period messages come first. A blank section is accepted only when
      // StampaTuttiSezionali is set. The error is keyed to SezionaleIvaDaUtilizzare so it can be
      // attached to that field.
      MessageList msg = base.ControllaValiditaPeriodo();
      if (string.IsNullOrWhiteSpace(SezionaleIvaDaUtilizzare) && !StampaTuttiSezionali) {
        msg.Add(new MessageItem("Impostare il sezionale",
                                -1,
                                "SezionaleIvaDaUtilizzare",
                                MessageType.Error));
      }
      return msg;
    }


    /// <summary>
    /// Inizializza da un oggetto registriBollati
    /// </summary>
    public override void SetRegistriBollati(RegistriBollati reg) {
      base.SetRegistriBollati(reg);
      // With a single register, the all-sections flags are copied directly from that one record.
      PeriodoCorrenteDefinitivoTuttiSezionali = reg.PeriodoCorrenteDefinitivo;
      PeriodoPrecedenteDefinitivoTuttiSezionali = reg.PeriodoPrecedenteDefinitivo;
    }

    /// <summary>
    /// Popola i campi presenti nella entity
    /// </summary>
    /// <param name="reg"></param>
    public override void SetRegistriBollati(List<RegistriBollati> reg) {
      base.SetRegistriBollati(reg);
      // Each flag is true only if no record fails the condition. For example, with three records
      // where one has PeriodoCorrenteDefinitivo false, the current flag is false. An empty list
      // gives true for both flags.
      PeriodoCorrenteDefinitivoTuttiSezionali = !reg.Exists(r => !r.PeriodoCorrenteDefinitivo);
      PeriodoPrecedenteDefinitivoTuttiSezionali = !reg.Exists(r => !r.PeriodoPrecedenteDefinitivo);
    }

  }
}
