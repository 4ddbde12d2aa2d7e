/*
 * Acquisto branch of the document imports. It adds no members, and its validation passes to
 * ImportXMLDocumentoEntity and then on to the empty ImportXMLEntity check.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Pellarex.ImportExport;
using Pellarex.Common;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLDocumentoAcquistoEntity : ImportXMLDocumentoEntity
    {
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
