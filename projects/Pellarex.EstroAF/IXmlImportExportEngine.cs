/*
 * Imports or exports an entity as XML, returning a result or binary result.
 */
namespace Pellarex.EstroAF
{
    public interface IXmlImportExportEngine
    {
        ResultEntity Import(XmlImportExportEntity entity);
        BinaryResultEntity Export(XmlImportExportEntity entity);
    }
}
