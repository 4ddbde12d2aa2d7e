/*
 * Modal entity carrying a single Description text. The setter notifies only when the new string
 * differs by value, and a change only in letter case also counts.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{

  [Serializable]
  [DataContract]
  public class PackageDescriptionEntity : AbstractModalEntity
  {
    #region Constructors

    /// <summary>
    /// Empty constructor, so Description starts null.
    /// </summary>
    public PackageDescriptionEntity()
    { }

    #endregion

    #region Properties

    private string mDescription;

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
