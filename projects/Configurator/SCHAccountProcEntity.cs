/*
 * Action-view entity wrapping a collection of SCHAccountProcRigheEntity rows in
 * SCHAccountProcRighe. Its OnIsValid override adds no messages, and only replacing the collection
 * instance raises change notifications.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
  #region SCHAccountProcEntity
  [DataContract]
  [Serializable]
  public class SCHAccountProcEntity : AbstractActionViewEntity
  {
    #region Fields

    /// <summary>
    /// Null until a collection is assigned; no constructor creates one.
    /// </summary>
    private ObservableList<SCHAccountProcRigheEntity> mSCHAccountProcRighe;
    #endregion

    #region Validation

    #region OnValid
    protected override void OnIsValid(MessageList messageList)
    {
    }
    #endregion
    #endregion

    #region Properties

    [DataMember]
    public ObservableList<SCHAccountProcRigheEntity> SCHAccountProcRighe
    {
      get => mSCHAccountProcRighe;
      set
      {
        if (mSCHAccountProcRighe != value)
        {
          RaiseNotifyPropertyChanging("SCHAccountProcRighe");
          mSCHAccountProcRighe = value;
          RaiseNotifyPropertyChanged("SCHAccountProcRighe");
        }
      }
    }
    #endregion

    #region Constructors
    #endregion

  }
  #endregion
}
