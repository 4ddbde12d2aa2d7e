/*
 * Holds the inputs of an action that works on neglectable articles for one warehouse and one
 * fiscal year, together with the row type of the temporary table it carries. The entity stores the
 * year, the warehouse, the previous year and its end date, a total purchased value, a restore
 * flag, and a temp table of purchase rows. ArticoliAcquistati describes one row of that table: an
 * article in a depot and warehouse, its purchased quantity and value, and a neglectable flag.
 * Every setter in both classes raises change notifications only when the stored value actually
 * differs.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
  /// <summary>
  /// Only members marked DataMember are serialized under this contract namespace, and every
  /// property here carries it. Only Esercizio and Magazzino carry Required.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class CalcoloArticoliTrascurabiliDaGiornaleMagazzinoEntity : AbstractActionViewEntity
  {
    /// <summary>
    /// Int16 holds years up to 32767, so callers passing an int year must cast.
    /// </summary>
    private Int16 mEsercizio;
    private string mMagazzino;
    private Int16 mEsercizioPrecedente;
    private DateTime mDataFineEsercizioPrecedente;
    private decimal mTotaleValoreAcquistato;
    private bool mRipristinaArticoliTrascurabili;
    /// <summary>
    /// Stays null until a caller assigns a table, so readers of the property must handle null.
    /// </summary>
    private TempTable mRigheArticoliAcquistatiEsercizioPrecedenteMagazzino;

    [DataMember]
    [Required]
    public Int16 Esercizio
    {
      get
      {
        return mEsercizio;
      }
      set
      {
        // Comparing before writing suppresses events for an unchanged value: assigning 2024 twice
        // raises one Changing/Changed pair, not two. Changing fires before the write and Changed
        // after it, so listeners see the old value first and then the new one.
        if (mEsercizio != value)
        {
          RaiseNotifyPropertyChanging("Esercizio");
          mEsercizio = value;
          RaiseNotifyPropertyChanged("Esercizio");
        }
      }
    }

    [DataMember]
    [Required]
    public string Magazzino
    {
      get
      {
        return mMagazzino;
      }
      set
      {
        // String inequality compares contents, so assigning an equal string raises nothing, while
        // going from null to an empty string does raise both events.
        if (mMagazzino != value)
        {
          RaiseNotifyPropertyChanging("Magazzino");
          mMagazzino = value;
          RaiseNotifyPropertyChanged("Magazzino");
        }
      }
    }

    [DataMember]
    public Int16 EsercizioPrecedente
    {
      get
      {
        return mEsercizioPrecedente;
      }
      set
      {
        if (mEsercizioPrecedente != value)
        {
          RaiseNotifyPropertyChanging("EsercizioPrecedente");
          mEsercizioPrecedente = value;
          RaiseNotifyPropertyChanged("EsercizioPrecedente");
        }
      }
    }

    [DataMember]
    public DateTime DataFineEsercizioPrecedente
    {
      get
      {
        return mDataFineEsercizioPrecedente;
      }
      set
      {
        if (mDataFineEsercizioPrecedente != value)
        {
          RaiseNotifyPropertyChanging("DataFineEsercizioPrecedente");
          mDataFineEsercizioPrecedente = value;
          RaiseNotifyPropertyChanged("DataFineEsercizioPrecedente");
        }
      }
    }

    /// <summary>
    /// Decimal comparison is by numeric value, so 10.0 and 10.00 count as equal and setting one
    /// over the other raises nothing.
    /// </summary>
    [DataMember]
    public decimal TotaleValoreAcquistato
    {
      get
      {
        return mTotaleValoreAcquistato;
      }
      set
      {
        if (mTotaleValoreAcquistato != value)
        {
          RaiseNotifyPropertyChanging("TotaleValoreAcquistato");
          mTotaleValoreAcquistato = value;
          RaiseNotifyPropertyChanged("TotaleValoreAcquistato");
        }
      }
    }

    [DataMember]
    public bool RipristinaArticoliTrascurabili
    {
      get
      {
        return mRipristinaArticoliTrascurabili;
      }
      set
      {
        if (mRipristinaArticoliTrascurabili != value)
        {
          RaiseNotifyPropertyChanging("RipristinaArticoliTrascurabili");
          mRipristinaArticoliTrascurabili = value;
          RaiseNotifyPropertyChanged("RipristinaArticoliTrascurabili");
        }
      }
    }
    
    [DataMember]
    public TempTable RigheArticoliAcquistatiEsercizioPrecedenteMagazzino
    {
      get
      {
        return mRigheArticoliAcquistatiEsercizioPrecedenteMagazzino;
      }
      set
      {
        // Assigning the same TempTable instance again raises no events; swapping in a new instance
        // raises both.
        if (mRigheArticoliAcquistatiEsercizioPrecedenteMagazzino != value)
        {
          RaiseNotifyPropertyChanging("RigheArticoliAcquistatiEsercizioPrecedenteMagazzino");
          mRigheArticoliAcquistatiEsercizioPrecedenteMagazzino = value;
          RaiseNotifyPropertyChanged("RigheArticoliAcquistatiEsercizioPrecedenteMagazzino");
        }
      }
    }

    /// <summary>
    /// Leaves messageList untouched, so this override adds no validation rule of its own.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }
  }

  /// <summary>
  /// Unlike the entity above, this row type has no DataContract or DataMember. Its Column
  /// attributes bind each property to a temp-table column name.
  /// </summary>
  public class ArticoliAcquistati : AbstractTempTableItem
  {
    private bool mArticoloTrascurabile;
    private string mArticolo;
    private string mDeposito;
    private string mMagazzino;
    private decimal mQuantitaAcquistata;
    private decimal mValoreAcquistato;

    /// <summary>
    /// The column name matches the property name here, unlike the other columns of this row.
    /// </summary>
    [Column(Name = "ArticoloTrascurabile")]
    public bool ArticoloTrascurabile
    {
      get
      {
        return mArticoloTrascurabile;
      }
      set
      {
        if (mArticoloTrascurabile != value)
        {
          RaiseNotifyPropertyChanging("ArticoloTrascurabile");
          mArticoloTrascurabile = value;
          RaiseNotifyPropertyChanged("ArticoloTrascurabile");
        }
      }
    }

    /// <summary>
    /// Maps to column CodArt, so any query or table definition must use that name rather than
    /// Articolo.
    /// </summary>
    [Column(Name = "CodArt")]
    public string Articolo
    {
      get
      {
        return mArticolo;
      }
      set
      {
        if (mArticolo != value)
        {
          RaiseNotifyPropertyChanging("Articolo");
          mArticolo = value;
          RaiseNotifyPropertyChanged("Articolo");
        }
      }
    }

    /// <summary>
    /// Maps to CodDep. Together with CodArt and CodMag, it places the purchase row at article,
    /// depot and warehouse level.
    /// </summary>
    [Column(Name = "CodDep")]
    public string Deposito
    {
      get
      {
        return mDeposito;
      }
      set
      {
        if (mDeposito != value)
        {
          RaiseNotifyPropertyChanging("Deposito");
          mDeposito = value;
          RaiseNotifyPropertyChanged("Deposito");
        }
      }
    }

    [Column(Name = "CodMag")]
    public string Magazzino
    {
      get
      {
        return mMagazzino;
      }
      set
      {
        if (mMagazzino != value)
        {
          RaiseNotifyPropertyChanging("Magazzino");
          mMagazzino = value;
          RaiseNotifyPropertyChanged("Magazzino");
        }
      }
    }

    /// <summary>
    /// Quantity and value are held separately (QtaAcquistata, ValAcquistato), and neither is
    /// derived from the other here.
    /// </summary>
    [Column(Name = "QtaAcquistata")]
    public decimal QuantitaAcquistata
    {
      get
      {
        return mQuantitaAcquistata;
      }
      set
      {
        if (mQuantitaAcquistata != value)
        {
          RaiseNotifyPropertyChanging("QuantitaAcquistata");
          mQuantitaAcquistata = value;
          RaiseNotifyPropertyChanged("QuantitaAcquistata");
        }
      }
    }

    [Column(Name = "ValAcquistato")]
    public decimal ValoreAcquistato
    {
      get
      {
        return mValoreAcquistato;
      }
      set
      {
        if (mValoreAcquistato != value)
        {
          RaiseNotifyPropertyChanging("ValoreAcquistato");
          mValoreAcquistato = value;
          RaiseNotifyPropertyChanged("ValoreAcquistato");
        }
      }
    }
  }
}
