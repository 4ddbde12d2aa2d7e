/*
 * Declares a single ExecuteAction from DataParameters to WSResult, like IWSEngine but without
 * Config.
 */
namespace Pellarex.EstroAF
{
    public interface IWSCustomEngine
    {
        WSResult ExecuteAction(DataParameters parameters);
    }
}
