/*
 * Holds one line keyed by IdMovMag and IdRiga as a flat data-contract entity, with the same
 * guarded, notifying setters as RigaDocumentoCruscottoOperativoCommessa. Each property maps to a
 * column through the Column attribute. It shares that class's discount, conversion-factor, cause
 * and row-level job columns. It has no VAT, tax, total or account fields, and it adds QtaBase next
 * to Qta. Values are stored as given, and nothing is computed.
 */
namespace Pellarex.Analitica {
  using System;
  using System.Runtime.Serialization;
  using System.Runtime.Serialization.Json;
  using Pellarex.EstroAF;
  using Pellarex.Anagrafiche;

  /// <summary>
  /// Uses the same contract namespace as the document-line class, and both define members such as
  /// IdRiga, CodArt and Qta. The two contracts are told apart by their type names, not by
  /// namespace.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public class RigaMagazzinoCruscottoOperativoCommessa : AbstractTempTableItem {

    #region Private Fields

    /// <summary>
    /// Nothing here checks that IdMovMag or IdRiga is positive or unique. 0 is both the default and
    /// a value the setters accept.
    /// </summary>
    private int mIdMovMag;
    private int mIdRiga;
    private int mNrRiga;
    private String mCodArt;
    private String mDescrizione;
    private String mUnitaMisura;
    private Decimal mQta;
    /// <summary>
    /// QtaBase is stored beside Qta and FattoreConversione, but the class never computes it from
    /// them. All three are filled independently.
    /// </summary>
    private Decimal mQtaBase;
    private Decimal mValUnit;
    private Decimal mImpSconto;
    private Decimal mImpRiga;
    
    private String mCodCausale;
    private String mCodDep;
    private Decimal mFattoreConversione;
    private Decimal mSconto1;
    private Decimal mSconto2;
    private Decimal mSconto3;
    private Decimal mSconto4;
    /// <summary>
    /// Declared with the lowercase alias string, which is the same type as String above.
    /// </summary>
    private string mCausaleAnalitica;
    private string mCommessa;
    private string mSottoCommessa;

    #endregion
    
    #region Public Fields

    [DataMember
    , Column(Name = "IdMovMag")]
    public int IdMovMag {
      get {
        return mIdMovMag;
      }
      set {
        // Unchanged values raise no notifications. The changing call runs before the assignment
        // and the changed call after it, so observers see the old value first.
        if ((mIdMovMag != value)) {
          this.RaiseNotifyPropertyChanging("IdMovMag");
          mIdMovMag = value;
          this.RaiseNotifyPropertyChanged("IdMovMag");
        }
      }
    }

    [DataMember
    , Column(Name = "IdRiga")]
    public int IdRiga {
      get {
        return mIdRiga;
      }
      set {
        if (mIdRiga != value) {
          this.RaiseNotifyPropertyChanging("IdRiga");
          mIdRiga = value;
          this.RaiseNotifyPropertyChanged("IdRiga");
        }
      }
    }

    [DataMember
    , Column(Name = "NrRiga")]
    public int NrRiga {
      get {
        return this.mNrRiga;
      }
      set {
        if ((this.mNrRiga != value)) {
          this.RaiseNotifyPropertyChanging("NrRiga");
          this.mNrRiga = value;
          this.RaiseNotifyPropertyChanged("NrRiga");
        }
      }
    }

    [DataMember
    , Column(Name = "CodArt")]
    public string CodArt {
      get {
        return this.mCodArt;
      }
      set {
        if ((this.mCodArt != value)) {
          this.RaiseNotifyPropertyChanging("CodArt");
          this.mCodArt = value;
          this.RaiseNotifyPropertyChanged("CodArt");
        }
      }
    }

    [DataMember
    , Column(Name = "Descrizione")]
    public string Descrizione {
      get {
        return this.mDescrizione;
      }
      set {
        if ((this.mDescrizione != value)) {
          this.RaiseNotifyPropertyChanging("Descrizione");
          this.mDescrizione = value;
          this.RaiseNotifyPropertyChanged("Descrizione");
        }
      }
    }

    /// <summary>
    /// The column is CodUnMis, while the property, its notifications and the serialized member are
    /// all named UnitaMisura.
    /// </summary>
    [DataMember
    , Column(Name = "CodUnMis")]
    public string UnitaMisura {
      get {
        return this.mUnitaMisura;
      }
      set {
        if ((this.mUnitaMisura != value)) {
          this.RaiseNotifyPropertyChanging("UnitaMisura");
          this.mUnitaMisura = value;
          this.RaiseNotifyPropertyChanged("UnitaMisura");
        }
      }
    }

    [DataMember
    , Column(Name = "Qta")]
    public decimal Qta {
      get {
        return this.mQta;
      }
      set {
        // Zero and negative quantities are accepted as they are; the setter only tests for a
        // change. For example, assigning 0 to a fresh row raises nothing, because the field
        // already holds 0.
        if ((this.mQta != value)) {
          this.RaiseNotifyPropertyChanging("Qta");
          this.mQta = value;
          this.RaiseNotifyPropertyChanged("Qta");
        }
      }
    }

    [DataMember
    , Column(Name = "QtaBase")]
    public decimal QtaBase {
      get {
        return this.mQtaBase;
      }
      set {
        if ((this.mQtaBase != value)) {
          this.RaiseNotifyPropertyChanging("QtaBase");
          this.mQtaBase = value;
          this.RaiseNotifyPropertyChanged("QtaBase");
        }
      }
    }

