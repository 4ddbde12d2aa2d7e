/*
 * Holds one row with document and row ids, number, article, description, total, validity dates and
 * a deactivation flag, built on AbstractTempTableItem rather than the base used by
 * RigaContrattiCanoni. Each setter stores a new value only when it differs from the current one.
 * It raises the changing notification before the store and the changed notification after it.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
  /// <summary>
  /// Only the DataMember properties are serialized; all of them also carry Column names.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public sealed class RigaContrattiPrepagati : AbstractTempTableItem
  {
    /// <summary>
    /// Uninitialized fields read as 0, null, false or DateTime.MinValue until assigned.
    /// </summary>
    private int mIdDoc;
    private int mIdRiga;
    private int mNrRiga;
    private string mArticolo;
    private string mDescrizione;
    private decimal mTotale;
    private DateTime mDataInizioValidita;
    private DateTime mDataFineValidita;
    private bool mDisattivo;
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
        // Assigning the value already held raises neither notification.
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
          RaiseNotifyPropertyChanging("NrRiga");
          mNrRiga = value;
          RaiseNotifyPropertyChanged("NrRiga");
        }
      }
    }

    /// <summary>
    /// Codice articolo
    /// </summary>
    [DataMember]
    [Column(Name = "CodArt")]
    public string Articolo
    {
      get
      { return mArticolo; }
      set
      {
        // String inequality compares contents, so null and the empty string differ while equal
        // texts from different sources do not.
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
    public string Descrizione
    {
      get
      { return mDescrizione; }
      set
      {
        // Unlike the Descrizione of RigaContrattiCanoni, this one has no StringLen attribute, and
        // the setter accepts any length.
        if (mDescrizione != value)
        {
          RaiseNotifyPropertyChanging("Descrizione");
          mDescrizione = value;
          RaiseNotifyPropertyChanged("Descrizione");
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
        // Totale is stored as given; nothing in this row derives it.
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
        // No check keeps the end date on or after DataInizioValidita; DateTime inequality compares
        // ticks and ignores Kind.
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
        // The flag is only stored; no other member here reads it.
        if (mDisattivo != value)
        {
          RaiseNotifyPropertyChanging("Disattivo");
          mDisattivo = value;
          RaiseNotifyPropertyChanged("Disattivo");
        }
      }
    }
  }
}
