/*
 * Contract for an editor opened with a slave name and exposing Slave.
 */
using System;

namespace Pellarex.EstroAF.Designer
{
    public interface IUISlaveEditor
    {
        String Slave { get; }

        void Open(String slaveName);
    }
}
