using System;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.ControlBehaviours.Core
{
    /// <summary>
    /// Contiene i comandi di base utilizzabili da tutti i controlli.
    /// </summary>
    public class ControlCommandBase : IDisposable
    {
        /// <summary>
        /// Protected and mutable: derived commands call through this invoker, and Dispose clears
        /// it.
        /// </summary>
        protected UICommandInvoker mCommandInvoker;

        internal ControlCommandBase(UICommandInvoker commandInvoker)
        {
            mCommandInvoker = commandInvoker;
        }

        /// <summary>
        /// Visualizza la finestra con il messaggio di attenzione.
        /// </summary>
        /// <param name="title">Titolo del messaggio.</param>
        /// <param name="messages">Messaggi.</param>
        public void ShowMessage(TextItem title, MessageList messages)
        {
            // CtrlShowUserMessage6 and CtrlShowUserMessage1 differ only by suffix but carry
            // different parameters: a title with a message list here, a single exception below.
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlShowUserMessage6",
                Params = new Object[] { title, messages }
            });
        }

        /// <summary>
        /// Visualizza la finestra con il messaggio di attenzione dello la eccezione specificata.
        /// </summary>
        /// <param name="ex"></param>
        public void ShowMessage(Exception ex)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlShowUserMessage1",
                Params = new Object[] { ex }
            });
        }

        /// <summary>
        /// Verifica se uno shortcut è abilitato.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="modifiers"></param>
        /// <returns></returns>
        public Boolean IsWindowShortcut(String key, String modifiers)
        {
            // Unboxing: a null result throws NullReferenceException, and a non-Boolean result
            // throws InvalidCastException.
            return (Boolean)mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlIsWindowShortcut",
                Params = new Object[] { key, modifiers }
            });
        }

        /// <summary>
        /// Verifica se la window contenente il controllo è attiva.
        /// </summary>
        /// <returns></returns>
        public Boolean IsWindowActive()
        {
            // No Params are set; the key alone defines the request.
            return (Boolean)mCommandInvoker.Execute(new UICommand() { Key = "CtrlIsWindowActive" });
        }

        /// <summary>
        /// Richiede l'esecuzione di un'azione.
        /// </summary>
        /// <param name="action">Azione da eseguire.</param>
        /// <param name="row">Riga di riferimento.</param>
        /// <param name="callback">Callback alla fine dell'operazione.</param>
        public void ExecuteAction(String action, Object row, Action callback)
        {
            mCommandInvoker.Execute(new UICommand() { Key = "CtrlExecuteAction", Params = new Object[] { action, row, callback } });
        }

        /// <summary>
        /// Richiede l'esecuzione di un'azione con ciclo di rientro non standard
        /// </summary>        
        /// <param name="action">Azione da eseguire.</param>
        /// <param name="callback">Callback alla fine dell'operazione.</param>        
        public void ExecuteGridAction(String action, Action callback)
        {
            mCommandInvoker.Execute(new UICommand() { Key = "CtrlExecuteActionGrid", Params = new Object[] { action, callback } });
        }

        /// <summary>
        /// Same unboxing rule as IsWindowShortcut, so the handler must answer with a bool.
        /// </summary>
        public bool CanExecuteAction(string action)
        {
            return (bool)mCommandInvoker.Execute(new UICommand
            {
                Key = "CtrlCanExecuteAction",
                Params = new object[] { action }
            });
        }

        /// <summary>
        /// Ottiene la ContainerSettings del contesto grafico.
        /// </summary>
        /// <returns></returns>
        public ContainerSettings GetContainerSettings()
        {
            return (ContainerSettings)mCommandInvoker.Execute(new UICommand() { Key = "CtrlGetContainerSettings" });
        }

        /// <summary>
        /// Sposta il cursore sul primo controllo navigabile dell'area grafica corrente.
        /// </summary>
        /// <param name="shiftPressed">Se è stato premuto Shift</param>
        /// <returns>Se il cursore è stato spostato sul primo controllo.</returns>
        public Boolean SetFocusOnFirstElement(Boolean shiftPressed)
        {
            return (Boolean)mCommandInvoker.Execute(new UICommand() { Key = "CtrlSetFocusOnFirstElement", Params = new Object[] { shiftPressed } });
        }

        /// <summary>
        /// Esegue l'operazione di incolla avanzato
        /// </summary>
        /// <param name="json"></param>       
        public void AdvancedPasteOperation(string json)
        {
            mCommandInvoker.Execute(new UICommand
            {
                Key = "CtrlAdvancedPasteOperation",
                Params = new object[] { json }
            });
        }

        /// <summary>
        /// Explicit implementation, reachable only through IDisposable. After it runs, every member
        /// dereferences a null invoker and throws NullReferenceException.
        /// </summary>
        void IDisposable.Dispose()
        {
            mCommandInvoker = null;
        }

        /// <summary>
        /// Apre un nuovo messaggio di posta elettronica
        /// </summary>
        /// <param name="mail"></param>
        public void OpenMailComposer(string mail)
        {
            // The key is CtrlSendMail even though the method is OpenMailComposer; the key, not the
            // method name, selects the handler.
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlSendMail",
                Params = new object[] { mail }
            });
        }

        /// <summary>
        /// Verifica la correttezza dell'sql, restituendo in caso di errori la lista dei messaggi.
        /// </summary>
        /// <param name="sql">Sql.</param>
        /// <returns>Se sql è ok null, altrimenti i messaggi di errori.</returns>
        public MessageList VerifySql(String sql)
        {
            // Reference cast, so null passes through, and per the summary a null result means the
            // SQL is valid.
            return (MessageList)mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlVerifySql",
                Params = new object[] { sql }
            });
        }
    }
}
