/*
 * Receives dropped data and returns a Boolean outcome for the drop.
 */
using System;

namespace Pellarex.EstroAF.WPF
{
    public interface IDragDropConsumer
    {
        bool Drop(Object data);
    }
}
