/*
 * Gives scripts a null test that also treats empty or whitespace-only strings as null; any other
 * value, such as zero or DBNull.Value, counts as present.
 */
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.VBScript
{
    public class PropertyProxy
    {
        UIManagerBase mManager;
        UICommandInvoker mUICommandInvoker;

        public PropertyProxy(UIManagerBase manager, UICommandInvoker UICommandInvoker)
        {
            mManager = manager;
            mUICommandInvoker = UICommandInvoker;
        }

        public bool IsNull(object prop)
        {
            if (prop == null) { return true; }
            if (prop is string)
            {
                return string.IsNullOrWhiteSpace((prop as string));
            }
            return false;
        }
    }
}
