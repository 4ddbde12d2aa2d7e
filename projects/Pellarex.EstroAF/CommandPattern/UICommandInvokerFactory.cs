namespace Pellarex.EstroAF.CommandPattern
{
    /// <summary>
    /// Crea l'invoker dei comandi UI legato a un ricevente.
    /// </summary>
    public static class UICommandInvokerFactory
    {
        public static UICommandInvoker Create(IUICommandReceiver receiver)
        {
            return new UICommandInvoker(receiver);
        }
    }
}
