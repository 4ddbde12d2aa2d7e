/*
 * Records one server-side error: the tenant, database source and user involved, the service and
 * operation names, when it happened, its message and the system release. It derives from
 * AbstractUpdatableEntity instead of declaring a State property of its own.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public class LogServerErrorEntity : AbstractUpdatableEntity
    {
        [Column("ID")]
        public int ID { get; set; }

        [Column("IDTenant")]
        public int IDTenant { get; set; }

        [Column("DBSource")]
        public string DBSource { get; set; }

        [Column("UserName")]
        public string UserName { get; set; }

        [Column("WCFOperation")]
        public string WCFOperation { get; set; }

        [Column("WCSService")]
        public string WCSService { get; set; }

        [Column("ErrorDate")]
        public DateTime ErrorDate { get; set; }

        [Column("ErrorMessage")]
        public string ErrorMessage { get; set; }

        [Column("SysRelease")]
        public string SysRelease { get; set; }

    }
}
