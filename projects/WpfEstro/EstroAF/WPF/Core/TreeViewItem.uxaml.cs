/*
 * Extends the WPF tree view item so that each row's look and expander follow the owning
 * ESTreeView's settings. The owner is passed down to every child container this item creates, and
 * its ShowFolderExpander flag and Columns decide whether the expander button is shown. Background,
 * selection and enabled state are combined in one paint step. Expanding or collapsing keeps the
 * expander button, its storyboard and the child presenter in step with IsExpanded. Disposing a
 * container detaches its handlers and drops its owner, template and items.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours;
using System.Windows.Shapes;
using System.Threading;
using System.Windows.Media.Animation;
using System.Collections.Specialized;

namespace Pellarex.EstroAF.WPF.Core
{
	public class TreeViewItem : System.Windows.Controls.TreeViewItem, IDisposable
	{
		/// <summary>
		/// Overriding the metadata makes this type use its own default style and repaint whenever
		/// IsEnabled or Background changes.
		/// </summary>
		static TreeViewItem()
		{
			Type typeOfThis = typeof(TreeViewItem);
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeOfThis, new FrameworkPropertyMetadata(typeOfThis));
			UIElement.IsEnabledProperty.OverrideMetadata(typeOfThis, new FrameworkPropertyMetadata(true, new PropertyChangedCallback(IsEnabledPropertyChanged)));
			Control.BackgroundProperty.OverrideMetadata(typeOfThis, new FrameworkPropertyMetadata(null, new PropertyChangedCallback(BackgroundPropertyChanged)));
		}
		internal ESTreeView Owner { get; set; }
		/// <summary>
		/// Falls back to CancellationToken.None when no owner has been assigned.
		/// </summary>
		private CancellationToken CancellationToken { get { return (Owner != null) ? Owner.CancellationToken : CancellationToken.None; } }

		/// <summary>
		/// Depth of the bound TreeItem, or 0 for any other data context.
		/// </summary>
		public int Level
		{
			get
			{
				if (this.DataContext is TreeItem ti)
				{
					return ti.Level;
				}
				return 0;
			}
		}

		private Storyboard mExpandedAnimation;
		private Storyboard mCollapsedAnimation;

		#region "References"
		/// <summary>
		/// Kept apart from the selection colours, so the background part can show a selection
		/// colour and get the original brush back when the row is deselected.
		/// </summary>
		private System.Windows.Media.Brush mXamlBackground;
		private Rectangle mPartBackground;
		InnerToggleButton mPartExpanderButton;
		ColumnDefinition mGridColumnDefinitionExpanderButton = null;
		ItemsPresenter mPartItemsPresenter;
		#endregion

		#region "DependencyPropertyChanged"
		private static void BackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TreeViewItem x = (TreeViewItem)d;
			x.mXamlBackground = e.NewValue as Brush;
			x.EnsureVisualState();
		}
		private static void IsEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TreeViewItem x = (TreeViewItem)d;
			x.EnsureVisualState();
		}
		#endregion

		protected override void OnInitialized(EventArgs e)
		{
			this.mXamlBackground = base.Background;

			base.OnInitialized(e);
			// EnsureCheckedOnExpanderButton plays one of these two storyboards each time the
			// expanded state is synced.
			mExpandedAnimation = this.SafeFindResource<Storyboard>("TreeViewItem.Expanded.Animation");
			mCollapsedAnimation = this.SafeFindResource<Storyboard>("TreeViewItem.Collapsed.Animation");

			InitResources();
		}
		private void InitResources()
		{
		}

		private void EnsureVisualState()
		{
			// Property callbacks can fire before initialisation, before the background brush has
			// been captured; painting is skipped until then.
			if (!this.IsInitialized)
			{
				return;
			}

			if (mPartBackground != null)
			{
				// Unselected rows get their own background or the themed default. Selected rows
				// use the focused colour while the tree holds selection focus, and the inactive
				// colour otherwise. Example: a selected row in a tree that has lost focus shows
				// ListItemSelectionInactiveBackground.
				mPartBackground.Fill = this.mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;
				if (this.IsSelected)
				{
					if (this.IsSelectionActive)
					{
						mPartBackground.Fill = ControlTheme.ThemedResources.ControlBackgroundFocused;
					}
					else
					{
						mPartBackground.Fill = ControlTheme.ThemedResources.ListItemSelectionInactiveBackground;
					}
				}
			}

			// Opacity is applied even when the template has no background part.
			base.Opacity = this.IsEnabled ? 1.0 : 0.5;
		}

		public override void OnApplyTemplate()
		{
			mPartBackground = Template.FindName("PART_Background", this) as Rectangle;
			mPartExpanderButton = Template.FindName("PART_ExpanderButton", this) as InnerToggleButton;
			mPartItemsPresenter = Template.FindName("PART_ItemsHost", this) as ItemsPresenter;


			mGridColumnDefinitionExpanderButton = Template.FindName("ExpanderGridColumn", this) as ColumnDefinition;

			base.OnApplyTemplate();

			// Outside the designer, when an expander part exists, Owner is read without a null
			// check, so Owner must be assigned before the template is applied.
			if (!WpfUtility.IsDesignMode(this) && (mPartExpanderButton != null))
			{
				// The expander is hidden when the owner turns folder expanders off or shows
				// columns. Its grid column then shrinks to Auto with no minimum, so rows do not
				// keep an empty gap.
				if ((!Owner.ShowFolderExpander) || ((Owner.Columns != null) && (Owner.Columns.Count > 0)))
				{
					mPartExpanderButton.Visibility = Visibility.Collapsed;
					mGridColumnDefinitionExpanderButton.MinWidth = 0;
					mGridColumnDefinitionExpanderButton.Width = GridLength.Auto;
				}

				// The button drives IsExpanded, and OnExpanded and OnCollapsed drive the button
				// back. The loop ends because setting an unchanged value raises no further event.
				mPartExpanderButton.Checked += mPartExpanderButton_CheckedOrUnchecked;
				mPartExpanderButton.Unchecked += mPartExpanderButton_CheckedOrUnchecked;
			}
			EnsureCheckedOnExpanderButton();
			EnsureVisualState();
			EnsureHasItems();
		}

		private void mPartExpanderButton_CheckedOrUnchecked(object sender, RoutedEventArgs e)
		{
			this.IsExpanded = mPartExpanderButton.IsChecked.Value;
		}

		/// <summary>
		/// With columns, the expander stays collapsed. Otherwise it is visible when the item has
		/// children and collapsed when it has none. A childless TreeItem marked as a leaf gets
		/// Hidden instead, which keeps the button's layout space.
		/// </summary>
		private void EnsureHasItems()
		{
			if (mPartExpanderButton != null)
			{
				if ((Owner.Columns != null) && (Owner.Columns.Count > 0))
				{
					mPartExpanderButton.Visibility = Visibility.Collapsed;
				}
				else
				{
					mPartExpanderButton.Visibility = (this.HasItems ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
					if ((this.HasItems == false) && (this.DataContext is TreeItem ti) && ti.IsLeaf)
					{
						mPartExpanderButton.Visibility = Visibility.Hidden;
					}
				}
			}
		}

		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			base.OnItemsChanged(e);
			// Children added or removed later also update the expander's visibility.
			EnsureHasItems();
		}

		protected override void OnExpanded(RoutedEventArgs e)
		{
			base.OnExpanded(e);
			EnsureCheckedOnExpanderButton();
			if (Owner != null)
			{
				// Hands the expanded item to the owner's BringIntoView.
				Owner.BringIntoView(this);
			}
		}

		protected override void OnCollapsed(RoutedEventArgs e)
		{
			base.OnCollapsed(e);
			EnsureCheckedOnExpanderButton();
		}

		protected override void OnSelected(RoutedEventArgs e)
		{
			base.OnSelected(e);
			EnsureVisualState();
		}

		protected override void OnUnselected(RoutedEventArgs e)
		{
			base.OnUnselected(e);
			EnsureVisualState();
		}

		private void EnsureCheckedOnExpanderButton()
		{
			if (mPartExpanderButton != null)
			{
				mPartExpanderButton.IsChecked = base.IsExpanded;
				Storyboard sb = mCollapsedAnimation;
				if (base.IsExpanded)
				{
					sb = mExpandedAnimation;
				}
				// The storyboard for the new state runs on the expander button as a controllable
				// storyboard. The child presenter is visible only while the item is expanded.
				sb.Begin(mPartExpanderButton, true);
				mPartItemsPresenter.Visibility = (base.IsExpanded ? System.Windows.Visibility.Visible : Visibility.Collapsed);
			}
		}

		public void Dispose()
		{
			// Handlers are removed before the button is disposed, so the button no longer refers
			// back to this item.
			if (mPartExpanderButton != null)
			{
				mPartExpanderButton.Checked -= mPartExpanderButton_CheckedOrUnchecked;
				mPartExpanderButton.Unchecked -= mPartExpanderButton_CheckedOrUnchecked;
				mPartExpanderButton.Dispose();
			}
			mPartExpanderButton = null;
			System.Windows.Data.BindingOperations.ClearAllBindings(this);
			WpfUtility.VisualTreeRemoveAllEventHandlers(this);
			this.ItemsSource = null;
			Owner = null;
			this.Template = null;

		}

		#region "ItemContainers Overrides"
		protected override DependencyObject GetContainerForItemOverride()
		{
			// Children inherit this item's Owner, so settings such as Columns and
			// ShowFolderExpander reach every nested level.
			return new TreeViewItem() { Owner = this.Owner };
		}

		protected override void ClearContainerForItemOverride(DependencyObject element, object item)
		{
			base.ClearContainerForItemOverride(element, item);
			// A container is disposed when its item is cleared, which releases its handlers and
			// template.
			if ((element as TreeViewItem) is IDisposable ttvi)
			{
				ttvi.Dispose();
			}
		}

		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);
			TreeViewItem ttvi = element as TreeViewItem;
			// In column mode, child rows get 2 units of padding above and below and none at the
			// sides.
			if ((ttvi != null) && (Owner.Columns != null) && (Owner.Columns.Count > 0))
			{
				ttvi.Padding = new Thickness(0, 2, 0, 2);
			}
		}
		#endregion

	}
}
