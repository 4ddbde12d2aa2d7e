using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;


namespace Pellarex.Contabilita {
  /// <summary>
  /// Entity relativa al Riepilogo Immediate
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class RiepilogoImmediateEntity : InvioMailBaseReportEntity {
    /// <summary>
    /// Sezionale iva di riferimento
    /// </summary>
    private string mSezionaleIva;

    /// <summary>
    /// Mi dice se dovrò raggruppare per sezionale o meno
    /// </summary>
    private bool mRaggruppaPerSezionale;

    /// <summary>
    /// Data da cui partire con la stampa
    /// </summary>
    private DateTime mDataDa;

    /// <summary>
    /// Data A
    /// </summary>
    private DateTime mDataA;

    /// <summary>
    /// TipoRegistro iva
    /// </summary>
    private Enum.TipoRegistro mTipoRegistroIva;

    /// <summary>
    /// Opzioni di stampa
    /// </summary>
    private OpzioniStampa mOpzioniDiStampa;

    private string mCodAttivita;
    private bool mGestioneAttivitaSeparate;
    private bool mSoloSplitPayment;


    /// <summary>
    /// Inizializza una nuova istanza della classe <see cref="RiepilogoImmediateEntity"/>.
    /// </summary>
    public RiepilogoImmediateEntity() {
      // These defaults mean a new instance passes the register check in CheckDate without any user
      // choice, since Acquisti is not Nessuno.
      OpzioniDiStampa = OpzioniStampa.TuttiIDocumenti;
      TipoRegistroIva = Enum.TipoRegistro.Acquisti;
    }

    /// <summary>
    /// Sezionale Iva di riferimento
    /// </summary>
    [DataMember]
    [DataParameter(Group = "RecordSelections", FieldName = "SezionaleIva", TableName = "COGPrimeNoteTeste", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string SezionaleIva {
      get {
        return mSezionaleIva;
      }
      set {
        if (mSezionaleIva != value) {
          RaiseNotifyPropertyChanging("SezionaleIva");
          mSezionaleIva = value;
          RaiseNotifyPropertyChanged("SezionaleIva");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether raggruppa per sezionale.
    /// </summary>
    /// <value>True if raggruppa per sezionale, false if not.</value>
    [DataMember]
    public bool RaggruppaPerSezionale {
      get {
        return mRaggruppaPerSezionale;
      }
      set {
        if (mRaggruppaPerSezionale != value) {
          RaiseNotifyPropertyChanging("RaggruppaPerSezionale");
          mRaggruppaPerSezionale = value;
          RaiseNotifyPropertyChanged("RaggruppaPerSezionale");
        }
      }
    }

    /// <summary>
    /// Gets or sets the data da.
    /// </summary>
    /// <value>The data da.</value>
    [DataMember]
    [DynamicDate(DefaultValue = DynamicDateValues.None)]
    public DateTime DataDa {
      get {
        return mDataDa;
      }
      set {
        if (mDataDa != value) {
          RaiseNotifyPropertyChanging("DataDa");
          mDataDa = value;
          RaiseNotifyPropertyChanged("DataDa");
        }
      }
    }

    /// <summary>
    /// Gets or sets the data a.
    /// </summary>
    /// <value>The data a.</value>
    [DataMember]
    [DynamicDate(DefaultValue = DynamicDateValues.None)]
    public DateTime DataA {
      get {
        return mDataA;
      }
      set {
        if (mDataA != value) {
          RaiseNotifyPropertyChanging("DataA");
          mDataA = value;
          RaiseNotifyPropertyChanged("DataA");
        }
      }
    }

    /// <summary>
    /// Gets or sets the tipo registro iva.
    /// </summary>
    /// <value>The tipo registro iva.</value>
    [DataMember]
    [DataParameter(Group = "RecordSelections", FieldName = "TipoRegIva", TableName = "COGPrimeNoteTeste", Operator = Operator.Equal)]
    public Enum.TipoRegistro TipoRegistroIva {
      get {
        return mTipoRegistroIva;
      }
      set {
        if (mTipoRegistroIva != value) {
          RaiseNotifyPropertyChanging("TipoRegistroIva");
          mTipoRegistroIva = value;
          RaiseNotifyPropertyChanged("TipoRegistroIva");
        }
      }
    }

    /// <summary>
    /// Gets or sets the opzioni di stampa.
    /// </summary>
    /// <value>The opzioni di stampa.</value>
    [DataMember]
    [DataParameter(Group = "Formulas", Name = "opzioniStampa")]
    public OpzioniStampa OpzioniDiStampa {
      get {
        return mOpzioniDiStampa;
      }
      set {
        if (mOpzioniDiStampa != value) {
          RaiseNotifyPropertyChanging("OpzioniDiStampa");
          mOpzioniDiStampa = value;
          RaiseNotifyPropertyChanged("OpzioniDiStampa");
        }
      }
    }

    /// <summary>
    /// Codice attività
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
    /// True se gestione attività separata
    /// </summary>
    [DataMember]
    public bool GestioneAttivitaSeparate {
      get {
        return mGestioneAttivitaSeparate;
      }
      set {
        if (mGestioneAttivitaSeparate != value) {
          RaiseNotifyPropertyChanging("GestioneAttivitaSeparate");
          mGestioneAttivitaSeparate = value;
          RaiseNotifyPropertyChanged("GestioneAttivitaSeparate");
        }
      }
    }


    /// <summary>
    /// True se stampare un riepilogo dei split payment
    /// </summary>
    [DataMember]
    public bool SoloSplitPayment {
      get {
        return mSoloSplitPayment;
      }
      set {
        if (mSoloSplitPayment != value) {
          RaiseNotifyPropertyChanging("SoloSplitPayment");
          mSoloSplitPayment = value;
          RaiseNotifyPropertyChanged("SoloSplitPayment");
        }
      }
    }




    /// <summary>
    /// OnIsValid
    /// </summary>
    /// <param name="messageList"></param>
    protected override void OnIsValid(MessageList messageList) {
      base.OnIsValid(messageList);
      // The date and register checks are appended after the base messages, so a single validation
      // run can return errors from both.
      CheckDate(messageList);
    }

    /// <summary>
    /// Fetch the report to print
    /// </summary>
    /// <param name="propertyName"></param>
    protected override void FetchReportSource(string propertyName) {
      // The base selection runs first. For ReportSources and RaggruppaPerSezionale, the grouping
      // choice below then overrides whatever the base picked.
      base.FetchReportSource(propertyName);
      if (propertyName == "ReportSources" || propertyName == "RaggruppaPerSezionale") {
        if (RaggruppaPerSezionale) {
          ReportSources.SelectedItem = ReportSources["RiepilogoImmediatePerSezionale"];
        } else {
          ReportSources.SelectedItem = ReportSources["RiepilogoImmediate"];
        }
      }
    }

    /// <summary>
    /// Controlla la validità della data
    /// </summary>
    /// <param name="msg"></param>
    private void CheckDate(MessageList msg) {
      // Each missing date is reported on its own field, so both messages can appear together.
      if (DBHelper.IsNullDate(DataDa)) {
        msg.Add(new MessageItem("Impostare la data di Inizio elaborazione",
                                -1,
                                "DataDa",
                                MessageType.Error));
      }
      if (DBHelper.IsNullDate(DataA)) {
        msg.Add(new MessageItem("Impostare la data di Fine elaborazione",
                                -1,
                                "DataA",
                                MessageType.Error));
      }

      // The order check needs both dates, so a missing date produces no extra ordering message.
      // Equal dates pass, which allows a single-day range.
      if (!DBHelper.IsNullDate(DataDa) && !DBHelper.IsNullDate(DataA) && DataDa > DataA) {
        msg.Add(new MessageItem("Impostare una data di Inizio elaborazione precedente alla data di Fine elaborazione.",
                                   -1,
                                   "DataDa",
                                   MessageType.Error));
      }
      if (!DBHelper.IsNullDate(DataDa) && !DBHelper.IsNullDate(DataA)) {
        // Both dates must fall in the same calendar year. For example, 15 December to 10 January
        // of the next year is rejected. An inverted range that also crosses a year produces both
        // errors.
        if (DataDa.Year != DataA.Year) {
          msg.Add(new MessageItem("Impostare date non a cavallo di due esercizi",
                      -1,
                      "DataA",
                      MessageType.Error));
        }
      }
      
      // Nessuno is not an accepted register. Only an explicit assignment can reach it, since the
      // constructor sets Acquisti.
      if (TipoRegistroIva == TipoRegistro.Nessuno) {
        msg.Add(new MessageItem("Impostare il Registro Iva.",
                   -1,
                   "TipoRegistroIva",
                   MessageType.Error));
      }
    }
  }
}
