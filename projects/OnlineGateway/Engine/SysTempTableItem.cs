/*
 * Maps a single TableName column, one table name per row read.
 */
using Pellarex.EstroAF;

namespace OnlineGateway.Engine
{
    public class SysTempTableItem
    {
        [ColumnAttribute("TableName")]
        public string TableName { get; set; }
    }
}
