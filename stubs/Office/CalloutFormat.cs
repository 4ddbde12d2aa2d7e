// Stand-in for the CalloutFormat interface of office.dll (Microsoft.Office.Core, the Office shared
// type library), which no NuGet registry serves. The MS Project interop interfaces of part 134
// only name it as a property type and call none of its members, so it declares none. It is a
// plain interface, not a ComImport one: a COM object returned by MS Project cannot be cast to it.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// The callout formatting of a shape (Shape.Callout, ShapeRange.Callout).
    /// </summary>
    public interface CalloutFormat
    {
    }
}
