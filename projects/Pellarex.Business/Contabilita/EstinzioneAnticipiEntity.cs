/*
 * Carries the header and rows of an advance-extinction (estinzione anticipi) operation between
 * layers: accounting codes, registration and competence dates, paired from/to ranges for due,
 * extinction and distinta dates, currency, bank, customer, and the row set. Rows are held twice
 * over, as the TempTable in Righe and as the typed RigaEstinzioneAnticipi list in
 * RigheSelezionate. Nothing in this file copies one into the other or derives TotaleRighe from
 * either. Every notifying setter compares, raises Changing, stores, then raises Changed, so
 * listeners can read the old value first and get no event on a same-value assignment.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
  /// <summary>
  /// The DataContract namespace is part of the wire contract: both ends must agree on it, and
  /// changing it breaks deserialization of existing payloads. Only members marked DataMember
  /// travel, and the private fields below are reached through their properties.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public class EstinzioneAnticipiEntity : AbstractActionViewEntity
  {
    /// <summary>
    /// Backing fields for the notifying properties; assign through the properties, because writing
    /// a field directly skips both the Changing and the Changed notification.
    /// </summary>
    private decimal mTotaleRighe;
    private string mProprieta;
    private string mCausaleContabile;
    private string mSezionaleContabile;
    private string mContoContabile;
    private string mPartita;

    /// <summary>
    /// Until assigned, each DateTime holds default(DateTime), which is DateTime.MinValue, including
    /// the unset ends of the Da/A ranges.
    /// </summary>
    private DateTime mDataRegistrazione;
    private DateTime mDataCompetenza;
    private DateTime mDaDataScadenza;
    private DateTime mADataScadenza;
    private DateTime mDaDataEstinzione;
    private DateTime mADataEstinzione;
    private DateTime mDaDataDistinta;
    private DateTime mADataDistinta;
    private string mDivisa;
    private int mBancaDitta;
    private int mDistintaSelezionata;
    private int mCliente;
    /// <summary>
    /// Righe and RigheSelezionate are independent references; assigning or editing one does not
    /// update or clear the other.
    /// </summary>
    private TempTable mRighe;
    private List<RigaEstinzioneAnticipi> mRigheSelezionate;
    private bool mChiusuraScadenzeContoPortafoglioFallita;
    private bool mSoloScadenzeIncassate;

    /// <summary>
    /// Leaves every field at its default: null for strings, Righe and RigheSelezionate, zero for
    /// ints and decimals, false for flags, DateTime.MinValue for dates. A caller must assign a list
    /// to RigheSelezionate before adding rows to it.
    /// </summary>
    public EstinzioneAnticipiEntity()
    {
    }

    /// <summary>
    /// Adds no messages, so this entity contributes no cross-field checks of its own.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }

    /// <summary>
    /// Auto-properties such as EDIEsercizio and AbilitaGestioneDateValidita raise no change
    /// notifications, unlike the field-backed properties below, so subscribers are not told when
    /// they change.
    /// </summary>
    [DataMember]
    public Esercizio EDIEsercizio
    {
      get;
      set;
    }

    [DataMember]
    public bool AbilitaGestioneDateValidita
    {
      get;
      set;
    }

    [DataMember]
    public decimal TotaleRighe
    {
      get => mTotaleRighe;
      // Example: setting 10.50m when the field already holds 10.5m raises nothing, because decimal
      // equality ignores trailing zeros; setting 11m raises Changing, stores the value, then
      // raises Changed.
      set
      {
        if (mTotaleRighe != value)
        {
          RaiseNotifyPropertyChanging("TotaleRighe");
          mTotaleRighe = value;
          RaiseNotifyPropertyChanged("TotaleRighe");
        }
      }
    }

    /// <summary>
    /// [Required] is metadata only as far as this class goes: OnIsValid does not read it, and
    /// nothing here rejects a null or empty Proprieta.
    /// </summary>
    [Required]
    [DataMember]
    public string Proprieta
    {
      get => mProprieta;
      set
      {
        if (mProprieta != value)
        {
          RaiseNotifyPropertyChanging("Proprieta");
          mProprieta = value;
          RaiseNotifyPropertyChanged("Proprieta");
        }
      }
    }

    [Required]
    [DataMember]
    public string CausaleContabile
    {
      get => mCausaleContabile;
      set
      {
        // !(a != b) is simply a == b, so the setter returns early when nothing changes. Strings
        // compare by content, so an equal string from another source is a no-op, while null and
        // the empty string count as different and do notify.
        if (!(mCausaleContabile != value))
          return;
        RaiseNotifyPropertyChanging("CausaleContabile");
        mCausaleContabile = value;
        RaiseNotifyPropertyChanged("CausaleContabile");
      }
    }

    [Required]
    [DataMember]
    public string SezionaleContabile
    {
      get => mSezionaleContabile;
      set
      {
        if (!(mSezionaleContabile != value))
          return;
        RaiseNotifyPropertyChanging("SezionaleContabile");
        mSezionaleContabile = value;
        RaiseNotifyPropertyChanged("SezionaleContabile");
      }
    }

    [DataMember]
    public string ContoContabile
    {
      get => mContoContabile;
      set
      {
        if (!(mContoContabile != value))
          return;
        RaiseNotifyPropertyChanging("ContoContabile");
        mContoContabile = value;
        RaiseNotifyPropertyChanged("ContoContabile");
      }
    }

    [DataMember]
    public string Partita
    {
      get => mPartita;
      set
      {
        if (!(mPartita != value))
          return;
        RaiseNotifyPropertyChanging("Partita");
        mPartita = value;
        RaiseNotifyPropertyChanged("Partita");
      }
    }

    [Required]
    [DataMember]
    public DateTime DataRegistrazione
    {
      get => mDataRegistrazione;
      set
      {
        // DateTime equality compares ticks only, so assigning the same instant with a different
        // Kind counts as unchanged and raises nothing.
        if (!(mDataRegistrazione != value))
          return;
        RaiseNotifyPropertyChanging("DataRegistrazione");
        mDataRegistrazione = value;
        RaiseNotifyPropertyChanged("DataRegistrazione");
      }
    }

    [Required]
    [DataMember]
    public DateTime DataCompetenza
    {
      get => mDataCompetenza;
      set
      {
        if (!(mDataCompetenza != value))
          return;
        RaiseNotifyPropertyChanging("DataCompetenza");
        mDataCompetenza = value;
        RaiseNotifyPropertyChanged("DataCompetenza");
      }
    }

    /// <summary>
    /// DaDataScadenza and ADataScadenza form one from/to filter. The setters accept the two bounds
    /// in any order, and nothing here keeps the start at or before the end.
    /// </summary>
    [DataMember]
    public DateTime DaDataScadenza
    {
      get => mDaDataScadenza;
      set
      {
        if (!(mDaDataScadenza != value))
          return;
        RaiseNotifyPropertyChanging("DaDataScadenza");
        mDaDataScadenza = value;
        RaiseNotifyPropertyChanged("DaDataScadenza");
      }
    }

    [DataMember]
    public DateTime ADataScadenza
    {
      get => mADataScadenza;
      set
      {
        if (!(mADataScadenza != value))
          return;
        RaiseNotifyPropertyChanging("ADataScadenza");
        mADataScadenza = value;
        RaiseNotifyPropertyChanged("ADataScadenza");
      }
    }

    [DataMember]
    public DateTime DaDataEstinzione
    {
      get => mDaDataEstinzione;
      set
      {
        if (!(mDaDataEstinzione != value))
          return;
        RaiseNotifyPropertyChanging("DaDataEstinzione");
        mDaDataEstinzione = value;
        RaiseNotifyPropertyChanged("DaDataEstinzione");
      }
    }

    [DataMember]
    public DateTime ADataEstinzione
    {
      get => mADataEstinzione;
      set
      {
        if (!(mADataEstinzione != value))
          return;
        RaiseNotifyPropertyChanging("ADataEstinzione");
        mADataEstinzione = value;
        RaiseNotifyPropertyChanged("ADataEstinzione");
      }
    }

    [DataMember]
    public DateTime DaDataDistinta
    {
      get => mDaDataDistinta;
      set
      {
        if (!(mDaDataDistinta != value))
          return;
        RaiseNotifyPropertyChanging("DaDataDistinta");
        mDaDataDistinta = value;
        RaiseNotifyPropertyChanged("DaDataDistinta");
      }
    }

    [DataMember]
    public DateTime ADataDistinta
    {
      get => mADataDistinta;
      set
      {
        if (!(mADataDistinta != value))
          return;
        RaiseNotifyPropertyChanging("ADataDistinta");
        mADataDistinta = value;
        RaiseNotifyPropertyChanged("ADataDistinta");
      }
    }

    [DataMember]
    public string Divisa
    {
      get => mDivisa;
      set
      {
        if (!(mDivisa != value))
          return;
        RaiseNotifyPropertyChanging("Divisa");
        mDivisa = value;
        RaiseNotifyPropertyChanged("Divisa");
      }
    }

    /// <summary>
    /// Starts at 0 until assigned; the setter accepts any int, including zero and negative values.
    /// </summary>
    [DataMember]
    public int BancaDitta
    {
      get => mBancaDitta;
      set
      {
        if (mBancaDitta != value)
        {
          RaiseNotifyPropertyChanging("BancaDitta");
          mBancaDitta = value;
          RaiseNotifyPropertyChanged("BancaDitta");
        }
      }
    }

    [DataMember]
    public int DistintaSelezionata
    {
      get => mDistintaSelezionata;
      set
      {
        if (mDistintaSelezionata != value)
        {
          RaiseNotifyPropertyChanging("DistintaSelezionata");
          mDistintaSelezionata = value;
          RaiseNotifyPropertyChanged("DistintaSelezionata");
        }
      }
    }

    /// <summary>
    /// Cliente is an int here, whereas RigaEstinzioneAnticipi.Cliente is a string column; this file
    /// never compares or converts one to the other.
    /// </summary>
    [DataMember]
    public int Cliente
    {
      get => mCliente;
      set
      {
        if (mCliente != value)
        {
          RaiseNotifyPropertyChanging("Cliente");
          mCliente = value;
          RaiseNotifyPropertyChanged("Cliente");
        }
      }
    }

    [DataMember]
    public TempTable Righe
    {
      get => mRighe;
      set
      {
        // The object casts force a reference comparison. Assigning a different TempTable with
        // identical contents still notifies, while editing rows inside the current table raises
        // nothing at this level.
        if ((object)mRighe != (object)value)
        {
          RaiseNotifyPropertyChanging("Righe");
          mRighe = value;
          RaiseNotifyPropertyChanged("Righe");
        }
      }
    }

    [DataMember]
    public List<RigaEstinzioneAnticipi> RigheSelezionate
    {
      get => mRigheSelezionate;
      set
      {
        // List<T> has no == overload, so this is a reference comparison too; Add or Remove on the
        // existing list raises no RigheSelezionate notification.
        if (mRigheSelezionate != value)
        {
          RaiseNotifyPropertyChanging("RigheSelezionate");
          mRigheSelezionate = value;
          RaiseNotifyPropertyChanged("RigheSelezionate");
        }
      }
    }

    [DataMember]
    public bool ChiusuraScadenzeContoPortafoglioFallita
    {
      get => mChiusuraScadenzeContoPortafoglioFallita;
      set
      {
        if (mChiusuraScadenzeContoPortafoglioFallita != value)
        {
          RaiseNotifyPropertyChanging("ChiusuraScadenzeContoPortafoglioFallita");
          mChiusuraScadenzeContoPortafoglioFallita = value;
          RaiseNotifyPropertyChanged("ChiusuraScadenzeContoPortafoglioFallita");
        }
      }
    }

    [DataMember]
    public bool SoloScadenzeIncassate
    {
      get => mSoloScadenzeIncassate;
      set
      {
        if (mSoloScadenzeIncassate != value)
        {
          RaiseNotifyPropertyChanging("SoloScadenzeIncassate");
          mSoloScadenzeIncassate = value;
          RaiseNotifyPropertyChanged("SoloScadenzeIncassate");
        }
      }
    }
  }

  /// <summary>
  /// One row of the extinction grid, bound to temp-table columns by its Column names. Those names
  /// differ from the property name for BancaDitta (IdBancaDitta), IdPrimaNotaPresentazione
  /// (IdPNPresentazione) and TipoDoc (TipoDocumento), so when a column is renamed it is the
  /// attribute that must follow it.
  /// </summary>
  public class RigaEstinzioneAnticipi : AbstractTempTableItem, IUpdatableEntity
  {
    private int mIdDistinta;
    private int mIdRiga;
    private int mBancaDitta;
    private int mIdPrimaNota;
    private int mIdPrimaNotaPresentazione;
    private DateTime mDataDocumento;
    private int mIdAnagrafica;
    private string mNumeroDocumento;
    private string mNumeroDistinta;
    private string mPartita;
    private string mRiferimento;
    private string mCodCausale;
    private string mCliente;
    /// <summary>
    /// The four amounts are stored independently: no setter recomputes Saldo or ImportoEstinto from
    /// the others, so whoever fills a row must keep them consistent.
    /// </summary>
    private decimal mImportoDaEstinguere;
    private decimal mImportoEstinto;
    private decimal mSaldo;
    private decimal mImportoAnticipato;
    private DateTime mDataEstinzione;
    private DateTime mDataScadenza;
    private TipologiaDocumento mTipoDoc;
    /// <summary>
    /// Estinto and DataEstinzione are not linked; setting one leaves the other unchanged.
    /// </summary>
    private bool mEstinto;
    private int mIdScadenza;
    private int mIdDoc;

    /// <summary>
    /// Every row setter uses the same compare-then-notify order as the header, so reloading an
    /// identical value raises no events.
    /// </summary>
    [DataMember]
    [Column(Name = "IdDistinta")]
    public int IdDistinta
    {
      get => mIdDistinta;
      set
      {
        if (mIdDistinta != value)
        {
          RaiseNotifyPropertyChanging("IdDistinta");
          mIdDistinta = value;
          RaiseNotifyPropertyChanged("IdDistinta");
        }
      }
    }

    [DataMember]
    [Column(Name = "IdRiga")]
    public int IdRiga
    {
      get => mIdRiga;
      set
      {
        if (mIdRiga != value)
        {
          RaiseNotifyPropertyChanging("IdRiga");
          mIdRiga = value;
          RaiseNotifyPropertyChanged("IdRiga");
        }
      }
    }

    [DataMember]
    [Column(Name = "IdBancaDitta")]
    public int BancaDitta
    {
      get => mBancaDitta;
      set
      {
        if (mBancaDitta != value)
        {
          RaiseNotifyPropertyChanging("BancaDitta");
          mBancaDitta = value;
          RaiseNotifyPropertyChanged("BancaDitta");
        }
      }
    }

    [DataMember]
    [Column(Name = "IdPrimaNota")]
    public int IdPrimaNota
    {
      get => mIdPrimaNota;
      set
      {
        if (mIdPrimaNota != value)
        {
          RaiseNotifyPropertyChanging("IdPrimaNota");
          mIdPrimaNota = value;
          RaiseNotifyPropertyChanged("IdPrimaNota");
        }
      }
    }

    [DataMember]
    [Column(Name = "IdPNPresentazione")]
    public int IdPrimaNotaPresentazione
    {
      get => mIdPrimaNotaPresentazione;
      set
      {
        if (mIdPrimaNotaPresentazione != value)
        {
          RaiseNotifyPropertyChanging("IdPrimaNotaPresentazione");
          mIdPrimaNotaPresentazione = value;
          RaiseNotifyPropertyChanged("IdPrimaNotaPresentazione");
        }
      }
    }

    [DataMember]
    [Column(Name = "DataDocumento")]
    public DateTime DataDocumento
    {
      get => mDataDocumento;
      set
      {
        if (mDataDocumento != value)
        {
          RaiseNotifyPropertyChanging("DataDocumento");
          mDataDocumento = value;
          RaiseNotifyPropertyChanged("DataDocumento");
        }
      }
    }

    [DataMember]
    [Column(Name = "IdAnagrafica")]
    public int IdAnagrafica
    {
      get => mIdAnagrafica;
      set
      {
        if (mIdAnagrafica != value)
        {
          RaiseNotifyPropertyChanging("IdAnagrafica");
          mIdAnagrafica = value;
          RaiseNotifyPropertyChanged("IdAnagrafica");
        }
      }
    }

    [DataMember]
    [Column(Name = "NumeroDocumento")]
    public string NumeroDocumento
    {
      get => mNumeroDocumento;
      set
      {
        if (!(mNumeroDocumento != value))
          return;
        RaiseNotifyPropertyChanging("NumeroDocumento");
        mNumeroDocumento = value;
        RaiseNotifyPropertyChanged("NumeroDocumento");
      }
    }

    /// <summary>
    /// NumeroDistinta is a string, kept next to the int IdDistinta; neither is derived from the
    /// other.
    /// </summary>
    [DataMember]
    [Column(Name = "NumeroDistinta")]
    public string NumeroDistinta
    {
      get => mNumeroDistinta;
      set
      {
        if (!(mNumeroDistinta != value))
          return;
        RaiseNotifyPropertyChanging("NumeroDistinta");
        mNumeroDistinta = value;
        RaiseNotifyPropertyChanged("NumeroDistinta");
      }
    }

    [DataMember]
    [Column(Name = "Partita")]
    public string Partita
    {
      get => mPartita;
      set
      {
        if (!(mPartita != value))
          return;
        RaiseNotifyPropertyChanging("Partita");
        mPartita = value;
        RaiseNotifyPropertyChanged("Partita");
      }
    }

    [DataMember]
    [Column(Name = "Riferimento")]
    public string Riferimento
    {
      get => mRiferimento;
      set
      {
        if (!(mRiferimento != value))
          return;
        RaiseNotifyPropertyChanging("Riferimento");
        mRiferimento = value;
        RaiseNotifyPropertyChanged("Riferimento");
      }
    }

    [DataMember]
    [Column(Name = "CodCausale")]
    public string CodCausale
    {
      get => mCodCausale;
      set
      {
        if (!(mCodCausale != value))
          return;
        RaiseNotifyPropertyChanging("CodCausale");
        mCodCausale = value;
        RaiseNotifyPropertyChanged("CodCausale");
      }
    }

    [DataMember]
    [Column(Name = "Cliente")]
    public string Cliente
    {
      get => mCliente;
      set
      {
        if (!(mCliente != value))
          return;
        RaiseNotifyPropertyChanging("Cliente");
        mCliente = value;
        RaiseNotifyPropertyChanged("Cliente");
      }
    }

    [Column(Name = "ImportoDaEstinguere")]
    [DataMember]
    public decimal ImportoDaEstinguere
    {
      get => mImportoDaEstinguere;
      set
      {
        if (mImportoDaEstinguere != value)
        {
          RaiseNotifyPropertyChanging("ImportoDaEstinguere");
          mImportoDaEstinguere = value;
          RaiseNotifyPropertyChanged("ImportoDaEstinguere");
        }
      }
    }

    [Column(Name = "ImportoEstinto")]
    [DataMember]
    public decimal ImportoEstinto
    {
      get => mImportoEstinto;
      set
      {
        if (mImportoEstinto != value)
        {
          RaiseNotifyPropertyChanging("ImportoEstinto");
          mImportoEstinto = value;
          RaiseNotifyPropertyChanged("ImportoEstinto");
        }
      }
    }

    [DataMember]
    [Column(Name = "Saldo")]
    public decimal Saldo
    {
      get => mSaldo;
      set
      {
        if (mSaldo != value)
        {
          RaiseNotifyPropertyChanging("Saldo");
          mSaldo = value;
          RaiseNotifyPropertyChanged("Saldo");
        }
      }
    }

    [DataMember]
    [Column(Name = "ImportoAnticipato")]
    public decimal ImportoAnticipato
    {
      get => mImportoAnticipato;
      set
      {
        if (mImportoAnticipato != value)
        {
          RaiseNotifyPropertyChanging("ImportoAnticipato");
          mImportoAnticipato = value;
          RaiseNotifyPropertyChanged("ImportoAnticipato");
        }
      }
    }

    [DataMember]
    [Column(Name = "DataEstinzione")]
    public DateTime DataEstinzione
    {
      get => mDataEstinzione;
      set
      {
        if (mDataEstinzione != value)
        {
          RaiseNotifyPropertyChanging("DataEstinzione");
          mDataEstinzione = value;
          RaiseNotifyPropertyChanged("DataEstinzione");
        }
      }
    }

    [DataMember]
    [Column(Name = "DataScadenza")]
    public DateTime DataScadenza
    {
      get => mDataScadenza;
      set
      {
        if (mDataScadenza != value)
        {
          RaiseNotifyPropertyChanging("DataScadenza");
          mDataScadenza = value;
          RaiseNotifyPropertyChanged("DataScadenza");
        }
      }
    }

    [DataMember]
    [Column(Name = "TipoDocumento")]
    public TipologiaDocumento TipoDoc
    {
      get => mTipoDoc;
      set
      {
        if (mTipoDoc != value)
        {
          RaiseNotifyPropertyChanging("TipoDocumento");
          mTipoDoc = value;
          RaiseNotifyPropertyChanged("TipoDocumento");
        }
      }
    }

    [DataMember]
    [Column(Name = "Estinto")]
    public bool Estinto
    {
      get => mEstinto;
      set
      {
        if (mEstinto != value)
        {
          RaiseNotifyPropertyChanging("Estinto");
          mEstinto = value;
          RaiseNotifyPropertyChanged("Estinto");
        }
      }
    }

    [DataMember]
    [Column(Name = "IdScadenza")]
    public int IdScadenza
    {
      get => mIdScadenza;
      set
      {
        if (mIdScadenza != value)
        {
          RaiseNotifyPropertyChanging("IdScadenza");
          mIdScadenza = value;
          RaiseNotifyPropertyChanged("IdScadenza");
        }
      }
    }

    [DataMember]
    [Column(Name = "IdDoc")]
    public int IdDoc
    {
      get => mIdDoc;
      set
      {
        if (mIdDoc != value)
        {
          RaiseNotifyPropertyChanging("IdDoc");
          mIdDoc = value;
          RaiseNotifyPropertyChanged("IdDoc");
        }
      }
    }
  }
}
