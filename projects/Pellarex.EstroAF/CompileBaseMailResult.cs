/*
 * Result object with one To string that defaults to empty, not null.
 */
namespace Pellarex.EstroAF
{
    public class CompileBaseMailResult
    {
        public string To { get; set; } = string.Empty;
    }
}
