// Stand-in for the Transitionals library (assembly Transitionals, namespace
// Transitionals.Controls), which no package registry serves. Only the members the project
// calls are here, written from those calls; content changes are shown without a transition.

using System.Windows.Controls;

namespace Transitionals.Controls
{
    /// <summary>
    /// Host that shows its Content, switching from the old content to the new one.
    /// </summary>
    public class TransitionElement : ContentControl
    {
    }
}
