/*
 * Import descriptor for the Lead kind of anagrafica. Once the base constructors have run, it sets
 * TipoAnagrafica to Lead and SchemaXSD to AnagraficheLeads, and it keeps the empty inherited
 * validation.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLAnagraficheLeadsEntity : ImportXMLAnagraficheOperativeEntity
    {
        public ImportXMLAnagraficheLeadsEntity() : base()
        {
            TipoAnagrafica = TipoAnagrafica.Lead;
            SchemaXSD = "AnagraficheLeads";
        }
    }
}
