/*
 * Plain settings for one table: its name, a filter column and an exclude flag.
 */
using Pellarex.EstroAF;

namespace OnlineGateway.Engine
{
    public class ImportTable
    {
        public string TableName { get; set; }
        public string FilterColumn { get; set; }
        public bool Exclude { get; set; }
    }
}
