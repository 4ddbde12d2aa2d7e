/*
 * Plain data-contract row naming a property to leave out, by item name, row id, slave name and
 * property name, each mapped by Column to a like-named column; SchemaDefaultInfos carries these as
 * IgnoreProperties.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract()]
    public class RestCardPropertyExcludedEntity : AbstractBindableEntity
    {
        #region public properties

        [DataMember()]
        [Column(Name = "ItemName")]
        public string ItemName { get; set; }

        [DataMember()]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        [DataMember()]
        [Column(Name = "SlaveName")]
        public string SlaveName { get; set; }

        [DataMember()]
        [Column(Name = "PropertyName")]
        public string PropertyName { get; set; }

        #endregion public properties
    }

}
