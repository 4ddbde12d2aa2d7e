/*
 * Three enumerations: CardAction names the operations a card can request, from record edits and
 * templates to navigation, memos and printing; CardEntityState names the condition of a card's
 * entity; FilterMode has two members.
 */
namespace Pellarex.EstroAF
{
    /// <summary>
    /// Values follow declaration order, so inserting a member shifts every later number.
    /// </summary>
    public enum CardAction
    {
        None,
        Insert,
        Modify,
        Delete,
        Save,
        Cancel,
        CustomAction,
        SelectTemplate,
        SaveTemplate,
        DeleteTemplate,
        Search,
        Duplicate,
        Print,
        Next,
        Previous,
        Refresh,
        OpenMemo,
        CardNavigate,
        OpenRecentItem,
        SaveMemo,
        CancelMemo,
        InsertModel,
        MakeDefaultTemplate,
        QuickPrint,
        ScriptEditor,
        /// <summary>
        /// PublicNotes is last, at 25, so new members appended after it leave every earlier value
        /// unchanged.
        /// </summary>
        PublicNotes        
    }

    /// <summary>
    /// None is zero and the default.
    /// </summary>
    public enum CardEntityState
    {
        None,
        Added,
        Modified,
        Deleted,
        Regenerated,
        Duplicate,
        Copy,
        DuplicateNumber,
        Draft,
        NewFromTemplate,
        Detail,
        ImportedFromWeb,
        Repaired,
        QUASISAVED,
        Reopen,
        StepByStep,
        UpdatedStatic,
        UpdatedTemplate,
        Valid
    }
  
    /// <summary>
    /// Extended is zero, so an unset FilterMode reads as Extended.
    /// </summary>
    public enum FilterMode
    {
        Extended,
        All
    }
}
