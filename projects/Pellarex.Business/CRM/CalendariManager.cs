/*
 * Calendar card manager: OnInit creates the server command, and loading data adds nothing to the
 * base behaviour.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.CRM
{
  public class CalendariManager : UIManagerBase
  {
    protected CardCommand mServerCommand;

    public CalendariManager()
    {
    }

    public CalendariEntity Entity => this.mEntity as CalendariEntity;

    public override void OnInit() => this.mServerCommand = this.CreateCommand<CardCommand>();

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
    }
  }
}
