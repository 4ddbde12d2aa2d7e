/*
 * Holds one table's name in two forms and a processed flag.
 */
namespace Pellarex.Engines
{
    class TableEntity
    {
        public string Name { get; set; }
        public bool IsProcessed { get; set; }
        public string LName { get; set; }
    }
}
