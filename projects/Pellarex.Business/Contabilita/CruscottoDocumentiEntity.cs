/*
 * Holds the filters, target posting data and loaded rows of a document dashboard, and carries them
 * across data contract serialization. The filters are registration and document date ranges, a
 * counterpart id, payment conditions, sections, currency, bank and flags; the posting data are an
 * account, registration and competence dates, a ledger section and a causal. Each property with a
 * backing field raises a changing notification, stores the value, then raises a changed
 * notification, and does so only when the value differs. OnIsValid requires at least one
 * registration date bound. ModificaContributi scales a row's contribution amounts to the share
 * being closed, using Cambio for rounding.
 */
using System;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;


namespace Pellarex.Contabilita
{
  /// <summary>
  /// With DataContractAttribute, only members marked DataMember are serialized, so the private
  /// backing fields travel through their properties and a new property needs the attribute to be
  /// carried.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
  public class CruscottoDocumentiEntity : AbstractActionViewEntity
  {
    /// <summary>
    /// Backing fields are written only inside their property setters in this class, so every change
    /// made through the class raises the notification pair.
    /// </summary>
    private TipoDocCruscottoDoc mTipoDocumentoCruscotto;
    private DateTime mDaDataRegistrazione;
    private DateTime mADataRegistrazione;
    private TipoAnalisiCruscottoDoc mTipoAnalisi;
    private Int32 mIdAnagrafica;
    private DateTime mDaDataDocumento;
    private DateTime mADataDocumento;
    private String mCondizionePagamento;
    private String mCondizionePagamentoPN;
    private String mSezionaleIva;
    private String mDivisa;
    private Int32 mBancheDitta;
    private String mContoContabile;
    private DateTime mDataRegistrazione;
    private DateTime mDataCompetenza;
    private String mProprieta;
    private String mSezionaleContabile;
    private String mCausaleContabile;
    /// <summary>
    /// Holds the loaded dashboard rows; the Righe setter compares it by reference, not by content.
    /// </summary>
    private TempTable mRighe;
    private Decimal mTotaleRighe;
    private Boolean mConsideraDocumentiProvvisori;
    private Boolean mEscludiTipoEffetti;
    private StatoPagamentoCruscottoDoc mStatoPagamentoDoc;
    private ObservableList<RigaTipologiaPagamento> mTipologiePagamentoElenco;
    private Boolean mEnasarcoGestitoCliFor;
    private Boolean mRegistrazioniRitenuteDettagliate;


    /// <summary>
    /// All fields keep their language defaults: DateTime.MinValue for dates, zero for ints,
    /// decimals and enums, false for flags, and null for strings, Righe and
    /// TipologiePagamentoElenco.
    /// </summary>
    public CruscottoDocumentiEntity()
        : base()
    {
    }


    /// <summary>
    /// Adds one message keyed to DaDataRegistrazione when neither registration date bound is
    /// filled; the other filters, including the document date range, are not checked here.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      // The error needs both bounds empty; a range with only DaDataRegistrazione or only
      // ADataRegistrazione passes.
      if (DBHelper.IsNullDate(this.DaDataRegistrazione) && DBHelper.IsNullDate(this.ADataRegistrazione))
      {
        messageList.Add(new MessageItem("Deve essere compilato almeno un filtro per la Data Registrazione", -1, "DaDataRegistrazione"));
      }
    }


    /// <summary>
    /// Rescales in place six base-currency amounts of riga by the ratio ImportoInChiusura / Saldo,
    /// rounding each one separately with Cambio.ValutaBase.Arrotonda. For example, with Saldo 1000
    /// and ImportoInChiusura 250 the ratio is 0.25, so ImportoIrpefVB 200 becomes 50. Calling it
    /// twice on the same row compounds the ratio, 200 becoming 50 and then 12.5 before rounding.
    /// </summary>
    public void ModificaContributi(RigaCruscottoDocumenti riga)
    {
      // Decimal division, so a Saldo of zero throws DivideByZeroException before any amount is
      // changed.
      Decimal percentuale = riga.ImportoInChiusura / riga.Saldo;
      // Each amount is rounded on its own, so the sum of the rounded parts can differ from the
      // rounded sum of the originals.
      riga.ImportoIrpefVB = Cambio.ValutaBase.Arrotonda(riga.ImportoIrpefVB * percentuale);
      riga.ImportoEnasarcoVB = Cambio.ValutaBase.Arrotonda(riga.ImportoEnasarcoVB * percentuale);
      riga.ImportoEnasarcoPercipientiVB = Cambio.ValutaBase.Arrotonda(riga.ImportoEnasarcoPercipientiVB * percentuale);
      riga.EnasarcoAziendaVB = Cambio.ValutaBase.Arrotonda(riga.EnasarcoAziendaVB * percentuale);
      riga.ImportoInpsVB = Cambio.ValutaBase.Arrotonda(riga.ImportoInpsVB * percentuale);
      riga.ImportoInailVB = Cambio.ValutaBase.Arrotonda(riga.ImportoInailVB * percentuale);
    }

