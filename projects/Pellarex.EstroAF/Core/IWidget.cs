/*
 * A disposable widget exposing its manager as ModelView, plus read-only expanded, loading and
 * suspended flags.
 */
using System;
using System.Runtime.Remoting.Messaging;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours;

namespace Pellarex.EstroAF.Core
{
    public interface IWidget : IDisposable
    {
        UIWidgetManagerBase ModelView { get; }

        bool IsExpanded { get; }
        bool IsLoading { get; }
        bool IsSuspended { get; }
    }
}
