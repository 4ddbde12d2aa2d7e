/*
 * Describes one customer classification category: its code, its description and the macro category
 * it belongs to. The record is serialized by data contract and bound to the named columns.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategoriaClassificazioniClienti : EntityDataInfoBase
    {
        public CategoriaClassificazioniClienti()
        {
        }

        [DataMember]
        [Column(Name = "CodCategoria")]
        public string Categoria { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
        /// <summary>
        /// The macro category code is the link to a CategoriaClassificazioniClientiMacro record,
        /// which shares the CodMacroCategoria column name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodMacroCategoria")]
        public string MacroCategoria { get; set; }
    }
}
