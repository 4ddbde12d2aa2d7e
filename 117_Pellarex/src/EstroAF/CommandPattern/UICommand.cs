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
}
