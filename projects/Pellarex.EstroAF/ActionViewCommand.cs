using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del oggetto principale del metodo ActionView
    /// </summary>
    /// <remarks>
    /// <para>ExecuteAction(string actionName, AbstractActionViewEntity entity), Esecuzione di una action di tipo ActionView</para>
    /// </remarks>
    public class ActionViewCommand : TempTableServerCommandBase
    {
        internal ActionViewCommand(UICommandInvoker invoker)
            : base(invoker)
        { }

        /// <summary>
        /// Esecuzione di una action di tipo ActionView
        /// </summary>
        /// <param name="actionName">Nome della action ActionView da eseguire</param>
        /// <param name="entity">Entità della ActionView</param>
        /// <returns>Risultato dell'esecuzione della action</returns>
        public ResultEntity ExecuteAction(string actionName, AbstractActionViewEntity entity)
        {
            // The Params order must stay actionName, then entity. A non-null result of another
            // type throws InvalidCastException, and a null result is passed through.
            return (ResultEntity)base.mCommandInvoker.Execute(new UICommand { Key = "ExecuteAction", Params = new object[] { actionName, entity } });
        }
    }
}
