/*
 * A WPF templated control that lists dashboard configurations in a combo box and shows the
 * selected one's layout and parts in a presenter. ItemsSource holds DashboardConfig objects, which
 * EnsureItemsSource turns into ComboItems. The selector's SelectionChanged handler maps the
 * selected item's Text back to a config by Description and loads it into the presenter. Template
 * parts are found in OnApplyTemplate, and the Ensure methods skip any part that is still null. Add
 * and rename run through the dispatcher with the shared CancellationToken, while messages, card
 * opening and removal go through a DashboardBehaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Collections;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System.Threading;
using Pellarex.EstroAF.ControlBehaviours;


namespace Pellarex.EstroAF.WPF.Dashboard
{
	public class DashboardContainer : Control, IDisposable
	{
		/// <summary>
		/// Passed with each dispatched action in RenameCustomDashboard and AddCustomDashboard;
		/// defaults to CancellationToken.None.
		/// </summary>
		private CancellationToken mCancellationToken = CancellationToken.None;

		ESComboBox mPartDashboardSelector;
		Border mPartBounds;
		DashboardPresenter mPartDashboardPresenter;
		/// <summary>
		/// Cached brushes applied to the template parts. Background and foreground are refreshed by
		/// the property callbacks as well as InitResources, but mBorder is set only in
		/// InitResources.
		/// </summary>
		private Brush mBackground;
		private Brush mForeground;
		private Brush mBorder;

		TextBlock mPartLabelDsh;

		public CancellationToken CancellationToken { get { return mCancellationToken; } set { mCancellationToken = value; } }

		public AreaInfo AreaInfo { get; set; }


		// ================================== Dependency properties & events ==================================
		public static readonly DependencyProperty PartBackgroundProperty;

		static DashboardContainer()
		{
			PartBackgroundProperty = DependencyProperty.Register("PartBackground", typeof(Brush), typeof(DashboardContainer),
				new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnPartBackgroundPropertyChanged)));

			// Shares the ItemsControl.ItemsSource identifier through AddOwner; each change
			// rebuilds the combo list through EnsureItemsSource.
			ItemsSourceProperty = ItemsControl.ItemsSourceProperty.AddOwner(typeof(DashboardContainer),
				new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnItemsSourcePropertyChanged)));

			// Overrides the inherited metadata so changes to Background and Foreground land in the
			// cached brushes and are pushed to the parts.
			Control.BackgroundProperty.OverrideMetadata(
				typeof(DashboardContainer), new FrameworkPropertyMetadata(
					null, new PropertyChangedCallback(OnBackgroundPropertyChanged)));

			Control.ForegroundProperty.OverrideMetadata(
				typeof(DashboardContainer), new FrameworkPropertyMetadata(
					null, new PropertyChangedCallback(OnForegroundPropertyChanged)));
		}

		public Brush PartBackground
		{
			get { return (Brush)GetValue(PartBackgroundProperty); }
			set { SetValue(PartBackgroundProperty, value); }
		}

		private static void OnPartBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DashboardContainer)d).EnsurePartBackground();
		}

		/// <summary>
		/// Only item containers already generated receive the brush; ContainerFromIndex returns
		/// null for the others, so they are skipped.
		/// </summary>
		private void EnsurePartBackground()
		{
			if (mPartDashboardPresenter == null)
				return;
			for (int i=0; i< mPartDashboardPresenter.Items.Count; i++)
			{
				if (mPartDashboardPresenter.ItemContainerGenerator.ContainerFromIndex(i) is DashboardPartControl item)
				{
					item.Background = this.PartBackground;
				}
			}

		}

		private static void OnBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var w = (DashboardContainer)d;
			// The "as" cast stores null when the value is cleared; EnsureVisualState does nothing
			// until the control is initialized.
			w.mBackground = e.NewValue as Brush;
			w.EnsureVisualState();
		}

		private static void OnForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var w = (DashboardContainer)d;
			w.mForeground = e.NewValue as Brush;
			w.EnsureForeground();
		}

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public static readonly DependencyProperty ItemsSourceProperty;

		private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DashboardContainer)d).EnsureItemsSource();
		}

		/// <summary>
		/// Builds one ComboItem per config, with Value set to its position and Text to its
		/// Description, and marks the first as selected. For configs "A", "B", "C" this gives
		/// values 0, 1, 2 with "A" selected. An ItemsSource that is null or not an
		/// IEnumerable&lt;DashboardConfig&gt; yields an empty list.
		/// </summary>
		private void EnsureItemsSource()
		{
			if (this.mPartDashboardSelector == null)
				return;

			var items = new EnumCollection<ComboItem>();
			ComboItem it = null;
			int i = 0;
			if (this.ItemsSource is IEnumerable<DashboardConfig> dsh)
			{
				if (dsh.Count() > 0)
				{
					foreach (var itDsh in dsh)
					{
						it = new ComboItem();
						if (i == 0)
							it.IsSelected = true;
						it.Set("Value", i++);
						it.Set("Text", itDsh.Description);
						items.Add(it);
					}
				}
			}
			// The handler is detached while DataValue is cleared, so a selection change caused by
			// clearing does not reload or reset the parts.
			this.mPartDashboardSelector.SelectionChanged -= mPartDashboardSelector_SelectionChanged;
			this.mPartDashboardSelector.ClearValue(ESComboBox.DataValueProperty);
			this.mPartDashboardSelector.SelectionChanged += mPartDashboardSelector_SelectionChanged;

			// Assigned after the handler is reattached, so a selection taken from the new list
			// reaches the handler and loads that dashboard.
			this.mPartDashboardSelector.ItemsSource = items;
		}

		public DashboardContainer()
		{
			this.DefaultStyleKey = typeof(DashboardContainer);
			this.Focusable = false;
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			InitResources();
		}
		ControlBehaviours.DashboardBehaviour mBehaviour = new DashboardBehaviour();


		public override void OnApplyTemplate()
		{
			// Missing or differently typed parts stay null.
			mPartBounds = Template.FindName("PART_Bounds", this) as Border;
			mPartDashboardSelector = Template.FindName("PART_DashboardSelector", this) as ESComboBox;
			mPartDashboardPresenter = Template.FindName("PART_DashboardPresenter", this) as DashboardPresenter;
			mPartLabelDsh = Template.FindName("PART_LabelDsh", this) as TextBlock;

			base.OnApplyTemplate();

			// Outside the designer, the behaviour is registered as command receiver, selection
			// changes are wired and the presenter gets a back-reference to this container.
			if (!WpfUtility.IsDesignMode(this))
			{
				WpfUtility.InitCommandReceiver(this, mBehaviour);
				if (mPartDashboardSelector != null)
					mPartDashboardSelector.SelectionChanged += mPartDashboardSelector_SelectionChanged;
				mPartDashboardPresenter.Container = this;
			}

			if (mPartLabelDsh != null)
				mPartLabelDsh.Text = new TextItem("Dashboard", -1).Text;

			// Property callbacks that ran before the template was applied returned early, so the
			// list and brushes are applied again here.
			EnsureItemsSource();
			EnsureVisualState();
		}

		/// <summary>
		/// Matches by Description, so with duplicate descriptions the first config wins; returns
		/// null when nothing is selected.
		/// </summary>
		public DashboardConfig GetSelectedConfig()
		{
			var it = mPartDashboardSelector.SelectedItem as ComboItem;
			if (it != null)
			{
				var text = it.Get("Text") as string;
				return this.ItemsSource.OfType<DashboardConfig>().FirstOrDefault(a => a.Description == text);
			}

			return null;
		}

		/// <summary>
		/// Changes the Text of the currently selected combo item. This happens only when config is
		/// in ItemsSource, newName is not empty and it differs from the current text.
		/// </summary>
		public void RenameCustomDashboard(DashboardConfig config, string newName)
		{
			this.Dispatcher.SafeInvoke(new Action(() =>
			{
				var it = mPartDashboardSelector.SelectedItem as ComboItem;
				if (it != null)
				{
					var text = it.Get("Text") as string;
					var dData = this.ItemsSource.OfType<DashboardConfig>().FirstOrDefault(a => a == config);

					if (dData != null && dData == config && !string.IsNullOrEmpty(newName) && text != newName)
					{
						var items = (EnumCollection<ComboItem>)mPartDashboardSelector.ItemsSource;

						// With the handler detached, selection and ItemsSource are cleared and the
						// same collection is reassigned so the combo shows the new Text. The item
						// is then reselected without triggering a reload.
						mPartDashboardSelector.SelectionChanged -= mPartDashboardSelector_SelectionChanged;
						mPartDashboardSelector.SelectedItem = null;
						mPartDashboardSelector.ItemsSource = null;
						it.Set("Text", newName);
						mPartDashboardSelector.ItemsSource = items;
						mPartDashboardSelector.SelectedItem = it;
						mPartDashboardSelector.SelectionChanged += mPartDashboardSelector_SelectionChanged;
					}
				}
			}), mCancellationToken);
		}

		TextItem mNewCustomDashboardTextItem = new TextItem("<nuova dashboard>", 1);

		/// <summary>
		/// A null selection resets the presenter; otherwise the config whose Description equals the
		/// item's Text is loaded.
		/// </summary>
		void mPartDashboardSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var it = mPartDashboardSelector.SelectedItem as ComboItem;
			if (it != null)
			{
				var text = it.Get("Text") as string;
				var dData = this.ItemsSource.OfType<DashboardConfig>().FirstOrDefault(a => a.Description == text);

				LoadDashboardParts(dData);
			}
			else
			{
				ResetDashboardParts();
			}
		}

		/// <summary>
		/// The list is copied and extended, then ItemsSource is reassigned, which rebuilds the
		/// combo items through EnsureItemsSource. DataValue is set to the new config's index, which
		/// equals its item's Value. For example, with two existing configs the new one gets index
		/// and DataValue 2. With a null config, DataValue 0 points back at the first entry.
		/// </summary>
		public void AddCustomDashboard(DashboardConfig config)
		{
			this.Dispatcher.SafeInvoke(new Action(() =>
			{
				mPartDashboardSelector.SelectedIndex = -1;
				var dData = this.ItemsSource.OfType<DashboardConfig>().ToList();
				if(config != null)
				{
					dData.Add(config);
					this.ItemsSource = dData;
					mPartDashboardSelector.DataValue = dData.IndexOf(config);
					LoadDashboardParts(config);
				}
				else
				{
					mPartDashboardSelector.DataValue = 0;

				}
			}), mCancellationToken);
		}

		/// <summary>
		/// ItemsSource is cleared before Layout changes, so the layout switches while the presenter
		/// holds no parts, and then the new parts are assigned.
		/// </summary>
		private void LoadDashboardParts(DashboardConfig instance)
		{
			if (mPartDashboardPresenter != null)
			{
				mPartDashboardPresenter.ItemsSource = null;
				mPartDashboardPresenter.Layout = instance.Layout;
				mPartDashboardPresenter.ItemsSource = instance.Parts;
			}
		}

		private void ResetDashboardParts()
		{
			if (mPartDashboardPresenter != null)
			{
				mPartDashboardPresenter.ItemsSource = null;
				mPartDashboardPresenter.Layout = DashboardLayout.None;
				mPartDashboardPresenter.ItemsSource = null;
			}
		}//ResetDashboardParts

		/// <summary>
		/// For Background, Foreground and BorderBrush, uses the themed resource when the property
		/// is null or the system default, else the value set on the control.
		/// </summary>
		private void InitResources()
		{
			if (WpfUtility.IsSystemDefaultOrNull(this, Control.BackgroundProperty))
			{
				mBackground = WpfUtility.SafeFindResource<Brush>(this, "Control.Background", false);
			}
			else
			{
				mBackground = Background;
			}

			if (WpfUtility.IsSystemDefaultOrNull(this, Control.ForegroundProperty))
			{
				mForeground = WpfUtility.SafeFindResource<Brush>(this, "Font.Color", false);
			}
			else
			{
				mForeground = Foreground;
			}

			if (WpfUtility.IsSystemDefaultOrNull(this, Control.BorderBrushProperty))
			{
				mBorder = WpfUtility.SafeFindResource<Brush>(this, "Control.Border", false);
			}
			else
			{
				mBorder = BorderBrush;
			}
		}

		/// <summary>
		/// Paints the bounds and selector with the cached brushes, then refreshes foregrounds.
		/// </summary>
		private void EnsureVisualState()
		{
			if (!this.IsInitialized)
				return;

			if (mPartBounds != null)
			{
				mPartBounds.Background = this.mBackground;
				mPartBounds.BorderBrush = this.mBorder;
			}

			if (mPartDashboardSelector != null)
			{
				mPartDashboardSelector.Background = this.mBackground;
				mPartDashboardSelector.BorderBrush = this.mBorder;
			}

			EnsureForeground();
		}

		private void EnsureVisualStateOnPresenter()
		{
			if (mPartDashboardPresenter != null)
			{
				mPartDashboardPresenter.EnsureVisualStateOnParts();
			}
		}

		private void EnsureForeground()
		{
			if (mPartDashboardSelector != null)
			{
				mPartDashboardSelector.Foreground = this.mForeground;
			}
			if (mPartLabelDsh != null)
			{
				mPartLabelDsh.Foreground = this.mForeground;
			}

			if (mPartDashboardPresenter != null)
			{
				for (int i = 0; i < mPartDashboardPresenter.Items.Count; i++)
				{
					if (mPartDashboardPresenter.ItemContainerGenerator.ContainerFromIndex(i) is DashboardPartControl item)
					{
						item.Foreground = mForeground;
					}
				}
			}

		}
		#region IDisposable
		/// <summary>
		/// Clears bindings and handlers, detaches and disposes the selector, then drops the
		/// template so the parts are released.
		/// </summary>
		void IDisposable.Dispose()
		{
			BindingOperations.ClearAllBindings(this);

			WpfUtility.VisualTreeRemoveAllEventHandlers(this);
			if (mPartDashboardSelector != null)
			{
				mPartDashboardSelector.SelectionChanged -= mPartDashboardSelector_SelectionChanged;
				((IDisposable)mPartDashboardSelector).Dispose();
			}
			mPartDashboardSelector = null;
			Template = null;
		}
		#endregion

		/// <summary>
		/// Reads the selected item's Text property and matches it against Description.
		/// </summary>
		internal DashboardConfig GetDashboardConfig()
		{
			var selectedItem = (ComboItem)mPartDashboardSelector.SelectedItem;
			return this.ItemsSource.OfType<DashboardConfig>().FirstOrDefault(a => a.Description == selectedItem.Text);
		}

		/// <summary>
		/// A dashboard counts as empty when none of its parts has a non-empty Name. The user is
		/// then asked to delete it, and on Yes the behaviour removes it by IDDashboard. On success,
		/// ItemsSource is replaced without that ID, which rebuilds the combo list.
		/// </summary>
		internal void CheckCurrentDashbard()
		{
			var currentDashboad = this.GetDashboardConfig();
			if (currentDashboad.Parts.FirstOrDefault(a => !string.IsNullOrEmpty(a.Name)) == null)
			{
				mBehaviour.ShowMessage(new TextItem("La dashboard corrente è vuota, vuoi cancellarla?", -1), UserMessageButton.YesNo,
						new Action<UserMessageResult>((UserMessageResult r) =>
						{
							if (r == UserMessageResult.Yes)
							{
								mBehaviour.RemoveDashboard(currentDashboad.IDDashboard,
										new Action<bool>((bool b) =>
										{
											if (b)
											{
												var dData = this.ItemsSource as IEnumerable<DashboardConfig>;
												this.ItemsSource = dData.Where(a => a.IDDashboard != currentDashboad.IDDashboard).ToList();
											}
										}));
							}
						}));
			}

		}
		/// <summary>
		/// Shows an OK-only message whose result is ignored.
		/// </summary>
		internal void ShowMessage(TextItem message)
		{
			mBehaviour.ShowMessage(message, UserMessageButton.OK, new Action<UserMessageResult>((UserMessageResult uc) => { }));
		}

		/// <summary>
		/// Forwards to the behaviour with the item name and key value.
		/// </summary>
		internal void OpenItem(string itemName, object pkValue)
		{
			mBehaviour.OpenCardOrActiveCard(itemName, pkValue);
		}
	}

}
