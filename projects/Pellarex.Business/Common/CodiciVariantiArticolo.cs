/*
 * Describes, as a serializable data contract, an article's variant categories (up to five code and
 * description pairs) together with unit-of-measure settings and attribute options. Every member is
 * a plain auto-property with no logic, so it holds only what a caller or mapper assigns. Most
 * members name their source column with a Column attribute, while the last three carry only
 * DataMember.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;

namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class CodiciVariantiArticolo
    {
        public CodiciVariantiArticolo()
        {

        }

        /// <summary>
        /// The column uses the short "Cod" prefix while the property spells out "Codice". The
        /// Column attribute carries the column name, so renaming the property does not change which
        /// column it names.
        /// </summary>
        [DataMember]
        [Column("CodCategoriaVariante1")]
        public
        System.String
        CodiceCategoriaVariante1
        { get; set; }

        [DataMember]
        [Column("DescrizioneCategoriaVariante1")]
        public
        System.String
        DescrizioneCategoriaVariante1
        { get; set; }

        [DataMember]
        [Column("CodCategoriaVariante2")]
        public
        System.String
        CodiceCategoriaVariante2
        { get; set; }

        [DataMember]
        [Column("DescrizioneCategoriaVariante2")]
        public
        System.String
        DescrizioneCategoriaVariante2
        { get; set; }

        [DataMember]
        [Column("CodCategoriaVariante3")]
        public
        System.String
        CodiceCategoriaVariante3
        { get; set; }

        [DataMember]
        [Column("DescrizioneCategoriaVariante3")]
        public
        System.String
        DescrizioneCategoriaVariante3
        { get; set; }

        [DataMember]
        [Column("CodCategoriaVariante4")]
        public
        System.String
        CodiceCategoriaVariante4
        { get; set; }

        [DataMember]
        [Column("DescrizioneCategoriaVariante4")]
        public
        System.String
        DescrizioneCategoriaVariante4
        { get; set; }

        [DataMember]
        [Column("CodCategoriaVariante5")]
        public
        System.String
        CodiceCategoriaVariante5
        { get; set; }

        [DataMember]
        [Column("DescrizioneCategoriaVariante5")]
        public
        System.String
        DescrizioneCategoriaVariante5
        { get; set; }

        /// <summary>
        /// The flag and the two unit codes below each name their own column, so CodUnMisBase and
        /// CodUnMis can hold different codes for the same article.
        /// </summary>
        [DataMember]
        [Column("VisualizzaUnitaMisura")]
        public
        System.Boolean
        VisualizzaUnitaMisura
        { get; set; }

        [DataMember]
        [Column("CodUnMisBase")]
        public
        System.String
        CodUnMisBase
        { get; set; }

        [DataMember]
        [Column("CodUnMis")]
        public
        System.String
        CodUnMis
        { get; set; }

        /// <summary>
        /// These three properties have no Column attribute, so nothing in this class ties them to a
        /// column; they are only part of the data contract.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneAttributiDettagli { get; set; }

        /// <summary>
        /// Holds a reference to a FamigliaAttributi object and stays null until one is assigned.
        /// </summary>
        [DataMember]
        public FamigliaAttributi FamigliaAttributi { get; set; }

        [DataMember]
        public bool NoControlDescriptorESCode { get; set; }

    }
}
