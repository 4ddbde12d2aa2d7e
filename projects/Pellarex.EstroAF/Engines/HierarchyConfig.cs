/*
 * Describes a parent-child hierarchy: SQL relation text, the key, column and value column names
 * for the parent and child sides, a level column, a child description column and a CanLoadLeaf
 * flag. Every property carries a parameterless Column attribute.
 */
namespace Pellarex.EstroAF.Engines
{
    public class HierarchyConfig
    {
        [Column]
        public string Item { get; set; }
        [Column]
        public string SqlRelation { get; set; }
        [Column]
        public string ParentKey { get; set; }
        [Column]
        public string ParentColumn { get; set; }
        [Column]
        public string ParentValueColumn { get; set; }
        [Column]
        public string ChildKey { get; set; }
        [Column]
        public string ChildColumn { get; set; }
        [Column]
        public string ChildValueColumn { get; set; }
        [Column]
        public string LevelColumn { get; set; }
        [Column]
        public bool CanLoadLeaf { get; set; }
        [Column]
        public string ChildDescriptionColumn { get; set; }
    }
}
