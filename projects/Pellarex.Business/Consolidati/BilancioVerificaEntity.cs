using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Consolidati
{
  /// <summary>
  /// Proprietà aggiuntive per gestire i dati in Verifica
  /// </summary>
  [DataContract]
  public class BilancioVerificaEntity : BilancioEntity
  {
    /// <summary>
    /// Costruttore
    /// </summary>
    public BilancioVerificaEntity()
      : base()
    {
      // The type is fixed here; the property remains publicly settable afterwards.
      TipoBilancioConsolidato = TipologiaBilancioConsolidato.BilancioVerifica;
    }

    /// <summary>
    /// Override serbizio di validazione
    /// </summary>
    /// <param name="messageList"></param>
    protected override void OnIsValid(MessageList messageList)
    {
      // No extra checks: exactly one model and an Excel file name, as in the base.
      base.OnIsValid(messageList);
    }

    /// <summary>
    /// Elenco dei periodi o date disponibili
    /// </summary>
    [DataMember]
    public ObservableList<RigaLista> ListaPeriodi { get; set; }
  }
}