    /// <summary>
    /// Changing is raised before the assignment and Changed after it, so listeners read the old
    /// value in the first and the new one in the second; assigning the current value raises
    /// neither.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public TipoDocCruscottoDoc TipoDocumentoCruscotto
    {
      get
      {
        return this.mTipoDocumentoCruscotto;
      }
      set
      {
        if (this.mTipoDocumentoCruscotto != value)
        {
          this.RaiseNotifyPropertyChanging("TipoDocumentoCruscotto");
          this.mTipoDocumentoCruscotto = value;
          this.RaiseNotifyPropertyChanged("TipoDocumentoCruscotto");
        }
      }
    }


    /// <summary>
    /// Lower bound of the registration date filter; together with ADataRegistrazione it is the only
    /// filter OnIsValid demands.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public DateTime DaDataRegistrazione
    {
      get
      {
        return this.mDaDataRegistrazione;
      }
      set
      {
        if (this.mDaDataRegistrazione != value)
        {
          this.RaiseNotifyPropertyChanging("DaDataRegistrazione");
          this.mDaDataRegistrazione = value;
          this.RaiseNotifyPropertyChanged("DaDataRegistrazione");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    public DateTime ADataRegistrazione
    {
      get
      {
        return this.mADataRegistrazione;
      }
      set
      {
        if (this.mADataRegistrazione != value)
        {
          this.RaiseNotifyPropertyChanging("ADataRegistrazione");
          this.mADataRegistrazione = value;
          this.RaiseNotifyPropertyChanged("ADataRegistrazione");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    public TipoAnalisiCruscottoDoc TipoAnalisi
    {
      get
      {
        return this.mTipoAnalisi;
      }
      set
      {
        if (this.mTipoAnalisi != value)
        {
          this.RaiseNotifyPropertyChanging("TipoAnalisi");
          this.mTipoAnalisi = value;
          this.RaiseNotifyPropertyChanged("TipoAnalisi");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    public Int32 IdAnagrafica
    {
      get
      {
        return this.mIdAnagrafica;
      }
      set
      {
        if (this.mIdAnagrafica != value)
        {
          this.RaiseNotifyPropertyChanging("IdAnagrafica");
          this.mIdAnagrafica = value;
          this.RaiseNotifyPropertyChanged("IdAnagrafica");
        }
      }
    }


    /// <summary>
    /// Document date range filter, independent of the registration range and not required by
    /// OnIsValid.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public DateTime DaDataDocumento
    {
      get
      {
        return this.mDaDataDocumento;
      }
      set
      {
        if (this.mDaDataDocumento != value)
        {
          this.RaiseNotifyPropertyChanging("DaDataDocumento");
          this.mDaDataDocumento = value;
          this.RaiseNotifyPropertyChanged("DaDataDocumento");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    public DateTime ADataDocumento
    {
      get
      {
        return this.mADataDocumento;
      }
      set
      {
        if (this.mADataDocumento != value)
        {
          this.RaiseNotifyPropertyChanging("ADataDocumento");
          this.mADataDocumento = value;
          this.RaiseNotifyPropertyChanged("ADataDocumento");
        }
      }
    }


    /// <summary>
    /// String != compares by value, so switching between null and an empty string counts as a
    /// change and notifies.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public String CondizionePagamento
    {
      get
      {
        return this.mCondizionePagamento;
      }
      set
      {
        if (this.mCondizionePagamento != value)
        {
          this.RaiseNotifyPropertyChanging("CondizionePagamento");
          this.mCondizionePagamento = value;
          this.RaiseNotifyPropertyChanged("CondizionePagamento");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    public String CondizionePagamentoPN
    {
      get
      {
        return this.mCondizionePagamentoPN;
      }
      set
      {
        if (this.mCondizionePagamentoPN != value)
        {
          this.RaiseNotifyPropertyChanging("CondizionePagamentoPN");
          this.mCondizionePagamentoPN = value;
          this.RaiseNotifyPropertyChanged("CondizionePagamentoPN");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    public String SezionaleIva
    {
      get
      {
        return this.mSezionaleIva;
      }
      set
      {
        if (this.mSezionaleIva != value)
        {
          this.RaiseNotifyPropertyChanging("SezionaleIva");
          this.mSezionaleIva = value;
          this.RaiseNotifyPropertyChanged("SezionaleIva");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    public String Divisa
    {
      get
      {
        return this.mDivisa;
      }
      set
      {
        if (this.mDivisa != value)
        {
          this.RaiseNotifyPropertyChanging("Divisa");
          this.mDivisa = value;
          this.RaiseNotifyPropertyChanged("Divisa");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    public Int32 BancheDitta
    {
      get
      {
        return this.mBancheDitta;
      }
      set
      {
        if (this.mBancheDitta != value)
        {
          this.RaiseNotifyPropertyChanging("BancheDitta");
          this.mBancheDitta = value;
          this.RaiseNotifyPropertyChanged("BancheDitta");
        }
      }
    }


    /// <summary>
    /// ContoContabile and the five posting properties after it carry [Required], unlike the filter
    /// properties; OnIsValid in this class adds no check of its own for them.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    [Required]
    public String ContoContabile
    {
      get
      {
        return this.mContoContabile;
      }
      set
      {
        if (this.mContoContabile != value)
        {
          this.RaiseNotifyPropertyChanging("ContoContabile");
          this.mContoContabile = value;
          this.RaiseNotifyPropertyChanged("ContoContabile");
        }
      }
    }


    /// <summary>
    /// Target registration date of the posting, separate from the DaDataRegistrazione and
    /// ADataRegistrazione filter bounds.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    [Required]
    public DateTime DataRegistrazione
    {
      get
      {
        return this.mDataRegistrazione;
      }
      set
      {
        if (this.mDataRegistrazione != value)
        {
          this.RaiseNotifyPropertyChanging("DataRegistrazione");
          this.mDataRegistrazione = value;
          this.RaiseNotifyPropertyChanged("DataRegistrazione");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    [Required]
    public DateTime DataCompetenza
    {
      get
      {
        return this.mDataCompetenza;
      }
      set
      {
        if (this.mDataCompetenza != value)
        {
          this.RaiseNotifyPropertyChanging("DataCompetenza");
          this.mDataCompetenza = value;
          this.RaiseNotifyPropertyChanged("DataCompetenza");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    [Required]
    public String Proprieta
    {
      get
      {
        return this.mProprieta;
      }
      set
      {
        if (this.mProprieta != value)
        {
          this.RaiseNotifyPropertyChanging("Proprieta");
          this.mProprieta = value;
          this.RaiseNotifyPropertyChanged("Proprieta");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    [Required]
    public String SezionaleContabile
    {
      get
      {
        return this.mSezionaleContabile;
      }
      set
      {
        if (this.mSezionaleContabile != value)
        {
          this.RaiseNotifyPropertyChanging("SezionaleContabile");
          this.mSezionaleContabile = value;
          this.RaiseNotifyPropertyChanged("SezionaleContabile");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    [Required]
    public String CausaleContabile
    {
      get
      {
        return this.mCausaleContabile;
      }
      set
      {
        if (this.mCausaleContabile != value)
        {
          this.RaiseNotifyPropertyChanging("CausaleContabile");
          this.mCausaleContabile = value;
          this.RaiseNotifyPropertyChanged("CausaleContabile");
        }
      }
    }


    /// <summary>
    /// Only replacing the table with a different instance notifies; changing rows inside the
    /// current table raises nothing from this property.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public TempTable Righe
    {
      get
      {
        return this.mRighe;
      }
      set
      {
        if (!Object.ReferenceEquals(this.mRighe, value))
        {
          this.RaiseNotifyPropertyChanging("Righe");
          this.mRighe = value;
          this.RaiseNotifyPropertyChanged("Righe");
        }
      }
    }


    /// <summary>
    /// A stored value, not computed from Righe; nothing in this class keeps it in step with the
    /// table's contents.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public Decimal TotaleRighe
    {
      get
      {
        return this.mTotaleRighe;
      }
      set
      {
        if (this.mTotaleRighe != value)
        {
          this.RaiseNotifyPropertyChanging("TotaleRighe");
          this.mTotaleRighe = value;
          this.RaiseNotifyPropertyChanged("TotaleRighe");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    public Boolean ConsideraDocumentiProvvisori
    {
      get
      {
        return this.mConsideraDocumentiProvvisori;
      }
      set
      {
        if (this.mConsideraDocumentiProvvisori != value)
        {
          this.RaiseNotifyPropertyChanging("ConsideraDocumentiProvvisori");
          this.mConsideraDocumentiProvvisori = value;
          this.RaiseNotifyPropertyChanged("ConsideraDocumentiProvvisori");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    public Boolean EscludiTipoEffetti
    {
      get
      {
        return this.mEscludiTipoEffetti;
      }
      set
      {
        if (this.mEscludiTipoEffetti != value)
        {
          this.RaiseNotifyPropertyChanging("EscludiTipoEffetti");
          this.mEscludiTipoEffetti = value;
          this.RaiseNotifyPropertyChanged("EscludiTipoEffetti");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    public StatoPagamentoCruscottoDoc StatoPagamentoDoc
    {
      get
      {
        return this.mStatoPagamentoDoc;
      }
      set
      {
        if (this.mStatoPagamentoDoc != value)
        {
          this.RaiseNotifyPropertyChanging("StatoPagamentoDoc");
          this.mStatoPagamentoDoc = value;
          this.RaiseNotifyPropertyChanged("StatoPagamentoDoc");
        }
      }
    }


    /// <summary>
    /// Compared by reference like Righe, so adding or removing items in the current list raises no
    /// notification from this property.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public ObservableList<RigaTipologiaPagamento> TipologiePagamentoElenco
    {
      get
      {
        return this.mTipologiePagamentoElenco;
      }
      set
      {
        if (!Object.ReferenceEquals(this.mTipologiePagamentoElenco, value))
        {
          this.RaiseNotifyPropertyChanging("TipologiePagamentoElenco");
          this.mTipologiePagamentoElenco = value;
          this.RaiseNotifyPropertyChanged("TipologiePagamentoElenco");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    public Boolean EnasarcoGestitoCliFor
    {
      get
      {
        return this.mEnasarcoGestitoCliFor;
      }
      set
      {
        if (this.mEnasarcoGestitoCliFor != value)
        {
          this.RaiseNotifyPropertyChanging("EnasarcoGestitoCliFor");
          this.mEnasarcoGestitoCliFor = value;
          this.RaiseNotifyPropertyChanged("EnasarcoGestitoCliFor");
        }
      }
    }


    [System.Runtime.Serialization.DataMember]
    public Boolean RegistrazioniRitenuteDettagliate
    {
      get
      {
        return this.mRegistrazioniRitenuteDettagliate;
      }
      set
      {
        if (this.mRegistrazioniRitenuteDettagliate != value)
        {
          this.RaiseNotifyPropertyChanging("RegistrazioniRitenuteDettagliate");
          this.mRegistrazioniRitenuteDettagliate = value;
          this.RaiseNotifyPropertyChanged("RegistrazioniRitenuteDettagliate");
        }
      }
    }
    /// <summary>
    /// Auto-properties: setting DatiPercipienti, Cambio or MelreRoIncPag raises no property-change
    /// notification. ModificaContributi dereferences Cambio, so it must be assigned first.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public DatiPercipienti DatiPercipienti { get; set; }
    [System.Runtime.Serialization.DataMember]
    public Cambio Cambio { get; set; }
    [System.Runtime.Serialization.DataMember]
    public Esercizio MelreRoIncPag { get; set; }
  }
}
