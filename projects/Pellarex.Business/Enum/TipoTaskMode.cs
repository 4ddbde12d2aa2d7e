/*
 * Task scheduling mode: manual at 0, the default, or automatic at 1.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoTaskMode
    {
        ManuallySchedule = 0,
        AutoSchedule = 1
    }
}
