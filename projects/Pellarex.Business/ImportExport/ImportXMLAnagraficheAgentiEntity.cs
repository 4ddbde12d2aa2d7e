/*
 * Import descriptor for the Agente kind of anagrafica. After the base constructors have set their
 * defaults, the constructor sets TipoAnagrafica to Agente and SchemaXSD to AnagraficheAgenti.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLAnagraficheAgentiEntity : ImportXMLAnagraficheOperativeEntity
    {
        public ImportXMLAnagraficheAgentiEntity()
        {
            TipoAnagrafica = TipoAnagrafica.Agente;
            SchemaXSD = "AnagraficheAgenti";
        }
    }
}
