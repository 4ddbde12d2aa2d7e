/*
 * Runs a modal dialog for saving inventory state. Init creates a modal command. On Ok the entity
 * is stored as its own Result, so whoever reads Result gets the edited entity.
 */
namespace Pellarex.Magazzino
{
  using EstroAF;

  public class SaveStateInvManager : UIManagerBase
  {
    protected ModalCommand mServerCommand;

    public SaveStateInvManager()
      : base()
    {
    }

    public SaveStateInvEntity Entity
    {
      get { return this.mEntity as SaveStateInvEntity; }
    }

    public override void OnInit()
    {
      base.OnInit();
      this.mServerCommand = this.CreateCommand<ModalCommand>();
    }

    protected override void OnAction(string action)
    {
      // The base handling runs first for every action, and only Ok adds anything here.
      base.OnAction(action);

      switch (action)
      {
        case "Ok":
          this.Entity.Result = this.Entity;
          break;
      }
    }
  }
}
