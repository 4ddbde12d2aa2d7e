/*
 * Reads and saves menu folder entries, stored as Folder elements under MenuItems in the SDP config
 * XML. Read(pk) copies the entry from XmlDeploymentDAL and shows an empty source list as "Tutte".
 * CheckUpdate stops on a failed SDP operation check and checks for a used item name only when the
 * entry is new. Update writes, removes or leaves the matching Folder element by EntityState, then
 * saves the document.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Xml.XPath;

namespace Configurator
{

	public class SDPMenuFolderEngine : SDPCommonEngineBase
	{
		protected SDPMenuFolderEngine(string itemName) : base(itemName)
		{
		}

		public SDPMenuEntity Entity { get { return (SDPMenuEntity)mBusinessEntity; } }

		#region EngineBase overrides

		protected override AbstractCardEntity Read()
		{
			SDPMenuEntity entity = new SDPMenuEntity();
			entity.State = EntityState.Added;
			entity.Init(string.Empty, "item");
			return entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			string pItem = (string)pkValue;

			SDPMenuEntity entity = new SDPMenuEntity();
			entity.Init(pItem, "item");
			entity.State = EntityState.Detached;

			var xmlMenuItem = XmlDeploymentDAL.GetMenuItem(pItem);

			// If the DAL returns null, the entity keeps only its key and the Detached state.
			if (xmlMenuItem != null)
			{
				entity.Item = xmlMenuItem.Item;
				entity.DBSources = xmlMenuItem.DBSourceList;

				if (String.IsNullOrWhiteSpace(entity.DBSources))
				{
					entity.DBSources = "Tutte";
				}
				entity.Description = xmlMenuItem.Description;
				entity.Enabled = xmlMenuItem.Enabled;
				entity.ItemType = xmlMenuItem.ItemType;
				entity.Parent = xmlMenuItem.Parent;
			}
			return entity;
		}

		protected override void CheckUpdate(MessageList messageList)
		{
			MessageItem message = EstroHelper.CheckSDPOperation();
			if (message != null)
			{
				messageList.Add(new MessageItem(message.Text, -1, MessageType.Error));
				return;
			}
			if (Entity.State == EntityState.Added)
			{
				CheckExistingMenuItem(Entity.Item, messageList);
			}
		}

		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();
		}

		#region Persistence methods
		protected override void Update(DataDB db)
		{
			var xmlindex = GetSDPConfigXML();
			string nodeName = "Folder";


			XElement xmlMenuItems = SafeGetRootChild("MenuItems", xmlindex);

			// Takes the first Folder child of any MenuItems element whose ItemName equals
			// Entity.Item, or null if there is none.
			var sdpConfig = xmlindex.Descendants("MenuItems").Elements(nodeName).FirstOrDefault(x => (string)x.Attribute("ItemName") == Entity.Item);

			CheckSDPNode(sdpConfig);



			switch (Entity.EntityState)
			{
				case CardEntityState.Modified:
				case CardEntityState.Added:
					string validateDbSources = String.Empty;
					// The display value "Tutte" is stored as an empty value, and Read turns an
					// empty list back into "Tutte".
					if (Entity.DBSources != "Tutte")
					{
						validateDbSources = Entity.DBSources;
					}

					// Unlike the ExternalExe node, a Folder element carries no File attribute, so
					// the node that SubstituteNode returns is not used.
					sdpConfig.SubstituteNode(new XElement(nodeName,
					new XAttribute("ItemName", Entity.Item)
					, new XAttribute("SDP", true)
					, new XAttribute("Parent", Entity.Parent)
					, new XAttribute("Description", Entity.Description)
					, XDocumentHelper.CreatOptionalAttribute("DBSources", validateDbSources)
					, XDocumentHelper.CreatOptionalAttribute("Enabled", Entity.Enabled, true)), xmlMenuItems);
					break;
				case CardEntityState.Deleted:
					sdpConfig.Remove();
					break;
				default:
					break;
			}

			SaveSDPConfig(xmlindex);
		}
		#endregion
		#endregion
	}
}
