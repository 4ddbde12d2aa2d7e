/*
 * Associates a property path with the name of a control descriptor.
 */
namespace Pellarex.EstroAF
{
    public class PropertyPathToContorlDescriptNameItem
    {
        public string PropertyPath { get; set; }
        public string ControlDescriptorName { get; set; }
    }
}
