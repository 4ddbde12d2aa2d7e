/*
 * Carries the inputs of an action view (the anagrafica type and id plus a date range) and a
 * TempTable1N for its rows. The four input properties are tagged with DataParameter in the
 * "Refresh" group, and the table is not. Every setter compares the new value with the stored one.
 * Only on a difference does it raise the changing notification, store the value and raise the
 * changed notification, in that order.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche {
  [DataContract(Namespace = EntityHelper.NAMESPACE)]
  public class CancellazioneStoricizzazioneEntity : AbstractActionViewEntity {

    private TipoAnagrafica mTipoAnagrafica;
    [DataMember]
    [DataParameter(Group = "Refresh", Name = "TipoAnagrafica")]
    public TipoAnagrafica TipoAnagrafica {
      get { return mTipoAnagrafica; }
      set {
        if (this.mTipoAnagrafica != value) {
          RaiseNotifyPropertyChanging("TipoAnagrafica");
          this.mTipoAnagrafica = value;
          RaiseNotifyPropertyChanged("TipoAnagrafica");
        }
      }
    }
    private Int32 mIdAnagrafica;
    [DataMember]
    [DataParameter(Group = "Refresh", Name = "IdAnagrafica")]
    public Int32 IdAnagrafica {
      get { return mIdAnagrafica; }
      set {
        if (this.mIdAnagrafica != value) {
          RaiseNotifyPropertyChanging("IdAnagrafica");
          this.mIdAnagrafica = value;
          RaiseNotifyPropertyChanged("IdAnagrafica");
        }
      }
    }
    /// <summary>
    /// DateTime equality compares ticks only. Assigning the same instant with a different Kind
    /// raises no notifications and keeps the old Kind. The same holds for AllaData.
    /// </summary>
    private DateTime mDallaData;
    [DataMember]
    [DataParameter(Group = "Refresh", Name = "DallaData")]
    public DateTime DallaData {
      get { return mDallaData; }
      set {
        if (this.mDallaData != value) {
          RaiseNotifyPropertyChanging("DallaData");
          this.mDallaData = value;
          RaiseNotifyPropertyChanged("DallaData");
        }
      }
    }
    private DateTime mAllaData;
    [DataMember]
    [DataParameter(Group = "Refresh", Name = "AllaData")]
    public DateTime AllaData {
      get { return mAllaData; }
      set {
        if (this.mAllaData != value) {
          RaiseNotifyPropertyChanging("AllaData");
          this.mAllaData = value;
          RaiseNotifyPropertyChanged("AllaData");
        }
      }
    }

    /// <summary>
    /// Serialized like the inputs but with no DataParameter tag, unlike the four values above.
    /// </summary>
    private Pellarex.EstroAF.TempTable1N mCancellazioneStoricizzazione;
    [DataMember]
    public Pellarex.EstroAF.TempTable1N CancellazioneStoricizzazione {
      get { return mCancellazioneStoricizzazione; }
      set {
        if (mCancellazioneStoricizzazione != value) {
          RaiseNotifyPropertyChanging("CancellazioneStoricizzazione");
          mCancellazioneStoricizzazione = value;
          RaiseNotifyPropertyChanged("CancellazioneStoricizzazione");
        }
      }

    }

    #region Static Validation

    /// <summary>
    /// Adds no messages to messageList, so validation of this entity reports nothing of its own.
    /// </summary>
    protected override void OnIsValid(MessageList messageList) {
    }

    #endregion
  }
}
