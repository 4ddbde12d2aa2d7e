/*
 * Gives a dashboard control its operations by passing each call, with its callback, to a
 * DashboardCommand built over the behaviour's CommandReceiver. Results come back only through the
 * callbacks, since none of the methods return a value. OpenCardOrActiveCard takes no callback. The
 * Command property and CreateControlCommand must agree on the command type for any call to work.
 */
using System;
using System.Data;
using Pellarex.EstroAF.ControlBehaviours.Command;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class DashboardBehaviour : GenericBehaviour
    {
        private DashboardPartConfig mConfig;

        #region IControlBehaviour implementation

        /// <summary>
        /// Relies on CreateControlCommand having produced a DashboardCommand; any other command
        /// type makes this cast throw on the first call.
        /// </summary>
        protected DashboardCommand Command
        {
            get { return (DashboardCommand)base.Command; }
        }

        /// <summary>
        /// The command's invoker is created from the CommandReceiver the behaviour holds at this
        /// point.
        /// </summary>
        protected override Core.ControlCommandBase CreateControlCommand()
        {
            return new DashboardCommand(CommandPattern.UICommandInvokerFactory.Create(CommandReceiver));
        }

        public DashboardPartConfig Config
        {
            get { return mConfig; }
        }

        #endregion IControlBehaviour implementation

        /// <summary>
        /// carica i dati previa "localizzazione" degli stessi sul manager che li deve gestire (partName)
        /// </summary>
        #region DashboardBehaviour member 

        public void LoadData(string partName, DataParameters parameters, Action<DataTable, object> callback)
        {
            Command.LoadData(partName, parameters, callback);
        }

        public void LoadDetail(string partName, DataTable selectedItem, Action<IPagerSource> callback)
        {
            Command.LoadDetail(partName, selectedItem, callback);
        }

        public void ShowMessage(TextItem message, UserMessageButton buttons, Action<UserMessageResult> callback)
        {
            Command.ShowUserMessage(message, buttons, callback);
        }

         public void CreateDashboard(Action<DashboardConfig> callback)
        {
            Command.CreateDashboard(callback);
        }

        /// <summary>
        /// The previous part configuration goes along with the dashboard; the callback receives the
        /// resulting part configuration.
        /// </summary>
        public void AddPart(DashboardConfig dashboardConfig, DashboardPartConfig oldPartConfig, Action<DashboardPartConfig> callback)
        {
            Command.AddPart(dashboardConfig, oldPartConfig, callback);
        }

        /// <summary>
        /// The part is named by string, and the callback takes no arguments, so it only signals
        /// completion.
        /// </summary>
        public void RemovePart(DashboardConfig dashboardConfig, string partName, Action callback)
        {
            Command.RemovePart(dashboardConfig, partName, callback);
        }

        /// <summary>
        /// The dashboard is named by id here, and the callback receives a boolean result.
        /// </summary>
        public void RemoveDashboard(int idDashboard, Action<bool> callback)
        {
            Command.RemoveDashboard(idDashboard, callback);
        }

        #endregion DashboardBehaviour member

        #region DashboardMember non pagati


        /// <summary>
        /// The callback receives filter parameters together with a string for the named part.
        /// </summary>
        public void SelectPartFilter(string partName, Action<DataParameters, string> callback)
        {
            Command.SelectPartFilter(partName, callback);
        }

        public void RenameDashboard(DashboardConfig config, Action<string> callback)
        {
            Command.RenameDashboard(config, callback);
        }

        public void OpenCardOrActiveCard(string itemName, object pkValue)
        {
            Command.OpenCardOrActiveCard(itemName, pkValue);
        }
        #endregion
    }
}
