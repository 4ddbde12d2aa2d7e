/*
 * Describes a per-category values action. CodiceEsercizio and CodiceMagazzino are its Refresh
 * parameters, and RigheValoriLifo holds a TempTable of result rows.
 * RigaValoriCategorieLifoDettaglio is a temp table item whose properties map to columns such as
 * CodEsercizio, CodMag and CodCatLifo, plus incremental and residual quantities, a unit value and
 * a description. Both classes use the same setter sequence: compare, raise changing, assign, raise
 * changed. Writing an equal value therefore changes nothing and notifies no one.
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
  public class ValoriCategorieLifoEntity : AbstractActionViewEntity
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
    /// Whether two TempTable values count as different depends on how TempTable defines !=. With
    /// plain reference comparison, refilling the same instance raises no notification; only
    /// assigning another instance does.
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
    /// Adds no messages, so a CodiceEsercizio of 0 or a null CodiceMagazzino is not rejected here.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }

    public ValoriCategorieLifoEntity() : base() { }
  }

  /// <summary>
  /// Row item with no data contract attributes. Its properties are mapped only by Column names,
  /// which often differ from the property names, for example CodiceCategoria to CodCatLifo and
  /// ValoreUnitario to ValUnitario.
  /// </summary>
  public class RigaValoriCategorieLifoDettaglio : AbstractTempTableItem
  {
    #region Fields

    int mCodiceEsercizio;
    string mCodiceMagazzino;
    string mCodiceCategoria;
    decimal mQuantitaIncremento;
    decimal mQuantitaResidua;
    decimal mValoreUnitario;
    string mDescrizioneCategoria;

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

    /// <summary>
    /// StringLen declares 80 for the warehouse code and 10 for the category code below; the setters
    /// themselves neither truncate nor check length.
    /// </summary>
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

    [Column(Name = "CodCatLifo")]
    [StringLen(10)]
    public string CodiceCategoria
    {
      get { return mCodiceCategoria; }
      set
      {
        if (mCodiceCategoria != value)
        {
          RaiseNotifyPropertyChanging("CodiceCategoria");
          mCodiceCategoria = value;
          RaiseNotifyPropertyChanged("CodiceCategoria");
        }
      }
    }

    /// <summary>
    /// Decimal equality ignores scale. If 1.0 is stored, assigning 1.00 compares equal, so no
    /// notification is raised and the stored value keeps scale 1.
    /// </summary>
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
    /// The column is Descrizione while the property is DescrizioneCategoria; the Required marker
    /// applies to this row field.
    /// </summary>
    [Column(Name = "Descrizione")]
    [Required(Title = "Descrizione")]
    public string DescrizioneCategoria
    {
      get { return mDescrizioneCategoria; }
      set
      {
        if (mDescrizioneCategoria != value)
        {
          RaiseNotifyPropertyChanging("DescrizioneCategoria");
          mDescrizioneCategoria = value;
          RaiseNotifyPropertyChanged("DescrizioneCategoria");
        }
      }
    }

    #endregion Properties

  }
}
