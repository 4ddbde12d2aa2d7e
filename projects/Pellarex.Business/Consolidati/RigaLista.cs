using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Consolidati
{
  /// <summary>
  /// Riga di appoggio per le liste
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class RigaLista : AbstractUpdatableEntity
  {
    #region Declarations
    /// <summary>
    /// Variabile di appoggio per la propietà IsChecked
    /// </summary>
    private bool mIsChecked;

    /// <summary>
    /// Variabile di appoggio per la propietà CodiceStringa
    /// </summary>
    private string mCodiceStringa;

    /// <summary>
    /// Variabile di appoggio per la propietà CodiceNumerico
    /// </summary>
    private int mCodiceNumerico;

    /// <summary>
    /// Variabile di appoggio per la propietà Descrizione
    /// </summary>
    private string mDescrizione;
    #endregion

    #region Properties
    /// <summary>
    /// Mostra o Setta la selezione
    /// </summary>
    [DataMember]
    [Column(Name = "IsChecked")]
    public bool IsChecked
    {
      get
      {
        return mIsChecked;
      }
      set
      {
        // BilancioEntity validation counts the rows of ListaModelli whose flag is true, so exactly
        // one model row must have this set.
        if (mIsChecked != value)
        {
          RaiseNotifyPropertyChanging("IsChecked");
          mIsChecked = value;
          RaiseNotifyPropertyChanged("IsChecked");
        }
      }
    }

    /// <summary>
    /// Codice Stringa
    /// </summary>
    [DataMember]
    [Column(Name = "CodiceStringa")]
    public string CodiceStringa
    {
      get
      {
        return mCodiceStringa;
      }
      set
      {
        // Ordinal comparison: a change that differs only in letter case still raises both
        // notifications.
        if (mCodiceStringa != value)
        {
          RaiseNotifyPropertyChanging("CodiceStringa");
          mCodiceStringa = value;
          RaiseNotifyPropertyChanged("CodiceStringa");
        }
      }
    }

    /// <summary>
    /// Codice Numerico
    /// </summary>
    [DataMember]
    [Column(Name = "CodiceNumerico")]
    public int CodiceNumerico
    {
      get
      {
        return mCodiceNumerico;
      }
      set
      {
        // Notifies only when the number actually changes; assigning zero to a new row raises
        // nothing, because zero is already the default.
        if (mCodiceNumerico != value)
        {
          RaiseNotifyPropertyChanging("CodiceNumerico");
          mCodiceNumerico = value;
          RaiseNotifyPropertyChanged("CodiceNumerico");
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
      {
        return mDescrizione;
      }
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
    #endregion

    #region Costructors
    /// <summary>
    /// Inizializza
    /// </summary>
    public RigaLista()
    {
    }
    #endregion
  }
}
