/*
 * Holds a description string together with a view name.
 */
namespace Pellarex.EstroAF.WPF
{
    public class DynamicDescription
    {
        public string Description { get; set; }

        public string ViewName { get; set; }
    }
}
