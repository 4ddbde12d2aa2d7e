namespace Pellarex.EstroAF
{
    /// <summary>
    /// How an editor shows a property (RepresentationAttribute): a flags value as check boxes,
    /// a nested entity with its own properties inside the parent's editor.
    /// </summary>
    public enum RepresentationType
    {
        Checkbox,
        Embedded
    }
}
