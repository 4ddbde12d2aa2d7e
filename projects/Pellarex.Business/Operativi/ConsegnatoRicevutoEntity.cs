/*
 * Holds the selection parameters for a document report and lets subclasses name the header, row,
 * tail and registry tables through the four abstract Tabella properties. Every parameter property
 * runs the same setter pattern: it raises a changing notification, stores the value and raises a
 * changed notification, and skips all three when the new value equals the stored one. Some
 * properties carry DataParameter attributes that tie them to a table alias and field with a
 * comparison operator and IgnoreIfDefault set. OnIsValid runs the base checks, fills in a
 * one-sided registration date range from the application date, and then checks the order of the
 * range.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
  /// <summary>
  /// Abstract: concrete subclasses must supply the four table names, and every parameter property
  /// below is marked DataMember so it is serialized under this contract namespace.
  /// </summary>
  [DataContract(Namespace = "http://www.vendor.example/entity")]
  public abstract class ConsegnatoRicevutoEntity : CategorieArticoliRptEntity
  {
    /// <summary>
    /// Backing fields for the parameter properties. After construction they hold the C# defaults:
    /// null strings, zero ints, false flags and DateTime.MinValue dates. Later writes go through
    /// the setters so that notifications fire.
    /// </summary>
    private String mDalProdotto;
    private String mAlProdotto;
    private DateTime mDaDataRegistrazione;
    private DateTime mADataRegistrazione;
    private int mIdAnagrafica;
    private bool mIncludiFattureNumerata;
    private String mCategoriaAnagrafica;
    private String mArea;
    private bool mSoloDDTdaFatturare;
    private int mStatoRegistrazione;
    private int mStatoEmissione;
    private int mIndirizzoSpedizioneMerce;
    private String mIndirizzo;
    private String mCitta;
    private String mNazione;
    private String mProvincia;
    private bool mTipoArticoloOmaggio;
    private bool mTipoArticoloArticolo;
    private bool mTipoArticoloServizio;

    public ConsegnatoRicevutoEntity() : base() { }

    #region Metodi astratti
    /// <summary>
    /// Tabella delle Teste dei Documenti.
    /// </summary>
    public abstract string TabellaTeste { get; }
    /// <summary>
    /// Tabella delle Righe dei Documenti.
    /// </summary>
    public abstract string TabellaRighe { get; }
    /// <summary>
    /// Tabella da abbinare alla Tabella Testa dei documenti.
    /// </summary>
    public abstract string TabellaCoda { get; }
    /// <summary>
    /// Tabella delle Anagrafiche.
    /// </summary>
    public abstract string TabellaAnagrafiche { get; }
    #endregion

    /// <summary>
    /// Runs the base validation first and may then write DaDataRegistrazione or ADataRegistrazione.
    /// Calling it therefore changes the entity and raises notifications for whichever bound it
    /// fills.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      base.OnIsValid(messageList);

      // Fills a bound only when exactly one is set. An empty lower bound becomes the first day of
      // the application date's month. When both are empty or both are set, nothing is filled.
      if(DBHelper.IsNullDate(DaDataRegistrazione) && !DBHelper.IsNullDate(ADataRegistrazione))
      {
        DaDataRegistrazione = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
      }
      else if(!DBHelper.IsNullDate(DaDataRegistrazione) && DBHelper.IsNullDate(ADataRegistrazione))
      {
        // Only the lower bound is set, so the upper bound becomes the last day of the application
        // date's month.
        ADataRegistrazione = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
      }

      // The check runs after the filling step, so a filled bound can itself trigger the warning.
      // If DaDataRegistrazione lies in a month after the application month and ADataRegistrazione
      // is empty, ADataRegistrazione becomes the end of the application month, which is earlier,
      // and the warning is added.
      if(DaDataRegistrazione > ADataRegistrazione)
      {
        // The range is left as entered; only a warning is reported.
        messageList.Add(new MessageItem("L'intervallo della Data Registrazione non è valido.", -1, MessageType.Warning));
      }
    }

    #region Helper di parametri ristampa
    /// <summary>
    /// The product range bounds carry no DataParameter attribute, so this class maps them to no
    /// field; their length is limited to 50.
    /// </summary>
    [DataMember]
    [StringLen(50)]
    public String DalProdotto
    {
      get => mDalProdotto;
      set
      {
        if(mDalProdotto != value)
        {
          RaiseNotifyPropertyChanging(nameof(DalProdotto));
          mDalProdotto = value;
          RaiseNotifyPropertyChanged(nameof(DalProdotto));
        }
      }
    }
    [DataMember]
    [StringLen(50)]
    public String AlProdotto
    {
      get => mAlProdotto;
      set
      {
        if(mAlProdotto != value)
        {
          RaiseNotifyPropertyChanging(nameof(AlProdotto));
          mAlProdotto = value;
          RaiseNotifyPropertyChanged(nameof(AlProdotto));
        }
      }
    }
    /// <summary>
    /// Lower bound of the registration date filter, bound to TESTA.DataRegistrazione with
    /// Operator.Greater. Its DynamicDate attribute names MinDate as the default.
    /// </summary>
    [DataMember]
    [DataParameter(Group = DataParameter.RecordSelectionsGroup
      , Name = "DataRegistrazioneDA", TableName = "TESTA", FieldName = "DataRegistrazione",
       Operator = Operator.Greater, IgnoreIfDefault = true)]
    [DynamicDate(DefaultValue = DynamicDateValues.MinDate)]
    public DateTime DaDataRegistrazione
    {
      get => mDaDataRegistrazione;
      set
      {
        if(mDaDataRegistrazione != value)
        {
          RaiseNotifyPropertyChanging(nameof(DaDataRegistrazione));
          mDaDataRegistrazione = value;
          RaiseNotifyPropertyChanged(nameof(DaDataRegistrazione));
        }
      }
    }
    /// <summary>
    /// Upper bound on the same TESTA field, paired with DaDataRegistrazione, using Operator.Less
    /// and MaxDate as the DynamicDate default.
    /// </summary>
    [DataMember]
    [DataParameter(Group = DataParameter.RecordSelectionsGroup
      , Name = "DataRegistrazioneA", TableName = "TESTA", FieldName = "DataRegistrazione"
      , Operator = Operator.Less, IgnoreIfDefault = true)]
    [DynamicDate(DefaultValue = DynamicDateValues.MaxDate)]
    public DateTime ADataRegistrazione
    {
      get => mADataRegistrazione;
      set
      {
        if(mADataRegistrazione != value)
        {
          RaiseNotifyPropertyChanging(nameof(ADataRegistrazione));
          mADataRegistrazione = value;
          RaiseNotifyPropertyChanged(nameof(ADataRegistrazione));
        }
      }
    }
    /// <summary>
    /// Overrides the base member with its own backing field and filters TESTA.IdAnagrafica by
    /// equality. Zero, the int default, is the value that IgnoreIfDefault refers to.
    /// </summary>
    [DataMember]
    [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "TESTA", FieldName = "IdAnagrafica", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public override int IdAnagrafica
    {
      get => mIdAnagrafica;
      set
      {
        if(mIdAnagrafica != value)
        {
          RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
          mIdAnagrafica = value;
          RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
        }
      }
    }
    /// <summary>
    /// This flag, SoloDDTdaFatturare and the two state codes below have no DataParameter mapping;
    /// they are only stored and serialized here.
    /// </summary>
    [DataMember]
    public bool IncludiFattureNumerata
    {
      get => mIncludiFattureNumerata;
      set
      {
        if(mIncludiFattureNumerata != value)
        {
          RaiseNotifyPropertyChanging(nameof(IncludiFattureNumerata));
          mIncludiFattureNumerata = value;
          RaiseNotifyPropertyChanged(nameof(IncludiFattureNumerata));
        }
      }
    }
    /// <summary>
    /// Filters on the ANAGRAFICA alias, field CodCatCliente, unlike the other mapped filters, which
    /// use TESTA or CODA.
    /// </summary>
    [DataMember]
    [StringLen(10)]
    [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "ANAGRAFICA", FieldName = "CodCatCliente",
       Operator = Operator.Equal, IgnoreIfDefault = true)]
    public String CategoriaAnagrafica
    {
      get => mCategoriaAnagrafica;
      set
      {
        if(mCategoriaAnagrafica != value)
        {
          RaiseNotifyPropertyChanging(nameof(CategoriaAnagrafica));
          mCategoriaAnagrafica = value;
          RaiseNotifyPropertyChanged(nameof(CategoriaAnagrafica));
        }
      }
    }
    /// <summary>
    /// Area matches TESTA.CodArea by equality.
    /// </summary>
    [DataMember]
    [StringLen(10)]
    [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "TESTA", FieldName = "CodArea",
       Operator = Operator.Equal, IgnoreIfDefault = true)]
    public String Area
    {
      get => mArea;
      set
      {
        if(mArea != value)
        {
          RaiseNotifyPropertyChanging(nameof(Area));
          mArea = value;
          RaiseNotifyPropertyChanged(nameof(Area));
        }
      }
    }
    [DataMember]
    public bool SoloDDTdaFatturare
    {
      get => mSoloDDTdaFatturare;
      set
      {
        if(mSoloDDTdaFatturare != value)
        {
          RaiseNotifyPropertyChanging(nameof(SoloDDTdaFatturare));
          mSoloDDTdaFatturare = value;
          RaiseNotifyPropertyChanged(nameof(SoloDDTdaFatturare));
        }
      }
    }
    [DataMember]
    public int StatoRegistrazione
    {
      get => mStatoRegistrazione;
      set
      {
        if(mStatoRegistrazione != value)
        {
          RaiseNotifyPropertyChanging(nameof(StatoRegistrazione));
          mStatoRegistrazione = value;
          RaiseNotifyPropertyChanged(nameof(StatoRegistrazione));
        }
      }
    }
    [DataMember]
    public int StatoEmissione
    {
      get => mStatoEmissione;
      set
      {
        if(mStatoEmissione != value)
        {
          RaiseNotifyPropertyChanging(nameof(StatoEmissione));
          mStatoEmissione = value;
          RaiseNotifyPropertyChanged(nameof(StatoEmissione));
        }
      }
    }
    /// <summary>
    /// The only filter on the CODA alias; it matches IdIndirizzoMerce by equality.
    /// </summary>
    [DataMember]
    [DataParameter(Group = DataParameter.RecordSelectionsGroup, Name = "IdIndirizzoMerce", TableName = "CODA",
       FieldName = "IdIndirizzoMerce", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public int IndirizzoSpedizioneMerce
    {
      get => mIndirizzoSpedizioneMerce;
      set
      {
        if(mIndirizzoSpedizioneMerce != value)
        {
          RaiseNotifyPropertyChanging(nameof(IndirizzoSpedizioneMerce));
          mIndirizzoSpedizioneMerce = value;
          RaiseNotifyPropertyChanged(nameof(IndirizzoSpedizioneMerce));
        }
      }
    }
    /// <summary>
    /// The address fields are plain length-limited strings with no filter mapping in this class.
    /// </summary>
    [DataMember]
    [StringLen(60)]
    public String Indirizzo
    {
      get => mIndirizzo;
      set
      {
        if(mIndirizzo != value)
        {
          RaiseNotifyPropertyChanging(nameof(Indirizzo));
          mIndirizzo = value;
          RaiseNotifyPropertyChanged(nameof(Indirizzo));
        }
      }
    }
    [DataMember]
    [StringLen(60)]
    public String Citta
    {
      get => mCitta;
      set
      {
        if(mCitta != value)
        {
          RaiseNotifyPropertyChanging(nameof(Citta));
          mCitta = value;
          RaiseNotifyPropertyChanged(nameof(Citta));
        }
      }
    }
    [DataMember]
    [StringLen(2)]
    public String Nazione
    {
      get => mNazione;
      set
      {
        if(mNazione != value)
        {
          RaiseNotifyPropertyChanging(nameof(Nazione));
          mNazione = value;
          RaiseNotifyPropertyChanged(nameof(Nazione));
        }
      }
    }
    [DataMember]
    [StringLen(3)]
    public String Provincia
    {
      get => mProvincia;
      set
      {
        if(mProvincia != value)
        {
          RaiseNotifyPropertyChanging(nameof(Provincia));
          mProvincia = value;
          RaiseNotifyPropertyChanged(nameof(Provincia));
        }
      }
    }
    /// <summary>
    /// Three independent article type flags. Nothing here requires at least one to be set or keeps
    /// them exclusive.
    /// </summary>
    [DataMember]
    public bool TipoArticoloOmaggio
    {
      get => mTipoArticoloOmaggio;
      set
      {
        if(mTipoArticoloOmaggio != value)
        {
          RaiseNotifyPropertyChanging(nameof(TipoArticoloOmaggio));
          mTipoArticoloOmaggio = value;
          RaiseNotifyPropertyChanged(nameof(TipoArticoloOmaggio));
        }
      }
    }
    [DataMember]
    public bool TipoArticoloArticolo
    {
      get => mTipoArticoloArticolo;
      set
      {
        if(mTipoArticoloArticolo != value)
        {
          RaiseNotifyPropertyChanging(nameof(TipoArticoloArticolo));
          mTipoArticoloArticolo = value;
          RaiseNotifyPropertyChanged(nameof(TipoArticoloArticolo));
        }
      }
    }
    [DataMember]
    public bool TipoArticoloServizio
    {
      get => mTipoArticoloServizio;
      set
      {
        if(mTipoArticoloServizio != value)
        {
          RaiseNotifyPropertyChanging(nameof(TipoArticoloServizio));
          mTipoArticoloServizio = value;
          RaiseNotifyPropertyChanged(nameof(TipoArticoloServizio));
        }
      }
    }
    #endregion
  }
}
