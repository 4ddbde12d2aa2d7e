/*
 * Describes a per-article values action. CodiceEsercizio and CodiceMagazzino are the two Refresh
 * parameters, and RigheValoriLifo holds a TempTable of result rows. RigaValoriLifoDettaglio is a
 * temp table item mapping to CodEsercizio, CodMag and CodArt columns, along with incremental and
 * residual quantities, a unit value and a description. Every setter compares first and raises
 * changing and changed notifications around the assignment only when the value differs, so equal
 * writes are silent.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
  /// <summary>
  /// Classe di tipo Entity con relativi metodi, proprietà e istanze.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class ValoriLifoEntity : AbstractActionViewEntity
  {
    #region Fields

    private int mCodiceEsercizio;
    private string mCodiceMagazzino;
    private TempTable mRigheValoriLifo;

    #endregion Fields

    #region Properties

    [DataMember]
    [DataParameter(Group = "Refresh", Name = "CodiceEsercizio")]
    public int CodiceEsercizio
    {
      get { return mCodiceEsercizio; }
      set
      {
        if (mCodiceEsercizio != value)
        {
          RaiseNotifyPropertyChanging("CodiceEsercizio");
          mCodiceEsercizio = value;
          RaiseNotifyPropertyChanged("CodiceEsercizio");
        }
      }
    }

    [DataMember]
    [DataParameter(Group = "Refresh", Name = "CodiceMagazzino")]
    public string CodiceMagazzino
    {
      get { return mCodiceMagazzino; }
      set
      {
        if (mCodiceMagazzino != value)
        {
          RaiseNotifyPropertyChanging("CodiceMagazzino");
          mCodiceMagazzino = value;
          RaiseNotifyPropertyChanged("CodiceMagazzino");
        }
      }
    }

    /// <summary>
    /// Change detection here uses TempTable's != operator. Unless that type redefines it, only
    /// swapping in a different instance notifies listeners, and filling the current one does not.
    /// </summary>
    [DataMember]
    public TempTable RigheValoriLifo
    {
      get { return mRigheValoriLifo; }
      set
      {
        if (mRigheValoriLifo != value)
        {
          RaiseNotifyPropertyChanging("RigheValoriLifo");
          mRigheValoriLifo = value;
          RaiseNotifyPropertyChanged("RigheValoriLifo");
        }
      }
    }

    #endregion Properties

    /// <summary>
    /// Adds no messages, so neither a zero CodiceEsercizio nor a null CodiceMagazzino is refused by
    /// this override.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }

    public ValoriLifoEntity() : base() { }
  }

  /// <summary>
  /// Row item keyed by article through the CodArt column. It carries no data contract attributes,
  /// so its properties are tied to storage only through their Column names.
  /// </summary>
  public class RigaValoriLifoDettaglio : AbstractTempTableItem
  {
    #region Fields

    int mCodiceEsercizio;
    string mCodiceMagazzino;
    string mCodiceArticolo;
    decimal mQuantitaIncremento;
    decimal mQuantitaResidua;
    decimal mValoreUnitario;
    string mDescrizioneArticolo;

    #endregion Fields

    #region Properties

    [Column(Name = "CodEsercizio")]
    public int CodiceEsercizio
    {
      get { return mCodiceEsercizio; }
      set
      {
        if (mCodiceEsercizio != value)
        {
          RaiseNotifyPropertyChanging("CodiceEsercizio");
          mCodiceEsercizio = value;
          RaiseNotifyPropertyChanged("CodiceEsercizio");
        }
      }
    }

    [Column(Name = "CodMag")]
    [StringLen(80)]
    public string CodiceMagazzino
    {
      get { return mCodiceMagazzino; }
      set
      {
        if (mCodiceMagazzino != value)
        {
          RaiseNotifyPropertyChanging("CodiceMagazzino");
          mCodiceMagazzino = value;
          RaiseNotifyPropertyChanged("CodiceMagazzino");
        }
      }
    }

    /// <summary>
    /// StringLen marks 50 for the article code and 80 for CodMag above; nothing in either setter
    /// enforces these lengths.
    /// </summary>
    [Column(Name = "CodArt")]
    [StringLen(50)]
    public string CodiceArticolo
    {
      get { return mCodiceArticolo; }
      set
      {
        if (mCodiceArticolo != value)
        {
          RaiseNotifyPropertyChanging("CodiceArticolo");
          mCodiceArticolo = value;
          RaiseNotifyPropertyChanged("CodiceArticolo");
        }
      }
    }

    [Column(Name = "QtaIncremento")]
    public decimal QuantitaIncremento
    {
      get { return mQuantitaIncremento; }
      set
      {
        if (mQuantitaIncremento != value)
        {
          RaiseNotifyPropertyChanging("QuantitaIncremento");
          mQuantitaIncremento = value;
          RaiseNotifyPropertyChanged("QuantitaIncremento");
        }
      }
    }

    /// <summary>
    /// Decimal comparison treats 5 and 5.000 as equal. Replacing one with the other raises no
    /// events and leaves the old scale in place. A negative residual is stored as given.
    /// </summary>
    [Column(Name = "QtaResidua")]
    public decimal QuantitaResidua
    {
      get { return mQuantitaResidua; }
      set
      {
        if (mQuantitaResidua != value)
        {
          RaiseNotifyPropertyChanging("QuantitaResidua");
          mQuantitaResidua = value;
          RaiseNotifyPropertyChanged("QuantitaResidua");
        }
      }
    }

    [Column(Name = "ValUnitario")]
    public decimal ValoreUnitario
    {
      get { return mValoreUnitario; }
      set
      {
        if (mValoreUnitario != value)
        {
          RaiseNotifyPropertyChanging("ValoreUnitario");
          mValoreUnitario = value;
          RaiseNotifyPropertyChanged("ValoreUnitario");
        }
      }
    }

    /// <summary>
    /// Maps DescrizioneArticolo to the Descrizione column; the Required marker applies to this row
    /// field, not to the parent entity.
    /// </summary>
    [Column(Name = "Descrizione")]
    [Required(Title = "Descrizione")]
    public string DescrizioneArticolo
    {
      get { return mDescrizioneArticolo; }
      set
      {
        if (mDescrizioneArticolo != value)
        {
          RaiseNotifyPropertyChanging("DescrizioneArticolo");
          mDescrizioneArticolo = value;
          RaiseNotifyPropertyChanged("DescrizioneArticolo");
        }
      }
    }

    #endregion Properties

  }
}
