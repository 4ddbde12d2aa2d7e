/*
 * Saves and loads card window settings as XML through the base class's serialize hooks. It writes
 * an optional nested HierarchicalWindow element and an ExecutePreviewOnReportOpen attribute.
 */
using System.Xml.Linq;
using System.Xml.XPath;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public class CardSettings : WindowSettings
    {

        public Core.HierarchicalWindowSettings HierarchicalWindow { get; set; }

        protected override void OnSerialize(XElement element)
        {
            // When the property is null, no child element is written, so loading leaves the
            // property as it was.
            if (HierarchicalWindow != null)
            {
                var xel = new XElement("HierarchicalWindow");
                HierarchicalWindow.Serialize(xel);
                element.Add(xel);
            }

            element.SafeSetAttrValue("ExecutePreviewOnReportOpen", ExecutePreviewOnReportOpen);
        }

        protected override void OnDeserialize(XElement element)
        {
            var xel = element.XPathSelectElement("HierarchicalWindow");
            if (xel != null)
            {
                // The property is replaced only after the child element has been read in full.
                HierarchicalWindowSettings ws = new HierarchicalWindowSettings();
                ws.Deserialize(xel);
                HierarchicalWindow = ws;
            }

            // The default of true passed here matches the property initializer.
            ExecutePreviewOnReportOpen = element.GetOptionalAttributeValue<bool>("ExecutePreviewOnReportOpen", true);
        }
        public bool ExecutePreviewOnReportOpen { get; set; } = true;
    }
}
