/*
 * Holds one record with a code and a description, each mapped to a table column and serialized as
 * a data contract member. Each setter raises a changing notification, stores the value and then
 * raises a changed notification, and does so only when the new value differs from the stored one.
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
  public class CategorieLifoEntity : AbstractCardEntity
  {
    #region Fields
    
    private string mCategoria;
    private string mDescrizione;

    #endregion Fields
    
    /// <summary>
    /// Adds no messages, so a record with any code or description, null included, passes this
    /// override's check.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }

    #region Properties

    [DataMember]
    [Column(Name = "CodCatLifo")]
    public string Categoria
    {
      get { return mCategoria; }
      set
      {
        if (mCategoria != value)
        {
          RaiseNotifyPropertyChanging("Categoria");
          mCategoria = value;
          RaiseNotifyPropertyChanged("Categoria");
        }
      }
    }

    [DataMember]
    [Column(Name = "Descrizione")]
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

    #endregion Properties

    public CategorieLifoEntity() : base() { }
  }
}
