/*
 * Describes a customer classification subcategory. Besides its own code and description, it
 * carries both its category code and its macro category code, so it can be filtered at either
 * level without going through the category record.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategoriaClassificazioniClientiSotto : EntityDataInfoBase
    {
        public CategoriaClassificazioniClientiSotto()
        {
        }

        [DataMember]
        [Column(Name = "CodSottoCategoria")]
        public string SottoCategoria { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
        [DataMember]
        [Column(Name = "CodCategoria")]
        public string Categoria { get; set; }
        [DataMember]
        [Column(Name = "CodMacroCategoria")]
        public string MacroCategoria { get; set; }
    }
}
