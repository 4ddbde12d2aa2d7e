/*
 * Print actions for a report; Print, Export and CustomAction are hidden from IntelliSense, leaving
 * None and Preview listed.
 */
namespace Pellarex.EstroAF
{
    public enum PrintAction
    {
        None,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        Print,
        Preview,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        Export,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        CustomAction
    }
}
