using System.Collections.Generic;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours.Core;
using System.Windows.Input;

namespace Pellarex.EstroAF.ControlBehaviours
{
    /// <summary>
    /// Comando specifico della gestione di un controllo TreeView.
    /// 
    /// La visibilità dell'istanza è 'Internal' perchè viene creata esclusivamente dal behaviour
    /// di gestione (TreeViewBehaviour).
    /// </summary>
    public class TreeViewCommand : ControlCommandBase
    {
        /// <summary>
        /// Inizializza una nuova istanza della classe.
        /// </summary>
        /// <param name="invoker">Invoker da utilizzare per le richieste di esecuzione comandi.</param>
        internal TreeViewCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

        /// <summary>
        /// Verifica se vi è un'azione che permetta l'utilizzo del controllo
        /// </summary>
        public object QueryAllowAction()
        {
            // Params is null; the result is returned untyped, and callers interpret it.
            return this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlQueryAllowAction",
                Params = null
            });
        }

        /// <summary>
        /// Consente di dichiarare le action in uso
        /// </summary>
        public void DeclareActions(IEnumerable<string> actions)
        {
            // The sequence is passed as given, not copied here; a lazy enumerable is evaluated
            // whenever the handler enumerates it.
            this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlDeclareActions",
                Params = new object[] { actions }
            });
        }

        /// <summary>
        /// Richiede di chiudere la window passata come argomento.
        /// </summary>
        public void CloseWindow()
        {
            // Params is a one-element array whose only entry is null; no window reference is
            // passed from here.
            this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlCloseWindow",
                Params = new object[1]
            });
        }

		/// <summary>
		/// Registra l'action nella window e restitusice l'associato ICommand
		/// </summary>
		public ICommand RegisterAction(string actionName)
        {
            // With "as", a handler result that is not an ICommand yields null instead of an
            // exception; callers must check for null.
            return this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlRegisterAction",
                Params = new object[] { actionName }
            }) as ICommand;
        }
    }
}
