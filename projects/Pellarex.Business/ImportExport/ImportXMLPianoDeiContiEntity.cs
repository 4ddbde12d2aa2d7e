/*
 * Import descriptor whose SchemaXSD is PianoDeiConti. It has no validation override, so the empty
 * ImportXMLEntity one applies.
 */
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLPianoDeiContiEntity : ImportXMLEntity
    {
        public ImportXMLPianoDeiContiEntity() : base()
        {
            SchemaXSD = "PianoDeiConti";
        }
    }
}
