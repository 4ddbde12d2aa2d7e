/*
 * Reads and writes one menu item definition kept in the SDP configuration XML. Read() returns a
 * blank item in Added state, while Read(pkValue, ...) fills an entity from XmlDeploymentDAL by
 * item key. CheckUpdate stops a save when the SDP operation check returns a message and, for new
 * items, calls CheckExistingMenuItem. Update then locates the item's element under MenuItems by
 * element name and ItemName, replaces or removes it, and saves the document.
 */
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class SDPMenuEngine : SDPCommonEngineBase
    {
        protected SDPMenuEngine(string itemName)
            : base(itemName)
        {
        }

        public SDPMenuEntity Entity
        {
            get
            {
                return ((SDPMenuEntity)this.mBusinessEntity);
            }
        }

        protected override AbstractCardEntity Read()
        {
            SDPMenuEntity mi = new SDPMenuEntity();
            // Added state makes CheckUpdate run the existing-item check on save.
            mi.State = EntityState.Added;

            mi.Init("", "item");

            return mi;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The key must be a string; any other type makes the cast throw.
            string mi = (string)pkValue;

            SDPMenuEntity minu = new SDPMenuEntity();

            minu.Init(mi, "item");

            minu.State = EntityState.Unchanged;

            XmlMenuItemEntity xmi = XmlDeploymentDAL.GetMenuItem(mi);

            // When no item is found, the entity keeps only its key and Unchanged state.
            if (xmi != null)
            {
                minu.Item = xmi.Item;
                minu.DBSources = xmi.DBSourceList;
                if (string.IsNullOrWhiteSpace(minu.DBSources))
                {
                    // "Tutte" stands in the UI for an empty data source list; Update turns it back
                    // into an empty value before writing.
                    minu.DBSources = "Tutte";
                }

                minu.Description = xmi.Description;
                minu.Enabled = xmi.Enabled;
                minu.ItemType = xmi.ItemType;
                minu.Parent = xmi.Parent;
            }

            return minu;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            MessageItem msi = EstroHelper.CheckSDPOperation();

            // When the SDP operation check returns a message, its text becomes an error and the
            // existing-item check is not run.
            if (msi != null)
            {
                messageList.Add(new MessageItem(msi.Text, -1, MessageType.Error));
            }
            else
            {
                if (Entity.State == EntityState.Added)
                {
                    CheckExistingMenuItem(Entity.Item, messageList);
                }
            }
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }

        protected override void Update(DataDB db)
        {
            XDocument xd = GetSDPConfigXML();

            string nodeType = string.Empty;
            // Item types other than Folder and Exe leave nodeType empty, so no element matches and
            // menuXe is null.
            switch (Entity.ItemType)
            {
                case ItemType.Folder:
                    nodeType = "Folder";
                    break;
                case ItemType.Exe:
                    nodeType = "ExternalExe";
                    break;
                default:
                    break;
            }

            XElement itemsXe = SafeGetRootChild("MenuItems", xd);
            XElement menuXe = xd.Descendants("MenuItems").Elements()
                .Where(e => e.Name.ToString() == nodeType && (string)e.Attribute("ItemName") == Entity.Item)
                .FirstOrDefault();

            CheckSDPNode(menuXe);
            switch (Entity.EntityState)
            {
                case CardEntityState.Modified:
                case CardEntityState.Added:
                    string dbSources = string.Empty;
                    // "Tutte" is written as an empty DBSources value, the reverse of the mapping
                    // in Read.
                    if (Entity.DBSources != "Tutte")
                    {
                        dbSources = Entity.DBSources;
                    }

                    XDocumentHelper.SubstituteNode(menuXe, new XElement(
                        nodeType,
                        new XAttribute("ItemName", Entity.Item),
                        new XAttribute("SDP", true),
                        new XAttribute("Parent", this.Entity.Parent),
                        new XAttribute("Description", this.Entity.Description),
                        XDocumentHelper.CreatOptionalAttribute("DBSources", dbSources),
                        XDocumentHelper.CreatOptionalAttribute("Enabled", Entity.Enabled, true)),
                                                    itemsXe);
                    break;
                case CardEntityState.Deleted:
                    // Deletion removes the matched element from the document before it is saved.
                    menuXe.Remove();
                    break;
                default:
                    break;
            }

            SaveSDPConfig(xd);
        }
    }
}
