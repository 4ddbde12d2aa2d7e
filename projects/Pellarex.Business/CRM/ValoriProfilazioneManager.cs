/*
 * Manages the profiling-values card. The value field is always read-only, and grid rows pass a
 * check before they can be deleted.
 */
namespace Pellarex.CRM
{
  using Pellarex.EstroAF;

  public class ValoriProfilazioneManager : UIManagerBase
  {
    protected CardCommand mServerCommand;

    public ValoriProfilazioneEntity Entity
    {
      get { return this.mEntity as ValoriProfilazioneEntity; }
    }

    public ControlDescriptor ValoreProfilazione { get; protected set; }
    public GridControlDescriptor RigheValori {  get; protected set; }
    public ValoriProfilazioneManager()
    {
    }

    public override void OnInit()
    {
      this.mServerCommand = this.CreateCommand<CardCommand>();

      this.ValoreProfilazione.IsReadOnly = true;
      // Before each row deletion, the callback can cancel it by setting a message.
      this.RigheValori.BeforeDelete = this.RigheValori_BeforeDelete;
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
    }

    /// <summary>
    /// Blocks deleting the row whose Valore is 1 by setting a cancel message that carries that
    /// value. All other rows delete normally.
    /// </summary>
    private void RigheValori_BeforeDelete(BeforeDeleteArg arg)
    {
      RigaValoriProfilazione item = arg.CurrentItem as RigaValoriProfilazione;
      if (item.Valore == 1)
      {
        arg.CancelMessage = new TextItem("Impossibile cancellare la riga {0}", -1, item.Valore.ToString());
      }
    }
  }
}
