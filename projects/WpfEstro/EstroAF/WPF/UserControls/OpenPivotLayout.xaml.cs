/*
 * Lists the saved pivot layouts from a PivotDataQueryServiceClient in a dialog and returns the
 * chosen layout's XML and name through ResultData. Init stores the client and item name, then asks
 * the service for every setting and adds each to mLayouts as a bindable
 * PivotDataQuerySettingVisualize. OnApplyTemplate makes mLayouts the list's ItemsSource, so rows
 * appear as the callback fills it. Delete and make-default requests arrive as UI commands through
 * Execute, and they change mLayouts only inside the service's success callback. OK, a user-select
 * on the list or Close set Result and ParentContainer.ChildResult, which is how the hosting
 * container learns the outcome.
 */
namespace Pellarex.EstroAF.WPF.UserControls {
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.CommandPattern;
	using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;

	[DesignerVisibility(DesignerVisibility.Always)]
    public partial class OpenPivotLayout : UserControl, IDialogControl, IDisposable, IUICommandReceiver
    {

		public OpenPivotLayout()
		{
			InitializeComponent();
			ResultData = new OpenLayoutResultData();
		}

		/// <summary>
		/// Stays None until OkClose sets OK or the Close button sets Cancel.
		/// </summary>
		public UserMessageResult Result = UserMessageResult.None;
		public OpenLayoutResultData ResultData;

		/// <summary>
		/// Can-execute queries get true for every action. Execute actions carry an object[] whose
		/// first element is the action name. Unhandled names and other command keys go to the
		/// hosting window when it is an IUICommandReceiver; otherwise the command is marked
		/// processed and null is returned.
		/// </summary>
		object IUICommandReceiver.Execute(IUICommand command)
		{
			switch (command.Key)
			{
				case CommandKeys.CtrlCanExecuteAction:
					command.Processed = true;
					return true;
				case CommandKeys.CtrlExecuteAction:
				case CommandKeys.CtrlExecuteActionGrid:
					string eventName = (string)((object[])command.Params)[0];
					switch (eventName)
					{
						case "DeleteCondition":
							PivotDataQuerySettingVisualize lay = lstLayouts.SelectedItem as PivotDataQuerySettingVisualize;
							if (lay != null)
							{
								// Removal is confirmed first. The row leaves mLayouts only after
								// Yes and after the service reports the delete, so a failed delete
								// leaves the list as it was.
								var text = new TextItem("La visualizzazione della pivot sarà rimossa, si vuole procedere con l'operazione?");
								var win = Window.GetWindow(this) as WindowBase;
								win.ShowUserMessage(text, UserMessageButton.YesNo,
									result =>
									{
										if (result == UserMessageResult.Yes)
										{
											mServiceClient.DeletePivotSetting(lay.LayoutName,
												() =>
												{
													mLayouts.Remove(lay);
												});
										}
									},
									ex =>
									{
										win.ShowUserMessage(ex);
									}
								);
							}
							command.Processed = true;
							return null;
						case "CMMakeDefault":
							PivotDataQuerySettingVisualize selectedLayout = lstLayouts.SelectedItem as PivotDataQuerySettingVisualize;
							if (selectedLayout != null)
							{
								mServiceClient.MakeSettingDefault(selectedLayout.LayoutName,
									() =>
									{
										// Every flag is cleared before the selected one is set,
										// which keeps at most one layout marked default in the
										// list, in line with the service call just made.
										foreach (var layout in mLayouts)
										{
											layout.IsDefault = false;
										}
										selectedLayout.IsDefault = true;
									});
							}
							command.Processed = true;
							return null;
						default:
							IUICommandReceiver receiver = Window.GetWindow(this) as IUICommandReceiver;
							if (receiver != null)
								return receiver.Execute(command);
							command.Processed = true;
							break;
					}
					break;
				default:
					IUICommandReceiver pRec = Window.GetWindow(this) as IUICommandReceiver;
					if (pRec != null)
						return pRec.Execute(command);
					break;
			}
			command.Processed = true;
			return null;
		}

