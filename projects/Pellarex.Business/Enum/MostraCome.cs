namespace Pellarex.Enum
{
    /// <summary>
    /// How a CRM activity shows in the calendar; NonImpostato (0) is not set.
    /// </summary>
    public enum MostraCome
    {
        NonImpostato = 0,

        Libero = 1,

        Occupato = 2,
    }
}
