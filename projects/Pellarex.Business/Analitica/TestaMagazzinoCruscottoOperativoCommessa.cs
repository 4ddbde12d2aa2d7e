/*
 * Holds the header of one warehouse movement as a temporary-table item for the project dashboard,
 * exposing each stored value through a property that notifies listeners on change. Every setter
 * follows one pattern: it compares the new value with the current field and, only on a difference,
 * raises the inherited Changing notification, writes the field, then raises Changed. The
 * properties are independent of each other, with no derived values, no validation and no required
 * order of assignment. The DataContract namespace and the DataMember property names together form
 * the serialised shape.
 */
namespace Pellarex.Analitica {
  using System;
  using System.Runtime.Serialization;
  using System.Runtime.Serialization.Json;

  using Pellarex.EstroAF;
  using Pellarex.Magazzino;

  /// <summary>
  /// Header record for a warehouse movement on the dashboard. It carries the same IdMovMag column
  /// name as RigaMagazzinoCruscottoOperativoCommessa. Here every column name equals its property
  /// name, yet only the Column attribute binds the column, so a property rename must keep it.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public class TestaMagazzinoCruscottoOperativoCommessa : AbstractTempTableItem {
    #region Private Fields

    /// <summary>
    /// Integer fields start at 0 and string fields at null until a setter assigns them.
    /// </summary>
    private int mIdMovMag;
    private int mIdMovCommessa;
    private String mCodDep;
    private String mCodCausale;
    /// <summary>
    /// DataDoc and DataReg hold DateTime.MinValue until assigned.
    /// </summary>
    private DateTime mDataDoc;
    private String mNumDoc;
    private int mProtocollo;
    private int mNrReg;
    private DateTime mDataReg;
    private String mCommento;
    /// <summary>
    /// Totale is stored as given. This class does not sum it from any line records.
    /// </summary>
    private decimal mTotale;
    private string mRagioneSociale;
    /// <summary>
    /// TipoDocumento holds the enum's zero value until assigned.
    /// </summary>
    private Pellarex.Enum.TipologiaDocumento mTipoDocumento;
    
    #endregion

    #region Public Fields
    
    /// <summary>
    /// DataMember sets no Name, so the serialised member name is the property name, while Column
    /// fixes the table column. Renaming the property changes the contract and the notification
    /// strings but not the column.
    /// </summary>
    [DataMember, Column(Name = "IdMovMag")]
    public int IdMovMag {
      get {
        return mIdMovMag;
      }
      set {
        // Equal values raise nothing. Changing fires while the field still holds the old value and
        // Changed fires after the write, so handlers of the first still read the old IdMovMag.
        if (mIdMovMag != value) {
          this.RaiseNotifyPropertyChanging("IdMovMag");
          mIdMovMag = value;
          this.RaiseNotifyPropertyChanged("IdMovMag");
        }
      }
    }

    [DataMember, Column(Name = "IdMovCommessa")]
    public int IdMovCommessa {
      get {
        return mIdMovCommessa;
      }
      set {
        if (mIdMovCommessa != value) {
          this.RaiseNotifyPropertyChanging("IdMovCommessa");
          mIdMovCommessa = value;
          this.RaiseNotifyPropertyChanged("IdMovCommessa");
        }
      }
    }

    [DataMember, Column(Name = "CodDep")]
    public string CodDep {
      get {
        return mCodDep;
      }
      set {
        // Strings compare by content, so an equal string held in another instance raises nothing,
        // whereas null and an empty string count as different and do notify.
        if (mCodDep != value) {
          this.RaiseNotifyPropertyChanging("CodDep");
          mCodDep = value;
          this.RaiseNotifyPropertyChanged("CodDep");
        }
      }
    }

    [DataMember, Column(Name = "CodCausale")]
    public string CodCausale {
      get {
        return mCodCausale;
      }
      set {
        if (mCodCausale != value) {
          this.RaiseNotifyPropertyChanging("CodCausale");
          mCodCausale = value;
          this.RaiseNotifyPropertyChanged("CodCausale");
        }
      }
    }

