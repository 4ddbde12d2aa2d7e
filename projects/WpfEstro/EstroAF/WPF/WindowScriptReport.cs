/*
 * Report window built from a script definition. Initialization matches the card window: it sizes
 * from WIDTH and HEIGHT and shows the Order-0 panel as the main content. It also stores the
 * script's field parameters, which GetScriptFieldParameters exposes within the assembly. Updating
 * the script UI extensions refreshes those parameters and rebuilds the accordion, with one item
 * per XAML panel in Order sequence. On a rebuild, the previously selected tab is selected again by
 * name, and otherwise the first tab is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using Pellarex.EstroAF.AutoEntity;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
	public class WindowScriptReport : WindowReportBase, IAutoWindow
	{
		private List<ScriptFieldParameter> mScriptFieldParameters;

		public WindowScriptReport()
		{

		}

		protected override void OnInitialized(EventArgs e)
		{
			this.SizeToContent = SizeToContent.Manual;
			this.Width = Convert.ToDouble(MenuItemConfig.Properties["WIDTH"]);
			this.Height = Convert.ToDouble(MenuItemConfig.Properties["HEIGHT"]);

			var scriptDef = ScriptEditorDefinition.LoadFromClient(Config.ItemName);

			this.mScriptFieldParameters = this.ReadAutomaticFilters(scriptDef);
			
			var firstPanel = scriptDef.XamlUserPanels.FirstOrDefault(a=>a.Order==0) ?? scriptDef.XamlUserPanels.FirstOrDefault();

			Grid grid = new Grid()
			{
				VerticalAlignment = VerticalAlignment.Top,
				MinHeight = 120
			};
			grid.Children.Add(this.DefineMainContent(firstPanel));
			this.Content = grid;

			base.OnInitialized(e);
		}

		private List<ScriptFieldParameter> ReadAutomaticFilters(ScriptEditorDefinition scriptEditorDefinition)
		{
			// Yields an empty list when Config or its parameter list is missing, so this method
			// never returns null.
			return scriptEditorDefinition.Config?.ScriptFieldParameters ?? new List<ScriptFieldParameter>();
		}

		private UIElement DefineMainContent(XamlUserPanel firstPanel)
		{
			var userControl = (UIElement)XamlReader.Parse(firstPanel.Xaml);
			if (userControl is Panel panel)
			{
				panel.HorizontalAlignment = HorizontalAlignment.Stretch;
				panel.VerticalAlignment = VerticalAlignment.Top;
			}
			return userControl;
		}

		protected override void UpdateDynamicContainerWithScriptUIExtensions(ScriptEditorDefinition result)
		{
			this.mScriptFieldParameters = this.ReadAutomaticFilters(result);

			var previousSelectedTabText = default(string);

			// The selected item's name is read before the list is rebuilt so that the selection
			// can survive the rebuild.
			var accordionItemList = mAccordion.ItemsSource as List<ESAccordionItem>;
			if (accordionItemList != null)
				previousSelectedTabText = accordionItemList.FirstOrDefault(a => a.IsSelected)?.DynamicInfo?.Name;

			var dcItems = result.XamlUserPanels
					.OrderBy(a => a.Order)
					.Select(item => new DynamicContentItem(item.Title, new UIContainer()
					{
						Description = item.Title,
						Xaml = item.Xaml,
						IsFromScript = true
					}, DynamicContainerPlacement.Tab))
					.ToList();
			// The lowest-Order panel is always named "Filters", whatever its title. For panels
			// with Order 2, 0 and 5, the sorted order is 0, 2, 5, and the Order-0 panel gets that
			// name, so it is reselected after each rebuild.
			if (dcItems.Count > 0)
				dcItems[0].Name = "Filters";

			var accordionItems = mAccordion.ItemsSource as List<ESAccordionItem>;

			accordionItems.Clear();

			foreach (var previousItem in accordionItems)
				if (mAccordionItemList.Contains(previousItem))
					mAccordionItemList.Remove(previousItem);
			int index = 0;

			foreach (var item in dcItems)
			{
				// Only the display text changes to "Generale"; Name stays "Filters" for matching
				// the selection.
				if (index == 0)
					item.Text = new TextItem("Generale").Text;

				var accordionItem = new ESAccordionItem()
				{
					Content = XamlReader.Parse(item.UIExtensionContainer.Xaml),
					IsSelected = item.Name == previousSelectedTabText,
					DynamicInfo = item,
				};
				accordionItems.Add(accordionItem);
				index++;
			}

			// Clearing the property and then setting it again with the same list instance makes
			// the accordion pick up the new items. Assigning an identical reference would not
			// register as a change.
			mAccordion.ClearValue(ItemsControl.ItemsSourceProperty);
			mAccordion.SetValue(ItemsControl.ItemsSourceProperty, accordionItems);

			if (accordionItems.Count > 0)
			{
				if (!accordionItems.Any(a => a.IsSelected))
					accordionItems[0].IsSelected = true;
			}
			// On primary screens 768 pixels tall or less, the accordion is capped at 365.
			if (SystemParameters.FullPrimaryScreenHeight <= 768)
			{
				if (mAccordion.MaxHeight > 365)
				{
					mAccordion.MaxHeight = 365;
				}
			}

			// A finite MaxHeight also becomes the MinHeight, fixing the height. For example, a 500
			// cap on a 768 screen becomes 365 for both values. An infinite cap leaves MinHeight as
			// it was.
			mAccordion.MinHeight = double.IsPositiveInfinity(mAccordion.MaxHeight) ? mAccordion.MinHeight : mAccordion.MaxHeight;
		}

		private void DynamicContainer_DynamicContentLoaded(object sender, EventArgs e)
		{
			// Se non pulisco l'evento, alla successiva compilazione binderebbe 2 volte
			var dynContainer = (DynamicContainerBase)sender;
			dynContainer.DynamicContentLoaded -= this.DynamicContainer_DynamicContentLoaded;
			// The binding pass is queued at DataBind priority with the window's cancellation
			// token. It walks mMainContainer against the AutoReportEntity.
			this.Dispatcher.SafeInvoke(
				() =>
				{
					var messageList = new MessageList();
					this.mMainContainer.RecursiveActionOnChildren(mBindingActionDelegate,
						GetEntity<AutoReportEntity>(),
						  messageList,
						UIManager,
						mSettings,
						TooltipList,
						this);

					if (messageList.HasErrors)
						ShowUserMessage(new TextItem("Errore in binding"), messageList);
				}, DispatcherPriority.DataBind, this.CancellationToken);
		}

		internal List<ScriptFieldParameter> GetScriptFieldParameters()
		{
			// Returns the stored list itself, not a copy. It is null until OnInitialized has
			// assigned it.
			return this.mScriptFieldParameters;
		}
	}
}
