namespace Pellarex.Operativi
{
    /// <summary>
    /// Result of CommandHelper.CreateCommand: the causal found (null when none).
    /// </summary>
    public class CausaleCommand
    {
        public CausaleReference CausaleReference { get; set; }
    }
}
