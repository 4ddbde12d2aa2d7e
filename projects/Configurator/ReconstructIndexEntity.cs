/*
 * Modal entity holding a database source, a ReconstructIndexTable name and a PercorsoFile path for
 * an index reconstruction view. All three are strings that start null, and each setter raises
 * notifications only when the stored value changes.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{

  [Serializable]
  [DataContract]
  public class ReconstructIndexEntity : AbstractModalEntity
  {
    #region Prorprietà

    private string mDBSource;
    private string mReconstructIndexTable;
    private string mPercorsoFile;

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
    public string ReconstructIndexTable
    {
      get => mReconstructIndexTable;
      set
      {
        if (mReconstructIndexTable != value)
        {
          RaiseNotifyPropertyChanging("ReconstructIndexTable");
          mReconstructIndexTable = value;
          RaiseNotifyPropertyChanged("ReconstructIndexTable");
        }
      }
    }

    /// <summary>
    /// Follows the same pattern as the other setters; setting null over a non-null value counts as
    /// a change and notifies, and so does setting a value over null.
    /// </summary>
    [DataMember]
    public string PercorsoFile
    {
      get => mPercorsoFile;
      set
      {
        if (mPercorsoFile != value)
        {
          RaiseNotifyPropertyChanging("PercorsoFile");
          mPercorsoFile = value;
          RaiseNotifyPropertyChanged("PercorsoFile");
        }
      }
    }
    #endregion
  }
}
