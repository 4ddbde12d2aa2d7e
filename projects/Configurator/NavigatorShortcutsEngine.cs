/*
 * Edits navigator shortcut entries kept in the SDP configuration XML as AddShortCut elements under
 * NavigatorShortcuts, keyed by MenuItem. Read with a key loads an existing shortcut through
 * XmlDeploymentDAL, and Read without one starts a new shortcut for the current deployment.
 * CheckUpdate rejects adding a MenuItem that already exists. Update loads the whole configuration,
 * replaces or removes the one matching node and saves the document back.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Configurator
{
    public class NavigatorShortcutsEngine : SDPCommonEngineBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName">Nome item</param>
        private NavigatorShortcutsEngine(string itemName) : base(itemName) { }
#pragma warning disable IDE1006 // Stili di denominazione
        public NavigatorShortcutsEntity Entity => (NavigatorShortcutsEntity)mBusinessEntity;
#pragma warning restore IDE1006 // Stili di denominazione

        #region Overrides
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            var retItem = new NavigatorShortcutsEntity();
            // MenuItem is declared as the key, which is also the Name attribute Update searches
            // for.
            retItem.Init("NavigatorShortcuts", nameof(NavigatorShortcutsEntity.MenuItem));

            // The key is cast to string, so a non-string pkValue throws here.
            var shortcuts = XmlDeploymentDAL.GetShortcut((string)pkValue);

            retItem.IdDeployment = shortcuts.IdDeployment;
            retItem.MenuItem = shortcuts.MenuItem;
            retItem.Description = shortcuts.Description;
            // A loaded shortcut starts Unchanged, unlike the new one below, which is marked Added
            // on both state properties.
            retItem.State = EntityState.Unchanged;

            return retItem;
        }

        protected override AbstractCardEntity Read()
        {
            var retItem = new NavigatorShortcutsEntity();
            retItem.Init("NavigatorShortcuts", nameof(NavigatorShortcutsEntity.MenuItem));

            retItem.State = EntityState.Added;
            retItem.EntityState = CardEntityState.Added;

            retItem.IdDeployment = UserContextCore.Current.IdDeployment;

            return retItem;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);  

            if(Entity.EntityState == CardEntityState.Added)
            {
                // The duplicate check runs only on add and compares MenuItem against every
                // existing shortcut.
                var shortcuts = XmlDeploymentDAL.GetShortcuts().FirstOrDefault(a => a.MenuItem == Entity.MenuItem);
                if(shortcuts != null)
                {
                    messageList.Add(new MessageItem("Impossibile salvare, è già presente il collegamento specificato", -1, MessageType.Error));
                }    
            }
        }

        protected override void Update(DataDB db)
        {
           
            var sdpConfigXML = GetSDPConfigXML();

            var shortcuts = SafeGetRootChild("NavigatorShortcuts", sdpConfigXML);
            // On an add there is usually no AddShortCut with this Name, so nodeToUpdate is null.
            var nodeToUpdate = sdpConfigXML.XPathSelectElements(string.Format("//NavigatorShortcuts/AddShortCut[@Name='{0}']", Entity.MenuItem)).FirstOrDefault();

            /* Cosa da fare lato DB */
            switch (Entity.EntityState)
            {
                case CardEntityState.None:
                    /* Nothing to do */
                    break;
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    var shortcutNode = new XElement("AddShortCut",
                                new XAttribute("Name", Entity.MenuItem),
                                new XAttribute("Description", Entity.Description));
                    // SubstituteNode receives the old node, which may be null, the new node and
                    // the NavigatorShortcuts parent; added and modified shortcuts share this path.
                    XDocumentHelper.SubstituteNode(nodeToUpdate, shortcutNode, shortcuts);
                    break;
                case CardEntityState.Deleted:
                    nodeToUpdate.Remove();
                    break;
                default:
                    break;
            }

            // The configuration is saved for every state, including None, where the document is
            // unchanged.
            SaveSDPConfig(sdpConfigXML);
        }
        #endregion
    }
}