    [DataMember, Column(Name = "DataDoc")]
    public DateTime DataDoc {
      get {
        return mDataDoc;
      }
      set {
        // DateTime != compares ticks only and ignores Kind. Assigning the same instant with a
        // different Kind raises nothing, and the field keeps the old Kind. The same applies to
        // DataReg.
        if (mDataDoc != value) {
          this.RaiseNotifyPropertyChanging("DataDoc");
          mDataDoc = value;
          this.RaiseNotifyPropertyChanged("DataDoc");
        }
      }
    }

    [DataMember, Column(Name = "NumDoc")]
    public string NumDoc {
      get {
        return mNumDoc;
      }
      set {
        // NumDoc is text, so "007" and "7" are different values and switching between them
        // notifies.
        if (mNumDoc != value) {
          this.RaiseNotifyPropertyChanging("NumDoc");
          mNumDoc = value;
          this.RaiseNotifyPropertyChanged("NumDoc");
        }
      }
    }

    [DataMember, Column(Name = "Protocollo")]
    public int Protocollo {
      get {
        return mProtocollo;
      }
      set {
        // There is no range check, so zero or negative numbers are stored and notified like any
        // other change.
        if (mProtocollo != value) {
          this.RaiseNotifyPropertyChanging("Protocollo");
          mProtocollo = value;
          this.RaiseNotifyPropertyChanged("Protocollo");
        }
      }
    }

    [DataMember, Column(Name = "NrReg")]
    public int NrReg {
      get {
        return mNrReg;
      }
      set {
        if (mNrReg != value) {
          this.RaiseNotifyPropertyChanging("NrReg");
          mNrReg = value;
          this.RaiseNotifyPropertyChanged("NrReg");
        }
      }
    }

    [DataMember, Column(Name = "DataReg")]
    public DateTime DataReg {
      get {
        return mDataReg;
      }
      set {
        if (mDataReg != value) {
          this.RaiseNotifyPropertyChanging("DataReg");
          mDataReg = value;
          this.RaiseNotifyPropertyChanged("DataReg");
        }
      }
    }

    [DataMember, Column(Name = "Commento")]
    public string Commento {
      get {
        return mCommento;
      }
      set {
        if (mCommento != value) {
          this.RaiseNotifyPropertyChanging("Commento");
          mCommento = value;
          this.RaiseNotifyPropertyChanged("Commento");
        }
      }
    }

    [DataMember, Column(Name = "Totale")]
    public decimal Totale {
      get {
        return mTotale;
      }
      set {
        // Decimal comparison ignores scale, so with 2.5 stored, assigning 2.50 raises nothing and
        // the field keeps 2.5.
        if (mTotale != value) {
          this.RaiseNotifyPropertyChanging("Totale");
          mTotale = value;
          this.RaiseNotifyPropertyChanged("Totale");
        }
      }
    }

    [DataMember, Column(Name = "RagioneSociale")]
    public string RagioneSociale {
      get {
        return mRagioneSociale;
      }
      set {
        // The value is stored exactly as given, with no trimming, case change or length check.
        if (mRagioneSociale != value) {
          this.RaiseNotifyPropertyChanging("RagioneSociale");
          mRagioneSociale = value;
          this.RaiseNotifyPropertyChanged("RagioneSociale");
        }
      }
    }

    [DataMember, Column(Name = "TipoDocumento")]
    public Pellarex.Enum.TipologiaDocumento TipoDocumento {
      get {
        return mTipoDocumento;
      }
      set {
        // Enum values compare by their underlying number, and the setter does not check that the
        // value is a defined member of TipologiaDocumento.
        if (mTipoDocumento != value) {
          this.RaiseNotifyPropertyChanging("TipoDocumento");
          mTipoDocumento = value;
          this.RaiseNotifyPropertyChanged("TipoDocumento");
        }
      }
    }
    #endregion
  }
}
