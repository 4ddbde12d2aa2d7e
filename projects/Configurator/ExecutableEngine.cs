/*
 * Manages one scheduled executable entry in the tenant's SDP configuration XML. Reading an
 * existing entry queries FunSDPExecutable for the current deployment and copies that row onto a
 * fresh entity, while the other read overrides prepare new, copied and template-based entities.
 * CheckUpdate validates name uniqueness, the executable path and the user's access to the DB
 * source, and collects its errors in the message list. Update then writes, replaces or removes the
 * matching Executable or ExecutableOverride element and saves the document.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Configurator
{
    public class ExecutableEngine : SDPCommonEngineBase
    {
        protected ExecutableEngine(string itemName) : base(itemName)
        {
        }

        ExecutableEntity Entity => (ExecutableEntity)mBusinessEntity;

        protected override AbstractCardEntity Read()
        {
            ExecutableEntity entity = new ExecutableEntity();

            entity.EntityState = CardEntityState.Added;
            entity.Init("Executables", "ExecutableName");
            entity.SDP = true;

            return entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The primary key is the executable name; the deployment comes from the current user
            // context, not from the key.
            string executableName = (string)pkValue;

            ExecutableEntity entity = new ExecutableEntity();
            entity.Init("Executables", "ExecutableName");
            entity.ExecutableName = executableName;
            entity.IdDeployment = UserContextCore.Current.IdDeployment;

            // Every editable field is copied from the merged row; only the name and deployment are
            // kept from the key.
            ExecutableEntity finalEntity = GetMergedEntity(entity.IdDeployment, entity.ExecutableName);

            entity.Description = finalEntity.Description;
            entity.Enabled = finalEntity.Enabled;
            entity.FrequencyHour = finalEntity.FrequencyHour;
            entity.ServerPath = finalEntity.ServerPath;
            entity.Arguments = finalEntity.Arguments;
            entity.StartTime = finalEntity.StartTime;
            entity.Override = finalEntity.Override;
            entity.Standard = finalEntity.Standard;
            entity.SDP = finalEntity.SDP;
            entity.User = finalEntity.User;
            entity.DBSource = finalEntity.DBSource;

            return entity;
        }

        /// <summary>
        /// Shared by Read and by the duplicate-name check in CheckUpdate; a non-null result means
        /// an executable with that name already exists for the deployment.
        /// </summary>
        ExecutableEntity GetMergedEntity(int idDeployment, string executableName)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("IdDeployment", DataType.Int, idDeployment));
            dataParameters.Add(new DataParameter("ExecutableName", DataType.String, executableName));
            return GetDataDB().ExecuteRead<ExecutableEntity>("SELECT * FROM FunSDPExecutable(@IdDeployment) WHERE ExecutableName = @ExecutableName", dataParameters);
        }


        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            ExecutableEntity executableEntity = (ExecutableEntity)base.ReadFromEntity(entity);
            // A copy starts as a plain executable: it is neither standard nor an override,
            // whatever the source entity was.
            executableEntity.Standard = false;
            executableEntity.Override = false;
            return executableEntity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            ExecutableEntity entity = base.ReadFromTemplate(templateName) as ExecutableEntity;
            entity.SDP = true;
            return entity;
        }

        /// <summary>
        /// The three checks run independently and only add messages, so one save can report several
        /// errors at once; none of them run for Deleted or unchanged entities.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            // SuperUser is accepted without looking up sources; any other user must have the
            // entity's DBSource among the sources AppConfig lists for that user.
            bool UserHasAccessRights()
            {
                if (Entity.User == "SuperUser")
                {
                    return true;
                }

                var dbList = AppConfig.GetUserDbSources(Entity.User);
                return dbList.Exists(dbInfo => dbInfo.DBSource == Entity.DBSource);
            }

            base.CheckUpdate(messageList);

            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
            {
                // Uniqueness is checked only on insert, since a modified entity already matches
                // its own row.
                if (Entity.EntityState == CardEntityState.Added && GetMergedEntity(Entity.IdDeployment, Entity.ExecutableName) != null)
                {
                    messageList.Add(new MessageItem("Impossibile salvare in quanto esiste un eseguibile con lo stesso nome.", -1, MessageType.Error));
                }

                // The path passes if it exists as given or relative to the SearchAppDllPath
                // setting; e.g. 'tools\run.exe' with that setting at 'C:\apps' is also tried as
                // 'C:\apps\tools\run.exe'.
                if (!File.Exists(Entity.ServerPath) && !File.Exists(Path.Combine(ConfigurationManager.AppSettings["SearchAppDllPath"], Entity.ServerPath)))
                {
                    messageList.Add(new MessageItem("L'eseguibile indicato non esiste.", -1, MessageType.Error));
                }
                if (!UserHasAccessRights())
                {
                    messageList.Add(new MessageItem("L'utente indicato non ha accesso all'azienda.", -1, "User", MessageType.Error));
                }
            }
        }

        protected override void Update(DataDB db)
        {
            XDocument doc = GetSDPConfigXML();
            XElement rootNode = SafeGetRootChild("Executables", doc);
            XElement execNode;
            // Overrides are stored in separate ExecutableOverride elements, so the element name
            // searched depends on the flag; both kinds are matched by their Name attribute.
            if (Entity.Override)
            {
                execNode = doc.XPathSelectElements("//Executables/ExecutableOverride").FirstOrDefault(e => (string)e.Attribute("Name") == Entity.ExecutableName);
            }
            else
            {
                execNode = doc.XPathSelectElements("//Executables/Executable").FirstOrDefault(e => (string)e.Attribute("Name") == Entity.ExecutableName);
            }

            switch (Entity.EntityState)
            {
                case CardEntityState.Modified:
                case CardEntityState.Added:
                    {
                        // Added and Modified both build a fresh element and pass it to
                        // SubstituteNode, together with the element found above (null if none) and
                        // the Executables root.
                        XElement theNode = new XElement(Entity.Override ? "ExecutableOverride" : "Executable",
                            new XAttribute("Name", Entity.ExecutableName),
                            new XAttribute("StartTime", ConvertHelper.ToString(Entity.StartTime, TimeInputFormat.HourMinute)),
                            new XAttribute("FrequencyHour", (int)Entity.FrequencyHour),
                            new XAttribute("Enabled", Entity.Enabled),
                            new XAttribute("SDP", true));

                        if (!string.IsNullOrEmpty(Entity.User))
                        {
                            theNode.SafeSetAttrValue("User", Entity.User);
                        }
                        if (!string.IsNullOrEmpty(Entity.DBSource))
                        {
                            theNode.SafeSetAttrValue("DBSource", Entity.DBSource);
                        }
                        // An override carries only scheduling, user and source attributes. E.g. an
                        // override named X gets Name, StartTime, FrequencyHour, Enabled and SDP,
                        // plus User and DBSource when set, but never Description, ServerPath or
                        // Arguments.
                        if (!Entity.Override)
                        {
                            theNode.SafeSetAttrValue("Description", Entity.Description);
                            theNode.SafeSetAttrValue("ServerPath", Entity.ServerPath);
                            if (!string.IsNullOrEmpty(Entity.Arguments))
                            {
                                theNode.SafeSetAttrValue("Arguments", Entity.Arguments);
                            }
                        }

                        XDocumentHelper.SubstituteNode(execNode, theNode, rootNode);
                        break;
                    }
                case CardEntityState.Deleted:
                    // The element may be absent; the tenant's stored status for the executable is
                    // deleted in either case.
                    execNode?.Remove();
                    AppConfig.DeleteExecutableStatus(UserContextCore.Current.IdTenant, Entity.ExecutableName);
                    break;
                default:
                    // Other states leave the document unsaved.
                    return;
            }

            SaveSDPConfig(doc);
        }
    }
}
