/*
 * Wraps the WPF clipboard so a failing clipboard call never reaches the caller. A failed set is
 * dropped silently, and a failed read returns an empty string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public static class SafeClipboard
    {
        public static void SetText(string text)
        {
            try
            {
                Clipboard.SetText(text);
            }
            catch (Exception) { }
        }

        public static string GetText()
        {
            try
            {
                return Clipboard.GetText();
            }
            catch (Exception)
            {
                // Callers cannot tell a failed read from an empty clipboard.
                return string.Empty;
            }
        }
    }
}
