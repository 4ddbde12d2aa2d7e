/*
 * Holds a coordinate record made of an integer identifier, a required description and a
 * TipoCoordinata enum value, each bound to a column and exchanged as a data contract member. A
 * setter raises a changing notification, stores the value and then raises a changed notification,
 * and only when the value differs.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
  /// <summary>
  /// Classe di tipo Entity con relativi metodi, proprietà e istanze.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class CoordinateEntity : AbstractCardEntity
  {
    #region Fields

    private int mCoordinata;
    private string mDescrizione;
    private TipoCoordinata mTipoCoordinata;

    #endregion Fields
    protected override void OnIsValid(MessageList messageList)
   {
   }

    #region Properties

    /// <summary>
    /// Named Coordinata but mapped to the IdCoordinata column; a new instance holds 0 until
    /// assigned.
    /// </summary>
    [DataMember]
    [Column(Name = "IdCoordinata")]
    public int Coordinata
    {
      get { return mCoordinata; }
      set
      {
        if (mCoordinata != value)
        {
          RaiseNotifyPropertyChanging("Coordinata");
          mCoordinata = value;
          RaiseNotifyPropertyChanged("Coordinata");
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
    /// Enum values compare by their underlying number, so assigning a value equal to the current
    /// one raises nothing, including the default 0 on a new instance.
    /// </summary>
    [DataMember]
    [Column(Name = "TipoCoordinata")]
    public TipoCoordinata TipoCoordinata
    {
      get { return mTipoCoordinata; }
      set
      {
        if (mTipoCoordinata != value)
        {
          RaiseNotifyPropertyChanging("TipoCoordinata");
          mTipoCoordinata = value;
          RaiseNotifyPropertyChanged("TipoCoordinata");
        }
      }
    }
    #endregion Properties

    public CoordinateEntity() : base() { }
  }


}
