/*
 * Maps notifications between the SDP configuration XML and an editable NotificationEntity card.
 * The two Read overloads build the entity, either blank or from the matching AppConfig
 * notification. Both then pass it through ReadNotificationReceiver and ReadNotificationSecurity,
 * which expand the saved rows into one row for every user and every tenant DB source, each with an
 * Enabled flag. On save, CheckUpdate requires at least one enabled receiver and one enabled DB
 * source. Update then loads the SDP XML, rewrites or removes the notification element through
 * UpdateXmlNotifications, and saves the whole document, writing only enabled rows back as child
 * elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using System.Xml.Linq;
using Pellarex.EstroAF.Core;
using System.Xml.XPath;

namespace Configurator
{
	public class NotificationEngine : SDPCommonEngineBase
	{
		protected NotificationEngine(String itemName) : base(itemName)
        {
		}

        /// <summary>
        /// Casts the base class's current business entity, so it works only while the engine holds
        /// a NotificationEntity; any other type makes the cast throw.
        /// </summary>
        NotificationEntity Entity => (NotificationEntity)mBusinessEntity;
		
		/// <summary>
		/// Builds a blank card for a new notification; with no saved rows to match, the helpers
		/// below set Enabled only from the Override default rule.
		/// </summary>
		protected override AbstractCardEntity Read()
		{
            var aNotificationEntity = new NotificationEntity();
            aNotificationEntity.Init("Notification", "Name");

            aNotificationEntity.IdDeployment = UserContextCore.Current.IdDeployment;
            aNotificationEntity.EntityState = CardEntityState.Added;
            aNotificationEntity.SDP = true;

            // Must run after the assignments above, because the helpers copy entity.Name into
            // every generated row and read entity.Override to choose the default-enabled entries.
            ReadNotificationReceiver(aNotificationEntity);
            ReadNotificationSecurity(aNotificationEntity);

            return aNotificationEntity;
        }

        /// <summary>
        /// Loads an existing notification by exact, case-sensitive name from AppConfig, and throws
        /// with a localized message when no configured notification has that name.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            ApplicationNotificationConfig aApplicationNotificationConfig = AppConfig.GetNotifications().Find(notification => 
                notification.Name == Convert.ToString(pkValue));

            if (aApplicationNotificationConfig == null)
            {
                throw new Exception(new TextItem("La notifica '{0}' non è definita nel xml di configurazione", -1,
                        Convert.ToString(pkValue)).Text);
            }

            var aNotificationEntity = new NotificationEntity();
            aNotificationEntity.Init("Notification", "Name");

            aNotificationEntity.IdDeployment = UserContextCore.Current.IdDeployment;
            aNotificationEntity.Name = aApplicationNotificationConfig.Name;
            aNotificationEntity.Description = aApplicationNotificationConfig.Description;
            aNotificationEntity.StartTime = aApplicationNotificationConfig.StartTime;
            aNotificationEntity.FrequencyHour = aApplicationNotificationConfig.FrequencyHour;
            aNotificationEntity.ConditionSql = aApplicationNotificationConfig.ConditionSql;
            aNotificationEntity.NotificationMessage = aApplicationNotificationConfig.NotificationMessage;
            aNotificationEntity.DetailSql = aApplicationNotificationConfig.DetailSql;
            aNotificationEntity.MailAddresses = aApplicationNotificationConfig.MailAddresses;
            aNotificationEntity.Enabled = aApplicationNotificationConfig.Enabled;
            aNotificationEntity.Override = aApplicationNotificationConfig.Override;
            aNotificationEntity.Standard = aApplicationNotificationConfig.Standard;
            aNotificationEntity.SDP = aApplicationNotificationConfig.SDP;

            // These copied rows serve only as a match list, because ReadNotificationReceiver
            // replaces the whole Receivers collection afterwards.
            foreach (var aApplicationNotificationReceiverConfig in aApplicationNotificationConfig.Receivers)
            {
                aNotificationEntity.Receivers.Add(new NotificationReceiver
                {
                    IdDeployment = aNotificationEntity.IdDeployment,
                    Name = aNotificationEntity.Name,
                    UserName = aApplicationNotificationReceiverConfig.UserName,
                    State = EntityState.Added
                });
            }

            // Like the receivers, these saved DB sources are only matched against the full tenant
            // list and then replaced.
            foreach (var aApplicationNotificationSecurityConfig in aApplicationNotificationConfig.Security)
            {
                aNotificationEntity.Security.Add(new NotificationSecurity
                {
                    IdDeployment = aNotificationEntity.IdDeployment,
                    Name = aNotificationEntity.Name,
                    DBSource = aApplicationNotificationSecurityConfig.DBSource,
                    State = EntityState.Added
                });
            }

            // Example: a saved receiver 'Admin' with users admin and bob gives admin enabled and
            // bob disabled, because matching ignores case.
            ReadNotificationReceiver(aNotificationEntity);
            ReadNotificationSecurity(aNotificationEntity);
            return aNotificationEntity;
		}

        /// <summary>
        /// Template-based cards are flagged SDP, the same as new ones.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(String templateName)
        {
            var aNewEntity = base.ReadFromTemplate(templateName) as NotificationEntity;
            aNewEntity.SDP = true;
            return aNewEntity;
        }
        
        /// <summary>
        /// Each rule adds a message when no row of that kind is enabled, since only enabled rows
        /// become Receiver and Security elements in Update.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            if (!Entity.Receivers.Any(a => a.Enabled))
                messageList.Add(new MessageItem("Selezionare almeno un destinatario del messaggio"));

            if (!Entity.Security.Any(a => a.Enabled))
                messageList.Add(new MessageItem("Selezionare almeno una azienda su cui eseguire la condizione"));
        }

        /// <summary>
        /// Edits the Notifications child obtained from SafeGetRootChild in place, then saves the
        /// whole document once.
        /// </summary>
        protected override void Update(DataDB db)
        {
            XDocument aConfig = GetSDPConfigXML();

            XElement xNotifications = SafeGetRootChild("Notifications", aConfig);
            UpdateXmlNotifications(xNotifications);

            SaveSDPConfig(aConfig);
        }

        /// <summary>
        /// Copying from another card clears Name, Override and Standard, so the copy is saved as a
        /// plain Notification element and not as an override of the source.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            Entity.Name = null;
            Entity.Override = false;
            Entity.Standard = false; 
            return Entity;
        }

        /// <summary>
        /// Looks up the current element by name, under NotificationOverride when Override is set
        /// and under Notification otherwise, then rebuilds or removes it according to EntityState.
        /// </summary>
        void UpdateXmlNotifications(XElement xNotifications)
        {
            XElement xNotification;
            if (Entity.Override)
                xNotification = xNotifications.XPathSelectElement(String.Format("./NotificationOverride[@Name = '{0}']", Entity.Name));
            else
                xNotification = xNotifications.XPathSelectElement(String.Format("./Notification[@Name = '{0}']", Entity.Name));

            switch (Entity.EntityState)
            {
                // Added and Modified share one path: a fresh element is installed through
                // SubstituteNode before any attribute is set, so every value comes from the
                // entity.
                case CardEntityState.Modified:                    
                case CardEntityState.Added:
                    XElement newXNotification;
                    if (Entity.Override)
                        newXNotification = new XElement("NotificationOverride");
                    else
                        newXNotification = new XElement("Notification");

                    xNotification.SubstituteNode(newXNotification, xNotifications);

                    //this values will be override
                    if (!Entity.Override)
                    {
                        // Override elements skip Description, NotificationMessage, ConditionSql
                        // and DetailSql, and keep only the name, schedule, addresses, Enabled and
                        // SDP.
                        newXNotification.SafeSetAttrValue("Description", Entity.Description, false);
                        newXNotification.SafeSetAttrValue("NotificationMessage", Entity.NotificationMessage, false);
                        newXNotification.SafeSetAttrValue("ConditionSql", Entity.ConditionSql, false);
                        newXNotification.SafeSetAttrValue("DetailSql", Entity.DetailSql, true);
                    }

                    newXNotification.SafeSetAttrValue("Name", Entity.Name, false);
                    // FrequencyHour is written as its integer value and StartTime as text through
                    // ConvertHelper.
                    newXNotification.SafeSetAttrValue("FrequencyHour", (int)Entity.FrequencyHour, false);
                    newXNotification.SafeSetAttrValue("StartTime", ConvertHelper.ToString(Entity.StartTime), false);
                    newXNotification.SafeSetAttrValue("MailAddresses", Entity.MailAddresses, true);
                    newXNotification.SafeSetAttrValue("Enabled", Entity.Enabled, false);
                    // SDP is written as true for every saved element, whatever the entity's own
                    // SDP flag holds.
                    newXNotification.SafeSetAttrValue("SDP", true, false);

                    // Child Receiver and Security elements are synced to the enabled rows after
                    // the attributes are set.
                    UpdateXmlNotificationReceivers(newXNotification);
                    UpdateXmlNotificationSecurity(newXNotification);
                    break;
                case CardEntityState.Deleted:
                {
                    // Deletion tolerates a missing element, and it also clears the stored
                    // notification status for the current tenant and this name.
                    xNotification?.Remove();
                    AppConfig.DeleteApplicationNotificationStatus(UserContextCore.Current.IdTenant, Entity.Name);
                    break;
                }
            }
        }

        /// <summary>
        /// Syncs Security children to the enabled DB sources. Existing elements are indexed by
        /// lowercase DBSource, each enabled source either claims its match or adds a new element,
        /// and unclaimed ones are removed. Example: existing A and B with enabled b and C keeps B,
        /// adds C and removes A. If two elements share a key, only the last is indexed, so the
        /// earlier ones are neither matched nor removed.
        /// </summary>
        void UpdateXmlNotificationSecurity(XElement xNotification)
        {
            var aXSecurity = xNotification.Elements("Security");
            var xElements = new Dictionary<String, XElement>();
            foreach (var aXElement in aXSecurity)
            {
                var aKey = aXElement.Attribute("DBSource").Value.ToLower();
                xElements[aKey] = aXElement;
            }
            foreach (var securityDBSource in Entity.Security.Where(s=> s.Enabled).Select(s=>s.DBSource))
            {
                if (!xElements.Remove(securityDBSource.ToLower())) //===true if dbsource already contained in security
                {
                    //if doesn't exist then must be added
                    xNotification.AddNodeWithIndent(new XElement("Security", new XAttribute("DBSource", securityDBSource)));
                }
            }

            // Removes every indexed element that no enabled DB source claimed.
            xElements.Values.Remove();
        }

        /// <summary>
        /// Uses the same claim-or-add-then-remove matching as UpdateXmlNotificationSecurity, keyed
        /// on the lowercase UserName of Receiver elements.
        /// </summary>
        void UpdateXmlNotificationReceivers(XElement xNotification)
        {
            var aXReceivers = xNotification.Elements("Receiver");
            var xElements = new Dictionary<String, XElement>();
            foreach (var aXElement in aXReceivers)
            {
                var aKey = aXElement.Attribute("UserName").Value.ToLower();
                xElements[aKey] = aXElement;
            }
            foreach (var userName in Entity.Receivers.Where(r => r.Enabled).Select(r => r.UserName))
            {
                if (!xElements.Remove(userName.ToLower())) //===true if username already contained in receivers
                {
                    //if doesn't exist then must be added
                    xNotification.AddNodeWithIndent(new XElement("Receiver", new XAttribute("UserName", userName)));
                }
            }
            xElements.Values.Remove();
        }

        /// <summary>
        /// Builds one row per tenant DB source, ordered by DBSource, and enables those found in the
        /// entity's saved Security without regard to case. Saved sources that are missing from the
        /// tenant list are dropped. For override notifications, the source named 'zalnolio' starts
        /// enabled.
        /// </summary>
        void ReadNotificationSecurity(NotificationEntity entity)
        {
            var aNotificationSecurityData = AppConfig.GetDBSources(UserContextCore.Current.IdTenant)
                .Select(a => new NotificationSecurity
                {
                    IdDeployment = UserContextCore.Current.IdDeployment,
                    Name = entity.Name,
                    DBSource = a.DBSource,
                    Enabled = entity.Override && a.DBSource.ToLower() == "zalnolio"
                }).ToList();

            foreach (var enabledSecurity in entity.Security)
            {
                var aNotificationSecurity = aNotificationSecurityData.Find(s => s.DBSource.ToLower() == enabledSecurity.DBSource.ToLower());
                if (aNotificationSecurity != null)
                    aNotificationSecurity.Enabled = true;
            }
            entity.Security = new ObservableList<NotificationSecurity>(aNotificationSecurityData.OrderBy(s => s.DBSource));
        }

        /// <summary>
        /// Builds one row per user, ordered by UserName, and enables those matching a saved
        /// receiver without regard to case. Saved users who no longer exist are dropped, and for
        /// override notifications 'superuser' starts enabled.
        /// </summary>
        void ReadNotificationReceiver(NotificationEntity entity)
        {
            var aReceiversData = AppConfig.GetUsers()
                .Select(a => new NotificationReceiver
                {
                    IdDeployment = UserContextCore.Current.IdDeployment,
                    Name = entity.Name,
                    UserName = a.UserName,
                    Enabled = entity.Override && a.UserName.ToLower() == "superuser"
                })
                .ToList();

            foreach (var enabledReceiver in entity.Receivers)
            {
                var aNotificationReceiver = aReceiversData.Find(r => r.UserName.ToLower() == enabledReceiver.UserName.ToLower());
                if (aNotificationReceiver != null)
                    aNotificationReceiver.Enabled = true;
            }
            entity.Receivers = new ObservableList<NotificationReceiver>(aReceiversData.OrderBy(r => r.UserName));
        }
    }
}
