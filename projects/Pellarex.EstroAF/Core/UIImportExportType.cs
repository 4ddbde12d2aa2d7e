/*
 * Import and export formats: Xml (0) and Excel (1).
 */
namespace Pellarex.EstroAF.Core
{
    public enum UIImportExportType
    {
        Xml = 0,
        Excel,
    }
}
