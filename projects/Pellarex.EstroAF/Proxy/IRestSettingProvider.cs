/*
 * Exposes one RestSetting object through the read-only Settings property.
 */
namespace Pellarex.EstroAF.Proxy
{
    public interface IRestSettingProvider
    {
        RestSetting Settings { get; }
    }
}
