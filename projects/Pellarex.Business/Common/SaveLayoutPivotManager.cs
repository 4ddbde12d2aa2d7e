/*
 * Runs the "Ok" action through a modal command against the entity, stores the returned result on
 * the entity, then hands every action to base handling.
 */
using Pellarex.EstroAF;

namespace Pellarex.Common
{
   public class SaveLayoutPivotManager : Pellarex.EstroAF.UIManagerBase
   {

      private Pellarex.EstroAF.ModalCommand mServerCommand;
      public SaveLayoutPivotEntity Entity
      {
         get { return (SaveLayoutPivotEntity)mEntity; }
      }


      public SaveLayoutPivotManager()
      {
      }
      public override void OnInit()
      {
         base.OnInit();
         // OnAction relies on this command, so OnInit must run before any "Ok" action.
         mServerCommand = CreateCommand<Pellarex.EstroAF.ModalCommand>();
      }

      protected override void OnAction(string action)
      {
         if (action == "Ok")
         {
            ResultEntity result = mServerCommand.ExecuteAction(action, Entity);
            Entity.Result = result;
         }
         // Runs for every action, and for "Ok" only after the result is stored.
         base.OnAction(action);
      }

   }
}
