/*
 * Declares an SDPMenuManager subclass that adds no members.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    public class SDPMenuExeManager : SDPMenuManager
    {
    }
}
