/*
 * Pairs a property name with its string value, both read from same-named columns.
 */
namespace Pellarex.EstroAF.Core
{
    public class UserPropertyEntity
    {
        [ColumnAttribute("Property")]
        public string Property { get; set; }
        [ColumnAttribute("Value")]
        public string Value { get; set; }
    }
}
