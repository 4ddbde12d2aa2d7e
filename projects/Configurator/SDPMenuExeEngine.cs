/*
 * Reads and saves executable menu entries, stored as ExternalExe elements under MenuItems in the
 * SDP config XML. Read(pk) copies the entry from XmlDeploymentDAL and shows an empty source list
 * as "Tutte". CheckUpdate stops on a failed SDP operation check, and for new entries only it
 * checks that the item name is not already used. Update rebuilds, removes or keeps the matching
 * element according to EntityState, then saves the whole document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
	#region MenuExeEngine
	public class SDPMenuExeEngine : SDPCommonEngineBase
	{
		protected SDPMenuExeEngine(string itemName)
			: base(itemName)
		{
		}

		public SDPMenuExeEntity Entity
		{
			get { return (SDPMenuExeEntity)mBusinessEntity; }
		}

		#region EngineBase overrides

		protected override AbstractCardEntity Read()
		{
			SDPMenuExeEntity entity = new SDPMenuExeEntity();
			entity.Init(string.Empty, "item");
			entity.State = EntityState.Added;
			return entity;
		}

		/// <summary>
		/// When XmlDeploymentDAL has no entry for the key, the entity keeps only what Init and the
		/// Detached state gave it.
		/// </summary>
		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			string pItem = (string)pkValue;

			SDPMenuExeEntity entity = new SDPMenuExeEntity();
			entity.Init(pItem, "item");
			entity.State = EntityState.Detached;

			var xmlMenuItem = XmlDeploymentDAL.GetMenuItem(pItem);

			if (xmlMenuItem != null)
			{
				entity.Item = xmlMenuItem.Item;
				entity.DBSources = xmlMenuItem.DBSourceList;

				if (string.IsNullOrWhiteSpace(entity.DBSources))
				{
					entity.DBSources = "Tutte";
				}
				entity.Description = xmlMenuItem.Description;
				entity.Enabled = xmlMenuItem.Enabled;
				entity.ItemType = xmlMenuItem.ItemType;
				entity.Parent = xmlMenuItem.Parent;
				entity.File = xmlMenuItem.File;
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
			XDocument xmlindex = GetSDPConfigXML();
			string nodeName = "ExternalExe";

			XElement xmlMenuItems = SafeGetRootChild("MenuItems", xmlindex);

			// Takes the first ExternalExe child of any MenuItems element whose ItemName equals
			// Entity.Item, or null if there is none.
			var sdpConfig = xmlindex.Descendants("MenuItems").Elements(nodeName).FirstOrDefault(x => (string)x.Attribute("ItemName") == Entity.Item);

			CheckSDPNode(sdpConfig);

			switch (Entity.EntityState)
			{
				case CardEntityState.Modified:
				case CardEntityState.Added:
					string validateDbSources = String.Empty;
					// "Tutte" is the display value for all sources. It is stored as an empty
					// value, and Read shows an empty list as "Tutte" again.
					if (Entity.DBSources != "Tutte")
					{
						validateDbSources = Entity.DBSources;
					}

					XElement xmlNode = sdpConfig.SubstituteNode(new XElement(nodeName,
					new XAttribute("ItemName", Entity.Item)
					, new XAttribute("SDP", true)
					, new XAttribute("Parent", Entity.Parent)
					, new XAttribute("Description", Entity.Description)
					, XDocumentHelper.CreatOptionalAttribute("DBSources", validateDbSources)
					, XDocumentHelper.CreatOptionalAttribute("Enabled", Entity.Enabled, true)), xmlMenuItems);



					// Only Exe items get a File attribute, which is added to the node that
					// SubstituteNode returned.
					if (Entity.ItemType == ItemType.Exe)
					{
						xmlNode.Add(new XAttribute("File", Entity.File));
					}

					break;
				case CardEntityState.Deleted:
					sdpConfig.Remove();
					break;
				default:
					break;
			}

			// The document is saved for every EntityState, including states that change no
			// element.
			SaveSDPConfig(xmlindex);
		}
		#endregion
		#endregion
	}

	#endregion
}
