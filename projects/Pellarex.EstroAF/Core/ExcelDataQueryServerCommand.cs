/*
 * Sends a named action and its ExcelDataQueryEntity through the invoker held by the base class
 * under the key "ExecuteAction". It casts whatever comes back to ResultEntity, which throws
 * InvalidCastException for any other result type.
 */
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// 接受執行全域函數的結果並回傳值
    /// </summary>
    public class ExcelDataQueryServerCommand : ServerCommandBase
    {
        internal ExcelDataQueryServerCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

        /// <summary>
        /// ExecuteAction
        /// </summary>
        /// <param name="actionName"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ResultEntity ExecuteAction(string actionName, ExcelDataQueryEntity entity)
        {
            return (ResultEntity)mCommandInvoker.Execute(new UICommand() { Key = "ExecuteAction", Params = new object[] { actionName, entity } });
        }
    }
}
