/*
 * Drives a modal about duplicate leads. Ok first sends the entity to the server action
 * AggiornaTemporaneaLeadsDuplicati. Both Ok and Cancel then copy IgnoraDuplicazione into Result.
 */
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
  public class LeadsDuplicatiManager : UIManagerBase
  {
    #region Properties

    public LeadsDuplicatiEntity Entity => (LeadsDuplicatiEntity)mEntity;

    protected ModalCommand mServerCommand;

    #endregion Properties

    #region Costruttori

    public LeadsDuplicatiManager() : base()
    {
    }

    #endregion Costruttori

    #region Eventi

    public override void OnInit()
    {
      mServerCommand = CreateCommand<ModalCommand>();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
    }

    protected override void OnAction(string action)
    {
      base.OnAction(action);
      switch (action)
      {
        case "Ok":
          mServerCommand.ExecuteAction("AggiornaTemporaneaLeadsDuplicati", Entity);
          // Result is set after the server call returns, so it takes IgnoraDuplicazione as it
          // stands at that point.
          Entity.Result = Entity.IgnoraDuplicazione;
          break;
        case "Cancel":
          Entity.Result = Entity.IgnoraDuplicazione;
          break;
      }
    }
    #endregion Eventi

  }

}
