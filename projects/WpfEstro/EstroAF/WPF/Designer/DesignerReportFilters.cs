/*
 * Design-time placeholder for a report's automatic filters: a content control that shows a fixed
 * label in the designer and collapses itself at run time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF.Core;
using Border = System.Windows.Controls.Border;

namespace Pellarex.EstroAF.WPF.Designer
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DesignerReportFilters : ContentControl, IControlDesign
	{
		private Border mPartBorder;

		/// <summary>
		/// The value is pinned, because the coerce callback returns the default text for any value
		/// set, so Filters always reads "Filtri automatici".
		/// </summary>
		public static readonly DependencyProperty FiltersProperty = DependencyProperty.Register("Filters", typeof(string), typeof(DesignerReportFilters),
				new FrameworkPropertyMetadata("Filtri automatici", null, OnFiltersPropertyCoerce));

		private static object OnFiltersPropertyCoerce(DependencyObject d, object value)
		{
			return "Filtri automatici";
		}

		public DesignerReportFilters()
		{
			DefaultStyleKey = typeof(DesignerReportFilters);
		}

		public string Filters
		{
			get { return (string)GetValue(FiltersProperty); }
			set { SetValue(FiltersProperty, value); }
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			// Shown only in design mode, at 70% opacity; collapsed otherwise.
			Visibility = WpfUtility.IsDesignMode(this) ? Visibility.Visible : Visibility.Collapsed;
			Opacity = 0.7;
		}

		public override void OnApplyTemplate()
		{
			// The border part is found by name in the template so design mode can paint it with
			// themed brushes.
			mPartBorder = Template.FindName("PART_Border", this) as Border;

			base.OnApplyTemplate();

			if (WpfUtility.IsDesignMode(this))
			{
				mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
				mPartBorder.Background = ControlTheme.ThemedResources.ControlBackgroundAlternative;

				Content = Filters;
			}
		}

		#region IControlDesign Members

		/// <summary>
		/// Lists Filters as the only property the designer exposes for this control.
		/// </summary>
		List<string> IControlDesign.GetDesignProperties()
		{
			return new List<string> { "Filters" };
		}

		#endregion
	}
}
