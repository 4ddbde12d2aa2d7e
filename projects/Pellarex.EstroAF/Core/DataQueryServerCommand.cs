/*
 * Sends a named action and its DataQueryEntity to the command invoker supplied through the base
 * class, and returns the invoker's result as a ResultEntity.
 */
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// 接受執行全域函數的結果並回傳值
	/// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class DataQueryServerCommand : ServerCommandBase
	{
        internal DataQueryServerCommand(UICommandInvoker invoker) : base(invoker) { }

        /// <summary>
        /// ExecuteAction
        /// </summary>
        /// <param name="actionName"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ResultEntity ExecuteAction(string actionName, DataQueryEntity entity)
        {
            // The invoker receives key "ExecuteAction" with the action name first and the entity
            // second; a result of another type fails the cast with InvalidCastException.
            return (ResultEntity)mCommandInvoker.Execute(new UICommand() { Key = "ExecuteAction", Params = new object[] { actionName, entity } });
        }
	}
}
