/*
 * Minimal log sink contract: one Write call per message text.
 */
using System.Windows.Forms;

namespace OnlineGateway
{
    public interface IHubClientLog
    {
        void Write(string message);
    }
}
