/*
 * Completion entry for the AvalonEdit script editor with three ways of inserting. By default it
 * replaces the completion segment with Text. With ReplaceAllText it replaces the whole word under
 * the caret and uses an '@' in Text as the caret mark. With ReplaceSiblingText set it removes the
 * comma-delimited word after the segment before inserting. Content is what the list displays and
 * can differ from the inserted Text.
 */
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media;

namespace Pellarex.EstroAF.ScriptEditor
{
    public class ScriptCompletionData : ICompletionData
    {
        private string mDescription;
        private string mContent;

        /// <summary>
        /// Content defaults to the inserted text.
        /// </summary>
        public ScriptCompletionData(string text, string description)
        {
            this.Text = text;
            this.mContent = text;
            this.mDescription = description;
        }

        public ScriptCompletionData(string text, string content, string description)
        {
            this.Text = text;
            this.mContent = content;
            this.mDescription = description;
        }

        public ImageSource Image
        {
            get { return null; }
        }

        public string Text { get; private set; }

        public object Content
        {
            get { return mContent; }
        }

        public object Description
        {
            get { return mDescription; }
        }

        public double Priority
        {
            get { return 0; }
        }

        public bool ReplaceAllText { get; set; } = false;

        public string ReplaceSiblingText { get; set; }

        public void Complete(TextArea textArea, ISegment completionSegment,
            EventArgs insertionRequestEventArgs)
        {
            // ReplaceAllText wins when both modes are set.
            if (ReplaceAllText)
            {
                CompleteAndReplaceAllText(textArea, completionSegment);
                return;
            }
            if (!string.IsNullOrEmpty(ReplaceSiblingText))
            {
                CompleteAndReplateSiblingText(textArea, completionSegment);
                return;
            }
            textArea.Document.Replace(completionSegment, Text);
        }

        private void CompleteAndReplateSiblingText(TextArea textArea, ISegment completionSegment)
        {
            DocumentLine documentLine = textArea.Document.GetLineByOffset(completionSegment.Offset);

            // Reads from one character before the segment to the end of the line. The pattern is
            // anchored, so it matches only when that character is a comma followed by optional
            // whitespace, a word, optional whitespace and another comma.
            Match m = Regex.Match(textArea.Document.GetText(completionSegment.Offset - 1, documentLine.EndOffset - completionSegment.Offset + 1), @"^,(?<pre>\s*)(?<middle>\w+)(?<post>\s*),", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                // Rebuilds the matched text with spaces in place of whitespace only to get its
                // length, which is two commas plus the lengths of pre, middle and post.
                string regexString = $@",{"".PadRight(m.Groups["pre"].Length, ' ')}{m.Groups["middle"].Value}{"".PadRight(m.Groups["post"].Length)},";
                int ind = completionSegment.Offset - 1 + m.Index;
                // Replaces everything from the leading comma up to, but not including, the
                // trailing comma with one comma. For example, ', bb ,' has its first 5 characters
                // replaced and becomes ',,'.
                textArea.Document.Replace(ind, regexString.Length - 1, ",");
                textArea.Document.Replace(completionSegment, Text);
                textArea.Caret.Offset++; 
            }
            else
            {
                // Without that comma pattern, the segment is simply replaced.
                textArea.Document.Replace(completionSegment, Text);

            }
        }

        private void CompleteAndReplaceAllText(TextArea textArea, ISegment completionSegment)
        {
            int offset = completionSegment.Offset;
            // With an empty segment, Text is inserted at the caret and no word is removed.
            if (completionSegment.Length == 0)
            {
                textArea.Document.Replace(offset, 0, Text, OffsetChangeMappingType.RemoveAndInsert);

            }
            else
            {
                string segmentText = textArea.Document.GetText(completionSegment);



                DocumentLine line = textArea.Document.GetLineByOffset(completionSegment.Offset);
                string lineText = textArea.Document.GetText(line);
                // Starts one past the segment start because the loop decrements before reading, so
                // the first character checked is the segment's own first character.
                int curOffset = completionSegment.Offset + 1;
                char c = '\0';
                do
                {
                    curOffset--;
                    c = textArea.Document.GetCharAt(curOffset);
                }
                while (char.IsLetterOrDigit(c) && curOffset > 0);

                // The whole run from offset 0 was alphanumeric, so replacing starts at the
                // document start.
                if (curOffset == 0 && char.IsLetterOrDigit(c))
                {
                    offset = 0;
                    textArea.Document.Replace(offset, completionSegment.EndOffset, Text, OffsetChangeMappingType.RemoveAndInsert);
                }
                else
                {
                    // Starts just after the non-alphanumeric character found. For 'x = fo' with
                    // segment 'fo' at 4, the scan stops at the space at 3 and replaces 2
                    // characters from offset 4.
                    offset = curOffset + 1;
                    if (Text == "Entity")
                    {
                        // For 'Entity' one character past the segment end is removed as well.
                        textArea.Document.Replace(offset, completionSegment.EndOffset - offset + 1, Text, OffsetChangeMappingType.RemoveAndInsert);
                    }
                    else
                    {
                        textArea.Document.Replace(offset, completionSegment.EndOffset - offset, Text, OffsetChangeMappingType.RemoveAndInsert);
                    }
                }
            }

            // Removes the first '@' in the inserted range and puts the caret there. For example,
            // 'If @ Then' inserted at 10 leaves the caret at 13. Without '@', the caret goes after
            // the inserted text.
            if (Text.Contains("@"))
            {
                offset = textArea.Document.IndexOf('@', offset, Text.Length);
                textArea.Document.Replace(offset, 1, "");
                textArea.Caret.Offset = offset;
            }
            else
            {
                textArea.Caret.Offset = offset + Text.Length;
            }

        }

    }
}
