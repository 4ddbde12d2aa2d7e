/*
 * Builds, edits and saves an item's data-list view configuration by merging standard views with
 * the custom views kept in the SDP deployment XML. Standard views come from the datalistinfo
 * table, or from a script-defined default view. Read(pk) turns both sources into the TagDatalists
 * rows of an SDPDatalistEntity, typed Standard, Custom or CustomNew, and works out their display
 * positions. SaveView, DeleteView and SaveDataListViewConfigurationEntity follow one pattern: call
 * SetConfig, load the entity with ReadOrNew, change its rows, then call ExecuteSaveOperation.
 * CheckUpdate validates the SQL of non-standard rows, and Update rebuilds the item's list node in
 * the SDP configuration XML from the rows. ReadDataListViewConfigurationEntity and
 * GetStandardListName only read and reshape the rows.
 */
namespace Configurator
{
    using System.Linq;
    using System.Xml.XPath;
    using System.Xml.Linq;
    using System.Collections.Generic;
    using System;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;

    /// <summary>
    /// SDPDatalistEngine class.
    /// </summary>
    public class SDPDatalistEngine : SDPCommonEngineBase
    {
        /// <summary>
        /// SDPDatalistEngine method.
        /// </summary>
        /// <param name="itemName"> string itemName.</param>
        protected SDPDatalistEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// SDPDatalistEngine method.
        /// </summary>
        public SDPDatalistEngine()
            : base("pippo")
        {
        }

        /// <summary>
        /// Retrieves Entity
        /// </summary>
        public SDPDatalistEntity Entity
        {
            // Casts the base engine's business entity, so it only works once that entity is an
            // SDPDatalistEntity.
            get { return (SDPDatalistEntity)this.mBusinessEntity; }
        }


        /// <summary>
        /// Read .
        /// </summary>
        /// <returns> AbstractCardEntity value.</returns>
        protected override AbstractCardEntity Read()
        {
            // Returns a blank entity with an empty item name, SDP on, the default CardEntityState
            // and an Unchanged state; it has no rows and touches no data source.
            SDPDatalistEntity entity = new SDPDatalistEntity();
            entity.Init("SDPDatalist", "Item");
            entity.Item = string.Empty;
            entity.SDP = true;
            entity.EntityState = default(CardEntityState);
            entity.State = EntityState.Unchanged;
            return entity;
        }

        /// <summary>
        /// Read record passing the primary key.
        /// </summary>
        /// <param name="pkValue">Primary key value.</param>
        /// <param name="onlyBrowsing">Value indicating if the read is in only browsing mode or for save.</param>
        /// <returns>Entity with database value.</returns>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // Builds the full view set for one item name in layers: standard rows first, then XML
            // custom rows, then computed positions, then saved user positions for standard views.
            string itemName = (string)pkValue;
            SDPDatalistEntity entity = new SDPDatalistEntity();
            entity.Init("SDPDatalist", "Item");
            entity.Item = itemName;
            // When the XML has no menu item for this name, the item is treated as SDP and Auto
            // keeps its default.
            XmlMenuItemEntity itemSDP = XmlDeploymentDAL.GetMenuItem(itemName);

            if (itemSDP != null)
            {
                entity.SDP = itemSDP.SDP;
                entity.Auto = (itemSDP.ItemType == ItemType.CardAuto);
            }
            else
            {
                entity.SDP = true;
            }

            // Doubles single quotes so the name stays inside the SQL string literal, e.g. O'Neil
            // becomes O''Neil; a null name stays null.
            string escapedItemName = itemName == null ? null : itemName.Replace("'", "''");
            // Only views not flagged NotVisible are loaded as standard views.
            List<DataListView> dlistList = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString).ExecuteRead<List<DataListView>>(string.Format("select * from datalistinfo where itemName = '{0}' and NotVisible=0", escapedItemName));
            // A script-driven list with no table rows still gets one standard row, built from the
            // script's default view.
            if (dlistList.Count == 0 && AppConfig.GetDataListConfig(itemName).IsFromScript)
            {
                DataListConfig dataListParamsFromScript = ScriptConfig.Current.GetDataListConfig(itemName);
                dlistList.Add(CreateDefaultViewFromScriptConfig(dataListParamsFromScript));
            }

            // Entries flagged IsOverride change an existing standard view; the rest describe views
            // added by the user.
            List<XmlDataListInfoEntity> dlistInfoList = XmlDeploymentDAL.GetDataList(itemName);
            List<XmlDataListInfoEntity> xmlDatalistViewOverridingStdOnes = dlistInfoList.Where(a => a.IsOverride).ToList();

            foreach (DataListView dlist in dlistList)
            {
                var dlistRow = this.CreateDataListRow(dlist);

                // Matches the override by list name, ignoring case; only its Hide flag is carried
                // onto the standard row.
                var standardDatalistView = xmlDatalistViewOverridingStdOnes.FirstOrDefault(a => a.ListName.ToLower() == dlist.ListName.ToLower());

                dlistRow.Tipo = DataListTypeEnum.Standard;

                if (standardDatalistView != null)
                {
                    dlistRow.Hide = standardDatalistView.Hide;
                }

                entity.TagDatalists.Add(dlistRow);
                dlistRow.State = EntityState.Unchanged;
            }

            List<SDPDataListRow> itemAsOverride = new List<SDPDataListRow>();

