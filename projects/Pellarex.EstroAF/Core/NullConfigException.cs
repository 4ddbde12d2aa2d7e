// Configuration exception class

namespace Pellarex.EstroAF.Core
{
    public class NullConfigException : System.Exception
    {
        /// <summary>
        /// Its single constructor forwards the message to System.Exception and adds no data.
        /// </summary>
        public NullConfigException(string message) : base(message)
        {
        }
    }
}
