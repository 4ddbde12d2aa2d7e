using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Consolidati
{
  /// <summary>
  /// Entity di tipo Card per la gestione della tabella ModelliBilanci
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class ModelliBilanciEntity : AbstractCardEntity
  {
    #region Declarations
    /// <summary>
    /// Variabile di appoggio per la propietà IdModello
    /// </summary>
    private int mIdModello;

    /// <summary>
    /// Variabile di appoggio per la propietà Tipo
    /// </summary>
    private TipologiaBilancioConsolidato mTipo;

    /// <summary>
    ///  Variabile di appoggio per la propietà Descrizione
    /// </summary>
    private string mDescrizione;

    /// <summary>
    ///  Variabile di appoggio per la propietà FoglioXLS
    /// </summary>
    private string mFoglioXLS;
    #endregion

    #region Implements AbstractCardEntity
    /// <summary>
    /// Servizio di validazione della card
    /// </summary>
    /// <param name="messageList"></param>
    protected override void OnIsValid(MessageList messageList)
    {
    }
    #endregion

    #region Properties
    /// <summary>
    /// IdModello
    /// </summary>
    [DataMember]
    [Column(Name = "IdSchema")]
    public int IdModello
    {
      get
      {
        // This property is stored in the IdSchema column, so the property name and the column name
        // differ.
        return mIdModello;
      }
      set
      {
        // Changing is raised before the assignment and Changed after it, and only when the value
        // really differs. Setting the same id raises nothing.
        if (mIdModello != value)
        {
          RaiseNotifyPropertyChanging("IdModello");
          mIdModello = value;
          RaiseNotifyPropertyChanged("IdModello");
        }
      }
    }

    /// <summary>
    /// Tipo
    /// </summary>
    [DataMember]
    [Column(Name = "Tipo")]
    public TipologiaBilancioConsolidato Tipo
    {
      get
      {
        return mTipo;
      }
      set
      {
        // Enum values are compared by value, so assigning the same type again raises no
        // notification.
        if (mTipo != value)
        {
          RaiseNotifyPropertyChanging("Tipo");
          mTipo = value;
          RaiseNotifyPropertyChanged("Tipo");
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

    /// <summary>
    /// FoglioXLS
    /// </summary>
    [DataMember]
    [Column(Name = "FoglioXLS")]
    public string FoglioXLS
    {
      get
      {
        return mFoglioXLS;
      }
      set
      {
        // The string comparison is case-sensitive, so changing only the letter case of the sheet
        // name still counts as a change.
        if (mFoglioXLS != value)
        {
          RaiseNotifyPropertyChanging("FoglioXLS");
          mFoglioXLS = value;
          RaiseNotifyPropertyChanged("FoglioXLS");
        }
      }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Costruttore di default di ModelliBilanci
    /// </summary>
    public ModelliBilanciEntity()
    {
    }
    #endregion
  }
}
