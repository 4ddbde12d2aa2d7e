/*
 * Runs a point-of-sale discount dialog where the user sets either a percentage discount or a fixed
 * discount amount, typing directly or using an on-screen calculator. The caller passes the two
 * starting values as a list, percentage first, and gets back a list in the same order, or null
 * when the dialog is closed with the close button. Focus handlers record each box's value on
 * entry, and the change handlers use that value and a per-box flag so that changing one discount
 * zeroes the other.
 */
namespace Pellarex.Magazzino
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.WPF;


    public partial class PuntoVenditaAbbuono : CodeWindowBase
	{
        /// <summary>
        /// Strings of zeros, one per configured decimal place, appended to "0." to build the
        /// display formats; for two places the format is "0.00", so 5 shows as "5.00".
        /// </summary>
        private string mDecimalPlaceAbbuono;
        private string mDecimalPlacePercSconto;
        /// <summary>
        /// Values captured when each box gains focus and reset to 0 once the matching change
        /// handler has run.
        /// </summary>
        private decimal mAbbuonoOldValue;
        private decimal mPercentualeAbbuonoOldValue;
        /// <summary>
        /// Set by GotFocus and cleared by the change handler, so each handler acts at most once per
        /// focus visit even when both LostFocus and the calculator's Enter call it.
        /// </summary>
        private bool mPercentualeAbbuonoFocus = false;
        private bool mAbbuonoFocus = false;
        private List<decimal> mAbbuoniInput;
        public PuntoVenditaAbbuono()
		{
			this.InitializeComponent();
		}

        #region Proprieta

        private PuntoVenditaAbbuonoEntity Entity
        {
            get
            {
                return (PuntoVenditaAbbuonoEntity)this.mEntity;
            }
        }

		#endregion Proprieta

		#region Funzioni

		public override void OnDataLoaded()
		{
			base.OnDataLoaded();

			this.DataContext = this.mEntity;
            if (this.ClientParam != null)
            {
                // Element 0 is the percentage and element 1 the amount, the same order the Enter
                // handler writes back.
                mAbbuoniInput = this.ClientParam as List<decimal>;

                mDecimalPlaceAbbuono = string.Empty;
                for (int i = 0; i < UserContext.Current.FormatInfoList["ValutaBase"].DecimalNumber; i++)
                {
                    mDecimalPlaceAbbuono += "0";
                }

                mDecimalPlacePercSconto = string.Empty;
                for (int i = 0; i < UserContext.Current.FormatInfoList["PercentualeSconto"].DecimalNumber; i++)
                {
                    mDecimalPlacePercSconto += "0";
                }

                Entity.PercentualeAbbuono = mAbbuoniInput[0].ToString("0." + mDecimalPlacePercSconto);
                Entity.Abbuono = mAbbuoniInput[1].ToString("0." + mDecimalPlaceAbbuono);
            }

            tbxAbbuono.Focus();
		}

        /// <summary>
        /// Walks up the visual tree and returns the first element of type T, which may be
        /// startObject itself; returns null on reaching a non-Visual element or the root without a
        /// match.
        /// </summary>
        public static T GetVisualParent<T>(DependencyObject startObject) where T : DependencyObject
        {
            DependencyObject parent = startObject;
            while (parent != null)
            {
                if (parent is T) { break; }
                if (parent is Visual)
                {
                    parent = VisualTreeHelper.GetParent(parent);
                    return GetVisualParent<T>(parent);
                }
                else { return default(T); }
            }
            return (T)parent;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Output = null;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            this.btnClose.Click -= this.BtnClose_Click;
            this.ucCalcolatrice.TastoPressed -= UCCalcolatrice_TastoPressed;
            this.ucCalcolatrice.InvioPressed -= UCCalcolatrice_InvioPressed;
        }

        /// <summary>
        /// The amount handler runs first and, if the amount changed to a nonzero value, zeroes the
        /// percentage; the percentage handler then acts only if that box was the one being edited.
        /// </summary>
        private void UCCalcolatrice_InvioPressed(object sender, EventArgs e)
        {
            OnDataChangedAbbuono();
            OnDataChangedPercAbbuono();

            var output = new List<decimal>();
            output.Add(Convert.ToDecimal(Entity.PercentualeAbbuono));
            output.Add(Convert.ToDecimal(Entity.Abbuono));
            this.Output = output;
            this.Close();
        }

        private void UcCalcolatrice_TastoPressed(object sender, CalcolatriceKeyPressedEventArg e)
        {
            // Sends the key only when the focused element is itself a TouchTextbox.
            TouchTextbox ocx = FocusManager.GetFocusedElement(this) as TouchTextbox;
            if (ocx != null)
            {
                ocx.AppendKey(e.Key);
            }
        }

        private void UCCalcolatrice_TastoPressed(object sender, CalcolatriceKeyPressedEventArg e)
        {
            // Also works when keyboard focus is on an element inside a TouchTextbox, by searching
            // its visual ancestors.
            TouchTextbox txtBox = GetVisualParent<TouchTextbox>((DependencyObject)Keyboard.FocusedElement);
            if (txtBox != null)
            {
                txtBox.AppendKey(e.Key);
            }
        }

        #endregion Funzioni

        #region Eventi

        private void tbxPercAbbuono_LostFocus(object sender, RoutedEventArgs e)
        {
            OnDataChangedPercAbbuono();
        }

        private void OnDataChangedPercAbbuono()
        {
            if(mPercentualeAbbuonoFocus == true)
            { 
                if (string.IsNullOrWhiteSpace(tbxPercAbbuono.Text)) { tbxPercAbbuono.Text = "0"; }
                // The percentage must lie strictly between 0 and 100; anything else, e.g. 150 or
                // -5, becomes 0.
                if (Convert.ToDecimal(tbxPercAbbuono.Text) >= 100 || Convert.ToDecimal(tbxPercAbbuono.Text) <= 0)
                {
                    tbxPercAbbuono.Text = "0";
                }

                // A new percentage clears the amount, e.g. entering at 10 and leaving at 15 sets
                // Abbuono to "0.00" with two decimals; an out-of-range entry reset to 0 also
                // counts as a change when the old value was nonzero.
                if (Convert.ToDecimal(tbxPercAbbuono.Text) != mPercentualeAbbuonoOldValue)
                {
                    Entity.Abbuono = 0.ToString("0." + mDecimalPlaceAbbuono);
                }

                mPercentualeAbbuonoOldValue = 0;
                mPercentualeAbbuonoFocus = false;
            }
        }

        private void tbxAbbuono_LostFocus(object sender, RoutedEventArgs e)
        {
            OnDataChangedAbbuono();
        }

        private void OnDataChangedAbbuono()
        {
            if(mAbbuonoFocus == true)
            {
                if (string.IsNullOrWhiteSpace(tbxAbbuono.Text)) { tbxAbbuono.Text = "0"; }
                // Only a nonzero new amount clears the percentage; setting the amount to 0 leaves
                // the percentage unchanged.
                if (Convert.ToDecimal(tbxAbbuono.Text) != mAbbuonoOldValue && Convert.ToDecimal(tbxAbbuono.Text) != 0)
                {
                    Entity.PercentualeAbbuono = 0.ToString("0." + mDecimalPlacePercSconto);
                }

                mAbbuonoOldValue = 0;
                mAbbuonoFocus = false;
            }
        }

        private void tbxPercAbbuono_GotFocus(object sender, RoutedEventArgs e)
        {
            mPercentualeAbbuonoOldValue = Convert.ToDecimal(tbxPercAbbuono.Text);
            mPercentualeAbbuonoFocus = true;
        }

        private void tbxAbbuono_GotFocus(object sender, RoutedEventArgs e)
        {
            mAbbuonoOldValue = Convert.ToDecimal(tbxAbbuono.Text);
            mAbbuonoFocus = true;
        }

        #endregion Eventi
    }
}
