using System.ComponentModel;
using System.Runtime.Serialization;
#if !SILVERLIGHT
#endif

namespace Pellarex.EstroAF
{
  [DataContract]
  public abstract class AbstractTempTableItem : AbstractUpdatableEntity, ITempTableItem
  {
    private TempTableColumnState mTempTableColumnState;    
    private int mIdColumn;
    private TempTableColumnIsSelected mIsSelected;   

    [DataMember]
    [Column(Name = "TempTableColumnState")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public TempTableColumnState TempTableColumnState
    {
      get
      {
        return mTempTableColumnState;
      }
      set
      {
        if (mTempTableColumnState != value)
        {
          RaiseNotifyPropertyChanging("TempTableColumnState");
          mTempTableColumnState = value;
          RaiseNotifyPropertyChanged("TempTableColumnState");
        }
      }
    }

    [DataMember]
    [Column(Name="IdColumn")]        
    [EditorBrowsable(EditorBrowsableState.Never)]
    public int IdColumn
    {
      get
      {
        return mIdColumn;
      }
      set
      {
        if (mIdColumn != value)
        {
          RaiseNotifyPropertyChanging("IdColumn");
          mIdColumn = value;
          RaiseNotifyPropertyChanged("IdColumn");
        }
      }
    }
    [DataMember]
    [Column(Name = "IsSelected")]
    public TempTableColumnIsSelected IsSelected
    {
      get
      {
        return mIsSelected;
      }
      set
      {
        if (mIsSelected != value)
        {
          RaiseNotifyPropertyChanging("IsSelected");
          mIsSelected = value;
          RaiseNotifyPropertyChanged("IsSelected");
        }
      }
    }

  }

}
