// Part of the AvalonEdit stand-in (AvalonEdit, not served by any package registry): a plain
// offset and length range, as the completion window and the selection hand it on.
namespace ICSharpCode.AvalonEdit.Document
{
    class Segment : ISegment
    {
        public Segment(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public int Offset { get; private set; }

        public int Length { get; private set; }

        public int EndOffset
        {
            get { return Offset + Length; }
        }
    }
}
