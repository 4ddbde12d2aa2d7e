/*
 * Settings for the Excel data query window that add one string value, ExportInSetting, to the XML
 * the base WindowSettings writes and reads back.
 */
using System.Xml.Linq;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public class ExcelDataQuerySettings : WindowSettings
    {
        public string ExportInSetting { get; set; }
        protected override void OnSerialize(XElement element)
        {
            element.Add(new XElement("ExportInSetting", this.ExportInSetting));
        }

        protected override void OnDeserialize(XElement element)
        {
            var node = element.Element("ExportInSetting");
            // A missing element leaves the current value unchanged.
            if (node != null)
            {
                this.ExportInSetting = node.Value;
            }
        }
    }
}
