/*
 * Manages data-view windows. DataViewItem opens one WindowDataViewBase for its ItemName through
 * WindowFactory, passes in the input entity and the client and server parameters, and reuses the
 * same window on later Show calls. When the window signals completion through CompleteClose, the
 * item unhooks its references and removes itself by name from EstroApplication.Current.DataViews,
 * the DataViews collection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
	public sealed class DataViewItem : IItem
	{
		WindowDataViewBase mWindowDataView;
		public bool OpenScriptEditor { get; set; }
		string mItemName;
		internal DataViewItem()
		{
		}

		/// <summary>
		/// The lookup uses mItemName, so ItemName must be set before the window closes, or the
		/// entry will not be found.
		/// </summary>
		private void RemoveFromCollection()
		{
			EstroApplication.Current.DataViews.Remove(this.mItemName);
		}

		/// <summary>
		/// Runs as the window's CompleteClose callback, or directly when no window was ever
		/// assigned. It clears the parameters and the callback on the window before dropping it.
		/// </summary>
		private void WindowClosed()
		{
			if (this.mWindowDataView != null)
			{
				mWindowDataView.InputEntity = null;
				mWindowDataView.ServerParam = null;
				mWindowDataView.ClientParam = null;
				mWindowDataView.CompleteClose = null;
			}
			this.mWindowDataView = null;
			RemoveFromCollection();
		}

		public void Show(AbstractDataViewEntity inputEntity, object clientParam, GenericParamEntity serverParam)
		{
			Show(inputEntity, clientParam, serverParam, false);
		}

		public void Show(AbstractDataViewEntity inputEntity, object clientParam, GenericParamEntity serverParam, bool selectTemplate)
		{
			try
			{
				// The window is built asynchronously, so mWindowDataView stays null until the
				// factory's success callback assigns it.
				if (this.mWindowDataView == null)
				{
					WindowFactory.CreateWindowAsync<WindowDataViewBase>(ItemName,
						w =>
						{
							this.mWindowDataView = w; 
							this.mWindowDataView.CompleteClose = WindowClosed;
							this.mWindowDataView.InputEntity = inputEntity; 
							this.mWindowDataView.ServerParam = serverParam; 
							this.mWindowDataView.ClientParam = clientParam; 
							if (selectTemplate)
							{
								// RunSelectTemplate unsubscribes itself, so the SelectTemplate
								// action runs once per request, after the first render.
								mWindowDataView.ContentRendered += RunSelectTemplate;
							}
							this.mWindowDataView.ShowItem();
						},
						exp =>
						{
							// If creation fails, an existing window is closed. Without one, the
							// item clears its state and removes itself directly.
							UserMessage.Show(exp);
							if (this.mWindowDataView != null)
								this.mWindowDataView.Close();
							else
								this.WindowClosed();
						});
				}
				else
				{
					this.mWindowDataView.InputEntity = inputEntity;
					this.mWindowDataView.ServerParam = serverParam;
					this.mWindowDataView.ClientParam = clientParam;
					this.mWindowDataView.ShowItem();

					if (selectTemplate)
					{
						// For a reused window, the handler is attached after ShowItem and fires on
						// the next ContentRendered.
						mWindowDataView.ContentRendered += RunSelectTemplate;
					}
				}
			}
			catch
			{
				// Cleanup matches the factory's error path, then the original exception is
				// rethrown.
				if (this.mWindowDataView != null)
				{
					mWindowDataView.Close();
				}
				else
				{
					this.WindowClosed();
				}
				throw;
			}
		}

		private void RunSelectTemplate(object sender, EventArgs e)
		{
			if (mWindowDataView != null)
			{
				mWindowDataView.ContentRendered -= RunSelectTemplate;
				mWindowDataView.Activate();
				mWindowDataView.LoadAction("SelectTemplate");
			}
		}

		public void Close()
		{
			if (this.mWindowDataView != null)
			{
				this.mWindowDataView.Close(); 
			}
		}

		/// <summary>
		/// Unlike WindowClosed, this only drops the reference and does not remove the item from the
		/// collection.
		/// </summary>
		public void Abort()
		{
			if (this.mWindowDataView != null)
			{
				this.mWindowDataView.Abort(); 
			}
			this.mWindowDataView = null; 
		}

		public string ItemName
		{
			get { return this.mItemName; }
			set { this.mItemName = value; }
		}

		public AbstractBindableEntity SourceEntity { get; set; }
	}

	public sealed class DataViews : ItemList<DataViewItem>
	{
		internal DataViews()
		{
		}
	}
}
