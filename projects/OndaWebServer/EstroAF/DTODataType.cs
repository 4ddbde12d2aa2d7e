/*
 * Lists the DTO data types as enum codes.
 */
namespace Pellarex.EstroAF
{
    /// <summary>
    /// Tipi di dato
    /// </summary>
    public enum DTODataType
    {
        None,

        String,

        Date,

        Boolean,

        Int,

        /// <summary>
        /// The explicit 6 leaves 5 unassigned, and Decimal follows as 7.
        /// </summary>
        Double = 6,

        Decimal
    }
}
