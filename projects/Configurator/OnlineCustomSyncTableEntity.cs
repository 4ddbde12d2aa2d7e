/*
 * Three shapes used for a custom online table sync. OnlineCustomSyncTableEntity is the modal
 * model, with ImportTableEntity rows in Righe and a ForceUpdateStructure flag.
 * OnlineCustomSyncTableParamEntity carries a tenant id and two source names.
 * OnlineCustomSyncTableResultEntity holds a plain list of rows and the same flag. The flag
 * defaults differ: it starts true on the modal entity and false on the result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Online;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Configurator
{
  public class OnlineCustomSyncTableEntity : AbstractModalEntity
  {
    #region Constructors
    public OnlineCustomSyncTableEntity()
    {
      // Assigned through the setter, so every new instance raises the changing and changed
      // notifications for ForceUpdateStructure during construction, because false becomes true.
      ForceUpdateStructure = true;
    }
    #endregion

    #region Properties

    /// <summary>
    /// IDOnline, DBSource and OnlineDBSource are auto-properties and raise no change notification,
    /// unlike TableNameAdd, Righe and the flag.
    /// </summary>
    [DataMember]
    public int IDOnline { get; set; }

    [DataMember]
    public string DBSource { get; set; }

    private string mTableNameAdd;

    [DataMember]
    public string TableNameAdd
    {
      get => mTableNameAdd;
      set
      {
        if (mTableNameAdd != value)
        {
          RaiseNotifyPropertyChanging("TableNameAdd");
          mTableNameAdd = value;
          RaiseNotifyPropertyChanged("TableNameAdd");
        }
      }
    }

    [DataMember]
    public string OnlineDBSource { get; set; }

    private ObservableList<ImportTableEntity> mRighe;

    [DataMember]
    public ObservableList<ImportTableEntity> Righe
    {
      get => mRighe;
      set
      {
        if (mRighe != value)
        {
          RaiseNotifyPropertyChanging("Righe");
          mRighe = value;
          RaiseNotifyPropertyChanged("Righe");
        }
      }
    }

    private bool mForceUpdateStructure;

    [DataMember]
    public bool ForceUpdateStructure
    {
      get => mForceUpdateStructure;
      set
      {
        if (mForceUpdateStructure != value)
        {
          RaiseNotifyPropertyChanging("ForceUpdateStructure");
          mForceUpdateStructure = value;
          RaiseNotifyPropertyChanged("ForceUpdateStructure");
        }
      }
    }

    #endregion
  }

  public class OnlineCustomSyncTableParamEntity : GenericParamEntity
  {
    #region Properties

    [DataMember]
    public int IDTenant { get; set; }

    [DataMember]
    public string DBSource { get; set; }

    [DataMember]
    public string OnlineDBSource { get; set; }

    #endregion
  }

  public class OnlineCustomSyncTableResultEntity
  {
    #region Constructors

    public OnlineCustomSyncTableResultEntity()
    {
    }
    #endregion

    #region Properties
    /// <summary>
    /// Starts as an empty list, so rows can be added without a null check unless the list is
    /// replaced with null.
    /// </summary>
    public List<ImportTableEntity> RigheTabelle { get; set; } = new List<ImportTableEntity>();
    public bool ForceUpdateStructure { get; set; }
    #endregion
  }
}
