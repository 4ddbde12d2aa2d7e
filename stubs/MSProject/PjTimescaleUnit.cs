// Stand-in for the PjTimescaleUnit enum of the MS Project type library, which Chart names but
// which part 134 does not contain. Only pjTimescaleDays, the default of
// Chart.UpdateChartData TimeScaleUnit, is declared, with the number the COM server uses for it: it
// is compiled into callers that omit the argument.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The time unit of timephased chart data (Chart.UpdateChartData TimeScaleUnit).
    /// </summary>
    public enum PjTimescaleUnit
    {
        pjTimescaleDays = 4,
    }
}
