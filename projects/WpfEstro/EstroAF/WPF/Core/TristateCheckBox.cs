/*
 * A check box with its own default style that overrides the IsThreeState metadata so it starts as
 * three-state, cycling checked, unchecked and indeterminate.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF.Core
{
    public class TristateCheckBox : ESCheckBox
    {
        #region Public Constructors

        static TristateCheckBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TristateCheckBox), new FrameworkPropertyMetadata(typeof(TristateCheckBox)));
            //Modify the default value of the IsThreeState property and override the default property metadata.
            ToggleButton.IsThreeStateProperty.OverrideMetadata(typeof(TristateCheckBox), new FrameworkPropertyMetadata(true));
        }

        public TristateCheckBox()
            : base()
        {
            // Points the inherited mPropertyName at IsChecked, so the base control works with the
            // nullable checked state.
            this.mPropertyName = IsCheckedProperty;
        }

        protected override void OnIndeterminate(RoutedEventArgs e)
        {
            base.OnIndeterminate(e);
            // The visual state is refreshed on entering the indeterminate state as well, not only
            // on checked or unchecked.
            this.EnsureVisualState();
        }

        #endregion
    }
}
