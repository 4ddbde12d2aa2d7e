/*
 * Plain data holder for one script column, with settable properties only and no logic, so nothing
 * here checks that the names or enum values it holds are valid.
 */
using Pellarex.EstroAF.VBScript;

namespace Pellarex.EstroAF
{
    public class ScriptColumnsInfo
    {
        public string SlaveName { get; set; }
        public DataType DataType { get; set; }
        public string Property { get; set; }
        public string ControlDescriptorName { get; set; }
        public ScriptControlDescriptorType ControlType { get; set; }
        public string ViewName { get; set; }
        public string ItemName { get; set; }
        public string EnumName { get; set; }
        /// <summary>
        /// Order and TimeInputFormat start at -1, not 0, so code reading them sees -1 when nothing
        /// was assigned.
        /// </summary>
        public int Order { get; set; } = -1;
        public int TimeInputFormat { get; set; } = -1;
        public string FormatInfoName { get; set; }
        public bool IsMultiline { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Width has no initializer, so an unset width reads 0, not -1 like Order and
        /// TimeInputFormat.
        /// </summary>
        public int Width { get; set; }
    }
}
