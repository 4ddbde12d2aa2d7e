using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// The memo button in the title area of a card. IsEmpty tells whether the record has a memo
    /// note (the card sets it from IdMemoNote); a click is handled by the card, which reads the
    /// note and hands its text to Show, which opens it in a popup under the badge. The card asks
    /// IsPopupOpened before treating Escape as its own.
    /// </summary>
    public class MemoBadge : Button, IDisposable
    {
        public static readonly DependencyProperty IsEmptyProperty =
            DependencyProperty.Register("IsEmpty", typeof(bool), typeof(MemoBadge), new PropertyMetadata(true));

        private Popup mPopup;

        public bool IsEmpty
        {
            get { return (bool)GetValue(IsEmptyProperty); }
            set { SetValue(IsEmptyProperty, value); }
        }

        public bool IsPopupOpened
        {
            get { return mPopup != null && mPopup.IsOpen; }
        }

        /// <summary>
        /// Opens the popup with the memo text, read only. The popup closes when it loses the
        /// focus; a null text shows an empty memo. Safe to call from the service callback thread.
        /// </summary>
        public void Show(string memo)
        {
            Dispatcher.SafeInvoke(() =>
            {
                if (mPopup == null)
                {
                    mPopup = new Popup
                    {
                        PlacementTarget = this,
                        Placement = PlacementMode.Bottom,
                        StaysOpen = false,
                        Child = new TextBox
                        {
                            IsReadOnly = true,
                            TextWrapping = TextWrapping.Wrap,
                            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                            Width = 300,
                            MaxHeight = 200
                        }
                    };
                }
                ((TextBox)mPopup.Child).Text = memo ?? string.Empty;
                mPopup.IsOpen = true;
            });
        }

        public void Dispose()
        {
            if (mPopup != null)
            {
                mPopup.IsOpen = false;
                mPopup.Child = null;
                mPopup.PlacementTarget = null;
            }
            mPopup = null;
        }
    }
}
