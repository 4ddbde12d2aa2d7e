using System.Collections.Generic;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Definizione container utilizzato nelle finestre modali
    /// </summary>
    public class XAMLEntryForModal
    {
        /// <summary>
        /// All collections start empty rather than null, so callers can add items directly.
        /// </summary>
        public XAMLEntryForModal()
        {
            this.DynamicContainers = new EnumCollection<DynamicContentItem>();
            this.RibbonActions = new List<CommandDescriptor>();
            this.Shortcuts = new List<ShortcutDescriptor>();           
        }

        public EnumCollection<DynamicContentItem> DynamicContainers { get; set; }


        /// <summary>
        /// Comandi personalizzati utilizzati dalle form modali
        /// (es: Step1 - Step2 - Step 3 )
        /// </summary>
        public List<CommandDescriptor> RibbonActions { get; set; }

        /// <summary>
        /// Shortcut personalizzati
        /// </summary>
        public List<ShortcutDescriptor> Shortcuts { get; set; }
    }
}
