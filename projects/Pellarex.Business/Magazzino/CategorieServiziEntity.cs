/*
 * Holds a service category record made of a code, a required description and a boolean flag, each
 * mapped to a column and serialized as a data contract member. Each setter skips the assignment
 * and both notifications when the new value equals the current one, so repeated writes of the same
 * value stay silent.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
  /// <summary>
  /// Classe di tipo Entity con relativi metodi, proprietà e istanze.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class CategorieServiziEntity : AbstractCardEntity 
  {
    #region Fields

    private string mCategoriaServizio;
    private string mDescrizione;
    private bool mFlagAzure;

    #endregion Fields
    /// <summary>
    /// Adds no messages of its own; the Required marker on Descrizione is the only rule declared in
    /// this class.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }

    #region Properties

    [DataMember]
    [Column(Name = "CodCatServizi")]
    public string CategoriaServizio
    {
      get { return mCategoriaServizio; }
      set
      {
        if (mCategoriaServizio != value)
        {
          RaiseNotifyPropertyChanging("CategoriaServizio");
          mCategoriaServizio = value;
          RaiseNotifyPropertyChanged("CategoriaServizio");
        }
      }
    }

    [DataMember]
    [Column(Name = "Descrizione")]
    [Required(Title = "Descrizione")]
    public string Descrizione
    {
      get { return mDescrizione; }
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
    /// A bool starts as false, so a new record reports false here, and assigning false again raises
    /// no notification.
    /// </summary>
    [DataMember]
    [Column(Name = "FlagAzure")]
    public bool FlagAzure
    {
      get { return mFlagAzure; }
      set
      {
        if (mFlagAzure != value)
        {
          RaiseNotifyPropertyChanging("FlagAzure");
          mFlagAzure = value;
          RaiseNotifyPropertyChanged("FlagAzure");
        }
      }
    }

    #endregion Properties

    public CategorieServiziEntity() : base() { }
  }
}
