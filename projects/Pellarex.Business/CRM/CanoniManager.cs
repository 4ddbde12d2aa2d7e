/*
 * Fee card manager: OnInit creates the server command and points the service lookup at the
 * services view. After each load, the used-fee control's editability is set from the entity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.CRM
{
  public class CanoniManager : UIManagerBase
  {
    protected CardCommand mServerCommand;

    public CanoniManager()
    {
    }

    public CanoniEntity Entity => this.mEntity as CanoniEntity;

    public CodeControlDescriptor Servizio { get; protected set; }

    public ControlDescriptor CanoneUtilizzato { get; protected set; }

    public override void OnInit()
    {
      this.mServerCommand = this.CreateCommand<CardCommand>();
      this.Servizio.ViewName = "AnagraficaServizi";
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // A fee already marked used can no longer be changed on this card. An unused one stays
      // editable.
      this.CanoneUtilizzato.IsReadOnly = this.Entity.CanoneUtilizzato;
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);
    }
  }
}
