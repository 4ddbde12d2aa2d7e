// Stand-in for the IMsoChartTitle interface of office.dll (Microsoft.Office.Core, the Office shared
// type library), which no NuGet registry serves. The MS Project interop interfaces of part 134
// only name it as a property type and call none of its members, so it declares none. It is a
// plain interface, not a ComImport one: a COM object returned by MS Project cannot be cast to it.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// The title of a chart (Chart.ChartTitle).
    /// </summary>
    public interface IMsoChartTitle
    {
    }
}
