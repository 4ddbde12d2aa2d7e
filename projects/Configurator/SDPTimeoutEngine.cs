/*
 * Edits per-menu-item command timeouts stored in the ItemsTimeout section of the SDP configuration
 * XML. Both Read overloads build an entity for the current tenant and server that carries the
 * application's operation timeout. The keyed overload ignores pkValue and also loads the item list
 * from database views through GetMenuItemTimeoutList. Update empties the whole ItemsTimeout
 * section and writes back one Timeout element per item not marked Standard, then saves the
 * document.
 */
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class SDPTimeoutEngine : SDPCommonEngineBase
    {
        private SDPTimeoutEngine(string itemName)
            : base(itemName)
        {
        }

        private SDPTimeoutEntity Entity
        {
            get
            {
                return ((SDPTimeoutEntity)this.mBusinessEntity);
            }
        }

        protected override AbstractCardEntity Read()
        {
            SDPTimeoutEntity dataEntity = new SDPTimeoutEntity();
            dataEntity.Init("Timeout", "IdParametri");

            dataEntity.IdParametri = 0;
            dataEntity.IDTenant = UserContextCore.Current.IdTenant;
            dataEntity.Server = GetServerName();
            dataEntity.AppTimeout = GetAppTimeout();

            return dataEntity;
        }

        private int GetAppTimeout()
        {
            // Uses the OperationTimeout of the current tenant's parameters.
            return AppConfig.GetParameter(UserContextCore.Current.IdTenant).OperationTimeout;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            SDPTimeoutEntity dataEntity = new SDPTimeoutEntity();
            dataEntity.Init("Timeout", "IdParametri");

            dataEntity.IdParametri = 0;
            dataEntity.IDTenant = UserContextCore.Current.IdTenant;
            dataEntity.Server = GetServerName();
            dataEntity.State = EntityState.Unchanged;
            dataEntity.MenuItemList = GetMenuItemTimeoutList();
            dataEntity.AppTimeout = GetAppTimeout();

            return dataEntity;
        }

        /// <summary>
        /// Loads timeout rows for the current server, working data source and tenant, with a
        /// description per item. Items also in menuitems take the XML override description when one
        /// exists with Override = 1, otherwise their own. Items defined only in XML (Override = 0)
        /// take the XML description. Rows with no match get a null Description.
        /// </summary>
        private ObservableList<MenuItemTimeoutEntity> GetMenuItemTimeoutList()
        {
            DataParameters dataParam = new DataParameters();
            dataParam.Add(new DataParameter("Server", DataType.String, GetServerName()));
            dataParam.Add(new DataParameter("DBSource", DataType.String, GetConfiguratorWorkingDBSource()));
            dataParam.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            StringBuilder sbQry = new StringBuilder();
            sbQry.Append("select MTX.*, AA.Description ");
            sbQry.Append("from XmlMenuItemTimeoutView MTX left join ( ");
            sbQry.Append("select mi.item, coalesce(mx.Description ,mi.Description) as Description ");
            sbQry.Append("from menuitems MI left join XmlMenuItemView MX on mi.item = mx.item  ");
            sbQry.Append("and mx.Server = @Server ");
            sbQry.Append("and mx.DBSource = @DBSource ");
            sbQry.Append("and mx.IDTenant = @IDTenant ");
            sbQry.Append("and Override = 1 ");
            sbQry.Append("union ");
            sbQry.Append("select mx.item, mx.Description as Description ");
            sbQry.Append("from XmlMenuItemView MX ");
            sbQry.Append("where mx.Server = @Server ");
            sbQry.Append("and mx.DBSource = @DBSource ");
            sbQry.Append("and mx.IDTenant = @IDTenant ");
            sbQry.Append("and Override = 0 ");
            sbQry.Append(") AA on mtx.Item = AA.Item ");
            sbQry.Append("where MTX.Server = @Server ");
            sbQry.Append("and MTX.DBSource = @DBSource ");
            sbQry.Append("and MTX.IDTenant = @IDTenant ");

            // Values are bound through the named parameters @Server, @DBSource and @IDTenant
            // rather than written into the SQL text.
            return GetDataDB().ExecuteRead<ObservableList<MenuItemTimeoutEntity>>(sbQry.ToString(), dataParam);
        }

        protected override void Update(DataDB db)
        {
            XDocument xd = GetSDPConfigXML();

            // estraggo il nodo ItemsTimeout
            XElement itemsTimeoutXe = SafeGetRootChild("ItemsTimeout", xd);

            // svuoto ItemsTimeout
            foreach (XElement item in xd.XPathSelectElements("//ItemsTimeout/*"))
            {
                item.Remove();
            }

            itemsTimeoutXe.Value = "";
            // Any state other than Modified or Added leaves the section empty, and it is saved
            // that way.
            switch (Entity.State)
            {
                case EntityState.Modified:
                case EntityState.Added:
                    // scrivo nel nodo XML i timeout non standard delle voci
                    foreach (MenuItemTimeoutEntity item in Entity.MenuItemList)
                    {
                        // Only items with Standard false get a Timeout element, holding the item
                        // name and CommandTimeout in seconds.
                        if (!item.Standard)
                        {
                            XDocumentHelper.AddNodeWithIndent(itemsTimeoutXe, new XElement(
                                "Timeout",
                                new XAttribute("ItemName", item.Item),
                                new XAttribute("Seconds", item.CommandTimeout),
                                new XAttribute("SDP", true)));
                        }
                    }
                    break;
                default:
                    break;
            }

            this.SaveSDPConfig(xd);
        }
    }
}
