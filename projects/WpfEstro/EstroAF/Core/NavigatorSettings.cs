/*
 * Saves and restores navigator state as attributes under the SelectionSettings and VisualSettings
 * children of an XML element. That state is the selected area, item and list type, whether the
 * menu is collapsed, and the window position. The two overrides plug into WindowSettings, which
 * supplies SelectedContainerName. OnSerialize creates SelectionSettings when it is absent, but it
 * only looks VisualSettings up, so that element must already exist. The two small classes at the
 * end are plain data holders with no behaviour.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows;

namespace Pellarex.EstroAF.Core
{
    public class NavigatorSettings: WindowSettings
    {
        public string Area { get; set; }

        public string Item { get; set; }

        public Double Left { get; set; }

        public Double Top { get; set; }

        public ListTypeEnum ListType { get; set; }

        public bool CollapsedMenu { get; set; }
        protected override void OnSerialize(XElement element)
        {
            XElement selectionSettings = element.XPathSelectElement("./SelectionSettings");

            if (selectionSettings == null)
            {
                selectionSettings = new XElement("SelectionSettings");
                element.Add(selectionSettings);
            }

            // SelectedContainerName is updated in place when the attribute already exists; null
            // strings here and below are written as empty strings.
            XAttribute attribute = selectionSettings.Attribute("SelectedContainerName");
            if (attribute == null)
            {
                attribute = new XAttribute("SelectedContainerName", SelectedContainerName == null ? string.Empty : SelectedContainerName);
                selectionSettings.Add(attribute);
            }
            else
                attribute.Value = SelectedContainerName == null ? string.Empty : SelectedContainerName;

            // Area, Item and ListType are always added as new attributes, unlike
            // SelectedContainerName above; ListType is written as its enum name.
            attribute = new XAttribute("Area", Area == null ? string.Empty : Area);
            selectionSettings.Add(attribute);

            attribute = new XAttribute("Item", Item == null ? string.Empty : Item);
            selectionSettings.Add(attribute);

            attribute = new XAttribute("ListType", ListType);
            selectionSettings.Add(attribute);

            XElement visualSettings = element.XPathSelectElement("./VisualSettings");

            attribute = new XAttribute("CollapsedMenu", CollapsedMenu);
            visualSettings.Add(attribute);

            // Position is rounded to whole numbers with Math.Round's default banker's rounding, so
            // 120.4 and 120.5 both become 120 while 121.5 becomes 122.
            attribute = new XAttribute("Left", Math.Round(Left,0));
            visualSettings.Add(attribute);

            attribute = new XAttribute("Top", Math.Round(Top, 0));
            visualSettings.Add(attribute);
        }

        protected override void OnDeserialize(XElement element)
        {
            XElement elementSettings = element.XPathSelectElement("./SelectionSettings");
            // If a section is missing, its properties keep their current values.
            if (elementSettings != null)
            {
                // Only SelectedContainerName is optional here and defaults to null; Area, Item and
                // ListType use GetAttributeValue, unlike the visual settings, which fall back to
                // false, 0 and 0.
                SelectedContainerName = elementSettings.GetOptionalAttributeValue<string>("SelectedContainerName", null);
                Area = elementSettings.GetAttributeValue<string>("Area");
                Item = elementSettings.GetAttributeValue<string>("Item");
                ListType = elementSettings.GetAttributeValue<ListTypeEnum>("ListType");
            }

            XElement visualSettings = element.XPathSelectElement("./VisualSettings");

            if (visualSettings != null)
            {
                CollapsedMenu = visualSettings.GetOptionalAttributeValue<bool>("CollapsedMenu", false);
                Left = visualSettings.GetOptionalAttributeValue<double>("Left", 0);
                Top = visualSettings.GetOptionalAttributeValue<double>("Top", 0);
            }
        }
    }

    public class DTODatiRegistrazionePelvoLin
    {
        public int IdRivenditore { get; set; }

        public bool IsNFR { get; set; }
    }

    public class PelvoLinLoginEntity
    {
        public string email { get; set; }
        public string password { get; set; }
        public int id_rivenditore { get; set; }
        public int id_attivazione { get; set; }
        public string NFR { get; set; }

    }
}
