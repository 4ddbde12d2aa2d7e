/*
 * Sets LastBrowserResult and IsVisible on descriptors by casting them to ITrustedSetterDescriptor
 * and calling Set with the property name; the cast throws for descriptors without that interface.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.DescriptorExt
{
    static class DescriptorExtension
    {
        public static void SetLastBrowserResult(this CodeControlDescriptor instance, LastBrowserResult result)
        {
            ((ITrustedSetterDescriptor)instance).Set("LastBrowserResult", result);
        }

        public static void SetIsVisible(this ControlDescriptor instance, bool isVisible)
        {
            ((ITrustedSetterDescriptor)instance).Set("IsVisible", isVisible);
        }
    }
}
