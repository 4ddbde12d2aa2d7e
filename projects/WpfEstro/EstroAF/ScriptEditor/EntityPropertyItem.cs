/*
 * Holds one entity property's display name with its table and field.
 */
namespace Pellarex.EstroAF.ScriptEditor
{
    public class EntityPropertyItem
    {
        public string Name { get; set; }
        public string TableName { get; set; }
        public string Field { get; set; }

    }
}
