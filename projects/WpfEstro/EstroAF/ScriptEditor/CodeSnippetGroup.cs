/*
 * Data classes for a grouped and nested list of code snippets. Each item holds the text to insert,
 * an optional search key, help text and a flag for tree expansion.
 */
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.ScriptEditor
{
    public class SnippetGroup
    {
        public string Description { get; set; }
        public IEnumerable<SnippetItem> Snippets { get; set; }
        public bool IsExpanded { get; set; }
    }

    public class SnippetItem 
    {
        public string Description { get; set; }
        public List<SnippetItem> Children { get; set; } = new List<SnippetItem>();

        public string Snippet { get; set; }

        public string SearchText { get; set; }
        public bool CreateFuncOrSub { get; set; }
        public string Help { get; set; }

        /// <summary>
        /// Builds the tooltip from the snippet text, adds the help on a new line when help is
        /// non-empty, and removes every '@'. ScriptCompletionData uses '@' to mark where the caret
        /// goes after insertion, so it is hidden here.
        /// </summary>
        public string Tooltip { get
            {
                var comment = Snippet;
                if (!string.IsNullOrEmpty(Help))
                {
                    comment += Environment.NewLine + Help;
                }
                return comment.Replace("@", "");
            } }
        public bool IsExpanded { get; set; }
    }
}
