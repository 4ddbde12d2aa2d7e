/*
 * Carries one TableName string, marked with a Column attribute of the same name.
 */
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Online {
    public class SysTempTableItem {
        [Column("TableName")]
        public string TableName { get; set; }
    }
}
