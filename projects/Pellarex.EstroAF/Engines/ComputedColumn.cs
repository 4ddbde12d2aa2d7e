/*
 * Holds one computed column: its table and column names, each in two forms, plus its definition.
 */
namespace Pellarex.Engines
{
    public class ComputedColumn
    {
        public string TableName { get; set; }
        public string LTableName { get; set; }
        public string Name { get; set; }
        public string LName { get; set; }
        public string Definition { get; set; }
    }
}
