/*
 * Holds one row pairing IdDoc with a product, with codes and descriptions for the product's type,
 * family and class, plus CanoneCollegato, stored in column LinkNrRigaCanone, and CodCanone. It
 * derives from AbstractTempTableItem, and every property setter follows one pattern: when the new
 * value differs, raise the changing notification, store it, then raise the changed notification.
 * Each code and its description are separate fields with no rule tying them together, so callers
 * set both.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
  /// <summary>
  /// Serialization covers only the DataMember properties, all of which also name a Column.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public sealed class RigaContrattiProdotti : AbstractTempTableItem
  {
    /// <summary>
    /// Fields start at 0 or null; CanoneCollegato therefore reads 0 until assigned.
    /// </summary>
    private int mIdDoc;
    private int mIdRiga;
    private int mNrRiga;
    private int mIdProdotto;
    private string mDescrizione;
    private string mTipologiaProdotto;
    private string mDescrizioneTipologiaProdotto;
    private string mFamiglia;
    private string mDescrizioneFamiglia;
    private string mClasse;
    private string mDescrizioneClasse;
    private int mCanoneCollegato;
    private string mCodCanone;
    /// <summary>
    /// Documento di appartenenza
    /// </summary>
    [DataMember]
    [NoTemplate]
    [Column(Name = "IdDoc")]
    public int IdDoc
    {
      get
      { return mIdDoc; }
      set
      {
        // The guard keeps an unchanged assignment silent: setting IdDoc to its current value
        // raises no notification.
        if (mIdDoc != value)
        {
          RaiseNotifyPropertyChanging("IdDoc");
          mIdDoc = value;
          RaiseNotifyPropertyChanged("IdDoc");
        }
      }
    }
    /// <summary>
    /// Progressivo riga
    /// </summary>
    [DataMember]
    [Column(Name = "IdRiga")]
    public int IdRiga
    {
      get
      { return mIdRiga; }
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

    /// <summary>
    /// Numero riga
    /// </summary>
    [DataMember]
    [Column(Name = "NrRiga")]
    public int NrRiga
    {
      get
      { return mNrRiga; }
      set
      {
        if (mNrRiga != value)
        {
          // NrRiga and IdRiga are separate values; setting one never changes the other.
          RaiseNotifyPropertyChanging("NrRiga");
          mNrRiga = value;
          RaiseNotifyPropertyChanged("NrRiga");
        }
      }
    }

    /// <summary>
    /// Id prodotto
    /// </summary>
    [DataMember]
    [Column(Name = "IdProdotto")]
    public int IdProdotto
    {
      get
      { return mIdProdotto; }
      set
      {
        // Any int is accepted, zero included; nothing here checks that the id exists or fills the
        // descriptions from it.
        if (mIdProdotto != value)
        {
          RaiseNotifyPropertyChanging("IdProdotto");
          mIdProdotto = value;
          RaiseNotifyPropertyChanged("IdProdotto");
        }
      }
    }

    /// <summary>
    /// Descrizione
    /// </summary>
    [DataMember]
    [Column(Name = "Descrizione")]
    public string Descrizione
    {
      get
      { return mDescrizione; }
      set
      {
        if (mDescrizione != value)
        {
          RaiseNotifyPropertyChanging("Descrizione");
          mDescrizione = value;
          RaiseNotifyPropertyChanged("Descrizione");
        }
      }
    }

    /// <summary>
    /// Tipologia prodotto
    /// </summary>
    [DataMember]
    [Column(Name = "CodTipologiaProdotto")]
    public string TipologiaProdotto
    {
      get
      { return mTipologiaProdotto; }
      set
      {
        // Setting the type code does not refresh DescrizioneTipologiaProdotto; the two are
        // assigned and notified separately.
        if (mTipologiaProdotto != value)
        {
          RaiseNotifyPropertyChanging("TipologiaProdotto");
          mTipologiaProdotto = value;
          RaiseNotifyPropertyChanged("TipologiaProdotto");
        }
      }
    }

    /// <summary>
    /// Descrizione tipologia prodotto
    /// </summary>
    [DataMember]
    [Column(Name = "DescrizioneTipologiaProdotto")]
    public string DescrizioneTipologiaProdotto
    {
      get
      { return mDescrizioneTipologiaProdotto; }
      set
      {
        if (mDescrizioneTipologiaProdotto != value)
        {
          RaiseNotifyPropertyChanging("DescrizioneTipologiaProdotto");
          mDescrizioneTipologiaProdotto = value;
          RaiseNotifyPropertyChanged("DescrizioneTipologiaProdotto");
        }
      }
    }

    /// <summary>
    /// Famiglia prodotto
    /// </summary>
    [DataMember]
    [Column(Name = "CodFamiglia")]
    public string Famiglia
    {
      get
      { return mFamiglia; }
      set
      {
        // As with the type, changing Famiglia leaves DescrizioneFamiglia as it was.
        if (mFamiglia != value)
        {
          RaiseNotifyPropertyChanging("Famiglia");
          mFamiglia = value;
          RaiseNotifyPropertyChanged("Famiglia");
        }
      }
    }

    /// <summary>
    /// Descrizione famiglia prodotto
    /// </summary>
    [DataMember]
    [Column(Name = "DescrizioneFamiglia")]
    public string DescrizioneFamiglia
    {
      get
      { return mDescrizioneFamiglia; }
      set
      {
        if (mDescrizioneFamiglia != value)
        {
          RaiseNotifyPropertyChanging("DescrizioneFamiglia");
          mDescrizioneFamiglia = value;
          RaiseNotifyPropertyChanged("DescrizioneFamiglia");
        }
      }
    }

    /// <summary>
    /// Cod classe
    /// </summary>
    [DataMember]
    [Column(Name = "CodClasse")]
    public string Classe
    {
      get
      { return mClasse; }
      set
      {
        // String inequality compares contents, so null and empty codes count as different while
        // equal codes from different sources do not.
        if (mClasse != value)
        {
          RaiseNotifyPropertyChanging("Classe");
          mClasse = value;
          RaiseNotifyPropertyChanged("Classe");
        }
      }
    }

    /// <summary>
    /// Descrizione classe
    /// </summary>
    [DataMember]
    [Column(Name = "DescrizioneClasse")]
    public string DescrizioneClasse
    {
      get
      { return mDescrizioneClasse; }
      set
      {
        if (mDescrizioneClasse != value)
        {
          RaiseNotifyPropertyChanging("DescrizioneClasse");
          mDescrizioneClasse = value;
          RaiseNotifyPropertyChanged("DescrizioneClasse");
        }
      }
    }

    /// <summary>
    /// Riga canone collegato
    /// </summary>
    [DataMember]
    [Column(Name = "LinkNrRigaCanone")]
    public int CanoneCollegato
    {
      get
      { return mCanoneCollegato; }
      set
      {
        // The property name differs from its LinkNrRigaCanone column, but the notifications use
        // the property name CanoneCollegato. Any int is stored, with no check against existing row
        // numbers.
        if (mCanoneCollegato != value)
        {
          RaiseNotifyPropertyChanging("CanoneCollegato");
          mCanoneCollegato = value;
          RaiseNotifyPropertyChanged("CanoneCollegato");
        }
      }
    }

    /// <summary>
    /// Codice canone
    /// </summary>
    [DataMember]
    [Column(Name = "CodCanone")]
    public string CodCanone
    {
      get
      { return mCodCanone; }
      set
      {
        // CodCanone is set independently of CanoneCollegato; changing one does not update or
        // validate the other.
        if (mCodCanone != value)
        {
          RaiseNotifyPropertyChanging("CodCanone");
          mCodCanone = value;
          RaiseNotifyPropertyChanged("CodCanone");
        }
      }
    }
  }
}
