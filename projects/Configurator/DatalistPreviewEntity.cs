/*
 * Modal entity holding what a datalist preview works with: main and detail SQL text, the selected
 * database source, a VerifySQL mode, and a DataTable for the result. The string and enum setters
 * raise notifications only on a real change.
 */
using Pellarex.EstroAF;
using System;
using System.Data;
using System.Runtime.Serialization;

namespace Configurator
{
  [Serializable]
  [DataContract]
  public class DatalistPreviewEntity : AbstractModalEntity
  {
    #region Prorprietà

    private string mSql;
    private string mSqlDetail;
    private string mSelectedDBSource;
    private VerifySQLType mVerifySQL;

    /// <summary>
    /// Adds no messages, so this override never reports a validation error for the entity.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    { }

    [DataMember]
    public string Sql
    {
      get => mSql;
      set
      {
        // String inequality compares by value and is case-sensitive, so a change only in letter
        // case still notifies.
        if (mSql != value)
        {
          RaiseNotifyPropertyChanging("Sql");
          mSql = value;
          RaiseNotifyPropertyChanged("Sql");
        }
      }
    }

    [DataMember]
    public string SqlDetail
    {
      get => mSqlDetail;
      set
      {
        if (mSqlDetail != value)
        {
          RaiseNotifyPropertyChanging("SqlDetail");
          mSqlDetail = value;
          RaiseNotifyPropertyChanged("SqlDetail");
        }
      }
    }

    [DataMember]
    public string SelectedDBSource
    {
      get => mSelectedDBSource;
      set
      {
        if (mSelectedDBSource != value)
        {
          RaiseNotifyPropertyChanging("SelectedDBSource");
          mSelectedDBSource = value;
          RaiseNotifyPropertyChanged("SelectedDBSource");
        }
      }
    }

    [DataMember]
    public VerifySQLType VerifySQL
    {
      get => mVerifySQL;
      set
      {
        if (mVerifySQL != value)
        {
          RaiseNotifyPropertyChanging("VerifySQL");
          mVerifySQL = value;
          RaiseNotifyPropertyChanged("VerifySQL");
        }
      }
    }

    /// <summary>
    /// ResultTable is an auto-property, so assigning it raises no changing or changed notification,
    /// unlike the other members.
    /// </summary>
    [DataMember]
    public DataTable ResultTable
    {
      get;
      set;
    }

    #endregion
  }
}
