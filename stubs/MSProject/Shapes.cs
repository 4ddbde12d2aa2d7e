// Stand-in for the Shapes interface of the MS Project type library, which Chart, Shape and
// ShapeRange name but which part 134 does not contain. Those interfaces only name it as a
// property type and call none of its members, so it declares none. It is a plain interface, not a
// ComImport one (its interface id is not known here): a COM object returned by MS Project cannot be
// cast to it.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The shapes of a chart (Chart.Shapes).
    /// </summary>
    public interface Shapes
    {
    }
}
