/*
 * Holds one document line as a flat data-contract entity: each public property keeps its value in
 * a private field, maps to a named column through the Column attribute, and is serialized through
 * DataMember. Every setter runs in the same order: compare, raise the changing notification,
 * assign, then raise the changed notification, using helpers inherited from AbstractTempTableItem.
 * Observers are told before the field changes and again after it has changed. The class does no
 * arithmetic: amounts, discount percentages and quantities arrive already worked out and are only
 * stored and exposed.
 */
namespace Pellarex.Analitica {
  using System;
  using System.Runtime.Serialization;
  using System.Runtime.Serialization.Json;
  using Pellarex.EstroAF;
  using Pellarex.Anagrafiche;

  /// <summary>
  /// None of the private fields carry DataMember, so serialization reads and writes through the
  /// property accessors. When a row is deserialized, each incoming value passes through its setter.
  /// If that value differs from the field's default, the notification calls run as well.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public class RigaDocumentoCruscottoOperativoCommessa : AbstractTempTableItem {

    #region Private Fields

    /// <summary>
    /// Fields start at their type defaults: 0 for the ints and decimals, null for the strings. A
    /// fresh row therefore reads as zeros and nulls, and only the first assignment of a different
    /// value raises notifications.
    /// </summary>
    private int mIdDoc;
    private int mIdRiga;
    private int mNrRiga;
    private String mCodArt;
    private String mDescrizione;
    /// <summary>
    /// Starts at the enum's default, underlying value 0, whether or not 0 is a named member.
    /// </summary>
    private Pellarex.Enum.TipoRigaDocumento mTipoRiga;
    private Decimal mValoreUnitario;
    private String mCodIva;
    private String mUnitaMisura;
    private Decimal mImportoSconto;
    private Decimal mImponibile;
    private Decimal mImposta;
    private Decimal mTotale;
    
    /// <summary>
    /// The three quantities are stored independently. Nothing here derives QtaDaEvadere from Qta
    /// and QtaEvasa, so whoever fills the row keeps them consistent.
    /// </summary>
    private Decimal mQta;
    private Decimal mQtaEvasa;
    private Decimal mQtaDaEvadere;
    
    private String mCodCausale;
    private String mCodDep;
    private Decimal mFattoreConversione;
    private Decimal mSconto1;
    private Decimal mSconto2;
    private Decimal mSconto3;
    private Decimal mSconto4;
    private String mCodConto;
    private String mCausaleAnalitica;
    private String mCommessa;
    private String mSottoCommessa;

    #endregion
    
    #region Public Fields

