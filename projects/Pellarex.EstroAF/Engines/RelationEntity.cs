/*
 * Describes one foreign-key relation: the foreign and referenced tables and their column lists,
 * each also kept in an L property, plus the relation name, boolean delete and update rules, and a
 * Processed flag.
 */
namespace Pellarex.Engines
{
    class RelationEntity
    {
        public string ForeignTable { get; set; }
        public string ReferencedTable { get; set; }
        public string Name { get; set; }
        public bool DeleteRule { get; set; }
        public bool UpdateRule { get; set; }
        public string ForeingColumns { get; set; }
        public string ReferencedColumns { get; set; }
        public string LForeingColumns { get; set; }
        public string LReferencedColumns { get; set; }
        public string LForeignTable { get; set; }
        public string LReferencedTable { get; set; }
        public string LName { get; set; }
        public bool Processed { get; set; }
    }
}
