// Stand-in for the MsoZOrderCmd enum of office.dll (Microsoft.Office.Core, the Office shared
// type library), which no NuGet registry serves. Part 134 only names it as a parameter or property
// type and uses none of its members, so it declares none.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// Where Shape.ZOrder moves a shape in the stacking order.
    /// </summary>
    public enum MsoZOrderCmd
    {
    }
}
