/*
 * Operations a wizard can be asked to perform, covering state navigation from open and save to
 * first, next, previous and last, record actions such as insert, update, delete and copy, and
 * confirm or close.
 */
namespace Pellarex.EstroAF
{
    public enum WizardOperation
    {
        OpenState,
        SaveState,
        FirstState,
        NextState,
        PreviousState,
        LastState,
        Go,
        Automatic,
        Move,
        TypedQuery,
        Add,
        Copy,
        Post,
        Ok,
        OkList,
        Simulate,
        RequestChange,
        Insert,
        Update,
        To,
        GoToButton,
        Delete,
        Edit,
        Execute,
        Read,
        Refresh,
        Coming,
        Close,
        Apply,
        Confirm,
        Modify,
        New,
        Again
    }
}
