using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// A UI command addressed to an element: Key names the request and Params holds the element
    /// it concerns, so the receiver knows which part of its UI is meant.
    /// </summary>
    public class Command : UICommand
    {
        public Command(object source, string key)
        {
            Key = key;
            Params = new object[] { source };
        }
    }
}
