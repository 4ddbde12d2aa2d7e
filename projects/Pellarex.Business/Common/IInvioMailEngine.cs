/*
 * Declares one operation, ExecuteRead, which returns an IInvioMailEntity.
 */
namespace Pellarex.Common
{
    public interface IInvioMailEngine
    {
        IInvioMailEntity ExecuteRead();
    }
}
