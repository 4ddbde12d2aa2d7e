/*
 * Delegate type for handlers that receive the sender and a BeforeOpenArg.
 */
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF.WPF
{
    public delegate void BeforeOpenHandler(Object sender, BeforeOpenArg arg);
}