            // Each non-override XML entry starts as CustomNew. It is reclassified below when it
            // replaces a hidden standard view.
            foreach (XmlDataListInfoEntity dlist in dlistInfoList.Except(xmlDatalistViewOverridingStdOnes))
            {
                var dlistRow = this.CreateDataListRow(dlist);
                dlistRow.Tipo = DataListTypeEnum.CustomNew;

                // Pairs the custom entry with the standard view that has the same header, matched
                // case-insensitively against the entry's description.
                DataListView dlView = dlistList.FirstOrDefault(a => a.Header.ToLower() == dlist.Description.ToLower());

                // An entry becomes Custom only if a hiding override for this item names the
                // standard view with that header. Such rows are remembered so the standard view
                // they replace still counts as visible when positions are numbered.
                if (dlView != null && xmlDatalistViewOverridingStdOnes.Any(a => a.Hide && a.Item.ToLower() == itemName.ToLower() && a.ListName.ToLower() == dlView.ListName.ToLower()))
                {
                    dlistRow.Tipo = DataListTypeEnum.Custom;
                    itemAsOverride.Add(dlistRow);
                }

                entity.TagDatalists.Add(dlistRow);
                dlistRow.State = EntityState.Unchanged;
            }


            // The copy drops hidden rows, except a hidden row whose header is shared with a Custom
            // replacement.
            List<SDPDataListRow> visibleEntry = entity.TagDatalists.ToList();
            visibleEntry.RemoveAll(a => a.Hide && !itemAsOverride.Any(b => a.Header == b.Header));

            // Evaluated before positions are filled in, so it reflects the rows exactly as they
            // were created. Rows built from table views never get a Position, so this is true
            // whenever such a row is present.
            bool anyPositionMissing = entity.TagDatalists.Any(a => a.Position == 0);

            entity.TagDatalists.Where(a => a.Position == 0).ToList().ForEach(a =>
            {
                // Gives each unpositioned row its 1-based place among the visible rows. A hidden
                // row left out of visibleEntry gets IndexOf -1 + 1 = 0. Example: rows [S1 visible,
                // S2 hidden] give S1 position 1 and S2 position 0.
                a.Position = visibleEntry.IndexOf(a) + 1;
                a.State = EntityState.Unchanged;
            });

            // A missing result is treated as no saved positions.
            var userStandardPositions = XmlDeploymentDAL.GetDataListStandardPosition(itemName) ?? new List<XmlDataListStandardPositionEntity>();

            userStandardPositions.ForEach(a =>
            {
                entity.DatalistViewStandardPosition.Add(new SDPDataListViewStandardPosition() { ListName = a.ListName, Position = a.Position, State = EntityState.Unchanged });
            });

            if (entity.DatalistViewStandardPosition.Count > 0)
            {
                foreach (var listView in entity.DatalistViewStandardPosition)
                {
                    // Saved standard positions override computed ones by exact, case-sensitive
                    // list name; names with no matching row are ignored.
                    var db = entity.TagDatalists.FirstOrDefault(a => a.Name == listView.ListName);

                    if (db != null)
                    {
                        db.Position = listView.Position;
                    }
                }
            }


            // Runs only when every row already had a position. A visible custom row then takes the
            // 1-based index of the hidden standard row with the same header, so it shows where the
            // view it replaces used to be.
            if (!anyPositionMissing)
            {
                // Joins non-override XML entries with standard views whose header equals the entry
                // description, ignoring case.
                var visibleDataListPosition = (from a in dlistInfoList.Where(a => a.IsOverride == false)
                                               join b in dlistList
                                               on a.Description.ToLower() equals b.Header.ToLower()
                                               select new { XmlDatalistView = a, StandardDatalistView = b }).ToList();

                foreach (var item in visibleDataListPosition)
                {
                    var xmlGroup = entity.TagDatalists.FirstOrDefault(x => !x.Hide && x.Name == item.XmlDatalistView.ListName);
                    var standardGroup = entity.TagDatalists.FirstOrDefault(y => y.Hide && y.Header == item.StandardDatalistView.Header);

                    // Example: if the hidden standard row with that header is third in
                    // TagDatalists, the custom row gets position 3.
                    xmlGroup.Position = entity.TagDatalists.IndexOf(standardGroup) + 1;
                }
            }

