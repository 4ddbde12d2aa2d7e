/*
 * Intermediate class for the prime note imports. Its empty constructor leaves the root defaults:
 * SchemaXSD null, TipoDocumento Nessuno and StrongCheck true.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLPrimeNoteEntity : ImportXMLEntity
    {
        public ImportXMLPrimeNoteEntity()
        {
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
