// Stand-in for ICSharpCode.AvalonEdit.Document.OffsetChangeMappingType (AvalonEdit, not served by any
// package registry); the stand-in document keeps no anchors, so the value changes nothing.
namespace ICSharpCode.AvalonEdit.Document
{
    public enum OffsetChangeMappingType
    {
        Normal,
        RemoveAndInsert
    }
}
