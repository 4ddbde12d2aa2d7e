// Stand-in for the MsoTriState enum of office.dll (Microsoft.Office.Core, the Office shared
// type library), which no NuGet registry serves. Only msoTrue, which part 134 names, and its
// opposite msoFalse are declared, with the numbers the COM server uses for them.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// A flag as Office returns it (Shape.HasChart, Shape.Visible, ...); callers compare it with msoTrue.
    /// </summary>
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
    }
}
