/*
 * Data view entity that holds a filter (anagrafica type, last-update date, customer category and
 * supplier category) and the paged rows returned for it. It also carries an Anticipay user,
 * parameters and tax codes. The four filter properties notify before and after a real change and
 * are tagged as "Refresh" parameters. The paged rows notify too but carry no parameter tag.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche {
  [DataContract(Namespace = EntityHelper.NAMESPACE)]
  public class CruscottoCreditScoreEntity : AbstractDataViewEntity {
    /// <summary>
    /// These four are plain auto-properties. They are serialized but raise no change notifications
    /// and carry no DataParameter, so listeners see no event when they are set.
    /// </summary>
    [DataMember]
    public UtenteAutorizzatoAnticipay UtenteAnticipay { get; set; }
    [DataMember]
    public ParametriAnticipay ParametriAnticipay { get; set; }
    [DataMember]
    public string PartitaIva { get; set; }
    [DataMember]
    public string CodiceFiscale { get; set; }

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
    /// <summary>
    /// DateTime equality ignores Kind, so a value that differs only in Kind is not stored and
    /// raises nothing.
    /// </summary>
    private DateTime mDataUltimoAggiornamento;
    [DataMember]
    [DataParameter(Group = "Refresh", Name = "DataUltimoAggiornamento")]
    public DateTime DataUltimoAggiornamento {
      get { return mDataUltimoAggiornamento; }
      set {
        if (this.mDataUltimoAggiornamento != value) {
          RaiseNotifyPropertyChanging("DataUltimoAggiornamento");
          this.mDataUltimoAggiornamento = value;
          RaiseNotifyPropertyChanged("DataUltimoAggiornamento");
        }
      }
    }
    /// <summary>
    /// The parameter is exposed under the name "CategoriaCli", not the property name, and
    /// CategoriaFornitori likewise uses "CategoriaFor". String != compares contents, so null and ""
    /// count as different, and switching between them raises both notifications.
    /// </summary>
    private String mCategoriaClienti;
    [DataMember]
    [DataParameter(Group = "Refresh", Name = "CategoriaCli")]
    public String CategoriaClienti {
      get { return mCategoriaClienti; }
      set {
        if (this.mCategoriaClienti != value) {
          RaiseNotifyPropertyChanging("CategoriaClienti");
          this.mCategoriaClienti = value;
          RaiseNotifyPropertyChanged("CategoriaClienti");
        }
      }
    }
    private String mCategoriaFornitori;
    [DataMember]
    [DataParameter(Group = "Refresh", Name = "CategoriaFor")]
    public String CategoriaFornitori {
      get { return mCategoriaFornitori; }
      set {
        if (this.mCategoriaFornitori != value) {
          RaiseNotifyPropertyChanging("CategoriaFornitori");
          this.mCategoriaFornitori = value;
          RaiseNotifyPropertyChanged("CategoriaFornitori");
        }
      }
    }

    /// <summary>
    /// Compared with != before assignment, so setting the same reference again raises no events.
    /// </summary>
    private AbstractPagedData mRigheAnagrafiche;
    [DataMember]
    public AbstractPagedData RigheAnagrafiche {
      get { return mRigheAnagrafiche; }
      set {
        if (mRigheAnagrafiche != value) {
          RaiseNotifyPropertyChanging("RigheAnagrafiche");
          mRigheAnagrafiche = value;
          RaiseNotifyPropertyChanged("RigheAnagrafiche");
        }
      }

    }
  }

}
