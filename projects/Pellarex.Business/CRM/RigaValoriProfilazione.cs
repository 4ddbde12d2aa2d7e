/*
 * Defines one row of profiling values as an updatable entity with three change-notifying
 * properties. It is the element type of ValoriProfilazioneEntity.RigheValoriProfilazione. It
 * declares no constructor and no validation override of its own.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using System.Resources;

namespace Pellarex.CRM
{
  /// <summary>
  /// Sealed, so no subclass can alter the setter pattern below.
  /// </summary>
  [DataContract(Namespace = EntityHelper.NAMESPACE)]
  public sealed class RigaValoriProfilazione : AbstractUpdatableEntity
  {
    #region Members
    private int mValoreProfilazione;
    private int mValore;
    private string mDescrizione;
    #endregion
    #region Properties
    /// <summary>
    /// Mapped to the CodValProfilazione column, the same column name that
    /// ValoriProfilazioneEntity.ValoreProfilazione uses.
    /// </summary>
    [DataMember]
    [Column(Name = "CodValProfilazione")]
    public int ValoreProfilazione
    {
      get
      {
        return mValoreProfilazione;
      }
      set
      {
        if (mValoreProfilazione != value)
        {
          RaiseNotifyPropertyChanging(nameof(ValoreProfilazione));
          mValoreProfilazione = value;
          RaiseNotifyPropertyChanged(nameof(ValoreProfilazione));
        }
      }
    }

    [DataMember]
    [Column(Name = "Valore")]
    public int Valore
    {
      get
      {
        return mValore;
      }
      set
      {
        if (mValore != value)
        {
          RaiseNotifyPropertyChanging(nameof(Valore));
          mValore = value;
          RaiseNotifyPropertyChanged(nameof(Valore));
        }
      }
    }

    [DataMember]
    [Column(Name = "Descrizione")]
    [Required(Title = "Descrizione")]
    public string Descrizione
    {
      get
      {
        return mDescrizione;
      }
      set
      {
        // String != compares contents, so assigning an equal string raises no notification.
        if (mDescrizione != value)
        {
          RaiseNotifyPropertyChanging(nameof(Descrizione));
          mDescrizione = value;
          RaiseNotifyPropertyChanged(nameof(Descrizione));
        }
      }
    }
    #endregion
    #region ctor
    #endregion ctor    
  }
}
