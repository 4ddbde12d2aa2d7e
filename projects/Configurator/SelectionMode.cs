/*
 * Picker modes with explicit codes 0 to 2; SelectFile is the default.
 */
namespace Configurator
{
    public enum SelectionMode
    {
        SelectFile = 0,
        SelectFolder = 1,
        OpenFile = 2
    }
}
