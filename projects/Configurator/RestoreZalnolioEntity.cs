/*
 * Modal entity gathering the settings for a restore: a database source, server, database name,
 * user name and password, the RestoreZalnolioTable name and a DownloadZalnolio flag. Each setter
 * compares the new value with the stored one and, only on a difference, raises changing, stores
 * the value, then raises changed, so the two notifications always bracket the store.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{

  [Serializable]
  [DataContract]
  public class RestoreZalnolioEntity : AbstractModalEntity
  {
    #region Prorprietà

    /// <summary>
    /// All string fields start null and DownloadZalnolio starts false until assigned.
    /// </summary>
    private string mDBSource;
    private string mServer;
    private string mDatabase;
    private string mUserName;
    private string mPassword;
    private string mRestoreZalnolioTable;
    private bool mDownloadZalnolio;

    [DataMember]
    public string DBSource
    {
      get => mDBSource;
      set
      {
        if (mDBSource != value)
        {
          RaiseNotifyPropertyChanging("DBSource");
          mDBSource = value;
          RaiseNotifyPropertyChanged("DBSource");
        }
      }
    }

    [DataMember]
    public string Server
    {
      get => mServer;
      set
      {
        // String comparison is ordinal and case-sensitive, so changing a server name only in
        // letter case still notifies.
        if (mServer != value)
        {
          RaiseNotifyPropertyChanging("Server");
          mServer = value;
          RaiseNotifyPropertyChanged("Server");
        }
      }
    }

    [DataMember]
    public string Database
    {
      get => mDatabase;
      set
      {
        if (mDatabase != value)
        {
          RaiseNotifyPropertyChanging("Database");
          mDatabase = value;
          RaiseNotifyPropertyChanged("Database");
        }
      }
    }

    [DataMember]
    public string UserName
    {
      get => mUserName;
      set
      {
        if (mUserName != value)
        {
          RaiseNotifyPropertyChanging("UserName");
          mUserName = value;
          RaiseNotifyPropertyChanged("UserName");
        }
      }
    }

    [DataMember]
    public string Password
    {
      get => mPassword;
      set
      {
        if (mPassword != value)
        {
          RaiseNotifyPropertyChanging("Password");
          mPassword = value;
          RaiseNotifyPropertyChanged("Password");
        }
      }
    }

    /// <summary>
    /// Holds the table name as plain text; nothing here checks that it is set.
    /// </summary>
    [DataMember]
    public string RestoreZalnolioTable
    {
      get => mRestoreZalnolioTable;
      set
      {
        if (mRestoreZalnolioTable != value)
        {
          RaiseNotifyPropertyChanging("RestoreZalnolioTable");
          mRestoreZalnolioTable = value;
          RaiseNotifyPropertyChanged("RestoreZalnolioTable");
        }
      }
    }

    [DataMember]
    public bool DownloadZalnolio
    {
      get => mDownloadZalnolio;
      set
      {
        // Notifies only when the flag flips; assigning the current value again does nothing.
        if (mDownloadZalnolio != value)
        {
          RaiseNotifyPropertyChanging("DownloadZalnolio");
          mDownloadZalnolio = value;
          RaiseNotifyPropertyChanged("DownloadZalnolio");
        }
      }
    }
    #endregion
  }
}
