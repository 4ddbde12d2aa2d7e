using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del oggetto principale del metodo Card
    /// </summary>
    /// <remarks>
    /// <para>home.RefreshEntity(), Forza il Refresh della Entity associata all'oggetto campo</para>
    /// </remarks>
    public class CardCommand : ServerCommandBase
    {
        internal CardCommand(Pellarex.EstroAF.CommandPattern.UICommandInvoker invoker)
            : base(invoker)
        { }

        /// <summary>
        /// Forza il Refresh della Entity associata all'oggetto campo
        /// </summary>
        public void Refresh()
        {
            // Sends the "RefreshEntity" key with no parameters. The invoker's result is discarded,
            // so Refresh reports nothing back to the caller.
            var com = new Pellarex.EstroAF.CommandPattern.UICommand();
            com.Key = "RefreshEntity";
            com.Params = null;
            
            mCommandInvoker.Execute(com);
            
        }
    }
}
