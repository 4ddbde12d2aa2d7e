using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Consolidati
{
  /// <summary>
  /// Proprietà aggiuntive per gestire i dati in Quadratura Intercompany
  /// </summary>
  [DataContract]
  public class BilancioQuadraturaIntercompanyEntity : BilancioEntity
  {
    /// <summary>
    /// Costruttore
    /// </summary>
    public BilancioQuadraturaIntercompanyEntity()
      : base()
    {
      // The type is fixed here, but the property stays settable, so it can still be changed after
      // construction.
      TipoBilancioConsolidato = TipologiaBilancioConsolidato.QuadraturaIntercompany;
    }

    /// <summary>
    /// Override serbizio di validazione
    /// </summary>
    /// <param name="messageList"></param>
    protected override void OnIsValid(MessageList messageList)
    {
      // Only the base checks apply: exactly one model and an .xls or .xlsx file name.
      base.OnIsValid(messageList);
    }

    /// <summary>
    /// Elenco dei periodi o date disponibili
    /// </summary>
    [DataMember]
    public ObservableList<RigaLista> ListaPeriodi { get; set; }
  }
}