            return entity;
        }

        private static DataListView CreateDefaultViewFromScriptConfig(DataListConfig scriptConfig)
        {
            // Copies the script's default view one field to one field, except that UseSimpleMode
            // is always set to false.
            return new DataListView()
            {
                ListName = scriptConfig.DefaultView.ListName,
                Header = scriptConfig.DefaultView.Header,
                Description = scriptConfig.DefaultView.Description,
                Sql = scriptConfig.DefaultView.Sql,
                SqlDetail = scriptConfig.DefaultView.SqlDetail,
                HasDetail = scriptConfig.DefaultView.HasDetail,
                CardItemName = scriptConfig.DefaultView.CardItemName,
                PrimaryKeyColumn = scriptConfig.DefaultView.PrimaryKeyColumn,
                OnlineDayColumn = scriptConfig.DefaultView.OnlineDayColumn,
                ColumnDefinitions = scriptConfig.DefaultView.ColumnDefinitions,
                ViewName = scriptConfig.DefaultView.ViewName,
                UseSimpleMode = false,
                ListIdSDP = scriptConfig.DefaultView.ListIdSDP,
                TableName = scriptConfig.DefaultView.TableName
            };
        }


        /// <summary>
        /// Create SDPDataListRow from XmlDataListInfoEntity.
        /// </summary>
        /// <param name="addDataList"> XmlDataListInfoEntity addDataList.</param>
        /// <returns> SDPDataListRow value.</returns>
        protected SDPDataListRow CreateDataListRow(XmlDataListInfoEntity addDataList)
        {
            var row = new SDPDataListRow();
            row.State = EntityState.Unchanged;
            // Maps XML names to row fields: ListName becomes Name, Description becomes Header,
            // PrimaryKeyColumn becomes CardPK.
            row.Name = addDataList.ListName;
            row.Header = addDataList.Description;
            row.Table = addDataList.TableName;
            row.CardPK = addDataList.PrimaryKeyColumn;
            row.Sql = addDataList.Sql;
            row.SqlDetail = addDataList.SqlDetail;
            row.OnlineDayColumn = addDataList.OnlineDayColumn;
            row.Position = addDataList.Position;
            row.UseSimpleMode = addDataList.UseSimpleMode;
            // The check is case-sensitive, and only the first "_xml" counts.
            if (addDataList.ListName.Contains("_xml"))
            {
                // Parses everything after "_xml" as the SDP list id, e.g. Orders_xml12 gives 12. A
                // suffix that is not an integer, including an empty one, makes Convert.ToInt32
                // throw.
                row.ListIdSDP = Convert.ToInt32(addDataList.ListName.Substring(addDataList.ListName.IndexOf("_xml") + 4));
            }

            return row;
        }

        protected SDPDataListRow CreateDataListRow(DataListView addDataList)
        {
            // Position, Hide, Tipo and ListIdSDP are left at their defaults; callers set Tipo and
            // any position themselves.
            return new SDPDataListRow()
            {
                State = EntityState.Unchanged,
                Name = addDataList.ListName,
                Header = addDataList.Header,
                Table = addDataList.TableName,
                CardPK = addDataList.PrimaryKeyColumn,
                Sql = addDataList.Sql,
                SqlDetail = addDataList.SqlDetail,
                UseSimpleMode = addDataList.UseSimpleMode,
                OnlineDayColumn = addDataList.OnlineDayColumn
            };
        }

        /// <summary>
        /// Update status before save.
        /// </summary>
        /// <param name="messageList">External List of messages.</param>
        protected override void CheckUpdate(MessageList messageList)
        {
            // A non-null result from the SDP operation check blocks validation entirely, and its
            // text becomes the only error.
            var mdf = EstroHelper.CheckSDPOperation();
            if (mdf != null)
            {
                messageList.Add(new MessageItem(mdf.Text, -1, MessageType.Error));
                return;
            }

            // Standard rows are not validated; only Custom and CustomNew rows carry SQL that was
            // edited here.
            var datalistView = from a in this.Entity.TagDatalists.Where(a => a.Tipo != DataListTypeEnum.Standard) select a;

            foreach (var item in datalistView)
            {
                try
                {
                    // Building the helper parses the SQL; a parse failure lands in the catch and
                    // becomes an error for this row.
                    SqlSelectHelper qh = new SqlSelectHelper(item.Sql);

                    // An online-day column must appear among the query's output columns. The first
                    // row that breaks this adds its error and ends the whole check, so later rows
                    // go unchecked.
                    if (!string.IsNullOrEmpty(item.OnlineDayColumn) && !qh.IsOutputColumn(item.OnlineDayColumn))
                    {
                        messageList.Add(new MessageItem("La colonna '{0}' non è compresa nel risultato della SQL", -1, MessageType.Error, item.OnlineDayColumn));
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // The "TagDatalists.<index>" key ties the error to the failing row's position
                    // in the list, and checking goes on with the next row.
                    messageList.Add(new MessageItem(Pellarex.EstroAF.ExceptionHelper.ToString(ex), -1, "TagDatalists." + this.Entity.TagDatalists.IndexOf(item).ToString(), MessageType.Error));
                }

                if (!string.IsNullOrWhiteSpace(item.SqlDetail))
                {
                    try
                    {
                        // The instance is discarded; it is built only so that invalid detail SQL
                        // throws and is reported.
                        new SqlSelectHelper(item.SqlDetail);
                    }
                    catch (Exception ex)
                    {
                        messageList.Add(new MessageItem(Pellarex.EstroAF.ExceptionHelper.ToString(ex), -1, "TagDatalists." + this.Entity.TagDatalists.IndexOf(item).ToString(), MessageType.Error));
                    }
                }
            }
        }

        protected override void Update(DataDB db)
        {
            XDocument doc = this.GetSDPConfigXML();
            // An item defined as CardAuto keeps its views under a Lists child; otherwise it is
            // looked up as a CardOverride with a ListExtensions child.
            var itemDef = doc.XPathSelectElements("//MenuItems/CardAuto").FirstOrDefault(e => (string)e.Attribute("ItemName") == Entity.Item);

            var itemType = "Lists";
            if (itemDef == null)
            {
                itemDef = doc.XPathSelectElements("//MenuItems/CardOverride").FirstOrDefault(e => (string)e.Attribute("ItemName") == Entity.Item);
                this.CheckSDPNode(itemDef);
                itemType = "ListExtensions";
            }


            // Added and Modified rewrite the item's list; None deletes the item's XML node. Any
            // other state leaves the XML as read and still saves it.
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    // With no node found, a new CardOverride marked SDP is added under MenuItems,
                    // matching the ListExtensions type chosen above.
                    if (itemDef == null)
                    {
                        itemDef = this.SafeGetRootChild("MenuItems", doc).AddNodeWithIndent(new XElement("CardOverride",
                                                                                new XAttribute("ItemName", this.Entity.Item),
                                                                                new XAttribute("SDP", true)));
                    }

                    if (itemDef != null)
                    {
                        var itemList = itemDef.XPathSelectElement($"./{itemType}");
                        // The existing list child is swapped for an empty one, so the XML is
                        // always rebuilt from the entity's rows and never patched in place.
                        XElement newItemList = itemList.SubstituteNode(new XElement(itemType), itemDef);

                        // Rows are written in descending Tipo order.
                        foreach (var listView in this.Entity.TagDatalists.OrderByDescending(a => a.Tipo))
                        {
                            switch (listView.Tipo)
                            {
                                case DataListTypeEnum.Standard:
                                    // A standard row is written only when hidden, as an
                                    // OverrideList entry; visible standard rows leave no trace in
                                    // the XML.
                                    if (listView.Hide)
                                    {
                                        newItemList.AddNodeWithIndent(new XElement("OverrideList",
                                                                            new XAttribute("Name", listView.Name),
                                                                            new XAttribute("Hide", listView.Hide)));
                                    }
                                    break;
                                // Custom and CustomNew rows are written in full as AddList
                                // entries, and optional attributes go through
                                // CreatOptionalAttribute.
                                default:
                                    newItemList.AddNodeWithIndent(new XElement("AddList",
                                                                        new XAttribute("Description", listView.Header),
                                                                        new XAttribute("CardLinkValue", listView.CardPK),
                                                                        new XAttribute("Sql", listView.Sql),
                                                                        XDocumentHelper.CreatOptionalAttribute("Position", listView.Position.ToString()),
                                                                        new XAttribute("UseSimpleMode", listView.UseSimpleMode),
                                                                        XDocumentHelper.CreatOptionalAttribute("SqlDetail", listView.SqlDetail),
                                                                        XDocumentHelper.CreatOptionalAttribute("ListIdSDP", listView.ListIdSDP, 0),
                                                                        XDocumentHelper.CreatOptionalAttribute("OnlineDayColumn", listView.OnlineDayColumn))
                                    );
                                    break;
                            }
                        }

                        // Only positive saved positions are written, in ascending order, as
                        // UserStdPosition entries that Read(pk) later reapplies to standard rows.
                        foreach (var a in this.Entity.DatalistViewStandardPosition.Where(a => a.Position > 0).OrderBy(a => a.Position))
                        {
                            newItemList.AddNodeWithIndent(new XElement("UserStdPosition", new XAttribute("Name", a.ListName), new XAttribute("Position", a.Position)));
                        }
                    }
                    break;
                // None is set by DeleteViewCore once no customisation is left.
                case CardEntityState.None:
                    itemDef.Remove();
                    break;
            }

            // Runs for every state, including after a removal.
            this.SaveSDPConfig(doc);
        }


        private AbstractBindableEntity ReadOrNew(string pk)
        {
            // A null key is looked up as an empty name. Finding XML data lists decides whether the
            // item is treated as existing (Modified) or new (Added).
            List<XmlDataListInfoEntity> dlistInfoList = XmlDeploymentDAL.GetDataList(pk ?? string.Empty);
            SDPDatalistEntity entity = null;

            // The existing branch reads the entity and then copies the SDP and Auto flags from the
            // XML menu item.
            if (dlistInfoList.Count > 0)
            {
                entity = (SDPDatalistEntity)base.ExecuteRead(pk);
                entity.EntityState = CardEntityState.Modified;

                XmlMenuItemEntity itemSDP = XmlDeploymentDAL.GetMenuItem(pk);
                if (itemSDP != null)
                {
                    entity.SDP = itemSDP.SDP;
                    entity.Auto = (itemSDP.ItemType == ItemType.CardAuto);
                }
                else
                {
                    entity.SDP = true;
                }
            }
            else
            {
                // A new item is always treated as SDP.
                entity = (SDPDatalistEntity)base.ExecuteRead(pk);
                entity.EntityState = CardEntityState.Added;
                entity.SDP = true;
            }

            // Init and Item are set after the read in both branches, so the entity always carries
            // the requested key.
            entity.Init("SDPDatalist", "Item");
            entity.Item = pk;

            return entity;
        }

        public ResultEntity SaveView(string itemName, string listName, SaveColumnDefinitions saveColumnDefinitionParams)
        {
            this.SetConfig();

            DataListConfig config = AppConfig.GetDataListConfig(itemName);

            // Reads or creates the item's entity, then either creates a customisation of a view or
            // updates an existing one, and saves.
            SDPDatalistEntity entity = (SDPDatalistEntity)ReadOrNew(itemName);

            // Looks up the list by name, ignoring case; a null listName would throw here.
            SDPDataListRow viewEntity = entity.TagDatalists.FirstOrDefault(a => a.Name.ToLower() == listName.ToLower());

            // Not found in the rows: a hidden Standard placeholder is recorded for the configured
            // view, plus a new visible customisation that takes its place.
            if (viewEntity == null)
            {
                DataListView view = config.Views.FirstOrDefault(a => a.ListName.ToLower() == listName.ToLower());
                // Standard position is the view's 1-based index in the configuration, or 0 if
                // listName is not a configured view.
                int oldPostion = config.Views.IndexOf(view) + 1;

                viewEntity = new SDPDataListRow()
                {
                    Name = listName,
                    Hide = true,
                    Tipo = DataListTypeEnum.Standard,
                    Position = oldPostion,
                    State = EntityState.Added
                };

                entity.TagDatalists.Add(viewEntity);

                // The count already includes the placeholder. Example: three rows plus the
                // placeholder give the name Orders_Custom4.
                viewEntity = new SDPDataListRow()
                {
                    Name = $"{listName}_Custom{entity.TagDatalists.Count}",
                    Header = view.Header,
                    Sql = saveColumnDefinitionParams.DataListViewCustomization.Sql,
                    SqlDetail = view.SqlDetail,
                    CardPK = view?.PrimaryKeyColumn,
                    Table = view.TableName,
                    OnlineDayColumn = view.OnlineDayColumn,
                    Tipo = view.IsCustomNew ? DataListTypeEnum.CustomNew : DataListTypeEnum.Custom,
                    Position = oldPostion,
                    UseSimpleMode = saveColumnDefinitionParams.DataListViewCustomization.UseSimpleMode,
                    ListIdSDP = config.Views.Max(a => a.ListIdSDP) + 1,
                    State = EntityState.Added
                };
                // Outside simple mode, the table and primary key come from the customisation
                // rather than from the standard view.
                if (!saveColumnDefinitionParams.DataListViewCustomization.UseSimpleMode)
                {
                    viewEntity.Table = saveColumnDefinitionParams.DataListViewCustomization.TableName;
                    viewEntity.CardPK = saveColumnDefinitionParams.DataListViewCustomization.PrimaryKey;
                }

                entity.TagDatalists.Add(viewEntity);
                entity.Current = viewEntity;
            }
            else
            {
                entity.Current = viewEntity;
                // Customising a standard view hides it and adds a Custom clone in its place; a row
                // that is already custom is just updated.
                if (viewEntity.Tipo == DataListTypeEnum.Standard)
                {
                    // Example: with visible rows [A, B, C] and B stored at position 0, visibleList
                    // is 2 and listPosition becomes max(2, 0) = 2.
                    int visibleList = entity.TagDatalists.Where(a => !a.Hide).ToList().IndexOf(viewEntity) + 1;
                    int listPosition = Math.Max(visibleList, viewEntity.Position);

                    // A saved user position wins, and it is removed so it is not also written as a
                    // UserStdPosition for the now-hidden view.
                    var standardPosition = entity.DatalistViewStandardPosition.FirstOrDefault(a => a.ListName == viewEntity.Name);

                    if (standardPosition != null)
                    {
                        listPosition = standardPosition.Position;
                        entity.DatalistViewStandardPosition.Remove(standardPosition);
                    }

                    viewEntity.Hide = true;
                    viewEntity = (SDPDataListRow)viewEntity.Clone();
                    viewEntity.Name = $"{listName}_Custom{entity.TagDatalists.Count}";
                    viewEntity.Sql = saveColumnDefinitionParams.DataListViewCustomization.Sql;
                    viewEntity.Hide = false;
                    viewEntity.Position = listPosition;
                    viewEntity.UseSimpleMode = saveColumnDefinitionParams.DataListViewCustomization.UseSimpleMode;
                    // The maximum is taken over rows that do not yet include the clone, so its id
                    // is one above every existing row's id.
                    viewEntity.ListIdSDP = entity.TagDatalists.Max(a => a.ListIdSDP) + 1;
                    viewEntity.Tipo = DataListTypeEnum.Custom;
                    entity.TagDatalists.Add(viewEntity);
                }
                else
                {
                    // Only the SQL and simple-mode flag change for a row that is already
                    // customised.
                    viewEntity.Sql = saveColumnDefinitionParams.DataListViewCustomization.Sql;
                    viewEntity.UseSimpleMode = saveColumnDefinitionParams.DataListViewCustomization.UseSimpleMode;
                }
                // Applies to both the new clone and an updated custom row.
                if (!saveColumnDefinitionParams.DataListViewCustomization.UseSimpleMode)
                {
                    viewEntity.Table = saveColumnDefinitionParams.DataListViewCustomization.TableName;
                    viewEntity.CardPK = saveColumnDefinitionParams.DataListViewCustomization.PrimaryKey;
                }
            }

            // Entity.Current points at the row just handled, so UpdateDataBag can publish its
            // position.
            return ExecuteSaveOperation();
        }

        private void SetConfig()
        {
            // Puts an engine configuration for the SDPDatalist item into the base class's private
            // mEngineConfig field through reflection. SaveView, DeleteView,
            // ReadDataListViewConfigurationEntity and SaveDataListViewConfigurationEntity call it
            // before reading the entity.
            CardEngineConfig config = this.CreateCardEngineConfig();
            var field = typeof(CardEngineBase).GetField("mEngineConfig", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            field.SetValue(this, config);
        }

        public ResultEntity DeleteView(string itemName, string listName)
        {
            this.SetConfig();

            SDPDatalistEntity entity = (SDPDatalistEntity)ReadOrNew(itemName);
            // An item with no XML data lists has nothing to delete, so an empty result is returned
            // and nothing is saved.
            if (entity.EntityState == CardEntityState.Added)
            {
                return new ResultEntity();
            }

            // A list name that matches no row, ignoring case, also returns an empty result without
            // saving.
            SDPDataListRow viewEntity = entity.TagDatalists.FirstOrDefault(a => a.Name.ToLower() == listName.ToLower());
            if (viewEntity == null)
            {
                return new ResultEntity();
            }

            DeleteViewCore(entity, viewEntity);

            return this.ExecuteSaveOperation();
        }


        private static void DeleteViewCore(SDPDatalistEntity entity, SDPDataListRow viewEntity)
        {
            // Current is set before removal so the removed row is still the one described to
            // UpdateDataBag.
            entity.Current = viewEntity;
            entity.TagDatalists.Remove(viewEntity);

            // Shows again the first hidden row with the same header, ignoring case: the standard
            // view this customisation replaced.
            SDPDataListRow toShow = entity.TagDatalists.Where(a => a.Hide && a.Header.ToLower() == viewEntity.Header.ToLower()).FirstOrDefault();

            if (toShow != null)
            {
                toShow.Hide = false;
            }

            entity.EntityState = CardEntityState.Modified;

            // When no standard view stays hidden and no custom row remains, the state becomes None
            // and Update removes the item's XML node.
            if (entity.TagDatalists.Count(a => a.Hide && a.Tipo == DataListTypeEnum.Standard) == 0)
            {
                if (entity.TagDatalists.Count(a => a.Tipo != DataListTypeEnum.Standard) == 0)
                {
                    entity.EntityState = CardEntityState.None;
                }
            }
        }


        public DataListConfigurationEntity ReadDataListViewConfigurationEntity(string itemName, DataListConfig dataListConfig)
        {
            this.SetConfig();

            // Configured list names fix the order used for standard view positions; names not in
            // the list map to 0.
            var views = dataListConfig.Views.Select(a => a.ListName).ToList();

            DataListConfigurationEntity config = new DataListConfigurationEntity();

            SDPDatalistEntity entity = (SDPDatalistEntity)ReadOrNew(itemName);

            // Copies each row into a view configuration item. Visibility comes from Hide, and a
            // view is the default only if it is Standard and named like the configured default
            // view.
            List<DataListViewConfigurationEntity> viewList = entity.TagDatalists.ToList().Select(a => new DataListViewConfigurationEntity()
            {
                Position = views.IndexOf(a.Name) + 1,
                ListName = a.Name,
                Header = a.Header,
                Type = this.GetDataListViewTypeEnum(a, entity.TagDatalists),
                IsVisible = a.Hide ? DataListViewIsVisibleType.NotVisible : DataListViewIsVisibleType.Visible,
                HasDetailSql = !string.IsNullOrEmpty(a.SqlDetail),
                DetailSql = a.SqlDetail,
                UseSimpleMode = a.UseSimpleMode,
                OnlineDayColumn = a.OnlineDayColumn,
                IsDefaultView = dataListConfig.DefaultView.ListName == a.Name && a.Tipo == DataListTypeEnum.Standard,
                State = EntityState.Unchanged
            }).ToList();


            // Finds standard views that share a header with another row, i.e. standard views
            // shadowed by a customisation; these are dropped from the result below.
            var otherViewsOfStdView = viewList.GroupBy(a => a.Header).Where(a => a.Count() > 1).SelectMany(a => a.Where(b => b.Type == DataListViewTypeEnum.Standard)).ToList();

            // The snapshot keeps the order before removal, and hidden views are numbered by it.
            List<DataListViewConfigurationEntity> viewListBeforeRemoveHidden = viewList.ToList();

            // The view named like the item supplies the default detail SQL and online-day column;
            // it is captured before any removal.
            DataListViewConfigurationEntity defaultList = viewList.FirstOrDefault(a => a.ListName == itemName);

            otherViewsOfStdView.ForEach(a => viewList.Remove(a));
            // Visible views take their configured order, where a custom name gives 0. Hidden views
            // take their 1-based index in the snapshot.
            viewList.ForEach(a => {
                if (a.IsVisible == DataListViewIsVisibleType.Visible)
                {
                    a.Position = views.IndexOf(a.ListName) + 1;
                }
                else
                {
                    a.Position = viewListBeforeRemoveHidden.IndexOf(a) + 1;
                }

                a.State = EntityState.Unchanged;
            });

            // Adding 1000 to hidden views sorts them after visible ones. Example: visible at 2
            // sorts as 2, hidden at 1 sorts as 1001.
            viewList = viewList.OrderBy(a => a.Position + (a.IsVisible == DataListViewIsVisibleType.NotVisible ? 1000 : 0)).ToList();

            config.Views = new ObservableList<DataListViewConfigurationEntity>(viewList);

            config.DefaultDetailSql = defaultList?.DetailSql;
            config.DefaultOnlineDayColumn = defaultList?.OnlineDayColumn;

            config.IsFromScript = dataListConfig.IsFromScript;

            // For script lists, the first CustomNew view with the script default header is shown
            // as Custom.
            if (dataListConfig.IsFromScript)
            {
                DataListViewConfigurationEntity hidden = config.Views.FirstOrDefault(a => a.Header == dataListConfig.DefaultView.Header && a.Type == DataListViewTypeEnum.CustomNew);
                if (hidden != null)
                {
                    hidden.Type = DataListViewTypeEnum.Custom;
                }
            }


            return config;
        }

        private DataListViewTypeEnum GetDataListViewTypeEnum(SDPDataListRow row, IEnumerable<SDPDataListRow> sdpViews)
        {
            // Maps each row Tipo one-to-one to the view type; any other value throws
            // NotSupportedException.
            switch (row.Tipo)
            {
                case DataListTypeEnum.Standard:
                    return DataListViewTypeEnum.Standard;
                case DataListTypeEnum.Custom:
                    return DataListViewTypeEnum.Custom;
                case DataListTypeEnum.CustomNew:
                    return DataListViewTypeEnum.CustomNew;
                default:
                    throw new NotSupportedException("Tipo: " + row.Tipo);
            }
        }

        private DataListViewTypeEnum GetDataListViewTypeEnum(DataListTypeEnum tipo)
        {
            // Same mapping as the row overload, applied to a bare Tipo value.
            switch (tipo)
            {
                case DataListTypeEnum.Standard:
                    return DataListViewTypeEnum.Standard;
                case DataListTypeEnum.Custom:
                    return DataListViewTypeEnum.Custom;
                case DataListTypeEnum.CustomNew:
                    return DataListViewTypeEnum.CustomNew;
                default:
                    throw new NotSupportedException("tipo " + tipo);
            }
        }

        public ResultEntity SaveDataListViewConfigurationEntity(string itemName, DataListConfigurationEntity configEntity)
        {
            this.SetConfig();

            // The configuration supplies the highest existing SDP list id and, for script lists,
            // the script default view.
            DataListConfig config = AppConfig.GetDataListConfig(itemName);

            var entity = (SDPDatalistEntity)this.ReadOrNew(itemName);

            // First pass: copies positions from non-standard config views onto the visible row
            // with the same header, ignoring case.
            foreach (var configViewItem in configEntity.Views.Where(a => a.Type != DataListViewTypeEnum.Standard))
            {
                var viewItem = entity.TagDatalists.FirstOrDefault(a => !a.Hide && a.Header.ToLower() == configViewItem.Header.ToLower());
                if (viewItem != null)
                {
                    viewItem.Position = configViewItem.Position;
                }
            }

            // Second pass over modified views. ToList is needed because the loop may append to
            // configEntity.Views, and enumerating the live collection while it grows would fail.
            foreach (var configViewItem in configEntity.Views.Where(a => a.State == EntityState.Modified).ToList())
            {
                if (configViewItem.Type == DataListViewTypeEnum.Custom)
                {
                    // Picks the row whose current hidden state matches the requested visibility,
                    // then applies visibility, online-day column and detail SQL.
                    var viewItem = entity.TagDatalists.FirstOrDefault(a => a.Header.ToLower() == configViewItem.Header.ToLower() && (a.Hide == (configViewItem.IsVisible != DataListViewIsVisibleType.Visible)));
                    if (viewItem != null)
                    {
                        viewItem.Hide = configViewItem.IsVisible == DataListViewIsVisibleType.NotVisible;
                        viewItem.OnlineDayColumn = configViewItem.OnlineDayColumn;
                        viewItem.SqlDetail = configViewItem.DetailSql;
                    }
                }
                else
                {
                    // Takes the first row with the header, ignoring case; the CustomNew and
                    // standard branches use it without a null check.
                    SDPDataListRow viewItem = entity.TagDatalists.FirstOrDefault(a => a.Header.ToLower() == configViewItem.Header.ToLower());
                    if (configViewItem.Type == DataListViewTypeEnum.CustomNew)
                    {
                        viewItem.Hide = configViewItem.IsVisible == DataListViewIsVisibleType.NotVisible;
                        viewItem.OnlineDayColumn = configViewItem.OnlineDayColumn;
                        viewItem.SqlDetail = configViewItem.DetailSql;
                    }
                    else if (configViewItem.Type == DataListViewTypeEnum.Standard)
                    {
                        // Removing a customisation brings the standard view back.
                        if (configViewItem.DeleteCustomization)
                        {
                            // For a script list's default header, every row carrying that exact
                            // header is removed and replaced by a fresh standard row built from
                            // the script default view.
                            if (config.IsFromScript)
                            {
                                var scriptConfig = ScriptConfig.Current.GetDataListConfig(itemName);

                                var userCustomizations = entity.TagDatalists.Where(a => a.Header == scriptConfig.DefaultView.Header).ToList();
                                if (scriptConfig.DefaultView.Header == configViewItem.Header && userCustomizations.Any())
                                {
                                    foreach (var customization in userCustomizations)
                                    {
                                        entity.TagDatalists.Remove(customization);
                                    }
                                    DataListView view = CreateDefaultViewFromScriptConfig(scriptConfig);
                                    var dataListRow = this.CreateDataListRow(view);
                                    dataListRow.Tipo = DataListTypeEnum.Standard;
                                    entity.TagDatalists.Add(dataListRow);
                                    dataListRow.State = EntityState.Unchanged;
                                }
                                else
                                {
                                    // Otherwise the hidden standard row with that header is shown
                                    // again at the requested position, and the config item takes
                                    // its name so the standard positions rebuilt below refer to
                                    // it.
                                    var hidden = entity.TagDatalists.FirstOrDefault(a => a.Header.ToLower() == configViewItem.Header.ToLower() && a.Hide);
                                    hidden.Hide = false;
                                    hidden.Position = configViewItem.Position;
                                    configViewItem.ListName = hidden.Name;
                                }
                            }
                            else
                            {
                                var hidden = entity.TagDatalists.FirstOrDefault(a => a.Header.ToLower() == configViewItem.Header.ToLower() && a.Hide);
                                hidden.Hide = false;
                                hidden.Position = configViewItem.Position;
                                configViewItem.ListName = hidden.Name;
                            }
                        }
                        else if ((viewItem.Hide != (configViewItem.IsVisible == DataListViewIsVisibleType.NotVisible)) || (viewItem.OnlineDayColumn != configViewItem.OnlineDayColumn) || (viewItem.SqlDetail != configViewItem.DetailSql))
                        {
                            // SOVRASCRITTURA SOTTOFORMA DI AGGIUNTA DI UNA NUVOVA VISTA


                            if (viewItem.Tipo == DataListTypeEnum.Standard && configViewItem.IsVisible == DataListViewIsVisibleType.Visible)
                            {
                                // A visible standard view with new detail SQL or online-day column
                                // is not edited in place. It is hidden, and a cloned CustomNew
                                // config item is queued, which the Added loop below turns into a
                                // new row.
                                if ((viewItem.OnlineDayColumn != configViewItem.OnlineDayColumn) || (viewItem.SqlDetail != configViewItem.DetailSql))
                                {


                                    DataListViewConfigurationEntity newList = (DataListViewConfigurationEntity)configViewItem.Clone();
                                    newList.OnlineDayColumn = configViewItem.OnlineDayColumn;
                                    newList.DetailSql = configViewItem.DetailSql;
                                    newList.HasDetailSql = !string.IsNullOrEmpty(configViewItem.DetailSql);
                                    newList.Type = DataListViewTypeEnum.CustomNew;
                                    newList.State = EntityState.Added;

                                    viewItem.Hide = true;
                                    // Only visibility changed, or the view is hidden: the fields
                                    // are applied to the row directly.
                                    configEntity.Views.Add(newList);
                                    continue;
                                }
                            }

                            viewItem.Hide = configViewItem.IsVisible == DataListViewIsVisibleType.NotVisible;
                            viewItem.OnlineDayColumn = configViewItem.OnlineDayColumn;
                            viewItem.SqlDetail = configViewItem.DetailSql;
                        }
                    }
                }
            }


            // New rows get ids counting up from the highest configured id. Example: a maximum of 5
            // gives new rows 6, 7 and so on.
            int listIdSDP = config.Views.Max(a => a.ListIdSDP);

            // Template for new views: the standard view named like the item, else the first
            // standard view or, when there is no standard view, the first row.
            var existingView = entity.TagDatalists.FirstOrDefault(a => a.Name.ToLower() == itemName.ToLower() && a.Tipo == DataListTypeEnum.Standard);
            if (existingView == null)
            {
                if (!entity.TagDatalists.Any(a => a.Tipo == DataListTypeEnum.Standard))
                {
                    existingView = entity.TagDatalists.First();
                }
                else
                {
                    existingView = entity.TagDatalists.First(a => a.Tipo == DataListTypeEnum.Standard);
                }
            }

            // Header list of every non-standard config view, including items queued above; any
            // visible custom row whose header is not in it is deleted below.
            var customList = configEntity.Views.Where(a => a.Type != DataListViewTypeEnum.Standard).Select(a => a.Header.ToLower()).ToList();

            foreach (var configViewItem in configEntity.Views.Where(a => a.State == EntityState.Added))
            {
                // The template's SQL is used unless the config item names a configured source
                // list, whose SQL is then copied.
                string sqlToUse = existingView.Sql;
                if (!string.IsNullOrEmpty(configViewItem.SourceListName))
                {
                    var sourceList = config.Views.FirstOrDefault(a => a.ListName == configViewItem.SourceListName);
                    if (sourceList != null)
                    {
                        sqlToUse = sourceList.Sql;
                    }
                }
                // Both the name and the header come from the config header. Simple mode is on only
                // for lists not defined by a script.
                entity.TagDatalists.Add(new SDPDataListRow()
                {
                    Position = configViewItem.Position,
                    Name = configViewItem.Header,
                    Header = configViewItem.Header,
                    Table = existingView.Table,
                    CardPK = existingView.CardPK,
                    Hide = false,
                    Tipo = DataListTypeEnum.CustomNew,
                    UseSimpleMode = !config.IsFromScript,
                    Sql = sqlToUse,
                    SqlDetail = configViewItem.DetailSql,
                    OnlineDayColumn = existingView.OnlineDayColumn,
                    ListIdSDP = ++listIdSDP,
                    State = EntityState.Added,
                });
            }

            // The query is lazy and DeleteViewCore removes rows from TagDatalists, so it is
            // materialised with ToList before the loop.
            var viewsToDelete = from a in entity.TagDatalists.Where(a => !a.Hide && a.Tipo != DataListTypeEnum.Standard)
                                where !customList.Contains(a.Header.ToLower())
                                select a;


            foreach (var a in viewsToDelete.ToList())
            {
                DeleteViewCore(entity, a);
            }



            // Saved standard positions are rebuilt from scratch from the visible standard config
            // views, in ascending position order.
            entity.DatalistViewStandardPosition.Clear();
            foreach (var a in configEntity.Views
                .Where(a => a.IsVisible == DataListViewIsVisibleType.Visible && a.Type == DataListViewTypeEnum.Standard)
                .OrderBy(a => a.Position))
            {
                entity.DatalistViewStandardPosition.Add(new SDPDataListViewStandardPosition() { ListName = a.ListName, Position = a.Position });
            }

            return this.ExecuteSaveOperation();
        }

        private ResultEntity ExecuteSaveOperation()
        {
            // Runs the base class check; save only goes ahead when the entity is marked validated.
            MessageList messageList = this.ExecuteCheckEntity();
            if (this.Entity.IsValidated)
            {
                var resultEntity = this.ExecuteUpdate();
                // After a successful update, only Info messages from the check are carried into
                // the result; errors are returned only when validation fails.
                if (messageList.HasInfos)
                {
                    resultEntity.MessageList.AddRange(messageList.Where(a => a.Type == MessageType.Info));
                }
                return resultEntity;

            }
            else
            {
                return new ResultEntity(messageList);
            }
        }

        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            // Publishes the current row's position as #ListPosition; SaveView and DeleteViewCore
            // set Current before saving.
            dataBag.Add("#ListPosition", Entity.Current.Position);
        }

        private CardEngineConfig CreateCardEngineConfig()
        {
            // Describes the entity as item SDPDatalist on table XmlMenuItem, keyed by Item, with
            // no counter, and with two field columns: IdDeployment as int and Item as string.
            CardEngineConfig config = new CardEngineConfig()
            {
                ItemName = "SDPDatalist",
                TableName = "XmlMenuItem",
                PrimaryKeyName = "Item",
                IsCounter = false,
                FieldColumns =
                    {
                        { "IdDeployment", new FieldColumnInfo("IdDeployment", typeof(int), 0) },
                        { "Item", new FieldColumnInfo("Item", typeof(string), 70) },
                    }
            };

            return config;
        }



        public string GetStandardListName(string itemName, string customListName)
        {
            AppConfig.GetDataListConfig(itemName);

            var entity = (SDPDatalistEntity)this.ReadOrNew(itemName);

            // Matches the custom row by exact, case-sensitive name; standard rows are excluded.
            var customViewEntity = entity.TagDatalists.FirstOrDefault(a => a.Name == customListName && a.Tipo != DataListTypeEnum.Standard);
            if (customViewEntity != null)
            {
                // Returns the name of the standard view with the same exact header, or null when
                // there is none; an unknown custom name also gives null.
                return entity.TagDatalists.FirstOrDefault(a => a.Header == customViewEntity.Header && a.Tipo == DataListTypeEnum.Standard)?.Name;
            }

            return null;
        }
    }
}
