/*
 * Declares an empty public class with no members or behavior.
 */
using Pellarex.EstroAF.Proxy;
using Pellarex.EstroAF.Provider;

namespace Pellarex.EstroAF.Core
{
	public class EditEMailDialogManager
	{
    }
}
