// Stand-in for the MsoMergeCmd enum of office.dll (Microsoft.Office.Core, the Office shared
// type library), which no NuGet registry serves. Part 134 only names it as a parameter or property
// type and uses none of its members, so it declares none.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// How ShapeRange.MergeShapes combines shapes.
    /// </summary>
    public enum MsoMergeCmd
    {
    }
}
