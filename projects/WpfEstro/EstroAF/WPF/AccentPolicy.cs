/*
 * Plain native interop layouts for window composition accent settings:
 * WindowCompositionAttributeData carries an Attribute, an IntPtr Data and its SizeOfData, and
 * WCA_ACCENT_POLICY with AccentPolicy is the pairing these types provide for it.
 */
using System;

namespace Pellarex.EstroAF.WPF
{
    internal enum AccentState
    {
        ACCENT_DISABLED = 0,
        ACCENT_ENABLE_GRADIENT = 1,
        ACCENT_ENABLE_TRANSPARENTGRADIENT = 2,
        ACCENT_ENABLE_BLURBEHIND = 3,
        ACCENT_ENABLE_ACRYLICBLURBEHIND = 4,
        ACCENT_INVALID_STATE = 5
    }
    /// <summary>
    /// C# structs default to sequential layout, so the order and types of these four fields set the
    /// byte layout and must not be rearranged.
    /// </summary>
    internal struct AccentPolicy
    {
        public AccentState AccentState;
        public int AccentFlags;
        public uint GradientColor;
        public int AnimationId;
    }
    internal enum WindowCompositionAttribute
    {
        WCA_ACCENT_POLICY = 19
    }
    internal struct WindowCompositionAttributeData
    {
        public WindowCompositionAttribute Attribute;
        public IntPtr Data;
        public int SizeOfData;
    }
    public enum AccentFlagsType
    {
        Window,
        Popup
    }
}
