// Stand-in for the XlAxisGroup enum of office.dll (Microsoft.Office.Core, the Office shared
// type library), which no NuGet registry serves. Only the members that part 134 names are declared,
// with the numbers the COM server takes for them: they are compiled into callers as defaults.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// The axis group of a chart (Chart.Axes; its default is xlPrimary).
    /// </summary>
    public enum XlAxisGroup
    {
        xlPrimary = 1,
    }
}
