/*
 * Serializable result holder that pairs a validity flag with a DataTable; a new instance is
 * invalid and has an empty table.
 */
using System.Runtime.Serialization;
using System.Data;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class EntityDataInfoSQL : EntityDataInfoBase
    {
        public EntityDataInfoSQL()
            : base()
        {
            IsValid = false;
            Data = new DataTable();
        }

        /// <summary>
        /// Hides the base IsValid with new so that it can carry DataMember, while reading and
        /// writing the base value so both views stay in step.
        /// </summary>
        [DataMember]
        public new bool IsValid { get { return base.IsValid; } set { base.IsValid = value; } }

        [DataMember]
        public DataTable Data { get; set; }
    }
}
