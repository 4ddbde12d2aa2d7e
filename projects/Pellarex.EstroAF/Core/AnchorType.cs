/*
 * Tells whether something is placed after or before its anchor.
 */
namespace Pellarex.EstroAF.Core
{
    public enum AnchorType
    {
        After,
        Before
    }
}
