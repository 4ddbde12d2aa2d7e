/*
 * Shows a wizard's steps as a row of step markers that ignore key and mouse presses, and colours
 * each step as done or not from the selection state of the bound items. DynamicWizardSteps creates
 * one DynamicWizardStepItem container per WizardDynaminContentItem. Each container watches its
 * item's PropertyChanged; when IsSelected changes or its data context is replaced, it asks the
 * owner to run RefreshStepDone. RefreshStepDone marks each generated container up to and including
 * the selected item's position as done. WizardDynaminContentItem wraps a DynamicContentItem,
 * mirrors its IsSelected in both directions through weak events, and turns enabled once the
 * content reports IsLoaded.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Input;
using System.Collections;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
	/// <summary>
	/// Containers are created only by this control and carry it as Owner, which is how step items
	/// send selection changes back here.
	/// </summary>
	public class DynamicWizardSteps : ItemsControl, IDisposable
	{
		private GenericBehaviour mBehaviour;
		/// <summary>
		/// Filled in OnApplyTemplate outside design mode and null until then, so the
		/// CancellationToken property and RefreshStepDone fall back to CancellationToken.None.
		/// </summary>
		protected ContainerSettings mContainerSettings;

		public DynamicWizardSteps()
		{
			mBehaviour = new GenericBehaviour();
			this.DefaultStyleKey = typeof(DynamicWizardSteps);
			this.Focusable = false;
			this.Background = Brushes.Transparent;
			this.Foreground = ControlTheme.ThemedResources.FontColor;
		}
		internal System.Threading.CancellationToken CancellationToken
		{
			get
			{
				if (mContainerSettings != null)
				{
					return mContainerSettings.CancellationToken;
				}
				return System.Threading.CancellationToken.None;
			}
		}
		/// <summary>
		/// Reports the StepNumber of the first selected item, not its position in the list. Returns
		/// -1 when nothing is selected or when ItemsSource is not a sequence of
		/// WizardDynaminContentItem.
		/// </summary>
		public int CurrentStep
		{
			get
			{
				IEnumerable<WizardDynaminContentItem> stepItems = this.ItemsSource as IEnumerable<WizardDynaminContentItem>;
				if (stepItems != null)
				{
					WizardDynaminContentItem selectedItem = stepItems.FirstOrDefault(a => a.IsSelected);
					if (selectedItem != null)
					{
						return selectedItem.StepNumber;
					}
				}
				return -1;
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// The behaviour and its container settings are only wired up at run time; in the
			// designer mContainerSettings stays null.
			if (!WpfUtility.IsDesignMode(this))
			{
				WpfUtility.InitCommandReceiver(this, mBehaviour);
				mContainerSettings = mBehaviour.GetContainerSettings();
			}
			EnsureVisualState();
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			// Marking preview input handled keeps key and mouse presses from reaching the step
			// containers, so the current step can only change through the bound items.
			e.Handled = true;
			base.OnPreviewKeyDown(e);
		}

		protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
		{
			e.Handled = true;
			base.OnPreviewMouseDown(e);
		}
		protected override DependencyObject GetContainerForItemOverride()
		{
			// Focusable is turned off on each container as well as on the control itself.
			return new DynamicWizardStepItem() { Owner = this, Focusable = false };
		}
		protected override void ClearContainerForItemOverride(DependencyObject element, object item)
		{
			base.ClearContainerForItemOverride(element, item);
			if (element is IDisposable idis)
			{
				idis.Dispose();
			}
		}
		private void EnsureVisualState()
		{
			Foreground = ControlTheme.ThemedResources.FontColorOpposite;
			DynamicWizardStepItem ttvi = null;
			// Containers that are not generated yet return null and are skipped; they paint
			// themselves when their own template is applied.
			for (int ptr = 0; ptr < Items.Count; ptr++)
			{
				ttvi = this.ItemContainerGenerator.ContainerFromIndex(ptr) as DynamicWizardStepItem;
				if (ttvi != null)
				{
					ttvi.EnsureVisualState();
				}
			}
		}
		void IDisposable.Dispose()
		{
			System.Windows.Data.BindingOperations.ClearAllBindings(this);
			WpfUtility.VisualTreeRemoveAllEventHandlers(this);
			ItemsSource = null;
			Template = null;
		}
		/// <summary>
		/// Recomputes done marks from the selected item's position in ItemsSource. Example: with
		/// four items and the third selected, the position is 2, so containers 0, 1 and 2 get
		/// StepDone true and container 3 gets false. Nothing changes when no item is selected.
		/// </summary>
		internal void RefreshStepDone()
		{
			// The update goes through the Dispatcher with the settings' cancellation token, or
			// with None before the template is applied.
			Dispatcher.SafeInvoke(() =>
				{
					IEnumerable<WizardDynaminContentItem> stepItems = this.ItemsSource as IEnumerable<WizardDynaminContentItem>;
					if (stepItems != null)
					{
						WizardDynaminContentItem selectedItem = stepItems.FirstOrDefault(a => a.IsSelected);
						if (selectedItem != null)
						{
							// Position is used rather than StepNumber, because container indexes
							// follow the order of ItemsSource.
							int posOfitem = stepItems.ToList().IndexOf(selectedItem);
							for (int index = 0; index < this.Items.Count; index++)
							{
								// Ungenerated containers are skipped here; a container created
								// later calls back into this method from its DataContextChanged
								// handler.
								DynamicWizardStepItem stepItem = this.ItemContainerGenerator.ContainerFromIndex(index) as DynamicWizardStepItem;
								if (stepItem != null)
								{
									stepItem.StepDone = (index <= posOfitem);
								}
							}
						}
					}
				}, mContainerSettings?.CancellationToken ?? System.Threading.CancellationToken.None);
		}

	}
	public class DynamicWizardStepItem : ContentControl, IDisposable
	{
		/// <summary>
		/// Template part PART_FocusBound. It is null until OnApplyTemplate runs or when the
		/// template lacks the part; in that case only Foreground is set.
		/// </summary>
		private System.Windows.Shapes.Shape mBounds = null;
		private bool mStepDone = false;

		public DynamicWizardStepItem()
		{
			this.DefaultStyleKey = typeof(DynamicWizardStepItem);
			if (!WpfUtility.IsDesignMode(this))
			{
				this.DataContextChanged += DynamicWizardStepItem_DataContextChanged;
			}
		}

		private void DynamicWizardStepItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// The PropertyChanged subscription moves from the old data context to the new one, so
			// a reused container stops reacting to its previous item.
			if (e.OldValue is INotifyPropertyChanged propNotif)
			{
				propNotif.PropertyChanged -= propChanged_PropertyChanged;
			}

			propNotif = e.NewValue as INotifyPropertyChanged;
			if (propNotif != null)
			{
				propNotif.PropertyChanged += propChanged_PropertyChanged;
			}

			EnsureText();
			// With an owner, all containers get their done marks recomputed, which also repaints
			// this one if its mark changes. Without an owner, only this container is repainted.
			if (Owner != null)
				Owner.RefreshStepDone();
			else
				EnsureVisualState();
		}
		private void propChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only IsSelected changes raised by a WizardDynaminContentItem are acted on; other
			// senders and properties are ignored.
			if (!(sender is WizardDynaminContentItem)) return;
			if (Owner != null)
				if (e.PropertyName == "IsSelected")
				{
					Owner.RefreshStepDone();
				}
		}
		public DynamicWizardSteps Owner { get; set; }
		public bool StepDone
		{
			get
			{
				return mStepDone;
			}
			set
			{
				// Repaints only on an actual change, so RefreshStepDone can assign every container
				// without extra repaints.
				if (mStepDone != value)
				{
					mStepDone = value;
					EnsureVisualState();
				}
			}
		}


		public override void OnApplyTemplate()
		{
			// The part is looked up before the base call and the state is applied after it, so the
			// fill shows StepDone as soon as the template exists.
			mBounds = Template.FindName("PART_FocusBound", this) as System.Windows.Shapes.Shape;
			base.OnApplyTemplate();
			EnsureText();
			EnsureVisualState();
		}

		internal void EnsureVisualState()
		{
			if (mBounds != null)
			{
				mBounds.Fill = StepDone ? ControlTheme.ThemedResources.SelectedIconColor : ControlTheme.ThemedResources.IconColorDarkGray;
			}

			Foreground = ControlTheme.ThemedResources.FontColorOpposite;
		}
		private void EnsureText()
		{
			// Content shows the wrapped content item's Text. When the data context is not a
			// WizardDynaminContentItem or has no content item, the previous Content is kept.
			WizardDynaminContentItem item = DataContext as WizardDynaminContentItem;
			if (item != null && item.ContentItem != null)
			{
				this.Content = (object)item.ContentItem.Text;
			}
		}

		void IDisposable.Dispose()
		{
			DataContextChanged += DynamicWizardStepItem_DataContextChanged;
			System.Windows.Data.BindingOperations.ClearAllBindings(this);
			WpfUtility.VisualTreeRemoveAllEventHandlers(this);
			DataContext = null;
			Template = null;
		}
	}

	public class WizardDynaminContentItem : IEnumItem, INotifyPropertyChanged, System.Windows.IWeakEventListener
	{
		private int mStepNumber = 0;
		private bool mIsSelected = false;
		/// <summary>
		/// Backing value of ContentItem; the IsSelected setter also reads it directly.
		/// </summary>
		public DynamicContentItem mContentItem;
		private bool mIsEnabled;

		public WizardDynaminContentItem()
		{
		}
		public int StepNumber
		{
			get
			{
				return mStepNumber;
			}
			set
			{
				if (mStepNumber != value)
				{
					mStepNumber = value;
					RaiseNotifyPropertyChanged("StepNumber");
				}
			}
		}
		public bool IsSelected
		{
			get
			{
				return mIsSelected;
			}
			set
			{
				// The change check ends the round trip. If the content item reports the pushed
				// value back through ReceiveWeakEvent, the same value arrives here and nothing
				// further happens.
				if (mIsSelected != value)
				{
					mIsSelected = value;
					RaiseNotifyPropertyChanged("IsSelected");
					if (mContentItem != null)
					{
						mContentItem.IsSelected = value;
					}
				}
			}
		}
		public DynamicContentItem ContentItem
		{
			get
			{
				return mContentItem;
			}
			set
			{
				if (mContentItem != value)
				{
					mContentItem = value;
					INotifyPropertyChanged np = mContentItem;
					if (np != null)
					{
						// PropertyChangedEventManager holds this wrapper weakly, so the
						// subscription does not keep it alive. Only IsSelected and IsLoaded reach
						// ReceiveWeakEvent.
						PropertyChangedEventManager.AddListener(np, this, "IsSelected");
						PropertyChangedEventManager.AddListener(np, this, "IsLoaded");
					}
					RaiseNotifyPropertyChanged("ContentItem");
				}
			}
		}
		public bool IsEnabled
		{
			get
			{
				if (ContentItem == null) { return false; }
				// Enabled once the content reports it is loaded or after the internal flag is set;
				// a wrapper without content is never enabled.
				return ContentItem.IsLoaded || mIsEnabled;
			}
			internal set
			{
				if (mIsEnabled != value)
				{
					mIsEnabled = value;
					RaiseNotifyPropertyChanged("IsEnabled");
				}

			}
		}

		public object Get(string propertyName)
		{
			// Get, Set, SearchValue and SearchName all forward to the content item as IEnumItem,
			// so they need ContentItem to be set.
			return ((IEnumItem)ContentItem).Get(propertyName);
		}

		public void Set(string propertyName, object value)
		{
			((IEnumItem)ContentItem).Set(propertyName, value);
		}

		public int SearchValue
		{
			get { return ((IEnumItem)ContentItem).SearchValue; }
		}

		public string SearchName
		{
			get { return ((IEnumItem)ContentItem).SearchName; }
		}
		public event PropertyChangedEventHandler PropertyChanged;
		private void RaiseNotifyPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}



		/// <summary>
		/// Copies IsSelected from the content item. On IsLoaded it sets the flag that makes
		/// IsEnabled true. Returns true for every event.
		/// </summary>
		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (managerType == typeof(PropertyChangedEventManager))
			{
				PropertyChangedEventArgs pro = (e as PropertyChangedEventArgs);
				if ((e as PropertyChangedEventArgs).PropertyName == "IsSelected")
                {
					this.IsSelected = this.ContentItem.IsSelected;
                }
				if(pro.PropertyName == "IsLoaded")
                {					
					this.IsEnabled = true;
				}
			}
			return true;
		}
	}

}
