/*
 * Edits OData feed definitions for the current deployment. Read without a key starts a new SDP
 * feed; Read with a feed name fills the entity from the FunSDPODataFeeds database function and
 * adds its users from XmlDeploymentDAL. CheckUpdate rejects a new name found in either source and
 * checks the SQL by parsing it. Update rewrites a Feed or FeedOverride element under OData in the
 * SDP configuration XML, with one UserFeed child per user, or removes the feed on delete.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Configurator
{
    public class ODataFeedsEngine : SDPCommonEngineBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName">Nome item</param>
        private ODataFeedsEngine(string itemName) : base(itemName) { }
#pragma warning disable IDE1006 // Stili di denominazione
        public ODataFeedsEntity Entity => (ODataFeedsEntity)mBusinessEntity;
#pragma warning restore IDE1006 // Stili di denominazione

        #region Overrides
        protected override AbstractCardEntity Read()
        {
            var retItem = new ODataFeedsEntity();
            retItem.Init("ODataFeeds", nameof(ODataFeedsEntity.FeedName));
            retItem.IDTenant = UserContextCore.Current.IdTenant;

            // The user list starts empty, so a new feed is saved with no UserFeed children until
            // users are added.
            retItem.Users = new ObservableList<ODataFeedUsersEntity>();

            retItem.EntityState = CardEntityState.Added;
            retItem.SDP = true;
            retItem.Override = false;
            retItem.Standard = false;
            return retItem;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            var retItem = new ODataFeedsEntity();
            retItem.Init("ODataFeeds", nameof(ODataFeedsEntity.FeedName));
            retItem.IDTenant = UserContextCore.Current.IdTenant;
            // The key is turned into the feed name through ToString.
            var param = pkValue.ToString();

            // None means a plain read; if saved unchanged, Update rewrites nothing but still saves
            // the file.
            retItem.EntityState = CardEntityState.None;

            var item = GetMergedEntity(UserContextCore.Current.IdDeployment, param);
            retItem.FeedName = item.FeedName;
            retItem.Description = item.Description;
            retItem.PrimaryKeyColumn = item.PrimaryKeyColumn;
            retItem.Sql = item.Sql;
            retItem.TimeOut = item.TimeOut;
            retItem.SDP = item.SDP;
            retItem.Override = item.Override;
            retItem.Standard = item.Standard;

            retItem.Users = new ObservableList<ODataFeedUsersEntity>();
            // Users come from the XML deployment, not from the database function, and each one
            // starts as Unchanged.
            var users = XmlDeploymentDAL.GetODataFeedUsers(retItem.FeedName);

            foreach (var user in users)
            {
                var newuser = new ODataFeedUsersEntity()
                {
                    UserName = user.UserName,
                    State = EntityState.Unchanged
                };
                retItem.Users.Add(newuser);
            }

            return retItem;
        }

        private ODataFeedsEntity GetMergedEntity(int idDeployment, string feedName)
        {
            var pars = new DataParameters();
            pars.Add(new DataParameter("IdDeployment", DataType.Int, idDeployment));
            pars.Add(new DataParameter("FeedName", DataType.String, feedName));

            // CheckUpdate treats a null result as "no feed with this name" for the deployment.
            return GetDataDB().ExecuteRead<ODataFeedsEntity>("SELECT * FROM FunSDPODataFeeds(@IdDeployment) WHERE FeedName = @FeedName", pars);
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            // A feed created from a template is always marked SDP, like a new one.
            var retItem = base.ReadFromTemplate(templateName) as ODataFeedsEntity;
            retItem.SDP = true;
            return retItem;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            /* Non è possibile avere lo stesso feed name*/
            if (Entity.EntityState == CardEntityState.Added)
            {
                // A name is a duplicate if it exists in the XML deployment or in the merged
                // database view; the else-if keeps it to a single message.
                if (XmlDeploymentDAL.GetODataFeed(Entity.FeedName) != null)
                {
                    messageList.Add(new MessageItem("Esiste già un feed con nome \"{0}\"", -1, MessageType.Error, Entity.FeedName));
                }
                else if (GetMergedEntity(UserContextCore.Current.IdDeployment, Entity.FeedName) != null)
                {
                    messageList.Add(new MessageItem("Esiste già un feed con nome \"{0}\"", -1, MessageType.Error, Entity.FeedName));
                }
            }

            /* Checka la Query*/
            try
            {
                // Building a SqlSelectHelper is the check; the instance is discarded, and any
                // parse exception is attached to the Sql field. This runs for every state, deletes
                // included.
                var helper = new SqlSelectHelper(Entity.Sql);
            }
            catch (Exception e)
            {
                messageList.Add(new MessageItem(ExceptionHelper.ToString(e), -1, nameof(ODataFeedsEntity.Sql), MessageType.Error));
            }

           
        }

        protected override void Update(DataDB db)
        {
            var sdpConfigXML = GetSDPConfigXML();

            var odata = SafeGetRootChild("OData", sdpConfigXML);
            XElement nodeToUpdate;

            /* Estraggo l'eventuale feed salvato */
            if (Entity.Override)
                nodeToUpdate = sdpConfigXML.XPathSelectElements(string.Format("//OData/FeedOverride[@FeedName='{0}']", Entity.FeedName)).FirstOrDefault();
            else
                nodeToUpdate = sdpConfigXML.XPathSelectElements(string.Format("//OData/Feed[@FeedName='{0}']", Entity.FeedName)).FirstOrDefault();

            XElement newNode;
            /* Cosa da fare lato DB */
            switch (Entity.EntityState)
            {
                case CardEntityState.None:
                    /* Nothing to do */
                    break;
                case CardEntityState.Added:
                case CardEntityState.Modified:

                    // An override keeps only FeedName, SDP and TimeOut, while a full Feed also
                    // stores Description, Sql and PrimaryKeyColumn.
                    if (Entity.Override)
                        newNode = new XElement("FeedOverride",
                                new XAttribute("FeedName", Entity.FeedName),
                                new XAttribute("SDP", true),
                                XDocumentHelper.CreatOptionalAttribute("TimeOut", Entity.TimeOut.ToString()));
                    else
                        newNode = new XElement("Feed",
                                 new XAttribute("FeedName", Entity.FeedName),
                                 new XAttribute("Description", Entity.Description),
                                 new XAttribute("SDP", true),
                                 XDocumentHelper.CreatOptionalAttribute("Sql", Entity.Sql),
                                 XDocumentHelper.CreatOptionalAttribute("PrimaryKeyColumn", Entity.PrimaryKeyColumn),
                                 XDocumentHelper.CreatOptionalAttribute("TimeOut", Entity.TimeOut.ToString()));

                    // The new node goes into the tree first; the users are appended to the same
                    // instance afterwards, so they still end up in the saved document.
                    XDocumentHelper.SubstituteNode(nodeToUpdate, newNode, odata);

                    // UserFeed children are rebuilt from Entity.Users on every save; those of the
                    // replaced node are not carried over.
                    foreach (var user in Entity.Users)
                    {
                        var usernode = new XElement("UserFeed", new XAttribute("UserName", user.UserName));
                        newNode.AddNodeWithIndent(usernode);
                    }


                    break;
                case CardEntityState.Deleted:
                    // The null-conditional call lets a delete go through even when the
                    // configuration has no matching node.
                    nodeToUpdate?.Remove();
                    /* Rimuoviamo anche il feed se non è un override*/
                    if (Entity.Override == false)
                    {
                        // Deleting a full feed also removes every ODataFeedService entry with that
                        // FeedName under RestServices/DBSource; the Remove extension removes every
                        // match.
                        var feedNodes = sdpConfigXML.XPathSelectElements("//RestServices/DBSource/ODataFeedService[@FeedName='" + Entity.FeedName + "']");
                        feedNodes?.Remove();
                    }
                    break;
                default:
                    break;
            }


            // The configuration is saved in every state, including None.
            SaveSDPConfig(sdpConfigXML);
        }
        #endregion
    }
}
