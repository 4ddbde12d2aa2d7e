/*
 * Declares three enums: an error severity, named key codes, and behaviour hints that can be
 * combined.
 */
using System;
using System.Reflection.Emit;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public enum eErrorType
    {
        None,
        Error,
        Warning
    }

    public enum SpecialKey
    {
        NONE = 0,
        ESCAPE = 27,
        BACKSPACE = 8,
        INSERT = 45,
        DEL = 46,
        CAPS = 20
    }

    /// <summary>
    /// Each member is a separate bit, so hints combine: Accepted | AddChar is 5.
    /// </summary>
    [Flags]
    public enum BehaviourHints
    {
        None = 0,
        Accepted = 1 << 0,
        Handled = 1 << 1,
        AddChar = 1 << 2,
        ForceChar = 1 << 3
    }
}
