using System.ComponentModel;

namespace Pellarex.EstroAF
{
  /// <summary>
  /// Data shared by the grid and tree callback arguments: the name of the data slave and the
  /// current item.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public abstract class Slave1NArgBase
  {
    public string DataSlave { get; set; }

    public object CurrentItem { get; set; }
  }

  /// <summary>
  /// Passed to BeforeDataEdit callbacks, with Property naming the member being edited.
  /// </summary>
  public class BeforeDataEditArg : Slave1NArgBase
  {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public BeforeDataEditArg()
    {
    }

    /// <summary>
    /// Nome della proprietà da editare
    /// </summary>
    public string Property { get; set; }

    public TextItem CancelMessage { get; set; }
  }

  /// <summary>
  /// Informazioni utili per capire se annullare la fase di cancellazione di un record di dati tramite griglia.
  /// </summary>
  public class BeforeDeleteArg : Slave1NArgBase
  {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public BeforeDeleteArg()
    {
    }

    public TextItem CancelMessage { get; set; }
  }

  /// <summary>
  /// Passed to AfterDelete callbacks; it adds nothing to the base data.
  /// </summary>
  public class AfterDeleteArg : Slave1NArgBase
  {
  }

  /// <summary>
  /// Informazioni utili per raccogliere informazioni sullo slave attivo.
  /// </summary>
  public class CurrentPositionArg : Slave1NArgBase
  {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public CurrentPositionArg()
    {
    }
  }
}
