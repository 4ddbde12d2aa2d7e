/*
 * Shows the revisions returned by the "RevisioniDistintaBase" server action. When the user picks
 * one, it copies that row's keys into the entity, runs "Import" and stores the resulting
 * ResultEntity in Entity.Result.
 */
using System.Data;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Services;
using Pellarex.Common;

namespace Pellarex.DistintaBase
{
    public class ImportaRevisioneManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
        public ListViewControlDescriptor Revisioni { get; protected set; }

        public ImportaRevisioneEntity Entity
        {
            get { return (ImportaRevisioneEntity)mEntity; }
        }

        public ImportaRevisioneManager()
        {

        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
            Revisioni.UserSelect = Revisioni_UserSelect;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            var resultRevisioni = mServerCommand.ExecuteAction("RevisioniDistintaBase", Entity);
            // The cast assumes the action's Data holds the list under the same
            // "RevisioniDistintaBase" key.
            Entity.Revisioni = (AbstractPagedData)resultRevisioni.Data["RevisioniDistintaBase"];
        }

        private void Revisioni_UserSelect(UserSelectArg arg)
        {
            // chiudere la finestra
            arg.CloseWindow = true;

            if (arg.CurrentItem != null)
            {
                // The selected item is expected to be a DataRow whose IdDistinta and IdRevisione
                // columns hold int values.
                DataRow revisione = (DataRow)arg.CurrentItem;

                Entity.IdDistinta = revisione.Field<int>("IdDistinta");
                Entity.CodiceDistinta = revisione.Field<string>("CodDistinta");
                Entity.IdRevisione = revisione.Field<int>("IdRevisione");

                ResultEntity result = mServerCommand.ExecuteAction("Import", Entity);

                Entity.Result = result;
            }
        }
    }
}
