/*
 * Declares an engine that executes an action from DataParameters and exposes a settable WSConfig.
 */
namespace Pellarex.EstroAF.Core
{
    public interface IWSEngine
    {
        WSResult ExecuteAction(DataParameters parameters);
        WSConfig Config { get; set; }
    }
}
