/*
 * Holds one row of RigaContrattiCanoni data and adds helpers for the collections that carry such
 * rows. Each mapped property wraps a private field, and its setter acts only when the new value
 * differs from the stored one. It raises the changing notification, stores the value, then raises
 * the changed notification, always in that order. RigaFatturata is the exception: an auto-property
 * that is serialized but has no Column name and raises no notifications. The extension class lets
 * callers holding rows as IEnumerable<RigaContrattiCanoni> create, insert and remove rows by
 * casting that same object to IObservableSlave1N or the non-generic IList.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
  /// <summary>
  /// Only members marked DataMember are serialized by the data-contract serializer, under this
  /// namespace; the private fields are reached only through those properties.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public sealed class RigaContrattiCanoni : AbstractUpdatableEntity
  {
    /// <summary>
    /// None of the backing fields is initialized. Until a setter runs, numbers read as 0, strings
    /// as null, bools as false, the two enums as their zero value and the dates as
    /// DateTime.MinValue.
    /// </summary>
    private int mIdDoc;
    private int mIdRiga;
    private int mNrRiga;
    private string mCanone;
    private string mDescrizioneCanone;
    private int mPeriodicita;
    private TipoRigaDocumento mTipoRiga;
    private string mArticolo;
    private string mDescrizione;
    private string mUnitaMisura;
    private decimal mQuantita;
    private decimal mQuantitaBase;
    private decimal mFattoreConversione;
    private decimal mValoreUnitario;
    private decimal mSconto1;
    private decimal mSconto2;
    private decimal mSconto3;
    private decimal mSconto4;
    private decimal mImportoSconto;
    private decimal mScontoAValore;
    private int mIdListino;
    private int mIdListinoAcquisto;
    private int mIdAnagraficaFornitore;
    private int mIdPromozione;
    private string mDescrizioneListino;
    private TipoListino mTipoListino;
    private string mIva;
    private string mContoContabile;
    private decimal mImportoRata;
    private decimal mTotale;
    private DateTime mDataInizioValidita;
    private DateTime mDataFineValidita;
    private bool mDisattivo;
    private bool mRigaNonModificabile;
    private bool mRigaManuale;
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
        // The equality guard makes repeated assignments silent: setting IdDoc to 7 twice raises
        // the changing and changed pair only the first time.
        if (mIdDoc != value)
        {
          // Changing runs while the field still holds the old value and Changed runs after the
          // store, so whatever the first call triggers reads the state before the change and
          // whatever the second triggers reads the state after it.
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
          RaiseNotifyPropertyChanging("NrRiga");
          mNrRiga = value;
          RaiseNotifyPropertyChanged("NrRiga");
        }
      }
    }

    /// <summary>
    /// Cod. canone
    /// </summary>
    [DataMember]
    [Column(Name = "CodCanone")]
    public string Canone
    {
      get
      { return mCanone; }
      set
      {
        // String inequality compares contents, not references, so an equal string from another
        // source raises nothing; null and the empty string count as different values.
        if (mCanone != value)
        {
          RaiseNotifyPropertyChanging("Canone");
          mCanone = value;
          RaiseNotifyPropertyChanged("Canone");
        }
      }
    }

    /// <summary>
    /// Descrizione canone
    /// </summary>
    [DataMember]
    [Column(Name = "DescrizioneCanone")]
    [StringLen(50)]
    public string DescrizioneCanone
    {
      get
      { return mDescrizioneCanone; }
      set
      {
        // The setter accepts any length; nothing in this class trims the text or checks it against
        // the StringLen value of 50.
        if (mDescrizioneCanone != value)
        {
          RaiseNotifyPropertyChanging("DescrizioneCanone");
          mDescrizioneCanone = value;
          RaiseNotifyPropertyChanged("DescrizioneCanone");
        }
      }
    }

    /// <summary>
    /// Periodicità
    /// </summary>
    [DataMember]
    [Column(Name = "Periodicita")]
    public int Periodicita
    {
      get
      { return mPeriodicita; }
      set
      {
        // Any int is stored as is, including zero and negatives; the setter does no range check.
        if (mPeriodicita != value)
        {
          RaiseNotifyPropertyChanging("Periodicita");
          mPeriodicita = value;
          RaiseNotifyPropertyChanged("Periodicita");
        }
      }
    }

    /// <summary>
    /// Tipo riga
    /// </summary>
    [DataMember]
    [Column(Name = "TipoRiga")]
    public TipoRigaDocumento TipoRiga
    {
      get
      { return mTipoRiga; }
      set
      {
        // Enum inequality compares underlying numbers, so a cast integer that names no defined
        // TipoRigaDocumento member is stored like any other.
        if (mTipoRiga != value)
        {
          RaiseNotifyPropertyChanging("TipoRiga");
          mTipoRiga = value;
          RaiseNotifyPropertyChanged("TipoRiga");
        }
      }
    }

    /// <summary>
    /// Cod. articolo
    /// </summary>
    [DataMember]
    [Column(Name = "CodArt")]
    public string Articolo
    {
      get
      { return mArticolo; }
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
    /// Descrizione
    /// </summary>
    [DataMember]
    [Column(Name = "Descrizione")]
    [StringLen(50)]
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
    /// Unità di misura
    /// </summary>
    [DataMember]
    [Column(Name = "CodUnMis")]
    public string UnitaMisura
    {
      get
      { return mUnitaMisura; }
      set
      {
        if (mUnitaMisura != value)
        {
          RaiseNotifyPropertyChanging("UnitaMisura");
          mUnitaMisura = value;
          RaiseNotifyPropertyChanged("UnitaMisura");
        }
      }
    }

    /// <summary>
    /// Quantità
    /// </summary>
    [DataMember]
    [Column(Name = "Qta")]
    public decimal Quantita
    {
      get
      { return mQuantita; }
      set
      {
        // Decimal comparison is numeric and ignores scale: with 1.0 stored, assigning 1.00 raises
        // nothing and the field keeps 1.0.
        if (mQuantita != value)
        {
          RaiseNotifyPropertyChanging("Quantita");
          mQuantita = value;
          RaiseNotifyPropertyChanged("Quantita");
        }
      }
    }

    /// <summary>
    /// Quantità base
    /// </summary>
    [DataMember]
    [Column(Name = "QtaBase")]
    public decimal QuantitaBase
    {
      get
      { return mQuantitaBase; }
      set
      {
        // QuantitaBase, Quantita and FattoreConversione are stored independently; no setter
        // recomputes one from the others, so changing one leaves the other two as they were.
        if (mQuantitaBase != value)
        {
          RaiseNotifyPropertyChanging("QuantitaBase");
          mQuantitaBase = value;
          RaiseNotifyPropertyChanged("QuantitaBase");
        }
      }
    }

    /// <summary>
    /// Fattore di conversione
    /// </summary>
    [DataMember]
    [Column(Name = "FattoreConversione")]
    public decimal FattoreConversione
    {
      get
      { return mFattoreConversione; }
      set
      {
        if (mFattoreConversione != value)
        {
          RaiseNotifyPropertyChanging("FattoreConversione");
          mFattoreConversione = value;
          RaiseNotifyPropertyChanged("FattoreConversione");
        }
      }
    }

    /// <summary>
    /// Prezzo unitario
    /// </summary>
    [DataMember]
    [Column(Name = "ValoreUnitario")]
    public decimal ValoreUnitario
    {
      get
      { return mValoreUnitario; }
      set
      {
        // Stored without rounding; the decimal keeps the scale it was given, so 10.5 and 10.50
        // compare equal here yet print differently.
        if (mValoreUnitario != value)
        {
          RaiseNotifyPropertyChanging("ValoreUnitario");
          mValoreUnitario = value;
          RaiseNotifyPropertyChanged("ValoreUnitario");
        }
      }
    }

    /// <summary>
    /// Sconto1
    /// </summary>
    [DataMember]
    [Column(Name = "PercSconto1")]
    public decimal Sconto1
    {
      get
      { return mSconto1; }
      set
      {
        // The discount values are stored as given, with no range check, and setting one does not
        // recompute ImportoSconto, ImportoRata or Totale.
        if (mSconto1 != value)
        {
          RaiseNotifyPropertyChanging("Sconto1");
          mSconto1 = value;
          RaiseNotifyPropertyChanged("Sconto1");
        }
      }
    }

    /// <summary>
    /// Sconto2
    /// </summary>
    [DataMember]
    [Column(Name = "PercSconto2")]
    public decimal Sconto2
    {
      get
      { return mSconto2; }
      set
      {
        if (mSconto2 != value)
        {
          RaiseNotifyPropertyChanging("Sconto2");
          mSconto2 = value;
          RaiseNotifyPropertyChanged("Sconto2");
        }
      }
    }

    /// <summary>
    /// Sconto3
    /// </summary>
    [DataMember]
    [Column(Name = "PercSconto3")]
    public decimal Sconto3
    {
      get
      { return mSconto3; }
      set
      {
        if (mSconto3 != value)
        {
          RaiseNotifyPropertyChanging("Sconto3");
          mSconto3 = value;
          RaiseNotifyPropertyChanged("Sconto3");
        }
      }
    }

    /// <summary>
    /// Sconto4
    /// </summary>
    [DataMember]
    [Column(Name = "PercSconto4")]
    public decimal Sconto4
    {
      get
      { return mSconto4; }
      set
      {
        if (mSconto4 != value)
        {
          RaiseNotifyPropertyChanging("Sconto4");
          mSconto4 = value;
          RaiseNotifyPropertyChanged("Sconto4");
        }
      }
    }

    /// <summary>
    /// Sconto in valore
    /// </summary>
    [DataMember]
    [Column(Name = "ImportoSconto")]
    public decimal ImportoSconto
    {
      get
      { return mImportoSconto; }
      set
      {
        if (mImportoSconto != value)
        {
          RaiseNotifyPropertyChanging("ImportoSconto");
          mImportoSconto = value;
          RaiseNotifyPropertyChanged("ImportoSconto");
        }
      }
    }

    /// <summary>
    /// Sconto a valore
    /// </summary>
    [DataMember]
    [Column(Name = "ScontoAValore")]
    public decimal ScontoAValore
    {
      get
      { return mScontoAValore; }
      set
      {
        // ScontoAValore and ImportoSconto are separate columns; neither setter updates the other.
        if (mScontoAValore != value)
        {
          RaiseNotifyPropertyChanging("ScontoAValore");
          mScontoAValore = value;
          RaiseNotifyPropertyChanged("ScontoAValore");
        }
      }
    }

    /// <summary>
    /// Listino vendita
    /// </summary>
    [DataMember]
    [Column(Name = "IdListino")]
    public int IdListino
    {
      get
      { return mIdListino; }
      set
      {
        // Nothing links IdListino to DescrizioneListino or TipoListino; each is assigned and
        // notified on its own, so changing the id leaves the description as it was.
        if (mIdListino != value)
        {
          RaiseNotifyPropertyChanging("IdListino");
          mIdListino = value;
          RaiseNotifyPropertyChanged("IdListino");
        }
      }
    }

    /// <summary>
    /// Listino acquisto
    /// </summary>
    [DataMember]
    [Column(Name = "IdListinoAcquisto")]
    public int IdListinoAcquisto
    {
      get
      { return mIdListinoAcquisto; }
      set
      {
        if (mIdListinoAcquisto != value)
        {
          RaiseNotifyPropertyChanging("IdListinoAcquisto");
          mIdListinoAcquisto = value;
          RaiseNotifyPropertyChanged("IdListinoAcquisto");
        }
      }
    }

    /// <summary>
    /// Fornitore listino acquisto
    /// </summary>
    [DataMember]
    [Column(Name = "IdAnagraficaFornitore")]
    public int IdAnagraficaFornitore
    {
      get
      { return mIdAnagraficaFornitore; }
      set
      {
        // Stored apart from IdListinoAcquisto; setting either one does not clear or check the
        // other.
        if (mIdAnagraficaFornitore != value)
        {
          RaiseNotifyPropertyChanging("IdAnagraficaFornitore");
          mIdAnagraficaFornitore = value;
          RaiseNotifyPropertyChanged("IdAnagraficaFornitore");
        }
      }
    }

    /// <summary>
    /// Promozione
    /// </summary>
    [DataMember]
    [Column(Name = "IdPromozione")]
    public int IdPromozione
    {
      get
      { return mIdPromozione; }
      set
      {
        if (mIdPromozione != value)
        {
          RaiseNotifyPropertyChanging("IdPromozione");
          mIdPromozione = value;
          RaiseNotifyPropertyChanged("IdPromozione");
        }
      }
    }

    /// <summary>
    /// Descrizione listino
    /// </summary>
    [DataMember]
    [Column(Name = "DescrizioneListino")]
    public string DescrizioneListino
    {
      get
      { return mDescrizioneListino; }
      set
      {
        if (mDescrizioneListino != value)
        {
          RaiseNotifyPropertyChanging("DescrizioneListino");
          mDescrizioneListino = value;
          RaiseNotifyPropertyChanged("DescrizioneListino");
        }
      }
    }

    /// <summary>
    /// Tipo listino
    /// </summary>
    [DataMember]
    [Column(Name = "TipoListino")]
    public TipoListino TipoListino
    {
      get
      { return mTipoListino; }
      set
      {
        // Like TipoRiga, compared by underlying value; changing it leaves IdListino and
        // IdListinoAcquisto untouched.
        if (mTipoListino != value)
        {
          RaiseNotifyPropertyChanging("TipoListino");
          mTipoListino = value;
          RaiseNotifyPropertyChanged("TipoListino");
        }
      }
    }

    /// <summary>
    /// Codice Iva
    /// </summary>
    [DataMember]
    [Column(Name = "CodIva")]
    public string Iva
    {
      get
      { return mIva; }
      set
      {
        // The code is stored verbatim; no lookup or validation of the Iva code happens here.
        if (mIva != value)
        {
          RaiseNotifyPropertyChanging("Iva");
          mIva = value;
          RaiseNotifyPropertyChanged("Iva");
        }
      }
    }

    /// <summary>
    /// Cod. conto contabile
    /// </summary>
    [DataMember]
    [Column(Name = "CodConto")]
    public string ContoContabile
    {
      get
      { return mContoContabile; }
      set
      {
        if (mContoContabile != value)
        {
          RaiseNotifyPropertyChanging("ContoContabile");
          mContoContabile = value;
          RaiseNotifyPropertyChanged("ContoContabile");
        }
      }
    }

    /// <summary>
    /// Importo rata
    /// </summary>
    [DataMember]
    [Column(Name = "ImportoRata")]
    public decimal ImportoRata
    {
      get
      { return mImportoRata; }
      set
      {
        // Stored as given; it is not derived from Totale or Periodicita in this class.
        if (mImportoRata != value)
        {
          RaiseNotifyPropertyChanging("ImportoRata");
          mImportoRata = value;
          RaiseNotifyPropertyChanged("ImportoRata");
        }
      }
    }

    /// <summary>
    /// Totale
    /// </summary>
    [DataMember]
    [Column(Name = "Totale")]
    public decimal Totale
    {
      get
      { return mTotale; }
      set
      {
        // Totale is a stored value, not derived: changing quantity, price or discounts leaves it
        // unchanged until it is assigned.
        if (mTotale != value)
        {
          RaiseNotifyPropertyChanging("Totale");
          mTotale = value;
          RaiseNotifyPropertyChanged("Totale");
        }
      }
    }

    /// <summary>
    /// Data inizio validità
    /// </summary>
    [DataMember]
    [Column(Name = "DataInizioValidita")]
    public DateTime DataInizioValidita
    {
      get
      { return mDataInizioValidita; }
      set
      {
        // DateTime inequality compares ticks and ignores Kind, so assigning the same ticks with a
        // different Kind raises nothing and keeps the old Kind.
        if (mDataInizioValidita != value)
        {
          RaiseNotifyPropertyChanging("DataInizioValidita");
          mDataInizioValidita = value;
          RaiseNotifyPropertyChanged("DataInizioValidita");
        }
      }
    }

    /// <summary>
    /// Data fine validità
    /// </summary>
    [DataMember]
    [Column(Name = "DataFineValidita")]
    public DateTime DataFineValidita
    {
      get
      { return mDataFineValidita; }
      set
      {
        // No check keeps DataFineValidita on or after DataInizioValidita; an unset end date stays
        // DateTime.MinValue.
        if (mDataFineValidita != value)
        {
          RaiseNotifyPropertyChanging("DataFineValidita");
          mDataFineValidita = value;
          RaiseNotifyPropertyChanged("DataFineValidita");
        }
      }
    }

    /// <summary>
    /// Riga disattivata
    /// </summary>
    [DataMember]
    [Column(Name = "Disattivo")]
    public bool Disattivo
    {
      get
      {
        return mDisattivo;
      }
      set
      {
        // Disattivo is only stored; no other member of this class reads it.
        if (mDisattivo != value)
        {
          RaiseNotifyPropertyChanging("Disattivo");
          mDisattivo = value;
          RaiseNotifyPropertyChanged("Disattivo");
        }
      }
    }

    /// <summary>
    /// Riga non modificabile
    /// </summary>
    [DataMember]
    [Column(Name = "RigaNonModificabile")]
    [NoTemplate]
    public bool RigaNonModificabile
    {
      // The flag is only stored: no setter in this class reads it, so a row marked this way can
      // still be changed through every property.
      get
      {
        return mRigaNonModificabile;
      }
      set
      {
        if (mRigaNonModificabile != value)
        {
          RaiseNotifyPropertyChanging("RigaNonModificabile");
          mRigaNonModificabile = value;
          RaiseNotifyPropertyChanged("RigaNonModificabile");
        }
      }
    }

    /// <summary>
    /// Riga manuale
    /// </summary>
    [DataMember]
    [Column(Name = "RigaManuale")]
    public bool RigaManuale
    {
      get
      {
        return mRigaManuale;
      }
      set
      {
        if (mRigaManuale != value)
        {
          RaiseNotifyPropertyChanging("RigaManuale");
          mRigaManuale = value;
          RaiseNotifyPropertyChanged("RigaManuale");
        }
      }
    }

    /// <summary>
    /// Riga fatturata
    /// </summary>
    [DataMember]
    public bool RigaFatturata { get; set; }
  }

  /// <summary>
  /// Each method casts its receiver to a collection interface. A receiver that does not implement
  /// IList or IObservableSlave1N, as the method needs, throws InvalidCastException at the cast.
  /// </summary>
  public static class RigheContrattiCanoniExt
  {
    /// <summary>
    /// Creation is delegated to IObservableSlave1N.CreateRow on the same object and the result is
    /// returned as Object; this method itself does not add it.
    /// </summary>
    public static Object CreateRow(this IEnumerable<RigaContrattiCanoni> istance)
    {
      return ((IObservableSlave1N)istance).CreateRow();
    }

    /// <summary>
    /// The row goes through non-generic IList.Add, so the compiler does not check that it is a
    /// RigaContrattiCanoni.
    /// </summary>
    public static void Add(this IEnumerable<RigaContrattiCanoni> istance, Object row)
    {
      ((IList)istance).Add(row);
    }

    public static void Add(this IEnumerable<RigaContrattiCanoni> istance, Object row, int numeroRiga)
    {
      // Count() gives the current row count, and only a number past it falls back to appending.
      // With 3 rows, numeroRiga 4 or 10 appends, while 3 or below, including zero and negatives,
      // is passed unchanged to the positional Add.
      if (numeroRiga > istance.Count())
      {
        // Calls the two-argument Add above, so the append path uses IList.Add; the return skips
        // the positional insert.
        Add(istance, row);
        return;
      }
      ((IObservableSlave1N)istance).Add(row, numeroRiga);
    }

    /// <summary>
    /// Removal goes through non-generic IList.Remove on the same object, and no result tells the
    /// caller whether the row was present.
    /// </summary>
    public static void Remove(this IEnumerable<RigaContrattiCanoni> istance, Object row)
    {
      ((IList)istance).Remove(row);
    }
  }
}