		private string mItemName;
		private PivotDataQueryServiceClient mServiceClient;
		private System.Threading.CancellationTokenSource mCancellationTokenSource = new System.Threading.CancellationTokenSource();
		private ObservableList<PivotDataQuerySettingVisualize> mLayouts = new ObservableList<PivotDataQuerySettingVisualize>();

		/// <summary>
		/// Must run before any command or list load, since BuildListToVisualize and the command
		/// handlers use mServiceClient.
		/// </summary>
		public void Init(string itemName, PivotDataQueryServiceClient serviceClient)
		{
			mServiceClient = serviceClient;
			mItemName = itemName;
			BuildListToVisualize();
		}

		#region WPF routed methods overrides

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// mLayouts is an ObservableList, so layouts added later by the GetAllPivotSettings
			// callback show up without rebinding.
			lstLayouts.ItemsSource = mLayouts;
			this.lstLayouts.IsDataBindingInitialized = true;
		}

		private void W_ContentRendered(object sender, EventArgs e)
		{
			Window.GetWindow(this).ContentRendered -= new EventHandler(W_ContentRendered);
			this.Dispatcher.SafeBeginInvoke(() =>
			{
				lstLayouts.ItemsSource = mLayouts;
			}, mCancellationTokenSource.Token);
		}

		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			OkClose();
		}

		private void BtnClose_Click(object sender, RoutedEventArgs e)
		{
			// Setting ChildResult to false is what reports the cancellation to the host; Result is
			// only read by whoever holds this control.
			this.Result = UserMessageResult.Cancel;
			this.ParentContainer.ChildResult = false;
		}

		#endregion

		#region IDialogControl Membri di

		public TextItem Caption { get { return new TextItem("Salva layout pivot"); } }

		public IResult ParentContainer { get; set; }

		#endregion

		#region IDisposable Membri di

		private bool mDisposed;

		public void Dispose()
		{
			this.mDisposed = true;
			if (!this.mDisposed)
			{
				BtnClose.Click -= new System.Windows.RoutedEventHandler(BtnClose_Click);
				BtnClose.Dispose();
				BtnOk.Click -= new System.Windows.RoutedEventHandler(BtnOk_Click);
				BtnOk.Dispose();
				this.lstLayouts.ItemsSource = null;
				this.lstLayouts.Dispose();
				WpfUtility.VisualTreeRemoveAllEventHandlers(this);
				BindingOperations.ClearAllBindings(this);
			}
		}

		#endregion

		private void BuildListToVisualize()
		{
			mServiceClient.GetAllPivotSettings(
				settings =>
				{
					// Each returned setting is copied into a new bindable item, so later IsDefault
					// changes from the make-default command notify the list.
					foreach (var set in settings)
					{
						mLayouts.Add(new PivotDataQuerySettingVisualize { LayoutName = set.LayoutName, DateModified = set.DateModified, IsDefault = set.IsDefault, SettingXml = set.SettingXml });
					}
				});
		}

		private void lstLayouts_UserSelect(object sender, EventArgs e)
		{
			OkClose();
		}

		/// <summary>
		/// With nothing selected, ResultData keeps its earlier values (null for a fresh dialog) and
		/// Result still becomes OK, so a caller can see OK with a null LayoutName.
		/// </summary>
		private void OkClose()
		{
			PivotDataQuerySettingVisualize lay = lstLayouts.SelectedItem as PivotDataQuerySettingVisualize;
			if (lay != null)
			{
				ResultData.SettingXml = lay.SettingXml;
				ResultData.LayoutName = lay.LayoutName;
			}
			this.Result = UserMessageResult.OK;
			this.ParentContainer.ChildResult = true;
		}
	}

	public class OpenLayoutResultData
	{
		public string SettingXml { get; set; }
		public string LayoutName { get; set; }
	}
}
