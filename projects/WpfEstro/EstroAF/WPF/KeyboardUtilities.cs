using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Keys shared by the controls that open a popup.
    /// </summary>
    internal static class KeyboardUtilities
    {
        /// <summary>
        /// True for the keys that open or close a drop-down: F4 without Alt, or Alt with the up or
        /// down arrow.
        /// </summary>
        public static bool IsKeyModifyingPopupState(KeyEventArgs e)
        {
            bool altPressed = (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;
            if (altPressed)
            {
                // With Alt held, WPF reports the arrow keys as SystemKey.
                return e.SystemKey == Key.Down || e.SystemKey == Key.Up;
            }
            return e.Key == Key.F4;
        }
    }
}
