/*
 * Holds one row of a temporary table of due dates as plain values, each exposed through a property
 * that maps to a named database column and is serialized as a data contract member. Every setter
 * follows the same pattern: it compares the new value with the backing field, and only when they
 * differ does it raise the inherited changing notification, store the value, and raise the changed
 * notification. No property reads or writes any other property, so the row has no derived values
 * and no cross-field rules. Callers can set properties in any order.
 */
using System;

using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Data.Common;

namespace Pellarex.Scadenziario
{
  /// <summary>
  /// Serialized members are qualified by this namespace, so any peer that reads or writes this
  /// contract must use the same namespace string to match the members.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class RigaTemporaneoScadenze : AbstractTempTableItem
  {
    #region Membri private
    /// <summary>
    /// Until they are set, numeric fields hold 0, DateTime fields hold DateTime.MinValue, string
    /// fields hold null and enum fields hold their zero value; the getters return these raw
    /// defaults unchanged.
    /// </summary>
    private int mIdScadenza;
    private Int16 mNumeroRata;
    private Int16 mTipoRata;
    private Int16 mTipologiaPagamento;
    private TipologiaDocumento mTipoDocumento;
    private int mIdDocumento;
    private DateTime mDataScadenza;
    private DateTime mDataDoc;
    private string mDivisa;
    private decimal mImportoDare;
    private decimal mImportoAvere;
    private decimal mImportoDareVB;
    private decimal mImportoAvereVB;
    private TipoAnagrafica mTipoAnagrafica;
    private int mIdAnagrafica;
    private string mPartita;
    private string mAnnotazioni;
    private int mLinkApertura;
    private int mRataApertura;
    private int mBancaCliente;
    private int mBancaDitta;
    private StatoEffetto mStatoEffetto;
    private int mLinkScadenzaOriginale;
    private int mLinkRataOriginale;
    private decimal mImportoApertura;
    private decimal mImportoChiusura;
    private int mNrEffetto;
    private DateTime mDataUltimaModifica;
    #endregion

    #region Proprietà

    /// <summary>
    /// DataMember is placed on the property rather than the private field, so serialization goes
    /// through the setter; Column supplies the column name, which does not always match the
    /// property name.
    /// </summary>
    [DataMember]
    [Column(Name = "IdScadenza")]
    public int IdScadenza
    {
      get { return mIdScadenza; }
      set
      {
        // An assignment of the current value returns here without raising any notification, so
        // listeners never see a no-op change.
        if (mIdScadenza != value)
        {
          // Changing is raised before the field is written, so a handler at this point still reads
          // the old value through the getter; changed comes after the write.
          this.RaiseNotifyPropertyChanging("IdScadenza");
          mIdScadenza = value;
          this.RaiseNotifyPropertyChanged("IdScadenza");
        }
      }
    }

    /// <summary>
    /// The column is NrRata, but the notifications carry "NumeroRata", so any listener that matches
    /// on names must use the property name rather than the column name.
    /// </summary>
    [DataMember]
    [Column(Name = "NrRata")]
    public Int16 NumeroRata
    {
      get { return mNumeroRata; }
      set
      {
        if (mNumeroRata != value)
        {
          this.RaiseNotifyPropertyChanging("NumeroRata");
          mNumeroRata = value;
          this.RaiseNotifyPropertyChanged("NumeroRata");
        }
      }
    }

    [DataMember]
    [Column(Name = "TipoRata")]
    public Int16 TipoRata
    {
      get { return mTipoRata; }
      set
      {
        if (mTipoRata != value)
        {
          this.RaiseNotifyPropertyChanging("TipoRata");
          mTipoRata = value;
          this.RaiseNotifyPropertyChanged("TipoRata");
        }
      }
    }

    /// <summary>
    /// The IdTipologiaPagamento column is read into an Int16; the same applies to NumeroRata and
    /// TipoRata.
    /// </summary>
    [DataMember]
    [Column(Name = "IdTipologiaPagamento")]
    public Int16 TipologiaPagamento
    {
      get { return mTipologiaPagamento; }
      set
      {
        if (mTipologiaPagamento != value)
        {
          this.RaiseNotifyPropertyChanging("TipologiaPagamento");
          mTipologiaPagamento = value;
          this.RaiseNotifyPropertyChanged("TipologiaPagamento");
        }
      }
    }

    [DataMember]
    [Column(Name = "TipoDocumento")]
    public TipologiaDocumento TipoDocumento
    {
      get { return mTipoDocumento; }
      set
      {
        // Enum values are compared by their underlying number, so any value cast from an integer
        // is accepted and stored, including one that no member names.
        if (mTipoDocumento != value)
        {
          this.RaiseNotifyPropertyChanging("TipoDocumento");
          mTipoDocumento = value;
          this.RaiseNotifyPropertyChanged("TipoDocumento");
        }
      }
    }

    [DataMember]
    [Column(Name = "IdDoc")]
    public int IdDocumento
    {
      get { return mIdDocumento; }
      set
      {
        if (mIdDocumento != value)
        {
          this.RaiseNotifyPropertyChanging("IdDocumento");
          mIdDocumento = value;
          this.RaiseNotifyPropertyChanged("IdDocumento");
        }
      }
    }

    /// <summary>
    /// DateTime equality compares ticks only and ignores Kind. Suppose a Local value is stored and
    /// a Utc value with the same ticks is assigned. The two compare equal, so no notification is
    /// raised and the stored Kind stays Local. DataDoc and DataUltimaModifica behave the same way.
    /// </summary>
    [DataMember]
    [Column(Name = "DataScadenza")]
    public DateTime DataScadenza
    {
      get { return mDataScadenza; }
      set
      {
        if (mDataScadenza != value)
        {
          this.RaiseNotifyPropertyChanging("DataScadenza");
          mDataScadenza = value;
          this.RaiseNotifyPropertyChanged("DataScadenza");
        }
      }
    }

    [DataMember]
    [Column(Name = "DataDoc")]
    public DateTime DataDoc
    {
      get { return mDataDoc; }
      set
      {
        if (mDataDoc != value)
        {
          this.RaiseNotifyPropertyChanging("DataDoc");
          mDataDoc = value;
          this.RaiseNotifyPropertyChanged("DataDoc");
        }
      }
    }

    /// <summary>
    /// String != compares by value, ordinal. Assigning the same text in a different instance
    /// changes nothing, but switching between null and "" counts as a change and raises both
    /// notifications.
    /// </summary>
    [DataMember]
    [Column(Name = "CodDivisa")]
    public string Divisa
    {
      get { return mDivisa; }
      set
      {
        if (mDivisa != value)
        {
          this.RaiseNotifyPropertyChanging("Divisa");
          mDivisa = value;
          this.RaiseNotifyPropertyChanged("Divisa");
        }
      }
    }

    /// <summary>
    /// Decimal equality ignores scale. If 10.5m is stored and 10.50m is assigned, they compare
    /// equal, so no notification is raised and the field keeps scale 1. A later format or
    /// serialization still shows 10.5. Every decimal property here behaves the same way.
    /// </summary>
    [DataMember]
    [Column(Name = "ImportoDare")]
    public decimal ImportoDare
    {
      get { return mImportoDare; }
      set
      {
        if (mImportoDare != value)
        {
          this.RaiseNotifyPropertyChanging("ImportoDare");
          mImportoDare = value;
          this.RaiseNotifyPropertyChanged("ImportoDare");
        }
      }
    }

    [DataMember]
    [Column(Name = "ImportoAvere")]
    public decimal ImportoAvere
    {
      get { return mImportoAvere; }
      set
      {
        if (mImportoAvere != value)
        {
          this.RaiseNotifyPropertyChanging("ImportoAvere");
          mImportoAvere = value;
          this.RaiseNotifyPropertyChanged("ImportoAvere");
        }
      }
    }

    /// <summary>
    /// The VB amounts are separate fields. No setter in this class derives them from ImportoDare or
    /// ImportoAvere, or updates them when those change, so callers must set each amount themselves.
    /// </summary>
    [DataMember]
    [Column(Name = "ImportoDareVB")]
    public decimal ImportoDareVB
    {
      get { return mImportoDareVB; }
      set
      {
        if (mImportoDareVB != value)
        {
          this.RaiseNotifyPropertyChanging("ImportoDareVB");
          mImportoDareVB = value;
          this.RaiseNotifyPropertyChanged("ImportoDareVB");
        }
      }
    }

    [DataMember]
    [Column(Name = "ImportoAvereVB")]
    public decimal ImportoAvereVB
    {
      get { return mImportoAvereVB; }
      set
      {
        if (mImportoAvereVB != value)
        {
          this.RaiseNotifyPropertyChanging("ImportoAvereVB");
          mImportoAvereVB = value;
          this.RaiseNotifyPropertyChanged("ImportoAvereVB");
        }
      }
    }

    [DataMember]
    [Column(Name = "TipoAnagrafica")]
    public TipoAnagrafica TipoAnagrafica
    {
      get { return mTipoAnagrafica; }
      set
      {
        if (mTipoAnagrafica != value)
        {
          this.RaiseNotifyPropertyChanging("TipoAnagrafica");
          mTipoAnagrafica = value;
          this.RaiseNotifyPropertyChanged("TipoAnagrafica");
        }
      }
    }

    [DataMember]
    [Column(Name = "IdAnagrafica")]
    public int IdAnagrafica
    {
      get { return mIdAnagrafica; }
      set
      {
        if (mIdAnagrafica != value)
        {
          this.RaiseNotifyPropertyChanging("IdAnagrafica");
          mIdAnagrafica = value;
          this.RaiseNotifyPropertyChanged("IdAnagrafica");
        }
      }
    }

    [DataMember]
    [Column(Name = "Partita")]
    public string Partita
    {
      get { return mPartita; }
      set
      {
        if (mPartita != value)
        {
          this.RaiseNotifyPropertyChanging("Partita");
          mPartita = value;
          this.RaiseNotifyPropertyChanged("Partita");
        }
      }
    }

    [DataMember]
    [Column(Name = "Annotazioni")]
    public string Annotazioni
    {
      get { return mAnnotazioni; }
      set
      {
        if (mAnnotazioni != value)
        {
          this.RaiseNotifyPropertyChanging("Annotazioni");
          mAnnotazioni = value;
          this.RaiseNotifyPropertyChanged("Annotazioni");
        }
      }
    }

    /// <summary>
    /// LinkApertura and RataApertura are independent ints with no check between them. Setting both
    /// raises two separate pairs of notifications, so listeners can observe a moment when only one
    /// has been updated.
    /// </summary>
    [DataMember]
    [Column(Name = "LinkApertura")]
    public int LinkApertura
    {
      get { return mLinkApertura; }
      set
      {
        if (mLinkApertura != value)
        {
          this.RaiseNotifyPropertyChanging("LinkApertura");
          mLinkApertura = value;
          this.RaiseNotifyPropertyChanged("LinkApertura");
        }
      }
    }

    [DataMember]
    [Column(Name = "RataApertura")]
    public int RataApertura
    {
      get { return mRataApertura; }
      set
      {
        if (mRataApertura != value)
        {
          this.RaiseNotifyPropertyChanging("RataApertura");
          mRataApertura = value;
          this.RaiseNotifyPropertyChanged("RataApertura");
        }
      }
    }
    
    /// <summary>
    /// The property name drops the "Id" prefix of its column IdBancaCliente; the same holds for
    /// BancaDitta and IdBancaDitta.
    /// </summary>
    [DataMember]
    [Column(Name = "IdBancaCliente")]
    public int BancaCliente
    {
      get { return mBancaCliente; }
      set
      {
        if (mBancaCliente != value)
        {
          this.RaiseNotifyPropertyChanging("BancaCliente");
          mBancaCliente = value;
          this.RaiseNotifyPropertyChanged("BancaCliente");
        }
      }
    }
    
    [DataMember]
    [Column(Name = "IdBancaDitta")]
    public int BancaDitta
    {
      get { return mBancaDitta; }
      set
      {
        if (mBancaDitta != value)
        {
          this.RaiseNotifyPropertyChanging("BancaDitta");
          mBancaDitta = value;
          this.RaiseNotifyPropertyChanged("BancaDitta");
        }
      }
    }
    [DataMember]
    [Column(Name = "StatoEffetto")]
    public StatoEffetto StatoEffetto
    {
      get { return mStatoEffetto; }
      set
      {
        if (mStatoEffetto != value)
        {
          this.RaiseNotifyPropertyChanging("StatoEffetto");
          mStatoEffetto = value;
          this.RaiseNotifyPropertyChanged("StatoEffetto");
        }
      }
    }

    /// <summary>
    /// LinkScadenzaOriginale and LinkRataOriginale are written independently, like the opening
    /// pair. A listener reacting to the first notification still sees the previous value of the
    /// second.
    /// </summary>
    [DataMember]
    [Column(Name = "LinkScadenzaOriginale")]
    public int LinkScadenzaOriginale
    {
      get { return mLinkScadenzaOriginale; }
      set
      {
        if (mLinkScadenzaOriginale != value)
        {
          this.RaiseNotifyPropertyChanging("LinkScadenzaOriginale");
          mLinkScadenzaOriginale = value;
          this.RaiseNotifyPropertyChanged("LinkScadenzaOriginale");
        }
      }
    }
    [DataMember]
    [Column(Name = "LinkRataOriginale")]
    public int LinkRataOriginale
    {
      get { return mLinkRataOriginale; }
      set
      {
        if (mLinkRataOriginale != value)
        {
          this.RaiseNotifyPropertyChanging("LinkRataOriginale");
          mLinkRataOriginale = value;
          this.RaiseNotifyPropertyChanged("LinkRataOriginale");
        }
      }
    }

    /// <summary>
    /// Nothing in the class checks ImportoApertura against ImportoChiusura or against the
    /// Dare/Avere amounts; any decimal, including a negative one, is stored as given.
    /// </summary>
    [DataMember]
    [Column(Name = "ImportoApertura")]
    public decimal ImportoApertura
    {
      get { return mImportoApertura; }
      set
      {
        if (mImportoApertura != value)
        {
          this.RaiseNotifyPropertyChanging("ImportoApertura");
          mImportoApertura = value;
          this.RaiseNotifyPropertyChanged("ImportoApertura");
        }
      }
    }
    [DataMember]
    [Column(Name = "ImportoChiusura")]
    public decimal ImportoChiusura
    {
      get { return mImportoChiusura; }
      set
      {
        if (mImportoChiusura != value)
        {
          this.RaiseNotifyPropertyChanging("ImportoChiusura");
          mImportoChiusura = value;
          this.RaiseNotifyPropertyChanged("ImportoChiusura");
        }
      }
    }
    /// <summary>
    /// NrEffetto is a plain int with default 0; this setter never consults StatoEffetto.
    /// </summary>
    [DataMember]
    [Column(Name = "NrEffetto")]
    public int NrEffetto
    {
      get { return mNrEffetto; }
      set
      {
        if (mNrEffetto != value)
        {
          this.RaiseNotifyPropertyChanging("NrEffetto");
          mNrEffetto = value;
          this.RaiseNotifyPropertyChanged("NrEffetto");
        }
      }
    }

    /// <summary>
    /// The column is DataUltimoAggiornamento while the property and its notifications use
    /// DataUltimaModifica. Changing other properties never updates this timestamp, so it only moves
    /// when assigned explicitly.
    /// </summary>
    [DataMember]
    [Column(Name = "DataUltimoAggiornamento")]
    public DateTime DataUltimaModifica
    {
      get { return mDataUltimaModifica; }
      set
      {
        if (mDataUltimaModifica != value)
        {
          this.RaiseNotifyPropertyChanging("DataUltimaModifica");
          mDataUltimaModifica = value;
          this.RaiseNotifyPropertyChanged("DataUltimaModifica");
        }
      }
    }
    #endregion
  }
}
