/*
 * Base UserControl for dynamic content. In the designer it just paints a white background. At run
 * time it raises DynamicContentLoaded when WPF's Loaded event fires. The host assigns the parent
 * window and a UIManagerBase, which replaces every manager placeholder in Resources. Explicit
 * Dispose tears down bindings, handlers and resources.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
	[EstroAFDesignerSupport()]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerVisibility(DesignerVisibility.Never)]
	public class DynamicContainerBase : UserControl, System.IDisposable
	{
		protected ItemWindowBase mParentWindow;
		protected UIManagerBase mManager;
		protected bool mManagerInitialized;

		public DynamicContainerBase()
		{
			if (WpfUtility.IsDesignMode(this))
			{
				this.Background = System.Windows.Media.Brushes.White;
			}
			else
			{
				this.Loaded += DynamicContainerBase_Loaded;
			}
		}

		internal DynamicContentItem Definition { get; set; }

		event EventHandler mDynamicContentLoaded;
		/// <summary>
		/// Custom accessors expose the private delegate only inside the assembly.
		/// </summary>
		internal event EventHandler DynamicContentLoaded
		{
			add
			{
				mDynamicContentLoaded += value;
			}
			remove
			{
				mDynamicContentLoaded -= value;
			}
		}

		private void DynamicContainerBase_Loaded(object sender, RoutedEventArgs e)
		{
			// With no subscribers the delegate is null and Loaded does nothing.
			if (mDynamicContentLoaded != null)
			{
				mDynamicContentLoaded(this, new EventArgs());
			}
		}

		public ItemWindowBase ParentWindow
		{
			get { return mParentWindow; }
		}

		internal void SetParentWindow(ItemWindowBase windowBaseObject)
		{
			this.mParentWindow = windowBaseObject;
		}

		internal void SetManagerInstance(UIManagerBase managerInstance)
		{
			// Only the first non-null manager is applied. Later calls are ignored, and a null
			// argument leaves the flag unset.
			if (managerInstance != null && !mManagerInitialized)
			{
				// Keys are collected first so the dictionary is not modified while it is being
				// enumerated.
				var managerKeys = new System.Collections.Generic.List<object>();
				foreach (System.Collections.DictionaryEntry resource in this.Resources)
				{
					if (resource.Value is UIManagerBase)
					{
						managerKeys.Add(resource.Key);
					}
				}
				foreach (object key in managerKeys)
				{
					this.Resources[key] = managerInstance;
				}
				mManagerInitialized = true;
			}
		}

		void System.IDisposable.Dispose()
		{
			// Bindings and handlers are cleared before resources are removed and Resources is set
			// to null.
			System.Windows.Data.BindingOperations.ClearAllBindings(this);
			EventHelper.RemoveAllEventHandlers(this);
			this.mParentWindow = null;
			this.Resources.Clear();
			this.Resources = null;
		}
	}
}
