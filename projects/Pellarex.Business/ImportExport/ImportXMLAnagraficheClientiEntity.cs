/*
 * Import descriptor for the Cliente kind of anagrafica. After the base constructors run, it sets
 * TipoAnagrafica to Cliente and SchemaXSD to AnagraficheClienti, and it inherits the empty
 * validation.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLAnagraficheClientiEntity : ImportXMLAnagraficheOperativeEntity
    {
        public ImportXMLAnagraficheClientiEntity() : base()
        {
            TipoAnagrafica = TipoAnagrafica.Cliente;
            SchemaXSD = "AnagraficheClienti";
        }
    }
}
