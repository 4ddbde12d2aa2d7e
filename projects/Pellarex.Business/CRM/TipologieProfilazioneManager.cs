/*
 * Manages the profiling-type card. It creates the card server command at initialisation and adds
 * no behaviour of its own beyond the base load.
 */
namespace Pellarex.CRM
{
  using Pellarex.EstroAF;

  public class TipologieProfilazioneManager : UIManagerBase
  {
    protected CardCommand mServerCommand;

    public TipologieProfilazioneEntity Entity
    {
      get { return this.mEntity as TipologieProfilazioneEntity; }
    }

    public TipologieProfilazioneManager()
    {
    }

    public override void OnInit()
    {
      this.mServerCommand = this.CreateCommand<CardCommand>();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
    }
  }
}
