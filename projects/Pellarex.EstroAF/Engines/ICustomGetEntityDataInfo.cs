/*
 * Declares a callback that receives an entity name and its CustomGetEdiOptions object.
 */
namespace Pellarex.EstroAF.Engines
{
    public interface ICustomGetEntityDataInfo
    {
        void OnCustomizeGetEntityDataInfo(string entityName, CustomGetEdiOptions options);
    }
}
