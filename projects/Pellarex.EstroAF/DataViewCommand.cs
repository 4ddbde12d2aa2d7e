using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del oggetto principale del metodo DataView
    /// </summary>
    /// <remarks>
    /// <para>void ExecuteActionAsync(string action, AbstractDataViewEntity entity, Action&lt;ResultEntity&gt; endActionCallback), Esecuzione asincrona di una action di tipo DataView</para>
    /// <para>ResultEntity ExecuteAction(string action, AbstractDataViewEntity entity), Esecuzione di una action di tipo DataView</para>
    /// </remarks>
    public class DataViewCommand : TempTableServerCommandBase
    {
        internal DataViewCommand(UICommandInvoker invoker)
            : base(invoker)
        { }

        /// <summary>
        /// Esecuzione di una action di tipo DataView
        /// </summary>
        /// <param name="action">Nome della action DataView da eseguire</param>
        /// <param name="entity">Entità della DataView</param>
        /// <returns>Risultato dell'esecuzione della action</returns>
        public ResultEntity ExecuteAction(string action, AbstractDataViewEntity entity)
        {
            // Blocking form: the value returned by Execute is cast to ResultEntity, and any other
            // non-null type throws InvalidCastException.
            return (ResultEntity)base.mCommandInvoker.Execute(new UICommand { Key = "ExecuteAction", Params = new object[] { action, entity } });
        }

        /// <summary>
        /// Esecuzione asincrona di una action di tipo DataView
        /// </summary>
        /// <param name="actionName">Nome della action da eseguire</param>
        /// <param name="entity">Entità associata alla DataView</param>
        /// <param name="endActionCallback">Callback di fine esecuzione</param>
        public void ExecuteActionAsync(string actionName, AbstractDataViewEntity entity, Action<ResultEntity> endActionCallback)
        {
            // Uses its own key and passes the callback as the third parameter. Execute's return
            // value is ignored, so the result reaches the caller only through endActionCallback.
            base.mCommandInvoker.Execute(new UICommand { Key = "ExecuteActionAsync", Params = new object[] { actionName, entity, endActionCallback } });
        }
    }
}
