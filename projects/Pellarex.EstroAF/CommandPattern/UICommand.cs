namespace Pellarex.EstroAF.CommandPattern
{
    /// <summary>
    /// Key, Params and Processed are all settable, so both sender and receiver can change them.
    /// </summary>
    public interface IUICommand
    {
        string Key { get; set; }
        object[] Params { get; set; }
        bool Processed { get; set; }
    }

    public interface IUICommandReceiver
    {
        object Execute(IUICommand command);
    }

    /// <summary>
    /// Comando UI: la Key identifica il comando, Params ne porta gli argomenti nell'ordine atteso dal ricevente.
    /// </summary>
    public class UICommand : IUICommand
    {
        public string Key { get; set; }
        public object[] Params { get; set; }
        public bool Processed { get; set; }
    }
}
