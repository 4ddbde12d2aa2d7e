/*
 * Maps scheduled SQL commands between the SDP configuration XML and a SqlCommandsEntity card. The
 * Read overloads build a new or existing card, loading stored fields through XmlDeploymentDAL.
 * ReadSqlCommandSecurity builds the Security list, showing every tenant DB source and enabling the
 * ones already saved. CheckUpdate rejects a new command whose name already exists. Update replaces
 * or removes the SqlCommand element under SqlCommands, writes a Security child for each enabled
 * source, and saves the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Data.SqlClient;

namespace Configurator
{
    public class SqlCommandsEngine : SDPCommonEngineBase
    {
        protected SqlCommandsEngine(String itemName) : base(itemName)
        {
            
        }

        /// <summary>
        /// Casts the base class's current business entity; it is valid only while the engine holds
        /// a SqlCommandsEntity.
        /// </summary>
        SqlCommandsEntity Entity => (SqlCommandsEntity)mBusinessEntity;

        protected override AbstractCardEntity Read()
        {
            var aSqlCommandsEntity = new SqlCommandsEntity
            {
                EntityState = CardEntityState.Added
            };
            aSqlCommandsEntity.Init("SqlCommands", "CommandName");
            aSqlCommandsEntity.SDP = true;
            // Passing null selects the new-record branch, so every tenant DB source is listed and
            // all start disabled.
            aSqlCommandsEntity.Security = ReadSqlCommandSecurity(null);
            
            return aSqlCommandsEntity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // pkValue must be the command name as a string; it is also the key used to fetch the
            // stored command and its security rows.
            String aCommandName = (String)pkValue;
            var aSqlCommandsEntity = new SqlCommandsEntity();
            aSqlCommandsEntity.Init("SqlCommands", "CommandName");
            aSqlCommandsEntity.CommandName = aCommandName;
            XmlSqlCommandsEntity aXmlSqlCommandsEntity = XmlDeploymentDAL.GetSqlCommand(aCommandName);
            aSqlCommandsEntity.IdDeployment = UserContextCore.Current.IdDeployment;
            aSqlCommandsEntity.Description = aXmlSqlCommandsEntity.Description;
            aSqlCommandsEntity.Enabled = aXmlSqlCommandsEntity.Enabled;
            aSqlCommandsEntity.FrequencyHour = aXmlSqlCommandsEntity.FrequencyHour;
            aSqlCommandsEntity.Sql = aXmlSqlCommandsEntity.Sql;
            aSqlCommandsEntity.StartTime = aXmlSqlCommandsEntity.StartTime;
            aSqlCommandsEntity.SDP = aXmlSqlCommandsEntity.SDP;
            aSqlCommandsEntity.Security = ReadSqlCommandSecurity(aCommandName);
            
            return aSqlCommandsEntity;
        }
		
		protected override AbstractCardEntity ReadFromTemplate(String templateName)
        {
            var aNewEntity = base.ReadFromTemplate(templateName) as SqlCommandsEntity;
            aNewEntity.SDP = true;
            return aNewEntity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // The duplicate-name check runs for Added cards only; an existing command with the
            // same name adds an error message.
            if (Entity.EntityState == CardEntityState.Added)
            {
                var aSqlCommand = XmlDeploymentDAL.GetSqlCommand(Entity.CommandName);
                if (aSqlCommand != null)
                {
                    messageList.Add(new MessageItem("Impossibile salvare in quanto esiste un SQLCommand con lo stesso nome.", -1, MessageType.Error));
                }
            }
        }

        protected override void Update(DataDB db)
        {
            XDocument aConfig = GetSDPConfigXML();

            XElement xSqlCommands = SafeGetRootChild("SqlCommands", aConfig);
            // Finds the existing element by exact Name at any depth below a SqlCommands element;
            // for a new command no element matches and the result is null.
            XElement xSqlCommand = aConfig.Descendants("SqlCommands").Elements("SqlCommand").FirstOrDefault(e => (String)e.Attribute("Name") == Entity.CommandName);
            switch (Entity.EntityState)
            {
                case CardEntityState.Modified:
                case CardEntityState.Added: 
                    XElement aXElement;

                    // Builds a complete replacement element from the entity's fields, with SDP
                    // always written as true.
                    aXElement = xSqlCommand.SubstituteNode(new XElement("SqlCommand",
                                new XAttribute("Name", Entity.CommandName),
                                new XAttribute("Description", Entity.Description),
                                new XAttribute("Sql", Entity.Sql),
                                new XAttribute("FrequencyHour", (int)Entity.FrequencyHour),
                                new XAttribute("StartTime", ConvertHelper.ToString(Entity.StartTime)),
                                new XAttribute("Enabled", Entity.Enabled),
                                new XAttribute("SDP", true)), xSqlCommands);

                    //Salvataggio del Security a nodi
                    foreach(var securityEntity in Entity.Security.Where(a => a.Enabled))
                    {
                        // Only enabled DB sources become Security children, appended to the
                        // element returned by SubstituteNode.
                        var aXElementSecurity = new XElement("Security", new XAttribute("DBSource", securityEntity.DBSource));
                        aXElement.AddNodeWithIndent(aXElementSecurity);

                    }
                    break;
                case CardEntityState.Deleted:
                {
                    xSqlCommand.Remove();
                    // Deletion also clears the stored command status for the current tenant.
                    AppConfig.DeleteSqlCommandStatus(UserContextCore.Current.IdTenant, Entity.CommandName);
                    break;
                }
            }
            // The save runs after either branch; any other EntityState leaves the XML unchanged
            // but still saves it.
            SaveSDPConfig(aConfig);
        }

        /// <summary>
        /// Returns one row per DB source, sorted by DBSource. For a named command, saved sources
        /// are enabled and each tenant source not matched case-insensitively is added disabled.
        /// Saved sources missing from the tenant list are kept. Example: saved X with tenant
        /// sources X and Y gives X enabled and Y disabled.
        /// </summary>
        ObservableList<SqlCommandSecurityEntity> ReadSqlCommandSecurity(String pkValue)
        {
            var finded = new List<SqlCommandSecurityEntity>();
            if (!String.IsNullOrWhiteSpace(pkValue))
            {
                foreach (var aXDatabaseNotificationsSecurityEntity in XmlDeploymentDAL.GetSqlCommandSecurity(pkValue))
                {
                    var aSecurityEntity = new SqlCommandSecurityEntity();
                    aSecurityEntity.CommandName = pkValue;
                    aSecurityEntity.DBSource = aXDatabaseNotificationsSecurityEntity.DBSource;
                    aSecurityEntity.Enabled = true;
                    finded.Add(aSecurityEntity);
                }

                //aggiungo anche i dbsource non inclusi
                foreach (var dbS in AppConfig.GetDBSources(UserContextCore.Current.IdTenant))
                {
                    if (finded.FirstOrDefault(a => a.DBSource.ToLower() == dbS.DBSource.ToLower()) == null)
                    {
                        var aSecurityEntity = new SqlCommandSecurityEntity();
                        aSecurityEntity.CommandName = pkValue;
                        aSecurityEntity.DBSource = dbS.DBSource;
                        aSecurityEntity.Enabled = false;
                        finded.Add(aSecurityEntity);
                    }
                }
            }
            else //new record
            {
                foreach (var dbS in AppConfig.GetDBSources(UserContextCore.Current.IdTenant))
                {
                    var aSecurityEntity = new SqlCommandSecurityEntity();
                    // CommandName receives the null or blank pkValue, because the command has no
                    // name yet.
                    aSecurityEntity.CommandName = pkValue;
                    aSecurityEntity.DBSource = dbS.DBSource;
                    aSecurityEntity.Enabled = false;
                    finded.Add(aSecurityEntity);
                }
            }

            return new ObservableList<SqlCommandSecurityEntity>(finded.OrderBy(a => a.DBSource).ToList());
        }
    }
}
