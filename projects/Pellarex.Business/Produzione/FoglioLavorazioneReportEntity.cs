/*
 * Holds the parameters for a production work-sheet report as a serializable entity that extends
 * InvioMailBaseReportEntity. Each property keeps its value in a private field and raises changing
 * and changed notifications only when the value actually changes. OnIsValid runs the base checks
 * and then requires that at least one of the phase-state flags DaIniziare, InCorso and Terminata
 * is set. DmsReportAttachment builds an attachment descriptor keyed by IdDocumento.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;


namespace Pellarex.Produzione
{
  /// <summary>
  /// Foglio Lavorazione Report Entity
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class FoglioLavorazioneReportEntity : InvioMailBaseReportEntity
  {
    #region Fields
    /// <summary>
    /// mIdDocumento is read both as a mapped input and as the key that DmsReportAttachment turns
    /// into PkLink.
    /// </summary>
    private int mIdDocumento;
    private string mSottocommessa;
    private string mCommessa;
    private string mCausaleAnalitica;
    private string mNrOrdineDa;
    private string mNrOrdineA;
    private DateTime mDataRegistrazioneDa;
    private DateTime mDataRegistrazioneA;
    private DateTime mDataPresuntaConsegnaDa;
    private DateTime mDataPresuntaConsegnaA;
    /// <summary>
    /// mDettaglioFasi feeds the formula named NoFasi, not one named after the property.
    /// </summary>
    private bool mDettaglioFasi;
    /// <summary>
    /// mDaIniziare, mInCorso and mTerminata start false, so a fresh instance fails OnIsValid until
    /// one of them is set to true.
    /// </summary>
    private bool mDaIniziare;
    private bool mInCorso;
    private bool mTerminata;  
    #endregion

    #region Validazione, Popolamento, etc
    /// <summary>
    /// Verifica validità
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      // The base checks run first, so any messages they add come before the one added below.
      base.OnIsValid(messageList);

      // Example: with all three flags false, one Error item with -1 as its second argument is
      // added. With any single flag true, such as InCorso alone, nothing is added here.
      if ((DaIniziare == false) && (InCorso == false) && (Terminata == false))
        messageList.Add(new MessageItem("Impostare almeno un tipo di stato delle fasi da visualizzare.", -1,
          MessageType.Error));
    }
    #endregion

    #region Properties
    [DataMember]
    [MapInputProperty]
    public int IdDocumento
    {
      // Unlike the range properties below, MapInputProperty on IdDocumento names no
      // SourcePropertyName.
      get { return mIdDocumento; }
      set
      {
        if (mIdDocumento != value)
        {
          RaiseNotifyPropertyChanging("IdDocumento");
          mIdDocumento = value;
          RaiseNotifyPropertyChanged("IdDocumento");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il sottocommessa
    /// </summary>
    [DataMember]
    [DataParameter(Group = "RecordSelections", 
      TableName = "PRDDocTeste", FieldName = "CodSottoCommessa", 
      Operator = Operator.Between, IgnoreIfDefault = true)]
    public string Sottocommessa
    {
      // Sottocommessa, Commessa and CausaleAnalitica carry the same PRDDocTeste selection
      // attributes as the matching properties in ElencoOrdineProduzioneReportEntity.
      get { return mSottocommessa; }
      set
      {
        // Assigning the current value raises nothing. The changing event fires while the getter
        // still returns the old value, and the changed event fires after the write.
        if (mSottocommessa != value)
        {
          RaiseNotifyPropertyChanging("Sottocommessa");
          mSottocommessa = value;
          RaiseNotifyPropertyChanged("Sottocommessa");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta la commessa
    /// </summary>
    [DataMember]
    [DataParameter(Group = "RecordSelections", 
      TableName = "PRDDocTeste", FieldName = "CodCommessa", 
      Operator = Operator.Between, IgnoreIfDefault = true)]
    public string Commessa
    {
      get { return mCommessa; }
      set
      {
        if (mCommessa != value)
        {
          RaiseNotifyPropertyChanging("Commessa");
          mCommessa = value;
          RaiseNotifyPropertyChanged("Commessa");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta la causale analitica
    /// </summary>
    [DataMember]
    [DataParameter(Group = "RecordSelections", 
      FieldName = "CodCausaleAnaCom", TableName = "PRDDocTeste", 
      Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string CausaleAnalitica
    {
      get { return mCausaleAnalitica; }
      set
      {
        if (mCausaleAnalitica != value)
        {
          RaiseNotifyPropertyChanging("CausaleAnalitica");
          mCausaleAnalitica = value;
          RaiseNotifyPropertyChanged("CausaleAnalitica");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il numero ordine Da
		/// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName="NumeroDocumento")]
    [StringLen(20)]
    public string NrOrdineDa
    {
      // NrOrdineDa and NrOrdineA take their source from NumeroDocumento and are limited by
      // StringLen to 20.
      get { return mNrOrdineDa; }
      set
      {
        if (mNrOrdineDa != value)
        {
          RaiseNotifyPropertyChanging("NrOrdineDa");
          mNrOrdineDa = value;
          RaiseNotifyPropertyChanged("NrOrdineDa");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il numero ordine A
		/// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName="NumeroDocumento")]
    [StringLen(20)]
    public string NrOrdineA
    {
      get { return mNrOrdineA; }
      set
      {
        if (mNrOrdineA != value)
        {
          RaiseNotifyPropertyChanging("NrOrdineA");
          mNrOrdineA = value;
          RaiseNotifyPropertyChanged("NrOrdineA");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il data Registrazione Da
		/// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName="DataRegistrazione")]
    [DynamicDate(DefaultValue=DynamicDateValues.FirstDayOfMonth)]
    public DateTime DataRegistrazioneDa
    {
      get { return mDataRegistrazioneDa; }
      set
      {
        if (mDataRegistrazioneDa != value)
        {
          RaiseNotifyPropertyChanging("DataRegistrazioneDa");
          mDataRegistrazioneDa = value;
          RaiseNotifyPropertyChanged("DataRegistrazioneDa");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il data Registrazione A
		/// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName="DataRegistrazione")]
    [DynamicDate(DefaultValue=DynamicDateValues.LastDayOfMonth)]
    public DateTime DataRegistrazioneA
    {
      get { return mDataRegistrazioneA; }
      set
      {
        if (mDataRegistrazioneA != value)
        {
          RaiseNotifyPropertyChanging("DataRegistrazioneA");
          mDataRegistrazioneA = value;
          RaiseNotifyPropertyChanged("DataRegistrazioneA");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il data presunta consegna Da
		/// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName="DataPresuntaConsegna")]
    [DynamicDate(DefaultValue=DynamicDateValues.FirstDayOfMonth)]
    public DateTime DataPresuntaConsegnaDa
    {
      // DataPresuntaConsegnaDa and DataPresuntaConsegnaA share the source property
      // DataPresuntaConsegna. Like the registration dates, they name first-day and
      // last-day-of-month defaults.
      get { return mDataPresuntaConsegnaDa; }
      set
      {
        if (mDataPresuntaConsegnaDa != value)
        {
          RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa");
          mDataPresuntaConsegnaDa = value;
          RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa");
        }
      }
    }

    /// <summary>
    /// Restituisce o imposta il data presunta consegna A
		/// </summary>
    [DataMember]
    [MapInputProperty(SourcePropertyName="DataPresuntaConsegna")]
    [DynamicDate(DefaultValue=DynamicDateValues.LastDayOfMonth)]
    public DateTime DataPresuntaConsegnaA
    {
      get { return mDataPresuntaConsegnaA; }
      set
      {
        if (mDataPresuntaConsegnaA != value)
        {
          RaiseNotifyPropertyChanging("DataPresuntaConsegnaA");
          mDataPresuntaConsegnaA = value;
          RaiseNotifyPropertyChanged("DataPresuntaConsegnaA");
        }
      }
    }



    /// <summary>
    /// Sent in the Formulas group under the name NoFasi, so report formulas see this value as
    /// NoFasi rather than DettaglioFasi.
    /// </summary>
    [DataMember]
    [DataParameter(Group = "Formulas", Name="NoFasi")]
    public bool DettaglioFasi
    {
      get { return mDettaglioFasi; }
      set
      {
        if (mDettaglioFasi != value)
        {
          RaiseNotifyPropertyChanging("DettaglioFasi");
          mDettaglioFasi = value;
          RaiseNotifyPropertyChanged("DettaglioFasi");
        }
      }
    }

    /// <summary>
    /// DaIniziare, InCorso and Terminata carry no parameter attribute; in this class only OnIsValid
    /// reads them.
    /// </summary>
    [DataMember]
    public bool DaIniziare
    {
      get { return mDaIniziare; }
      set
      {
        if (mDaIniziare != value)
        {
          RaiseNotifyPropertyChanging("DaIniziare");
          mDaIniziare = value;
          RaiseNotifyPropertyChanged("DaIniziare");
        }
      }
    }

    [DataMember]
    public bool InCorso
    {
      get { return mInCorso; }
      set
      {
        if (mInCorso != value)
        {
          RaiseNotifyPropertyChanging("InCorso");
          mInCorso = value;
          RaiseNotifyPropertyChanged("InCorso");
        }
      }
    }

    [DataMember]
    public bool Terminata
    {
      get { return mTerminata; }
      set
      {
        if (mTerminata != value)
        {
          RaiseNotifyPropertyChanging("Terminata");
          mTerminata = value;
          RaiseNotifyPropertyChanged("Terminata");
        }
      }
    }

    #endregion

    #region IDmsReport Members

    /// <summary>
    /// Returns a new descriptor on each call, with ItemName fixed to "FattureRicevute" and PkLink
    /// set to IdDocumento as text. For IdDocumento 1234, PkLink is "1234"; with the default 0, it
    /// is "0".
    /// </summary>
    public override DmsReportAttachment DmsReportAttachment()
    {
      return new DmsReportAttachment { ItemName="FattureRicevute", PkLink=this.IdDocumento.ToString()};
    }

    #endregion
  }
}
