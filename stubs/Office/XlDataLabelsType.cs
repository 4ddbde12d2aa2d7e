// Stand-in for the XlDataLabelsType enum of office.dll (Microsoft.Office.Core, the Office shared
// type library), which no NuGet registry serves. Only the members that part 134 names are declared,
// with the numbers the COM server takes for them: they are compiled into callers as defaults.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// What the data labels of a chart show (Chart.ApplyDataLabels; its default is xlDataLabelsShowValue).
    /// </summary>
    public enum XlDataLabelsType
    {
        xlDataLabelsShowValue = 2,
    }
}
