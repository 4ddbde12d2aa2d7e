/*
 * Card engine that edits, for each database source, which REST services are exposed: card, EDI,
 * OData feed and report services. Read with a key loads the four service lists for the current
 * deployment, marks each service as checked when a matching REST service row exists, and derives
 * the entity's SDP flag from them. The keyless Read starts an empty new entry. Update rewrites the
 * source's DBSource element in the SDP configuration XML from the checked services and saves the
 * document.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Configurator
{
    public class RESTSecurityEngine : SDPCommonEngineBase
    {
        private RESTSecurityEngine(string itemName)
            : base(itemName)
        {
        }

        public RESTSecurityEntity Entity
        {
            get { return (RESTSecurityEntity)mBusinessEntity; }
        }

        /// <summary>
        /// pkValue is the database source name; the loaded entity starts in state None.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            RESTSecurityEntity entity = new RESTSecurityEntity();
            entity.Init("RESTSecurity", "DBSource");

            string dbSource = pkValue.ToString();

            entity.EntityState = CardEntityState.None;
            entity.DBSource = dbSource;

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("DBSource", DataType.String, dbSource));
            // One parameter set holding DBSource and IdDeployment is shared by all four queries.
            param.Add(new DataParameter("IdDeployment", DataType.Int, UserContextCore.Current.IdDeployment));

            DataDB db = DataDBFactory.DBCreate();

            ReadCardServices(entity, param, db);
            ReadEDIServices(entity, param, db);
            ReadODataServices(entity, param, db);
            ReadReportServices(entity, param, db);

            // SDP is true only when every service in all four lists has SDP; All on an empty list
            // is true, so a source with no services reads as SDP.
            entity.SDP = entity.CardServices.All(x => x.SDP) && entity.ReportServices.All(x => x.SDP) && entity.EDIServices.All(x => x.SDP) && entity.ODataServices.All(x => x.SDP);

            return entity;
        }

        /// <summary>
        /// A new entry has no service lists loaded and defaults SDP to true.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            RESTSecurityEntity entity = new RESTSecurityEntity();
            entity.Init("RESTSecurity", "DBSource");
            entity.EntityState = CardEntityState.Added;
            entity.SDP = true;

            return entity;
        }

        protected override void Update(DataDB db)
        {
            // Counts checked services across all four lists; zero means the source gets no element
            // at all.
            int serviceCount = Entity.CardServices.Where(a => a.IsChecked).Count();
            serviceCount += Entity.EDIServices.Where(a => a.IsChecked).Count();
            serviceCount += Entity.ODataServices.Where(a => a.IsChecked).Count();
            serviceCount += Entity.ReportServices.Where(a => a.IsChecked).Count();

            XDocument doc = GetSDPConfigXML();

            XElement root = SafeGetRootChild("RestServices", doc);

            // Any existing element for this source is removed first, so saving replaces it instead
            // of adding a duplicate; with no checked services the source simply disappears from
            // the file.
            XElement newNode = doc.Descendants("RestServices").Elements("DBSource").FirstOrDefault(a => (string)a.Attribute("Name") == Entity.DBSource);

            if (newNode != null)
                newNode.Remove();

            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:

                    if (serviceCount > 0)
                    {
                        // The new element always carries SDP true, whatever the entity's SDP
                        // value, and gets one child per checked service; two checked cards, for
                        // example, give two CardService children.
                        newNode = new XElement("DBSource",
                            new XAttribute("Name", Entity.DBSource));

                        newNode.SafeSetAttrValue("SDP", true);
                        root.AddNodeWithIndent(newNode);

                        foreach (var cardRecord in Entity.CardServices.Where(a => a.IsChecked))
                        {
                            newNode.AddNodeWithIndent(new XElement("CardService",
                                new XAttribute("CardName", cardRecord.CardName)));
                        }

                        foreach (var cardRecord in Entity.EDIServices.Where(a => a.IsChecked))
                        {
                            newNode.AddNodeWithIndent(new XElement("EDIService",
                                new XAttribute("EdiName", cardRecord.EDIName)));
                        }

                        foreach (var cardRecord in Entity.ODataServices.Where(a => a.IsChecked))
                        {
                            newNode.AddNodeWithIndent(new XElement("ODataFeedService",
                                new XAttribute("FeedName", cardRecord.FeedName)));
                        }

                        foreach (var cardRecord in Entity.ReportServices.Where(a => a.IsChecked))
                        {
                            newNode.AddNodeWithIndent(new XElement("ReportService",
                                new XAttribute("ReportName", cardRecord.ReportName)));
                        }
                    }
                    break;
                case CardEntityState.Deleted:
                    if (newNode != null && newNode.Parent != null)
                        newNode.Remove();
                    break;
            }

            // The document is saved in every entity state.
            SaveSDPConfig(doc);
        }

        /// <summary>
        /// Every feed returned by FunSDPODataFeeds is listed; the left join on this source and
        /// deployment sets IsChecked to 1 when a matching service row exists.
        /// </summary>
        private static void ReadODataServices(RESTSecurityEntity entity, DataParameters parameters, DataDB db)
        {
            string cmd = @"
 SELECT F.FeedName, F.Description, F.SDP, IsChecked = CASE WHEN X.FeedName IS NULL THEN 0 ELSE 1 END 
FROM FunSDPODataFeeds(70) F
LEFT JOIN XmlRestODataFeedServices X
ON F.FeedName = X.FeedName AND X.DBSource = @DBSource AND X.IdDeployment = @IdDeployment
ORDER BY F.Description";
            
            entity.ODataServices = new ObservableList<RestODataServiceEntity>(db.ExecuteRead<List<RestODataServiceEntity>>(cmd, parameters));
        }

        private static void ReadEDIServices(RESTSecurityEntity entity, DataParameters parameters, DataDB db)
        {
            System.Text.StringBuilder cmd = new System.Text.StringBuilder();
            // In the CASE, a missing join row gives NULL, which never equals the ISNULL result, so
            // IsChecked is 0; a matched row compares its name with itself and gives 1.
            // ISNULL(X.SDP, 1) defaults unmatched entries to SDP true.
            cmd.Append("select EDIName = Item, Description = item, ISNULL(X.SDP, 1) as SDP, IsChecked = case x.EdiName when isnull(x.EdiName, '') then 1 else 0 end ");
            // Candidates are EntityDataInfo names plus this deployment's non-override
            // XmlEntityDataInfo items; UNION ALL keeps duplicates, and the description is the item
            // name itself.
            cmd.Append("from (select item = EntityName from EntityDataInfo ");
            cmd.Append("union all ");
            cmd.Append("select item from XmlEntityDataInfo where IdDeployment = @IdDeployment and IsOverride = 0 ) A ");
            cmd.Append("left join XmlRestEDIServices X on a.item = x.EdiName and x.DBSource = @DBSource and IdDeployment = @IdDeployment ");
            cmd.Append("Order by Description asc ");
            entity.EDIServices = new ObservableList<RestEDIServiceEntity>(db.ExecuteRead<List<RestEDIServiceEntity>>(cmd.ToString(), parameters));
        }

        private static void ReadCardServices(RESTSecurityEntity entity, DataParameters parameters, DataDB db)
        {
            System.Text.StringBuilder cmd = new System.Text.StringBuilder();
            // Same CASE pattern as the EDI query: IsChecked is 1 only where XmlRestCardServices
            // has this card for the source and deployment.
            cmd.Append("select CardName = Item, Description, ISNULL(X.SDP, 1) as SDP, IsChecked = case x.CardName when isnull(x.cardname, '') then 1 else 0 end ");
            // Cards are menu items of types 2 and 8 from MenuItems, plus the deployment's
            // non-override rows from XmlMenuItemView.
            cmd.Append("from(select Item, Description from MenuItems where ItemType in (2, 8) ");
            cmd.Append("union all ");
            cmd.Append("select item, Description from XmlMenuItemView where IdDeployment = @IdDeployment and ItemType in (2, 8) and Override = 0) A ");
            cmd.Append("left join XmlRestCardServices X on a.Item = x.CardName and x.DBSource = @DBSource and IdDeployment = @IdDeployment ");
            cmd.Append("Order by Description asc ");
            entity.CardServices = new ObservableList<RestCardServiceEntity>(db.ExecuteRead<List<RestCardServiceEntity>>(cmd.ToString(), parameters));
        }

        private static void ReadReportServices(RESTSecurityEntity entity, DataParameters parameters, DataDB db)
        {
            // Reports follow the card pattern with item type 6; unmatched reports default to SDP
            // true and unchecked.
            string cmd = @"
SELECT[ReportName] = [Item], [Description], ISNULL(X.SDP, 1) as SDP, [IsChecked] = case x.[ReportName] WHEN ISNULL(x.[ReportName], '') THEN 1 ELSE 0 END
FROM 
    (SELECT [Item], [Description] FROM [MenuItems] WHERE [ItemType] = 6 
     UNION ALL
     SELECT [item], [Description] FROM [XmlMenuItemView] WHERE [IdDeployment] = @IdDeployment AND [ItemType] = 6 AND [Override] = 0) A
    LEFT JOIN 
        [XmlRestReportServices] X ON a.[Item] = x.[ReportName] AND x.[DBSource] = @DBSource and [IdDeployment] = @IdDeployment
ORDER BY Description ASC ";
            entity.ReportServices = new ObservableList<RestReportServiceEntity>(db.ExecuteRead<List<RestReportServiceEntity>>(cmd, parameters));
        }
    }
}
