/*
 * Modal entity exposing the available DBSourceForSqlSDKEntity choices as DBSources. Assigning a
 * different list instance raises the changing and changed notifications, while assigning the same
 * instance again does nothing.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
  [Serializable]
  [DataContract]
  public class ChooseDBSourceForSqlSDKEntity : AbstractModalEntity
  {
    #region Prorprietà
    private ObservableList<DBSourceForSqlSDKEntity> mDBSources;

    [DataMember]
    public ObservableList<DBSourceForSqlSDKEntity> DBSources
    {
      get => mDBSources;
      set
      {
        if (mDBSources != value)
        {
          RaiseNotifyPropertyChanging("DBSources");
          mDBSources = value;
          RaiseNotifyPropertyChanged("DBSources");
        }
      }
    }

    #endregion
  }
}
