/*
 * Describes a top-level customer classification macro category as a code and a description. The
 * record is serialized by data contract and bound to the named columns.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategoriaClassificazioniClientiMacro : EntityDataInfoBase
    {
        public CategoriaClassificazioniClientiMacro()
        {
        }

        [DataMember]
        [Column(Name = "CodMacroCategoria")]
        public string MacroCategoria { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
    }
}
