/*
 * Migrates an in-memory XML configuration document forward one format step at a time. Each method
 * edits the passed XDocument in place and returns nothing. The first step strips the Groups,
 * CodArea, SDP, CharNumber and Description attributes from fixed element sets found by XPath under
 * Root, and it inserts an empty Areas element. The two later steps only add empty top-level
 * sections under Root when they are missing. Every path is relative to the document, so only an
 * outermost element named Root is matched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public static partial class AppConfig
    {

        /// <summary>
        /// Runs one XPath query per element set and deletes the named attribute from every match.
        /// An element that lacks the attribute is left untouched, and a query that matches nothing
        /// has no effect. Besides these removals, it adds an empty Areas element under Root without
        /// first checking for an existing one, unlike the two later conversions.
        /// </summary>
        private static void ConvertFrom20To21(XDocument config, string configFilePath, bool splitXml = false)
        {
            // The matched elements are copied to a list before the loop, so removing attributes
            // cannot disturb the query result being iterated.
            config.XPathSelectElements("./Root/ESCodes/ESCode").ToList().ForEach(x =>
            {
                // The attributes are snapshotted with ToList and filtered by exact name, then the
                // LINQ to XML Remove extension detaches each match from its element. The string is
                // converted to an XName with no namespace and compared case-sensitively, so
                // "groups" or a namespaced Groups would survive.
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            // The star matches every child of EntityDataInfos whatever its name, so all kinds of
            // entity entries lose Groups.
            config.XPathSelectElements("./Root/EntityDataInfos/*").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/PagedDatas/AddPagedData").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/SlicerItems/*").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/DashBoardParts/*").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            // Each listed menu item type gets two passes, one for Groups and one for CodArea. For
            // example, <Card Groups="A" CodArea="X" Title="T"/> ends up as <Card Title="T"/>. Menu
            // item types not listed keep both attributes.
            config.XPathSelectElements("./Root/MenuItems/Card").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/Card").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "CodArea").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/CardAuto").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/CardAuto").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "CodArea").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/Report").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/Report").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "CodArea").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/ReportAuto").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/ReportAuto").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "CodArea").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/ActionView").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/ActionView").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "CodArea").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/Wizard").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/Wizard").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "CodArea").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/Dataview").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/Dataview").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "CodArea").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/ActiveCard").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/ActiveCard").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "CodArea").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/ExternalExe").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/ExternalExe").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "CodArea").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/Folder").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/Folder").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "CodArea").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/Modal").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/Modal").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "CodArea").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/DataQuery").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Groups").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/DataQuery").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "CodArea").Remove();
            });
            // DataViewOverride loses only its SDP attribute, and any Groups or CodArea on it
            // stays.
            config.XPathSelectElements("./Root/MenuItems/DataViewOverride").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "SDP").Remove();
            });

            // Add the Areas info in the root element
            config.XPathSelectElement("./Root").AddNodeWithIndent(new XElement("Areas"));

            // Remove the size and the description of the columns
            config.XPathSelectElements("./Root/MenuItems/*/UIExtensions/AddGrid/AdvancedColumns/*").ToList().ForEach(x =>
            {
                // Matches column elements under an AddGrid's AdvancedColumns for any menu item,
                // such as Root/MenuItems/Report/UIExtensions/AddGrid/AdvancedColumns/Col. Deeper
                // descendants are not reached, because each path step selects only direct
                // children.
                x.Attributes().ToList().Where(a => a.Name == "CharNumber").Remove();
            });
            // Same path through OverrideGrid. The CharNumber and Description removals run as
            // separate passes over these two paths, so a column can lose either attribute, both or
            // neither.
            config.XPathSelectElements("./Root/MenuItems/*/UIExtensions/OverrideGrid/AdvancedColumns/*").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "CharNumber").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/*/UIExtensions/AddGrid/AdvancedColumns/*").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Description").Remove();
            });
            config.XPathSelectElements("./Root/MenuItems/*/UIExtensions/OverrideGrid/AdvancedColumns/*").ToList().ForEach(x =>
            {
                x.Attributes().ToList().Where(a => a.Name == "Description").Remove();
            });
        }

        /// <summary>
        /// Ensures Root has an OData child. Because it checks first, a document that already has
        /// one is left as it is, whatever that element contains, and running the step again adds
        /// nothing.
        /// </summary>
        private static void ConvertFrom21To22(XDocument config, string configFilePath, bool splitXml = false)
        {
            // Root is fetched before the check so that the same element receives the new node.
            var rootElement = config.XPathSelectElement("./Root");

            if (config.XPathSelectElement("./Root/OData") == null)
            {
                rootElement.AddNodeWithIndent(new XElement("OData"));
            }
        }

        private static void ConvertFrom22To23(XDocument config, string configFilePath, bool splitXml = false)
        {
            var rootElement = config.XPathSelectElement("./Root");

            // Each of the three sections is checked and added independently, so a document gains
            // only the sections it lacks. For example, a Root holding only WebServices gets
            // DataLayers and then LocaleMessages added, in the order of the calls below.
            if (config.XPathSelectElement("./Root/DataLayers") == null)
            {
                rootElement.AddNodeWithIndent(new XElement("DataLayers"));
            }
            if (config.XPathSelectElement("./Root/WebServices") == null)
            {
                rootElement.AddNodeWithIndent(new XElement("WebServices"));
            }
            if (config.XPathSelectElement("./Root/LocaleMessages") == null)
            {
                rootElement.AddNodeWithIndent(new XElement("LocaleMessages"));
            }
        }
    }
}
