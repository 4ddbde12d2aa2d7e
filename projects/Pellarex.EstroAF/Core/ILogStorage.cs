/*
 * Log sink written by message, with Open returning success, plus Close, Flush and a server-side
 * flag.
 */
using System.Collections.Concurrent;

namespace Pellarex.EstroAF.Core
{
    public interface ILogStorage
    {
        bool IsServerSide { get; set; }
        
        void Write(string message);
        bool Open();                
        void Close();
        void Flush();

    }
}
