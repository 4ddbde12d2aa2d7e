/*
 * A content control with no logic of its own; its look comes wholly from the default style keyed
 * on its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    public class LogoImage : ContentControl
    {

        public LogoImage() : base()
        {
            this.DefaultStyleKey = typeof(LogoImage);
        }

    }
}
