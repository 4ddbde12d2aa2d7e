/*
 * Describes the record returned by GetTagClassiDocumetali: a tag class's data type, control type
 * and description, each bound to a column.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class TagClassiDocumentaliEntityDataInfo : EntityDataInfoBase
    {
        public TagClassiDocumentaliEntityDataInfo() : base()
        { }

        [DataMemberAttribute]        
        [ColumnAttribute(Name = "TipoDato")]
        public Pellarex.EstroAF.DataType TipoDato { get; set; }


        [DataMemberAttribute]
        [ColumnAttribute(Name = "TipoControllo")]
        public int TipoControllo { get; set; }


        /// <summary>
        /// The property is DescrizioneControllo but the bound column is Descrizione; the mapping
        /// follows the column attribute, not the property name.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "Descrizione")]
        public string DescrizioneControllo { get; set; }
    }
}
