/*
 * A simple holder for a target property and its background value.
 */
namespace Pellarex.EstroAF.Core
{
    public class StaticFormat
    {
        public string TargetProperty { get; set; }

        public string Background { get; set; }

        public StaticFormat()
        { 
        }
    }
}
