// Stand-in for ICSharpCode.AvalonEdit.Document.ISegment (AvalonEdit, not served by any package registry).
namespace ICSharpCode.AvalonEdit.Document
{
    public interface ISegment
    {
        int Offset { get; }

        int Length { get; }

        int EndOffset { get; }
    }
}
