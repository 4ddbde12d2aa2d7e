/*
 * Holds a tag's identifier and its description, with no behaviour of its own.
 */
namespace Pellarex.EstroAF.Engines.Core
{
    internal class ClassTagSearch
    {
        public int IDTag { get; set; }
        public string Description { get; set; }
    }
}
