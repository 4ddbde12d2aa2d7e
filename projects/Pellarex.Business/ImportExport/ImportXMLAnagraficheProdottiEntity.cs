/*
 * Base for the product-type imports. It adds TipoProdotto, which only subclasses set, and an empty
 * validation override.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLAnagraficheProdottiEntity : ImportXMLEntity
    {
        /// <summary>
        /// Hides the inherited property instead of overriding it. Both accessors forward to
        /// base.SchemaXSD, so either name reads the one stored value.
        /// </summary>
        [DataMember()]
        public new string SchemaXSD { get { return base.SchemaXSD; } protected set { base.SchemaXSD = value; } }

        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember()]
        public TipoArticolo TipoProdotto { get; protected set; }
    }
}