    [DataMember
    , Column(Name = "ValUnit")]
    public decimal ValUnit {
      get {
        return this.mValUnit;
      }
      set {
        // Decimal comparison ignores scale, so 10.0 over a stored 10 is no change, and the stored
        // scale stays 10.
        if ((this.mValUnit != value)) {
          this.RaiseNotifyPropertyChanging("ValUnit");
          this.mValUnit = value;
          this.RaiseNotifyPropertyChanged("ValUnit");
        }
      }
    }

    [DataMember
    , Column(Name = "ImpSconto")]
    public decimal ImpSconto {
      get {
        return this.mImpSconto;
      }
      set {
        if ((this.mImpSconto != value)) {
          this.RaiseNotifyPropertyChanging("ImpSconto");
          this.mImpSconto = value;
          this.RaiseNotifyPropertyChanged("ImpSconto");
        }
      }
    }

    /// <summary>
    /// Stored as given, not derived from Qta, ValUnit, ImpSconto or the discount percentages. Any
    /// agreement among them depends on the caller.
    /// </summary>
    [DataMember
    , Column(Name = "ImpRiga")]
    public decimal ImpRiga {
      get {
        return this.mImpRiga;
      }
      set {
        if ((this.mImpRiga != value)) {
          this.RaiseNotifyPropertyChanging("ImpRiga");
          this.mImpRiga = value;
          this.RaiseNotifyPropertyChanged("ImpRiga");
        }
      }
    }

    [DataMember
    , Column(Name = "CodCausale")]
    public string CodCausale {
      get {
        return this.mCodCausale;
      }
      set {
        if ((this.mCodCausale != value)) {
          this.RaiseNotifyPropertyChanging("CodCausale");
          this.mCodCausale = value;
          this.RaiseNotifyPropertyChanged("CodCausale");
        }
      }
    }

    [DataMember
    , Column(Name = "CodDep")]
    public string CodDep {
      get {
        return this.mCodDep;
      }
      set {
        if ((this.mCodDep != value)) {
          this.RaiseNotifyPropertyChanging("CodDep");
          this.mCodDep = value;
          this.RaiseNotifyPropertyChanged("CodDep");
        }
      }
    }

    [DataMember
    , Column(Name = "FattoreConversione")]
    public decimal FattoreConversione {
      get {
        return this.mFattoreConversione;
      }
      set {
        if ((this.mFattoreConversione != value)) {
          this.RaiseNotifyPropertyChanging("FattoreConversione");
          this.mFattoreConversione = value;
          this.RaiseNotifyPropertyChanged("FattoreConversione");
        }
      }
    }

    /// <summary>
    /// Maps column PercSconto1 to property Sconto1, and likewise for 2 to 4. The notifications and
    /// serialized names use the property names.
    /// </summary>
    [DataMember
    , Column(Name = "PercSconto1")]
    public decimal Sconto1 {
      get {
        return this.mSconto1;
      }
      set {
        if ((this.mSconto1 != value)) {
          this.RaiseNotifyPropertyChanging("Sconto1");
          this.mSconto1 = value;
          this.RaiseNotifyPropertyChanged("Sconto1");
        }
      }
    }

    [DataMember
    , Column(Name = "PercSconto2")]
    public decimal Sconto2 {
      get {
        return this.mSconto2;
      }
      set {
        if ((this.mSconto2 != value)) {
          this.RaiseNotifyPropertyChanging("Sconto2");
          this.mSconto2 = value;
          this.RaiseNotifyPropertyChanged("Sconto2");
        }
      }
    }

    [DataMember
    , Column(Name = "PercSconto3")]
    public decimal Sconto3 {
      get {
        return this.mSconto3;
      }
      set {
        if ((this.mSconto3 != value)) {
          this.RaiseNotifyPropertyChanging("Sconto3");
          this.mSconto3 = value;
          this.RaiseNotifyPropertyChanged("Sconto3");
        }
      }
    }

    [DataMember
    , Column(Name = "PercSconto4")]
    public decimal Sconto4 {
      get {
        return this.mSconto4;
      }
      set {
        if ((this.mSconto4 != value)) {
          this.RaiseNotifyPropertyChanging("Sconto4");
          this.mSconto4 = value;
          this.RaiseNotifyPropertyChanged("Sconto4");
        }
      }
    }

    /// <summary>
    /// CausaleAnalitica, Commessa and SottoCommessa map to the row-level columns CodCausaleRiga,
    /// CodCommessaRiga and CodSottocommessaRiga. CausaleAnalitica is kept separately from
    /// CodCausale.
    /// </summary>
    [DataMember
    , Column(Name = "CodCausaleRiga")]
    public string CausaleAnalitica {
      get {
        return this.mCausaleAnalitica;
      }
      set {
        if ((this.mCausaleAnalitica != value)) {
          this.RaiseNotifyPropertyChanging("CausaleAnalitica");
          this.mCausaleAnalitica = value;
          this.RaiseNotifyPropertyChanged("CausaleAnalitica");
        }
      }
    }

    [DataMember
    , Column(Name = "CodCommessaRiga")]
    public string Commessa {
      get {
        return this.mCommessa;
      }
      set {
        if ((this.mCommessa != value)) {
          this.RaiseNotifyPropertyChanging("Commessa");
          this.mCommessa = value;
          this.RaiseNotifyPropertyChanged("Commessa");
        }
      }
    }

    [DataMember
    , Column(Name = "CodSottocommessaRiga")]
    public string SottoCommessa {
      get {
        return this.mSottoCommessa;
      }
      set {
        // A null SottoCommessa assigned over a stored empty string counts as a change and raises
        // both notifications.
        if ((this.mSottoCommessa != value)) {
          this.RaiseNotifyPropertyChanging("SottoCommessa");
          this.mSottoCommessa = value;
          this.RaiseNotifyPropertyChanged("SottoCommessa");
        }
      }
    }

    #endregion
  }
}
