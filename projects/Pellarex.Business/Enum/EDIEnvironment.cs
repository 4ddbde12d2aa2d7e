namespace Pellarex.Enum
{
    /// <summary>
    /// Environment an order-management command runs in.
    /// </summary>
    public enum EDIEnvironment
    {
        AutomaticoGestionale = 0,
    }
}
