/*
 * Two plain data holders: a table name with its numeric id, and a trigger name with its parent id.
 */
namespace Configurator
{
    public class LocalTableDescription
    {
        public string Name { get; set; }
        public int Id { get; set; }

        /// <summary>
        /// Each class also has a parameterless constructor, so either one can be created empty and
        /// filled through its setters.
        /// </summary>
        public LocalTableDescription()
        { }

        public LocalTableDescription(string name, int id)
        {
            Name = name;
            Id = id;
        }
    }

    public class LocalTriggerDescription
    {
        public string Name { get; set; }
        public int ParentId { get; set; }

        public LocalTriggerDescription()
        { }

        public LocalTriggerDescription(string name, int parentId)
        {
            Name = name;
            ParentId = parentId;
        }
    }
}
