namespace Pellarex.Enum
{
    /// <summary>
    /// Whether serial numbers are managed for a detail (warehouse setting of the company).
    /// The operational documents offer only the details set to Si for serial assignment.
    /// </summary>
    public enum DitteMagazzinoGestioneMatricole
    {
        No = 0,

        Si = 1,
    }
}
