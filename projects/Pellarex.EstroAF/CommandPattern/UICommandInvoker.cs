namespace Pellarex.EstroAF.CommandPattern
{
    /// <summary>
    /// Invia i comandi UI al ricevente per cui è stato creato e ne restituisce il risultato.
    /// </summary>
    public class UICommandInvoker
    {
        private readonly IUICommandReceiver mReceiver;

        internal UICommandInvoker(IUICommandReceiver receiver)
        {
            mReceiver = receiver;
        }

        /// <summary>
        /// Esegue il comando sul ricevente; il valore restituito è quello del ricevente.
        /// </summary>
        public object Execute(IUICommand command)
        {
            return mReceiver.Execute(command);
        }
    }
}
