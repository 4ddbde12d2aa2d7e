using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// TempTable專用的ServerCommand
    /// </summary>
    public class TempTableServerCommandBase : ServerCommandBase
    {
        internal TempTableServerCommandBase(UICommandInvoker invoker)
            : base(invoker)
        {
        }
        /// <summary>
        /// 更新TempTable
        /// </summary>
        /// <param name="tempTable"></param>
        public void Refresh(TempTable tempTable)
        {
            mCommandInvoker.Execute(new UICommand() { Key = "TempTableRefresh", Params = new object[] { tempTable } });
        }

        /// <summary>
        /// 更新TempTable
        /// </summary>
        /// <param name="tempTable1N"></param>
        public void Refresh(TempTable1N tempTable1N)
        {
            // A TempTable1N refresh uses its own key and always passes RefreshOptions.MasterAndSlave. The
            // result is discarded.
            mCommandInvoker.Execute(new UICommand() { Key = "TempTable1NRefresh", Params = new object[] { tempTable1N, RefreshOptions.MasterAndSlave } });
        }

        /// <summary>
        /// 選取所有
        /// </summary>
        /// <param name="tempTable"></param>
        public void SelectAll(TempTable tempTable)
        {
            // SelectAll and UnselectAll share one key. Only the trailing flag, true or false,
            // tells them apart on the server.
            mCommandInvoker.Execute(new UICommand() { Key = "TempTableSelectAll", Params = new object[] { tempTable, true } });
        }
        /// <summary>
        /// 取消選取所有
        /// </summary>
        /// <param name="tempTable"></param>
        public void UnselectAll(TempTable tempTable)
        {
            mCommandInvoker.Execute(new UICommand() { Key = "TempTableSelectAll", Params = new object[] { tempTable, false } });
        }
    }
}
