/*
 * Turns an XML context-menu definition into a tree of ContextItem objects. Convert parses the
 * node's OuterXml again as LINQ to XML, takes the MenuItem children of the root element and maps
 * each one through DefineMenuItem. DefineMenuItem checks attribute names, asks BuilderUtil for the
 * license and recurses into nested MenuItem elements. Items refused by the license check come back
 * null and are dropped at every level, while any attribute not in AllowedAttributes stops the
 * whole conversion with an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Pellarex.EstroAF.Core;
using System.Xml.Linq;
using Pellarex.EstroAF.Builder;

namespace Pellarex.EstroAF
{
    public class ContextMenuBuilder
    {
        // Elementi
        public const string CONTEXT_MENU = "ContextMenu";
        public const string MENU_ITEM = "MenuItem";
        public const string SEPARATOR = "Separator";

        // Attributi
        public const string ATTR_ID = "Id";
        public const string ATTR_KEY = "Key";
        public const string ATTR_TEXT = "Text";
        public const string ATTR_IS_READONLY = "IsReadonly";
        public const string ATTR_IS_VISIBLE = "IsVisible";
        public const string ATTR_IMAGE = "Image";
        public const string ATTR_ASSEMBLYFILE = "ImageAssemblyFile";
        public const string ATTR_MODIFIERS = "Modifiers";
        public const string ATTR_LICENSE_GROUP = "LicenseGroup";

        private static List<string> AllowedElements = new List<string>()
        { 
            MENU_ITEM, SEPARATOR 
        };

        /// <summary>
        /// Matched by local name only, so an attribute in another namespace passes if its local
        /// name is allowed.
        /// </summary>
        private static List<string> AllowedAttributes = new List<string>()
        { 
            ATTR_ID, ATTR_TEXT, ATTR_IS_READONLY, ATTR_IS_VISIBLE, ATTR_MODIFIERS, 
            ATTR_KEY, ATTR_IMAGE, ATTR_ASSEMBLYFILE, ATTR_LICENSE_GROUP 
        };

        public static EnumCollection<ContextItem> Convert(XmlNode root)
        {
            XDocument xDoc = XDocument.Parse(root.OuterXml);
            // Parsing the element's OuterXml makes that element the document's first node.
            XElement global = xDoc.FirstNode as XElement;
            // Only direct MenuItem children are read; other child elements at this level are
            // ignored.
            IEnumerable<XElement> menuList = global.Elements(MENU_ITEM);
            return DefineMenuItemCollection(menuList);
        }

        private static EnumCollection<ContextItem> DefineMenuItemCollection(IEnumerable<XElement> menuList)
        {
            // Null results from unlicensed or unknown elements are filtered out before the
            // sequence goes to the collection initializer.
            return new EnumCollection<ContextItem>()
            {
                menuList.Select(a => DefineMenuItem(a)).Where(b => b != null)
            };
        }

        private static ContextItem DefineMenuItem(XElement n, MenuItemType itemType)
        {
            // Example: an attribute Tooltip="x" is not in AllowedAttributes, so the exception
            // message is formatted with the name Tooltip, the first offending name.
            IEnumerable<string> invalidAttrs = n.Attributes().Where(a => !AllowedAttributes.Contains(a.Name.LocalName)).Select(a => a.Name.LocalName);
            if (invalidAttrs.Count() > 0)
                throw new Exception(new TextItem("Attributo {0} non riconosciuto", -1, new string[] { invalidAttrs.First() }).Text);
            // Validation runs before the license check, so a bad attribute throws even on an item
            // the license would hide.
            if (!BuilderUtil.CanUseAccordingLicense(n)) return null; // se non ho la licenza per usare l'item esce
            switch (n.Name.LocalName)
            {
                // A missing IsReadonly or IsVisible counts as true and a missing text attribute
                // stays null; SubItems recurses through GetChildren, so nesting has no fixed depth
                // limit.
                case (MENU_ITEM):
                    return new ContextItem()
                    {
                        Id = GetString(n.Attribute(ATTR_ID)),
                        Text = GetString(n.Attribute(ATTR_TEXT)),
                        IsReadOnly = GetBool(n.Attribute(ATTR_IS_READONLY)),
                        IsVisible = GetBool(n.Attribute(ATTR_IS_VISIBLE)),
                        Icon = BuilderUtil.GetUri(GetString(n.Attribute(ATTR_ASSEMBLYFILE)), GetString(n.Attribute(ATTR_IMAGE))),
                        Key = GetString(n.Attribute(ATTR_KEY)),
                        Modifiers = GetString(n.Attribute(ATTR_MODIFIERS)),
                        ItemType = itemType,
                        SubItems = GetChildren(n.Elements(MENU_ITEM))
                    };
                case (SEPARATOR):
                    return new ContextItem() { ItemType = MenuItemType.Separator };
            }
            // Any other element name gives null, which callers drop.
            return null;
        }

        /// <summary>
        /// Top-level and nested items both come through here, so every MenuItem gets ItemType Item.
        /// </summary>
        private static ContextItem DefineMenuItem(XElement n)
        {
            return DefineMenuItem(n, MenuItemType.Item);
        }

        private static List<ContextItem> GetChildren(IEnumerable<XElement> iEnumerable)
        {
            List<ContextItem> list = new List<ContextItem>();
            // ToList forces evaluation here, so the child list is complete before the parent
            // ContextItem is returned.
            iEnumerable.ToList().ForEach(a => AddIfNotNull(list, DefineMenuItem(a)));
            return list;
        }

        private static void AddIfNotNull<T>(List<T> list, T item)
        {
            if (item != null)
                list.Add(item);
        }

        private static string GetString(XAttribute attribute)
        {
            return attribute == null ? null : attribute.Value;
        }

        /// <summary>
        /// A missing attribute means true; a value present must be true or false in any case for
        /// bool.Parse, otherwise FormatException aborts the conversion.
        /// </summary>
        private static bool GetBool(XAttribute attribute)
        {
            return attribute == null ? true : bool.Parse(attribute.Value);
        }

        private static string GetString(XElement element, string attribute)
        {
            return element != null ? element.Attribute(attribute) != null ? element.Attribute(attribute).Value : string.Empty : string.Empty;
        }

    }
}
