/*
 * Fills an AvalonEdit completion list for the script editor from two sources. One is entity
 * properties, offered after 'Entity' or 'Entity.<name>' is typed, with names coming from
 * ScriptPanelHelper.SubEntityProperties. The other is snippets whose search key starts with the
 * typed text. The snippet path always clears the list first. The entity path clears and refills it
 * only when a matching item exists; otherwise the list is left untouched.
 */
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.EstroAF.ScriptEditor
{
    public static class CompletionHelper
    {
        public static void FillCompletionData(string text,
            IList<ICompletionData> data,
            IEnumerable<EntityPropertyItem> entityPropertyItems,
            Dictionary<string, Type> entityTypeDictionary,
            List<string> propertyToIgnore)
        {
            // Drops the final character, so 'Entity.' becomes 'Entity' and 'Entity.Order.' becomes
            // 'Entity.Order'. The text must not be empty, or Substring throws.
            string editText = text.Substring(0, text.Length - 1);

            if (editText == "Entity")
            {
                var entPropItem = entityPropertyItems.Where(item => item.Name == "<Entità>").FirstOrDefault();
                if (entPropItem != null)
                {
                    // The root item '<Entità>' lists its own sub-properties and, as extra names,
                    // every other entity item's name.
                    FillCompletitionData(data, entityTypeDictionary, entPropItem, entityPropertyItems.Where(item => item != entPropItem).Select(item => item.Name).ToList(), propertyToIgnore);
                }
            } else if (editText.StartsWith("Entity."))
            {
                // Skips the 7 characters of 'Entity.', so 'Entity.Order' looks up the item named
                // 'Order' and 'Entity.A.B' looks up 'A.B'.
                editText = editText.Substring(7);
                var entPropItem = entityPropertyItems.Where(item => item.Name == editText).FirstOrDefault();
                if (entPropItem!=null)
                {
                    FillCompletitionData(data, entityTypeDictionary, entPropItem, null,propertyToIgnore);
                }
            }



        }

        private static void FillCompletitionData(IList<ICompletionData> data, Dictionary<string, Type> entityTypeDictionary, EntityPropertyItem childPropItem, List<string> includeSubEntityProperties=null,List<string> properyToIgnore=null)
        {
            data.Clear();
            foreach (var completionSubItem in ScriptPanelHelper.SubEntityProperties(childPropItem, entityTypeDictionary, includeSubEntityProperties, properyToIgnore))
            {
                string propName = completionSubItem.Name;
                data.Add(new ScriptCompletionData(propName, $"Proprietà {propName}"));
            }
        }

        /// <summary>
        /// Matches by prefix without regard to case, using SearchText, or Snippet when SearchText
        /// is null. For example, the value 'fo' matches a snippet 'For @ To'. Each match is marked
        /// to replace the whole word at the caret when it is inserted.
        /// </summary>
        public static void FillCompletionData(string value, IList<ICompletionData> data, List<SnippetItem> snippetItems)
        {
            data.Clear();
            foreach (var item in snippetItems.Where(snippet => (snippet.SearchText??snippet.Snippet).ToLower().StartsWith(value.ToLower())))
            {
                data.Add(new ScriptCompletionData(item.Snippet, item.Description, item.Tooltip) { ReplaceAllText = true });
            }
        }
    }
}
