/*
 * Describes a script-facing control descriptor by its data type, property and name.
 */
namespace Pellarex.EstroAF
{
    public class ScriptControlDescriptorInfo
    {
        public DataType DataType { get; set; }
        public string Property { get; set; }
        public string Name { get; set; }
    }
}
