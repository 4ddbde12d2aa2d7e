/*
 * Declares the delegate signature for handlers taking a sender and FormatTextHandlerArgs.
 */
namespace Pellarex.EstroAF.ControlBehaviours
{
    public delegate void FormatTextHandler(object sender, FormatTextHandlerArgs e);
}
