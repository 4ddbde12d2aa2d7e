using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Consolidati
{
  /// <summary>
  /// Proprietà aggiuntive per gestire i dati nel consolidato
  /// </summary>
  [DataContract]
  public class BilancioConsolidatoEntity : BilancioEntity
  {
    /// <summary>
    /// Variabile di appoggio per la propietà Periodo
    /// </summary>
    private string mPeriodo;

    /// <summary>
    /// Costruttore
    /// </summary>
    public BilancioConsolidatoEntity()
      : base()
    {
      // The type is fixed here; the public setter still allows it to be changed later.
      TipoBilancioConsolidato = TipologiaBilancioConsolidato.BilancioConsolidato;
    }

    /// <summary>
    /// Override serbizio di validazione
    /// </summary>
    /// <param name="messageList"></param>
    protected override void OnIsValid(MessageList messageList)
    {
      // OnIsValid itself adds no check on Periodo; only the base rules on the model and the file
      // name run here.
      base.OnIsValid(messageList);
    }

    /// <summary>
    /// Periodo
    /// </summary>
    [DataMember]
    [Required]
    public string Periodo
    {
      get
      {
        return mPeriodo;
      }
      set
      {
        // Notifies only on a real change, and the comparison is case-sensitive.
        if (mPeriodo != value)
        {
          RaiseNotifyPropertyChanging("Periodo");
          mPeriodo = value;
          RaiseNotifyPropertyChanged("Periodo");
        }
      }
    }
  }
}
