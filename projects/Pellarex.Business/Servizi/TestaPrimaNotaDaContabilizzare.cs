/*
 * Two temp-table items used when accounting entries are posted. TestaPrimaNotaDaContabilizzare
 * holds one entry's header: id, cause, dates, property code, VAT register, document data and
 * debit/credit totals. It also carries unmapped lists of bank statement rows and closing/opening
 * due items. RigaContabilePrimeNoteDaContabilizzare holds one accounting row: account,
 * counterpart, amounts, match reference, links to a due item and a bank statement row, and
 * split-payment data. Both share the name IdPrimaNota. Backed setters raise Changing then Changed
 * only on a real change, while the auto-properties raise nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using ColumnAttribute = Pellarex.EstroAF.ColumnAttribute;
using Enum = Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Scadenziario;
using System.Runtime.Serialization;

namespace Pellarex.Servizi {
  #region TestaPrimaNotaDaContabilizzare
  /// <summary>
  /// Header of one entry to post. Members serialize under their property names, and only properties
  /// with a Column attribute map to table columns.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class TestaPrimaNotaDaContabilizzare : AbstractTempTableItem {
    #region Costruttori

    public TestaPrimaNotaDaContabilizzare() { }

    #endregion

    #region Properties

    private int mIdPrimaNota;
    [DataMember()]
    [Column(Name = "IdPrimaNota")]
    public int IdPrimaNota {
      get { return mIdPrimaNota; }
      set {
        if (mIdPrimaNota != value) {
          RaiseNotifyPropertyChanging("IdPrimaNota");
          mIdPrimaNota = value;
          RaiseNotifyPropertyChanged("IdPrimaNota");
        }
      }
    }

    /// <summary>
    /// Stored flag only. This class never derives it from the rows or the totals.
    /// </summary>
    private bool mIncompleta;
    [DataMember()]
    [Column(Name = "Incompleta")]
    public bool Incompleta {
      get { return mIncompleta; }
      set {
        if (mIncompleta != value) {
          RaiseNotifyPropertyChanging("Incompleta");
          mIncompleta = value;
          RaiseNotifyPropertyChanged("Incompleta");
        }
      }
    }

    /// <summary>
    /// The property name differs from the column: it maps to CodCausale. Queries must use the
    /// column name.
    /// </summary>
    private string mCausaleContabile;
    [DataMember()]
    [Column(Name = "CodCausale")]
    public string CausaleContabile {
      get { return mCausaleContabile; }
      set {
        if (mCausaleContabile != value) {
          RaiseNotifyPropertyChanging("CausaleContabile");
          mCausaleContabile = value;
          RaiseNotifyPropertyChanged("CausaleContabile");
        }
      }
    }

    private DateTime mDataRegistrazione;
    [DataMember()]
    [Column(Name = "DataRegistrazione")]
    public DateTime DataRegistrazione {
      get { return mDataRegistrazione; }
      set {
        if (mDataRegistrazione != value) {
          RaiseNotifyPropertyChanging("DataRegistrazione");
          mDataRegistrazione = value;
          RaiseNotifyPropertyChanged("DataRegistrazione");
        }
      }
    }

    private DateTime mDataCompetenza;
    [DataMember()]
    [Column(Name = "DataCompetenza")]
    public DateTime DataCompetenza {
      get { return mDataCompetenza; }
      set {
        if (mDataCompetenza != value) {
          RaiseNotifyPropertyChanging("DataCompetenza");
          mDataCompetenza = value;
          RaiseNotifyPropertyChanged("DataCompetenza");
        }
      }
    }

    /// <summary>
    /// Maps to the column CodProprieta, not Proprieta.
    /// </summary>
    private string mProprieta;
    [DataMember()]
    [Column(Name = "CodProprieta")]
    public string Proprieta {
      get { return mProprieta; }
      set {
        if (mProprieta != value) {
          RaiseNotifyPropertyChanging("Proprieta");
          mProprieta = value;
          RaiseNotifyPropertyChanged("Proprieta");
        }
      }
    }

    /// <summary>
    /// StringLen limits the comment to 50 characters. The row class applies the same limit.
    /// </summary>
    private string mCommento;
    [DataMember]
    [Column(Name = "Commento")]
    [StringLen(50)]
    public string Commento {
      get { return mCommento; }
      set {
        if (mCommento != value) {
          RaiseNotifyPropertyChanging("Commento");
          mCommento = value;
          RaiseNotifyPropertyChanged("Commento");
        }
      }
    }

    private string mSezionaleIva;
    [DataMember()]
    [Column(Name = "SezionaleIva")]
    public string SezionaleIva {
      get { return mSezionaleIva; }
      set {
        if (mSezionaleIva != value) {
          RaiseNotifyPropertyChanging("SezionaleIva");
          mSezionaleIva = value;
          RaiseNotifyPropertyChanged("SezionaleIva");
        }
      }
    }

    private DateTime mDataDocumento;
    [DataMember()]
    [Column(Name = "DataDocumento")]
    public DateTime DataDocumento {
      get { return mDataDocumento; }
      set {
        if (mDataDocumento != value) {
          RaiseNotifyPropertyChanging("DataDocumento");
          mDataDocumento = value;
          RaiseNotifyPropertyChanged("DataDocumento");
        }
      }
    }

    private string mNumeroDocumento;
    [DataMember()]
    [Column(Name = "NumeroDocumento")]
    public string NumeroDocumento {
      get { return mNumeroDocumento; }
      set {
        if (mNumeroDocumento != value) {
          RaiseNotifyPropertyChanging("NumeroDocumento");
          mNumeroDocumento = value;
          RaiseNotifyPropertyChanged("NumeroDocumento");
        }
      }
    }
    
    /// <summary>
    /// TotDare, TotAvere and Scostamento are three independent stored decimals. Changing a total
    /// does not recompute Scostamento here.
    /// </summary>
    private decimal mTotDare;
    [DataMember()]
    [Column(Name = "TotDare")]
    public decimal TotDare {
      get { return mTotDare; }
      set {
        if (mTotDare != value) {
          RaiseNotifyPropertyChanging("TotDare");
          mTotDare = value;
          RaiseNotifyPropertyChanged("TotDare");
        }
      }
    }

    private decimal mTotAvere;
    [DataMember()]
    [Column(Name = "TotAvere")]
    public decimal TotAvere {
      get { return mTotAvere; }
      set {
        if (mTotAvere != value) {
          RaiseNotifyPropertyChanging("TotAvere");
          mTotAvere = value;
          RaiseNotifyPropertyChanged("TotAvere");
        }
      }
    }

    private decimal mScostamento;
    [DataMember()]
    [Column(Name = "Scostamento")]
    public decimal Scostamento {
      get { return mScostamento; }
      set {
        if (mScostamento != value) {
          RaiseNotifyPropertyChanging("Scostamento");
          mScostamento = value;
          RaiseNotifyPropertyChanged("Scostamento");
        }
      }
    }

    /// <summary>
    /// This and the four members below have DataMember but no Column, so they travel with the
    /// object but are not mapped to header columns. They are also plain auto-properties, so setting
    /// them raises no change notification.
    /// </summary>
    [DataMember()]
    public Common.Esercizio EsercizioEDI { get; set; }

    [DataMember()]
    public string CodCausaleCBI { get; set; }

    /// <summary>
    /// Null after construction because there is no initializer. Code that reads the list must
    /// assign it first.
    /// </summary>
    [DataMember()]
    public List<RigaEstrattoContoBanca> RigheSlave { get; set; }

    /// <summary>
    /// Closing and opening due items are kept in two separate lists of the same type, and both are
    /// null until assigned.
    /// </summary>
    [DataMember()]
    public List<RigaScadenza> ScadenzeChiusura { get; set; }

    [DataMember()]
    public List<RigaScadenza> ScadenzeApertura { get; set; }

    #endregion
  }
  #endregion

  #region RigaContabilePrimeNoteDaContabilizzare
  /// <summary>
  /// One accounting row. It shares the name IdPrimaNota with the header, and it has its own IdRiga
  /// and NumeroRiga.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class RigaContabilePrimeNoteDaContabilizzare : AbstractTempTableItem {
    #region Costruttori


    public RigaContabilePrimeNoteDaContabilizzare() { }

    #endregion

    #region Properties

    private int mIdPrimaNota;
    /// <summary>
    /// The only property in this file marked NoTemplate.
    /// </summary>
    [NoTemplate()]
    [DataMember()]
    [Column(Name = "IdPrimaNota")]
    public int IdPrimaNota {
      get { return mIdPrimaNota; }
      set {
        if (mIdPrimaNota != value) {
          RaiseNotifyPropertyChanging("IdPrimaNota");
          mIdPrimaNota = value;
          RaiseNotifyPropertyChanged("IdPrimaNota");
        }
      }
    }

    private int mIdRiga;
    [DataMember()]
    [Column(Name = "IdRiga")]
    public int IdRiga {
      get { return mIdRiga; }
      set {
        if (mIdRiga != value) {
          RaiseNotifyPropertyChanging("IdRiga");
          mIdRiga = value;
          RaiseNotifyPropertyChanged("IdRiga");
        }
      }
    }

    private int mNumeroRiga;
    [DataMember()]
    [Column(Name = "NumeroRiga")]
    public int NumeroRiga {
      get { return mNumeroRiga; }
      set {
        if (mNumeroRiga != value) {
          RaiseNotifyPropertyChanging("NumeroRiga");
          mNumeroRiga = value;
          RaiseNotifyPropertyChanged("NumeroRiga");
        }
      }
    }

    private string mCodiceConto;
    /// <summary>
    /// Maps to the column CodConto. The setter also raises Changing and Changed for InfoConto, so
    /// views bound to the alias refresh when the account code changes.
    /// </summary>
    [DataMember()]
    [Column(Name = "CodConto")]
    public string CodiceConto {
      get { return mCodiceConto; }
      set {
        if (mCodiceConto != value) {
          RaiseNotifyPropertyChanging("CodiceConto");
          RaiseNotifyPropertyChanging("InfoConto");
          mCodiceConto = value;
          RaiseNotifyPropertyChanged("CodiceConto");
          RaiseNotifyPropertyChanged("InfoConto");
        }
      }
    }

    /// <summary>
    /// Alias with no DataMember and no Column: it is neither serialized nor mapped. Reading or
    /// writing it goes straight through CodiceConto and its notifications.
    /// </summary>
    public string InfoConto { get { return CodiceConto; } set { CodiceConto = value; } }

    private string mInfoContoPk;
    /// <summary>
    /// Unlike the other properties, the column is named through the attribute's constructor
    /// argument rather than Name=.
    /// </summary>
    [DataMember()]
    [Column("InfoContoPk")]
    public string InfoContoPk {
      get { return mInfoContoPk; }
      set {
        if (mInfoContoPk != value) {
          RaiseNotifyPropertyChanging("InfoContoPk");
          mInfoContoPk = value;
          RaiseNotifyPropertyChanged("InfoContoPk");
        }
      }
    }

    private string mDescrizione;
    [DataMember()]
    [Column(Name = "Descrizione")]
    public string Descrizione {
      get { return mDescrizione; }
      set {
        if (mDescrizione != value) {
          RaiseNotifyPropertyChanging("Descrizione");
          mDescrizione = value;
          RaiseNotifyPropertyChanged("Descrizione");
        }
      }
    }

    /// <summary>
    /// Together with IdAnagrafica this identifies the counterpart: the enum gives the kind and the
    /// int the id within that kind. Both default to their zero values.
    /// </summary>
    private Enum.TipoAnagraficaOperativa mTipoAnagrafica;
    [DataMember()]
    [Column(Name = "TipoAnagrafica")]
    public Enum.TipoAnagraficaOperativa TipoAnagrafica {
      get { return mTipoAnagrafica; }
      set {
        if (mTipoAnagrafica != value) {
          RaiseNotifyPropertyChanging("TipoAnagrafica");
          mTipoAnagrafica = value;
          RaiseNotifyPropertyChanged("TipoAnagrafica");
        }
      }
    }

    private int mIdAnagrafica;
    [DataMember()]
    [Column(Name = "IdAnagrafica")]
    public int IdAnagrafica {
      get { return mIdAnagrafica; }
      set {
        if (mIdAnagrafica != value) {
          RaiseNotifyPropertyChanging("IdAnagrafica");
          mIdAnagrafica = value;
          RaiseNotifyPropertyChanged("IdAnagrafica");
        }
      }
    }

    /// <summary>
    /// Debit and credit are separate columns. A row can hold a value in either or both, because
    /// nothing here enforces that one is zero.
    /// </summary>
    private decimal mImportoDareVB;
    [DataMember()]
    [Column(Name = "ImportoDareVB")]
    public decimal ImportoDareVB {
      get { return mImportoDareVB; }
      set {
        if (mImportoDareVB != value) {
          RaiseNotifyPropertyChanging("ImportoDareVB");
          mImportoDareVB = value;
          RaiseNotifyPropertyChanged("ImportoDareVB");
        }
      }
    }

    private decimal mImportoAvereVB;
    [DataMember()]
    [Column(Name = "ImportoAvereVB")]
    public decimal ImportoAvereVB {
      get { return mImportoAvereVB; }
      set {
        if (mImportoAvereVB != value) {
          RaiseNotifyPropertyChanging("ImportoAvereVB");
          mImportoAvereVB = value;
          RaiseNotifyPropertyChanged("ImportoAvereVB");
        }
      }
    }

    private string mPartita;
    [DataMember()]
    [Column(Name = "Partita")]
    public string Partita {
      get { return mPartita; }
      set {
        if (mPartita != value) {
          RaiseNotifyPropertyChanging("Partita");
          mPartita = value;
          RaiseNotifyPropertyChanged("Partita");
        }
      }
    }

    private string mCommento;
    [DataMember]
    [Column(Name = "Commento")]
    [StringLen(50)]
    public string Commento {
      get { return mCommento; }
      set {
        if (mCommento != value) {
          RaiseNotifyPropertyChanging("Commento");
          mCommento = value;
          RaiseNotifyPropertyChanged("Commento");
        }
      }
    }

    /// <summary>
    /// Link to a due item. An int with no nullable form, so an unset link reads as 0.
    /// </summary>
    private int mIdScadenza;
    [DataMember()]
    [Column(Name = "IdScadenza")]
    public int IdScadenza {
      get { return mIdScadenza; }
      set {
        if (mIdScadenza != value) {
          RaiseNotifyPropertyChanging("IdScadenza");
          mIdScadenza = value;
          RaiseNotifyPropertyChanged("IdScadenza");
        }
      }
    }

    private string mDescrizioneEstesa;
    [DataMember()]
    [Column(Name = "DescrizioneEstesa")]
    public string DescrizioneEstesa {
      get { return mDescrizioneEstesa; }
      set {
        if (mDescrizioneEstesa != value) {
          RaiseNotifyPropertyChanging("DescrizioneEstesa");
          mDescrizioneEstesa = value;
          RaiseNotifyPropertyChanged("DescrizioneEstesa");
        }
      }
    }

    /// <summary>
    /// IdEstratto and IdRigaEstratto together point to a bank statement row. Both are 0 when unset.
    /// </summary>
    private int mIdEstratto;
    [DataMember()]
    [Column(Name = "IdEstratto")]
    public int IdEstratto {
      get { return mIdEstratto; }
      set {
        if (mIdEstratto != value) {
          RaiseNotifyPropertyChanging("IdEstratto");
          mIdEstratto = value;
          RaiseNotifyPropertyChanged("IdEstratto");
        }
      }
    }

    private int mIdRigaEstratto;
    [DataMember()]
    [Column(Name = "IdRigaEstratto")]
    public int IdRigaEstratto {
      get { return mIdRigaEstratto; }
      set {
        if (mIdRigaEstratto != value) {
          RaiseNotifyPropertyChanging("IdRigaEstratto");
          mIdRigaEstratto = value;
          RaiseNotifyPropertyChanged("IdRigaEstratto");
        }
      }
    }

    /// <summary>
    /// Kind of the linked due item, stored independently of IdScadenza.
    /// </summary>
    private Enum.TipoRata mTipoScadenzaCollegata;
    [DataMember()]
    [Column(Name = "TipoScadenzaCollegata")]
    public Enum.TipoRata TipoScadenzaCollegata {
      get { return mTipoScadenzaCollegata; }
      set {
        if (mTipoScadenzaCollegata != value) {
          RaiseNotifyPropertyChanging("TipoScadenzaCollegata");
          mTipoScadenzaCollegata = value;
          RaiseNotifyPropertyChanged("TipoScadenzaCollegata");
        }
      }
    }

    /// <summary>
    /// These three auto-properties map to columns but, unlike the backed properties, raise no
    /// Changing or Changed notification when set.
    /// </summary>
    [DataMember()]
    [Column(Name = "GeneraScadenze")]
    public bool GeneraScadenze { get; set; }

    [DataMember()]
    [Column(Name = "SoggettoSplitPayment")]
    public bool SoggettoSplitPayment { get; set; }

    [DataMember()]
    [Column(Name = "IdCliForSplitPayment")]
    public int IdCliForSplitPayment { get; set; }


    /// <summary>
    /// This and the three members below are serialized but carry no Column. They are not mapped to
    /// row columns and raise no notifications.
    /// </summary>
    [DataMember()]
    public string IBANOrdinante { get; set; }

    [DataMember()]
    public string CodificaFiscaleOrdinante { get; set; }

    [DataMember()]
    public string ClienteOrdinante { get; set; }

    [DataMember()]
    public int IdBancaCliente { get; set; }
    #endregion
  }
  #endregion
}
