namespace Pellarex.EstroAF
{
    /// <summary>
    /// Values follow declaration order, starting at zero with OpenState.
    /// </summary>
    public enum WizardOperation
    {
        OpenState,
        SaveState,
        FirstState,
        NextState,
        PreviousState,
        LastState,
    }
}
