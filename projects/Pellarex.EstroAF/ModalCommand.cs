using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del oggetto principale del metodo Modal
    /// </summary>
    /// <remarks>
    /// <para>ExecuteAction(string action, AbstractModalEntity entity), Esecuzione di una action di tipo modale</para>
    /// </remarks>
    public class ModalCommand : TempTableServerCommandBase
    {
        internal ModalCommand(UICommandInvoker invoker)
            : base(invoker)
        { }

        /// <summary>
        /// Esecuzione di una action di tipo modale
        /// </summary>
        /// <param name="action">Nome della action da eseguire</param>
        /// <param name="entity">Entità associata alla action</param>
        /// <returns>Risultato dell'esecuzione della action</returns>
        public ResultEntity ExecuteAction(string action, AbstractModalEntity entity)
        {
            // Same "ExecuteAction" key as the other command types, here carrying an
            // AbstractModalEntity. The Params order is action, then entity.
            return (ResultEntity)base.mCommandInvoker.Execute(new UICommand { Key = "ExecuteAction", Params = new object[] { action, entity } });
        }
    }
}
