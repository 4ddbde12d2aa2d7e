// Stand-in for the XlBarShape enum of office.dll (Microsoft.Office.Core, the Office shared
// type library), which no NuGet registry serves. Part 134 only names it as a parameter or property
// type and uses none of its members, so it declares none.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// The shape of the bars of a 3-D chart (Chart.BarShape).
    /// </summary>
    public enum XlBarShape
    {
    }
}
