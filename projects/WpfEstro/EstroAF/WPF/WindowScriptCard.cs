/*
 * Card window whose layout comes from a script definition loaded by the item name. Initialization
 * sets a manual width from the WIDTH property and a height of 120. It then puts the Order-0 panel,
 * or else the first panel, into a top-aligned Grid. After templating, HEIGHT becomes the minimum
 * height. When the script UI extensions change, the main panel is rebuilt and the base builds the
 * rest. The binding action then runs over the whole window against the AutoCardEntity, and any
 * errors are shown together.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
	public class WindowScriptCard : WindowCardBase, IAutoWindow
	{
		public WindowScriptCard()
		{ }

		protected override void OnInitialized(EventArgs e)
		{
			this.SizeToContent = SizeToContent.Manual;
			this.Width = Convert.ToDouble(MenuItemConfig.Properties["WIDTH"]);
			this.Height = 120;

			var scriptDef = ScriptEditorDefinition.LoadFromClient(Config.ItemName);

			var firstPanel = scriptDef.XamlUserPanels.FirstOrDefault(a => a.Order == 0) ?? scriptDef.XamlUserPanels.FirstOrDefault();

			Grid grid = new Grid()
			{
				VerticalAlignment = VerticalAlignment.Top,
				MinHeight = 120
			};
			grid.Children.Add( this.DefineMainContent(firstPanel));
			this.Content = grid;

			base.OnInitialized(e);
		}

		protected override void OnWindowActivated()
		{
			base.OnWindowActivated();
		}

		private UIElement DefineMainContent(XamlUserPanel firstPanel)
		{
			// The XAML root must be a UIElement or the cast throws. Only Panel roots are stretched
			// across the width and pinned to the top.
			var userControl = (UIElement)XamlReader.Parse(firstPanel.Xaml);
			if (userControl is Panel panel)
			{
				panel.HorizontalAlignment = HorizontalAlignment.Stretch;
				panel.VerticalAlignment = VerticalAlignment.Top;
			}
			return userControl;
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			this.MinHeight = Convert.ToDouble(MenuItemConfig.Properties["HEIGHT"]);
		}

		protected override void UpdateDynamicContainerWithScriptUIExtensions(ScriptEditorDefinition result)
		{

			// The Order-0 panel is the main content, so it is kept out of the list while the base
			// builds the rest, then put back at index 0. Falls back to the first panel if none has Order 0.
			var scYXamlPanelDef = result.XamlUserPanels.FirstOrDefault(a => a.Order == 0) ?? result.XamlUserPanels.FirstOrDefault();
			result.XamlUserPanels.Remove(scYXamlPanelDef);
			// Relies on Content still being the Grid that OnInitialized created.
			var mainGrid = (Grid)Content;
			mainGrid.Children.Clear();
			mainGrid.Children.Add( this.DefineMainContent(scYXamlPanelDef));
			this.Content = mainGrid;

			base.UpdateDynamicContainerWithScriptUIExtensions(result);
			result.XamlUserPanels.Insert(0, scYXamlPanelDef);

			var messageList = new MessageList();
			// Errors from every child are collected into one MessageList rather than reported one
			// by one.
			this.RecursiveActionOnChildren(mBindingActionDelegate, 
				GetEntity<AutoCardEntity>(),
				  messageList,
				UIManager,
				mSettings,
				TooltipList,
				this);

			if (messageList.HasErrors)
				ShowUserMessage(new TextItem("Errore in binding"), messageList);
		}
	}
}
