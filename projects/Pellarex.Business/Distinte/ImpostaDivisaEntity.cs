/*
 * Holds a currency code, fixing date and value, a manual-fixing flag, a document type, a
 * CardEntityState and a TempTable1N of rows for a modal entity. It has no logic beyond setters
 * that raise change notifications only when a value changes. Each property maps through a Column
 * attribute, named CodDivisa for Divisa and after the property elsewhere.
 */
namespace Pellarex.Distinte;

[System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.example/entity")]
public class ImpostaDivisaEntity : Pellarex.EstroAF.AbstractModalEntity
{
  private string mDivisa;
  private System.DateTime mDataFixing;
  private bool mFixingManuale;
  /// <summary>
  /// Kept as data only; nothing in this class acts on the state.
  /// </summary>
  private Pellarex.EstroAF.CardEntityState mEntityStateDistinta;
  private decimal mFixing;
  private Pellarex.Enum.TipologiaDocumento mTipoDocumento;
  private Pellarex.EstroAF.TempTable1N mRigheScadenze;

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.Column(Name = "CodDivisa")]
  public string Divisa
  {
    get
    {
      return mDivisa;
    }
    set
    {
      // String != compares text, so equal text held in another instance raises no notification.
      if (mDivisa != value)
      {
        RaiseNotifyPropertyChanging("Divisa");
        mDivisa = value;
        RaiseNotifyPropertyChanged("Divisa");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.Column(Name = "DataFixing")]
  public System.DateTime DataFixing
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

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.Column(Name = "FixingManuale")]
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

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.Column(Name = "EntityStateDistinta")]
  public Pellarex.EstroAF.CardEntityState EntityStateDistinta
  {
    get
    {
      return mEntityStateDistinta;
    }
    set
    {
      if (mEntityStateDistinta != value)
      {
        RaiseNotifyPropertyChanging("EntityStateDistinta");
        mEntityStateDistinta = value;
        RaiseNotifyPropertyChanged("EntityStateDistinta");
      }
    }
  }

  /// <summary>
  /// Stored as given whatever FixingManuale says; no code here ties the two together.
  /// </summary>
  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.Column(Name = "Fixing")]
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

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.Column(Name = "TipoDocumento")]
  public Pellarex.Enum.TipologiaDocumento TipoDocumento
  {
    get
    {
      return mTipoDocumento;
    }
    set
    {
      if (mTipoDocumento != value)
      {
        RaiseNotifyPropertyChanging("TipoDocumento");
        mTipoDocumento = value;
        RaiseNotifyPropertyChanged("TipoDocumento");
      }
    }
  }

  [System.Runtime.Serialization.DataMember]
  [Pellarex.EstroAF.Column(Name = "RigheScadenze")]
  public Pellarex.EstroAF.TempTable1N RigheScadenze
  {
    get
    {
      return mRigheScadenze;
    }
    set
    {
      // Compared by reference through the object cast: a different table instance always notifies,
      // even with identical rows.
      if ((object)mRigheScadenze != value)
      {
        RaiseNotifyPropertyChanging("RigheScadenze");
        mRigheScadenze = value;
        RaiseNotifyPropertyChanged("RigheScadenze");
      }
    }
  }
}
