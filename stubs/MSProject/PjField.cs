// Stand-in for the PjField enum of the MS Project type library, which Chart names but which part
// 134 does not contain. Chart.UpdateChartData only casts -1 to it as the default of LabelField
// (no field), so no member is declared.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A task or resource field of MS Project (Chart.UpdateChartData LabelField).
    /// </summary>
    public enum PjField
    {
    }
}