    [DataMember
    , Column(Name = "IdDoc")]
    public int IdDoc {
      get {
        return mIdDoc;
      }
      set {
        // The guard skips both notifications when the value is unchanged, so assigning 42 over a
        // stored 42 raises no events. The changing call must stay before the assignment and the
        // changed call after it, or observers would see the wrong value at each step.
        if ((mIdDoc != value)) {
          this.RaiseNotifyPropertyChanging("IdDoc");
          mIdDoc = value;
          this.RaiseNotifyPropertyChanged("IdDoc");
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
        // The notification names are string literals, not derived from the property. Renaming the
        // property alone would leave the old name in both calls.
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
        // String != compares contents ordinally, so a new instance with the same characters raises
        // nothing. Null and an empty string count as different, so switching between them does
        // raise notifications.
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

    [DataMember
    , Column(Name = "TipoRiga")]
    public Pellarex.Enum.TipoRigaDocumento TipoRiga {
      get {
        return this.mTipoRiga;
      }
      set {
        // Enum inequality compares underlying numeric values, so two differently named members
        // with the same value count as no change.
        if ((this.mTipoRiga != value)) {
          this.RaiseNotifyPropertyChanging("TipoRiga");
          this.mTipoRiga = value;
          this.RaiseNotifyPropertyChanged("TipoRiga");
        }
      }
    }

    [DataMember
    , Column(Name = "ValoreUnitario")]
    public decimal ValoreUnitario {
      get {
        return this.mValoreUnitario;
      }
      set {
        // Decimal != compares numeric value and ignores scale. With 2.5 stored, assigning 2.50
        // counts as no change, so the field keeps 2.5 and no notification fires. The stored scale
        // can therefore differ from the last value assigned.
        if ((this.mValoreUnitario != value)) {
          this.RaiseNotifyPropertyChanging("ValoreUnitario");
          this.mValoreUnitario = value;
          this.RaiseNotifyPropertyChanged("ValoreUnitario");
        }
      }
    }

    [DataMember
    , Column(Name = "CodIva")]
    public string CodIva {
      get {
        return this.mCodIva;
      }
      set {
        if ((this.mCodIva != value)) {
          this.RaiseNotifyPropertyChanging("CodIva");
          this.mCodIva = value;
          this.RaiseNotifyPropertyChanged("CodIva");
        }
      }
    }

    /// <summary>
    /// The column is CodUnMis, while the property and its notifications use UnitaMisura. DataMember
    /// sets no Name, so serialized data also uses UnitaMisura; only the column mapping uses
    /// CodUnMis.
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
    , Column(Name = "ImportoSconto")]
    public decimal ImportoSconto {
      get {
        return this.mImportoSconto;
      }
      set {
        if ((this.mImportoSconto != value)) {
          this.RaiseNotifyPropertyChanging("ImportoSconto");
          this.mImportoSconto = value;
          this.RaiseNotifyPropertyChanged("ImportoSconto");
        }
      }
    }

    [DataMember
    , Column(Name = "Imponibile")]
    public decimal Imponibile {
      get {
        return this.mImponibile;
      }
      set {
        if ((this.mImponibile != value)) {
          this.RaiseNotifyPropertyChanging("Imponibile");
          this.mImponibile = value;
          this.RaiseNotifyPropertyChanged("Imponibile");
        }
      }
    }

    [DataMember
    , Column(Name = "Imposta")]
    public decimal Imposta {
      get {
        return this.mImposta;
      }
      set {
        if ((this.mImposta != value)) {
          this.RaiseNotifyPropertyChanging("Imposta");
          this.mImposta = value;
          this.RaiseNotifyPropertyChanged("Imposta");
        }
      }
    }

    /// <summary>
    /// Stored as given. The getter does not recompute it from Imponibile and Imposta, so the three
    /// agree only if the code filling the row makes them agree.
    /// </summary>
    [DataMember
    , Column(Name = "Totale")]
    public decimal Totale {
      get {
        return this.mTotale;
      }
      set {
        if ((this.mTotale != value)) {
          this.RaiseNotifyPropertyChanging("Totale");
          this.mTotale = value;
          this.RaiseNotifyPropertyChanged("Totale");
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
        if ((this.mQta != value)) {
          this.RaiseNotifyPropertyChanging("Qta");
          this.mQta = value;
          this.RaiseNotifyPropertyChanged("Qta");
        }
      }
    }

    [DataMember
    , Column(Name = "QtaEvasa")]
    public decimal QtaEvasa {
      get {
        return this.mQtaEvasa;
      }
      set {
        if ((this.mQtaEvasa != value)) {
          this.RaiseNotifyPropertyChanging("QtaEvasa");
          this.mQtaEvasa = value;
          this.RaiseNotifyPropertyChanged("QtaEvasa");
        }
      }
    }

    [DataMember
    , Column(Name = "QtaDaEvadere")]
    public decimal QtaDaEvadere {
      get {
        return this.mQtaDaEvadere;
      }
      set {
        if ((this.mQtaDaEvadere != value)) {
          this.RaiseNotifyPropertyChanging("QtaDaEvadere");
          this.mQtaDaEvadere = value;
          this.RaiseNotifyPropertyChanged("QtaDaEvadere");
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

    /// <summary>
    /// Stored but applied to no quantity here. Zero is accepted, and nothing in this class divides
    /// by it.
    /// </summary>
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
    /// The four discount properties map to columns PercSconto1 to PercSconto4 but are named Sconto1
    /// to Sconto4 in code, notifications and serialized output. The class does not combine them
    /// into ImportoSconto.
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

    [DataMember
    , Column(Name = "CodConto")]
    public string CodConto {
      get {
        return this.mCodConto;
      }
      set {
        if ((this.mCodConto != value)) {
          this.RaiseNotifyPropertyChanging("CodConto");
          this.mCodConto = value;
          this.RaiseNotifyPropertyChanged("CodConto");
        }
      }
    }

    /// <summary>
    /// CausaleAnalitica, Commessa and SottoCommessa map to the columns CodCausaleRiga,
    /// CodCommessaRiga and CodSottocommessaRiga. CausaleAnalitica is a separate field from
    /// CodCausale, and nothing keeps the two in step.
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

    /// <summary>
    /// For a new property to behave like the others, it needs a field, the DataMember and Column
    /// attributes, and the same guarded setter with its own name in both notification calls.
    /// </summary>
    [DataMember
    , Column(Name = "CodSottocommessaRiga")]
    public string SottoCommessa {
      get {
        return this.mSottoCommessa;
      }
      set {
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
