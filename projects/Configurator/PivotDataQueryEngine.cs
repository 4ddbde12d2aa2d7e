/*
 * Edits a pivot data query menu item stored in the tenant's SDP configuration XML. Reading
 * combines the pivot query definition and its menu item from XmlDeploymentDAL into one entity with
 * filters. CheckUpdate runs the SQL against the template database and validates both the SQL and
 * the filters against the columns it returns. Update rebuilds the PivotDataQuery element with its
 * Query and QueryFilters children, running the SQL again to type each filter. On delete it removes
 * the element instead, and in every case it then saves the document.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Configurator
{
    public class PivotDataQueryEngine : SDPCommonEngineBase
    {
        protected PivotDataQueryEngine(string itemName) : base(itemName)
        {
        }

        public PivotDataQueryEntity Entity => (PivotDataQueryEntity)mBusinessEntity;

        protected override AbstractCardEntity Read()
        {
            PivotDataQueryEntity entity = new PivotDataQueryEntity();
            entity.Init("SDPPivotDataquery", "Item");
            // New items start Added in both the State and EntityState properties and are flagged
            // SDP.
            entity.State = EntityState.Added;
            entity.EntityState = CardEntityState.Added;
            entity.SDP = true;

            return entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            string itemName = (string)pkValue;

            PivotDataQueryEntity entity = new PivotDataQueryEntity();
            entity.Init("SDPPivotDataquery", "Item");
            entity.Item = itemName;
            // If no pivot query exists for the name, the entity is returned with only Item set,
            // the None card state and State Unchanged.
            entity.EntityState = CardEntityState.None;

            XmlPivotDataqueryEntity pivotDataquery = XmlDeploymentDAL.GetPivotDataQuery(itemName);
            if (pivotDataquery != null)
            {
                entity.ItemType = ItemType.PivotDataquery;

                // Without a matching menu item, the entity keeps its item type but gets no
                // description, SQL or filters.
                XmlMenuItemEntity menuDataquery = XmlDeploymentDAL.GetMenuItem(itemName);
                if (menuDataquery != null)
                {
                    entity.Parent = menuDataquery.Parent;
                    entity.Description = menuDataquery.Description;
                    entity.Enabled = menuDataquery.Enabled;
                    entity.Visible = menuDataquery.Visible;
                    entity.DBSources = menuDataquery.DBSourceList;
                    entity.SDP = menuDataquery.SDP;
                    // A blank source list is shown as 'Tutte'; Update maps that value back to an
                    // empty DBSources value.
                    if (string.IsNullOrWhiteSpace(entity.DBSources))
                    {
                        entity.DBSources = "Tutte";
                    }

                    entity.Sql = pivotDataquery.Sql;
                    List<DataQueryFilter> list = new List<DataQueryFilter>();
                    foreach (XmlDataQueryFilterEntity filter in pivotDataquery.Filters)
                    {
                        // Each stored filter is copied with the parent's item name and State
                        // Unchanged.
                        list.Add(new DataQueryFilter
                        {
                            Item = itemName,
                            FieldName = filter.FieldName,
                            Position = filter.Position,
                            FilterType = filter.FilterType,
                            ViewName = filter.ViewName,
                            State = EntityState.Unchanged
                        });
                    }

                    entity.Filters = new ObservableList<DataQueryFilter>(list);
                }
            }

            // Set last, after all assignments, so the filled entity ends with State Unchanged.
            entity.State = EntityState.Unchanged;
            return entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            PivotDataQueryEntity entity = base.ReadFromTemplate(templateName) as PivotDataQueryEntity;
            entity.SDP = true;
            return entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            DataTable dt = new DataTable();
            MessageItem queryCheckMsg = EstroHelper.CheckDataQueryOperation();
            if (Entity.State != EntityState.Added)
            {
                CheckExistingMenuItem(Entity.Item, messageList);
            }

            if (queryCheckMsg != null)
            {
                messageList.Add(new MessageItem(queryCheckMsg.Text, -1, MessageType.Error));
            }
            // Any '$' in the SQL is rejected, even inside a string literal, but the query is still
            // executed below.
            if (Entity.Sql.Contains("$"))
            {
                messageList.Add(new MessageItem("Non è consentito l'utilizzo di variabili d'ambiente (esempio $User) nello Sql", -1, "Sql", MessageType.Error));
            }
            DataDB db = GetTemplateDataDB();
            try
            {
                // Runs the query on the template database to learn its result columns. On failure
                // the error text is added and the ORDER BY and filter checks are skipped, while
                // messages added earlier remain.
                db.ExecuteRead(dt, Entity.Sql);
            }
            catch (Exception ex)
            {
                messageList.Add(new MessageItem("L'interrogazione SQL principale ha generato l'errore seguente \r\n{0}", -1, "Sql", MessageType.Error, ex.Message));
                return;
            }

            // Column names are lowercased so that filter names match them case-insensitively.
            IEnumerable<string> resultFieldNames = from DataColumn a in dt.Columns.OfType<DataColumn>()
                                                   select a.ColumnName.ToLower();

            SqlSelectHelper sqlHelper = new SqlSelectHelper(Entity.Sql);
            if (!string.IsNullOrEmpty(sqlHelper.OrderBy))
            {
                messageList.Add(new MessageItem("Non possibile indicare nella query la clausola di order by", -1, MessageType.Error));
            }

            // Gives the distinct lowercase filter names missing from the columns; e.g. columns ID
            // and Name with filters 'name' and 'Code' leave only 'code'.
            IEnumerable<string> except = (from a in Entity.Filters
                                          select a.FieldName.ToLower()).Except(resultFieldNames);

            if (except.Count<string>() > 0)
            {
                // Joins the missing names back to the filters to list them in their original
                // spelling, so the example above reports 'Code'.
                IEnumerable<string> crossList = from DataQueryFilter a in Entity.Filters
                                                join b in except on a.FieldName.ToLower() equals b into ab
                                                from c in ab
                                                select a into cc
                                                select cc.FieldName;

                messageList.Add(new MessageItem("Uno o più filtri non sono inclusi nel risultato della SQL, controllare: {0}", -1, MessageType.Error, string.Join(", ", crossList)));
            }
        }

        protected override void Update(DataDB db)
        {
            XDocument doc = GetSDPConfigXML();
            XElement rootNode = SafeGetRootChild("MenuItems", doc);
            // The existing element is found by ItemName under MenuItems and passed to CheckSDPNode
            // before any change is made.
            XElement pivotNode = doc.XPathSelectElements("//MenuItems/PivotDataQuery").FirstOrDefault(e => (string)e.Attribute("ItemName") == Entity.Item);
            CheckSDPNode(pivotNode);
            switch (Entity.EntityState)
            {
                case CardEntityState.Modified:
                case CardEntityState.Added:
                    {
                        // 'Tutte' stands for all sources and is written as an empty value to the
                        // optional DBSources attribute.
                        string dbSourcesAttribute = string.Empty;
                        if (Entity.DBSources != "Tutte")
                        {
                            dbSourcesAttribute = Entity.DBSources;
                        }

                        // SubstituteNode receives the old element (null for a new item) and the
                        // new one, and its result is the parent for the Query and QueryFilters
                        // children added below.
                        XElement theNode = XDocumentHelper.SubstituteNode(pivotNode, new XElement("PivotDataQuery",
                            new XAttribute("ItemName", Entity.Item),
                            new XAttribute("SDP", true),
                            new XAttribute("Description", Entity.Description),
                            new XAttribute("Parent", Entity.Parent),
                            XDocumentHelper.CreatOptionalAttribute("DBSources", dbSourcesAttribute),
                            XDocumentHelper.CreatOptionalAttribute("Enabled", Entity.Enabled, true)), rootNode);

                        XDocumentHelper.AddNodeWithIndent(theNode, new XElement("Query", new XAttribute("Sql", Entity.Sql)));

                        DataTable dt = new DataTable();
                        // The SQL is executed a second time here, only to read each filter
                        // column's .NET type for its DataType attribute.
                        GetTemplateDataDB().ExecuteRead(dt, Entity.Sql);
                        XElement filterNode = new XElement("QueryFilters");
                        // Positions are renumbered 1, 2, 3 and so on in list order, ignoring the
                        // Position loaded with each filter.
                        int pos = 1;
                        foreach (DataQueryFilter filter in Entity.Filters)
                        {
                            // DataColumnCollection looks the column up by name case-insensitively,
                            // in line with the lowercase comparison in CheckUpdate.
                            XElement queryFilterNode = new XElement("QueryFilter",
                                new XAttribute("Position", pos++),
                                new XAttribute("FieldName", filter.FieldName),
                                new XAttribute("Type", filter.FilterType.ToString()),
                                new XAttribute("DataType", DBHelper.GetDbColumnType(dt.Columns[filter.FieldName].DataType)));
                            if (!string.IsNullOrEmpty(filter.ViewName))
                            {
                                queryFilterNode.Add(new XAttribute("ViewName", filter.ViewName));
                            }

                            XDocumentHelper.AddNodeWithIndent(filterNode, queryFilterNode);
                        }

                        XDocumentHelper.AddNodeWithIndent(theNode, filterNode);
                        break;
                    }
                case CardEntityState.Deleted:
                    // Delete also removes the item's timeout entry from the same document before
                    // it is saved.
                    pivotNode.Remove();
                    DeleteItemTimeOut(doc, Entity.Item);
                    break;
            }

            // States other than Added, Modified and Deleted also reach this save without the
            // switch changing anything.
            SaveSDPConfig(doc);
        }
    }
}
