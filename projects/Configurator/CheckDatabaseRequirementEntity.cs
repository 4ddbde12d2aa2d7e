/*
 * Carries the result of a database requirement check for a modal view.
 * CheckDatabaseRequirementEntity holds a list of FailedDatabaseCheckItem entries, and each entry
 * names a table, an item name and a description. Every setter compares the new value with the
 * stored one and acts only on a difference: it raises the changing notification, stores the value,
 * then raises the changed notification, so assigning an equal value is silent.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Resources;

namespace Configurator
{
	#region CheckDatabaseRequirementEntity
	[DataContract]
	[Serializable]
	public class CheckDatabaseRequirementEntity : AbstractModalEntity
	{
		#region Fields

		/// <summary>
		/// Backing list for FailedDatabaseCheckList; it has no initializer, so it stays null until
		/// a list is assigned.
		/// </summary>
		private List<FailedDatabaseCheckItem> mFailedDatabaseCheckList;
    #endregion

    [DataMember]
    public List<FailedDatabaseCheckItem> FailedDatabaseCheckList
    {
      get => mFailedDatabaseCheckList;
      set
      {
        // List references are compared, so adding or removing items in the same List raises no
        // notification here; only assigning a different list does.
        if (mFailedDatabaseCheckList != value)
        {
          RaiseNotifyPropertyChanging("FailedDatabaseCheckList");
          mFailedDatabaseCheckList = value;
          RaiseNotifyPropertyChanged("FailedDatabaseCheckList");
        }
      }
    }
  }
  #endregion

  public class FailedDatabaseCheckItem : AbstractBindableEntity
  {
    #region Fields
    private string mTableName;
    private string mName;
    private string mDescription;
    #endregion

    #region Properties

    /// <summary>
    /// Property Nome Tabella
    /// </summary>
    [DataMember]
    public string TableName
    {
      get => mTableName;
      set
      {
        if (mTableName != value)
        {
          RaiseNotifyPropertyChanging("TableName");
          mTableName = value;
          RaiseNotifyPropertyChanged("TableName");
        }
      }
    }

    /// <summary>
    /// Property Nome
    /// </summary>
    [DataMember]
    public string Name
    {
      get => mName;
      set
      {
        if (mName != value)
        {
          RaiseNotifyPropertyChanging("Name");
          mName = value;
          RaiseNotifyPropertyChanged("Name");
        }
      }
    }

    /// <summary>
    /// Property Descrizione
    /// </summary>
    [Column(Name = "Name")]
    [DataMember]
    public string Description
    {
      get => mDescription;
      set
      {
        if (mDescription != value)
        {
          RaiseNotifyPropertyChanging("Description");
          mDescription = value;
          RaiseNotifyPropertyChanged("Description");
        }
      }
    }
    #endregion
  }
}
