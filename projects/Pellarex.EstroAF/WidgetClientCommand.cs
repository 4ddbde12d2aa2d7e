using System;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Extends ClientCommand with commands to start processes and compose mail, using the same
    /// invoker.
    /// </summary>
    public class WidgetClientCommand : ClientCommand
    {
        internal WidgetClientCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

        /// <summary>
        /// Avvia un processo
        /// </summary>
        /// <param name="process"></param>
        /// <param name="processArguments"></param>
        public void StartProcess(String process, String processArguments = null)
        {
            // processArguments is sent even when it is null, so Params always has two slots.
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "StartProcess",
                    Params = new object[] { process, processArguments }
                }
            );
        }

        /// <summary>
        /// Apre una finestra di composizione di un email
        /// </summary>
        /// <param name="eMailAddress">Indirizzo di destinazione dell'email</param>
        public void SendMail(String eMailAddress)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "SendMail",
                    Params = new object[] { eMailAddress }
                }
            );
        }
    }
}
