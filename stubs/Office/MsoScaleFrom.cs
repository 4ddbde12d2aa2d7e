// Stand-in for the MsoScaleFrom enum of office.dll (Microsoft.Office.Core, the Office shared
// type library), which no NuGet registry serves. Only the members that part 134 names are declared,
// with the numbers the COM server takes for them: they are compiled into callers as defaults.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// The part of a shape that stays in place when Shape.ScaleHeight/ScaleWidth resize it.
    /// ShapeRange declares the default of fScale as 0 where Shape declares msoScaleFromTopLeft.
    /// </summary>
    public enum MsoScaleFrom
    {
        msoScaleFromTopLeft = 0,
    }
}
