/*
 * Contract for a login shown with a manager that returns the resulting user context.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public interface ILogin
    {
        UserContext Show(UILoginManager manager);
    }
}
