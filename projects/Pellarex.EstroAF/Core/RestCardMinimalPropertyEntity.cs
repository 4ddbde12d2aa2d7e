/*
 * Plain data-contract row: item name, row id and number, slave name, property name and entity type
 * name, each a DataMember mapped by Column to a column of the same name. SchemaDefaultInfos
 * carries lists of these as MinimalProperties.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract()]
    public class RestCardMinimalPropertyEntity : AbstractBindableEntity
    {
     
        #region public properties

        [DataMember()]
        [Column(Name = "ItemName")]
        public string ItemName { get; set; }

        [DataMember()]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        [DataMember()]
        [Column(Name = "NrRiga")]
        public int NrRiga { get; set; }

        [DataMember()]
        [Column(Name = "SlaveName")]
        public string SlaveName { get; set; }

        [DataMember()]
        [Column(Name = "PropertyName")]
        public string PropertyName { get; set; }

        [DataMember()]
        [Column(Name = "EntityTypeName")]
        public string EntityTypeName { get; set; }

        #endregion public properties
    }

}
