/*
 * One property value of a user for a given data source, read from UserProperties; GetUsers keeps
 * only rows whose DBSource is in the requested list.
 */
using Pellarex.EstroAF;

namespace OnlineGateway.Engine
{
    public class PremiseUserPropertyEntity
    {
        [Column("IdTenant")]
        public int IdTenant { get; set; }
        [Column("UserName")]
        public string UserName { get; set; }
        [Column("Property")]
        public string Property { get; set; }
        [Column("DBSource")]
        public string DBSource { get; set; }
        [Column("Value")]
        public string Value { get; set; }
    }
}
