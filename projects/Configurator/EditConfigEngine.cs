/*
 * Loads an XML configuration file as text into an entity for editing, checks the edited text
 * against a schema before saving, and writes it back to the same file. Read and Update both get
 * the file path from GetCatalog, so a derived engine must supply it. CheckUpdate turns every
 * schema problem into an error message instead of throwing, and save only proceeds on the
 * framework's own terms after those messages.
 */
using System;
using Pellarex.EstroAF;
using System.Data;
using System.Xml.Linq;
using System.IO;
using Pellarex.EstroAF.Core;
using System.Xml.Schema;
using System.Text;
using System.Xml;

namespace Configurator
{
    public class EditConfigEngine : CommonEngineBase
    {

        protected EditConfigEngine(string itemName) : base(itemName) { }

#pragma warning disable IDE1006 // Stili di denominazione
        /// <summary>
        /// Casts the framework's current business entity; the cast throws if the card holds another
        /// entity type.
        /// </summary>
        public EditConfigEntity Entity => (EditConfigEntity)mBusinessEntity;
#pragma warning restore IDE1006 // Stili di denominazione

        #region Standard Method
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            var item = new EditConfigEntity();
            // The entity key is declared as IDTenant, and Read fills it from the current user's
            // tenant rather than from pkValue, which is ignored.
            item.Init("EditConfig", "IDTenant");
            item.IdTenant = UserContextCore.Current.IdTenant;

            var path = GetCatalog();

            item.XmlContent = File.ReadAllText(path);

            return item;
        }

        /// <summary>
        /// Read and Update both depend on this path; the base returns null, so a derived engine
        /// must override it before either is usable.
        /// </summary>
        protected virtual string GetCatalog()
        {
            return null;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // The text is encoded as UTF-8 bytes so XDocument.Load can read it as a stream.
            using (MemoryStream loMem = new MemoryStream(Encoding.UTF8.GetBytes(Entity.XmlContent)))
            {
                try
                {
                    XDocument doc = XDocument.Load(loMem);
                    XmlSchemaSet schemas = new XmlSchemaSet();
                    // The schema is registered with an empty target namespace and is read from the
                    // file ExtensionPathHelper points to.
                    schemas.Add("", XmlReader.Create(ExtensionPathHelper.GetSchemaFile()));

                    /* Utilizziamo uno event handler per comunicare al chiamante l'errore sintattico*/
                    doc.Validate(schemas, (o, e) =>
                    {
                        XElement nodeInError = null;

                        // Errors raised on an attribute are reported against its owning element,
                        // so the message always names an element.
                        if (o is XAttribute atrInError)
                        {
                            nodeInError = atrInError.Parent;
                        }
                        else
                        {
                            nodeInError = o as XElement;
                        }

                        var errorNode = string.Format("Errore nel Nodo: {0}-{1}", nodeInError.Name.LocalName, ExtensionWatcher.Current.GetNodeInError(nodeInError));

                        messageList.Add(new MessageItem("{0}\r\n{1}", -1, MessageType.Error, errorNode, e.Message));
                    }, true);
                }
                catch (Exception e)
                {
                    // Malformed XML or a schema that can't be loaded ends here and is reported as
                    // one error carrying the exception text.
                    messageList.Add(new MessageItem("Impossibile salvare, il file xml non contiene dei valori validi{0}{1}", -1, MessageType.Error, System.Environment.NewLine, ExceptionHelper.ToString(e)));
                }
            }
            
        }

        protected override void Update(DataDB db)
        {
            var path = GetCatalog();

            try
            {
                File.WriteAllText(path, Entity.XmlContent);
            }
            catch (Exception)
            {
               // Any write failure is rethrown as a plain exception with a permissions message;
               // the original exception is not attached.
               throw new Exception("Impossibile scrivere sul file config, controllare di aver i permessi di scrittura corretti.");
            }

        }
        #endregion
    }
 
}
