/*
 * Extension and static helpers that look up, build, remove and wire the controls of a WPF Ribbon.
 * Lookups walk tab, then group, then item. GenerateControls turns a list of CommandDescriptor into
 * toggle buttons, menu buttons, plain buttons and menu items in the first tab's "Azioni" group. It
 * adds one CommandBinding per command to the caller's collection, all pointing at the same
 * executed and can-execute handlers. AttachCommandDelegate binds controls that already exist and
 * then calls RefreshIcons, which redraws the icons of commands known to EstroAppCommands, tinted
 * with each control's icon brush.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Ribbon = System.Windows.Controls.Ribbon.Ribbon;
using RibbonTab = System.Windows.Controls.Ribbon.RibbonTab;


namespace Pellarex.EstroAF.WPF
{
	internal static class RibbonHelper
	{
		/// <summary>
		/// Returns the first control whose Name equals itemName, or null. A tabIndex of -1 means
		/// the selected tab, falling back to tab 0 when none is selected. Items inside a
		/// RibbonControlGroup are searched one level deep; menu contents are not searched. Every
		/// item of the tab must be a RibbonGroup, because the foreach casts each one.
		/// </summary>
		public static System.Windows.Controls.Control GetItem(this Ribbon ribbon, string itemName, int tabIndex = -1)
		{
			// si parte dalla selezionata :'(
			if (tabIndex == -1 && ribbon.SelectedItem == null)
				tabIndex = 0; // try open first tab

			var tab = tabIndex == -1 ? (RibbonTab)ribbon.SelectedItem : (RibbonTab)ribbon.Items[tabIndex];
			foreach (RibbonGroup group in tab.Items)
			{
				foreach (System.Windows.Controls.Control item in group.Items)
				{
					if (item is RibbonControlGroup)
					{
						foreach (System.Windows.Controls.Control subButton in ((RibbonControlGroup)item).Items)
						{
							if (subButton.Name == itemName)
								return subButton;
						}
					}
					else
					{
						if (item.Name == itemName)
							return item;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Unlike GetItem, there is no fallback to the first tab here, so with tabIndex -1 a tab
		/// must already be selected.
		/// </summary>
		public static RibbonGroup GetGroup(this Ribbon ribbon, string groupName, int tabIndex = -1)
		{
			var tab = tabIndex == -1 ? (RibbonTab)ribbon.SelectedItem : (RibbonTab)ribbon.Items[tabIndex];
			foreach (RibbonGroup group in tab.Items)
			{
				if (group.Name == groupName)
					return group;
			}
			return null;
		}

		public static RibbonTab GetCurrentTab(this Ribbon ribbon)
		{
			return (RibbonTab)ribbon.SelectedItem;
		}

		/// <summary>
		/// Searches every tab but removes only the first group with that name. The immediate return
		/// also stops enumeration of the collection that Remove has just changed.
		/// </summary>
		public static void RemoveGroup(this Ribbon ribbon, string groupName)
		{
			foreach (var tabCtrl in ribbon.Items.OfType<RibbonTab>())
			{
				foreach (RibbonGroup group in tabCtrl.Items)
				{
					if (group.Name == groupName)
					{
						tabCtrl.Items.Remove(group);
						return;
					}
				}
			}

		}

		/// <summary>
		/// Only RibbonButton items are matched by name; toggle buttons, menus and other controls
		/// with that name stay in the group.
		/// </summary>
		public static void RemoveItem(this RibbonGroup group, string name)
		{
			var item = group.Items.OfType<RibbonButton>().FirstOrDefault(a => a.Name == name);
			group.Items.Remove(item);
		}

		/// <summary>
		/// Removes the tab by rebuilding the Items list: it copies the remaining tabs, clears the
		/// collection and re-adds them in their old order. Items that are not RibbonTab are
		/// filtered out by OfType and so are not re-added. The removed tab is disposed only after
		/// it has left the ribbon.
		/// </summary>
		public static void RemoveTab(this Ribbon ribbon, int tabIndex)
		{
			if (tabIndex < ribbon.Items.Count)
			{
				var tab = ribbon.Items[tabIndex] as RibbonTab;
				if (tab != null)
				{
					var lstTab = ribbon.Items.OfType<RibbonTab>().ToList();
					lstTab.Remove(tab);
					ribbon.Items.Clear();

					foreach (var ribbonTab in lstTab)
					{
						ribbon.Items.Add(ribbonTab);
					}

					if (tab is IDisposable)
						((IDisposable)tab).Dispose();
				}
			}
		}

		/// <summary>
		/// Gives the routed command's Name, or null for any other ICommand, including a null
		/// command.
		/// </summary>
		public static string GetActionFromCommand(this ICommand command)
		{
			if (command is RoutedCommand)
				return ((RoutedCommand)command).Name;
			return null;
		}

		public static RibbonGroup CreateGroup(string name, string label)
		{
			RibbonGroup theGroup = new RibbonGroup();
			theGroup.Name = name;
			theGroup.Header = label;
			return theGroup;
		}

		/// <summary>
		/// A zero border and a transparent brush let the grouped controls show without a visible
		/// frame.
		/// </summary>
		public static RibbonControlGroup CreateControlGroup(string name)
		{
			var ctrlGroup = new RibbonControlGroup();
			ctrlGroup.BorderThickness = new Thickness(0);
			ctrlGroup.BorderBrush = Brushes.Transparent;
			ctrlGroup.Name = name;
			return ctrlGroup;
		}

		/// <summary>
		/// Every button, toggle button or text box that has a command gets a binding to the shared
		/// handlers. Menu buttons, including split buttons, have each item bound. A menu item
		/// without a command gets a new RoutedCommand named after the item.
		/// </summary>
		public static void AttachCommandDelegate(Ribbon ribbon, CommandBindingCollection commandBindings, ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExecute)
		{
			foreach (RibbonTab tab in ribbon.Items.OfType<RibbonTab>())
			{
				foreach (RibbonGroup gIter in tab.Items)
				{
					for (int i = 0; i < gIter.Items.Count; i++)
					{
						if (gIter.Items[i] is RibbonButton && ((RibbonButton)gIter.Items[i]).Command != null)
						{
							CommandBinding cbb = new CommandBinding(((RibbonButton) gIter.Items[i]).Command, commandExecuted,
							                                        commandCanExecute);
							commandBindings.Add(cbb);
						}
						if (gIter.Items[i] is RibbonToggleButton && ((RibbonToggleButton)gIter.Items[i]).Command != null)
						{
							CommandBinding cbb = new CommandBinding(((RibbonToggleButton)gIter.Items[i]).Command, commandExecuted,
																	commandCanExecute);
							commandBindings.Add(cbb);
						}
						if (gIter.Items[i] is RibbonTextBox && ((RibbonTextBox)gIter.Items[i]).Command != null)
						{
							CommandBinding cbb = new CommandBinding(((RibbonTextBox)gIter.Items[i]).Command, commandExecuted,
																	commandCanExecute);
							commandBindings.Add(cbb);
						}
						if (gIter.Items[i] is RibbonMenuButton)
						{
							foreach (var subIter in ((RibbonMenuButton) gIter.Items[i]).Items)
							{
								// Every child of a menu button must be a RibbonMenuItem, since
								// this cast is unchecked.
								RoutedCommand routedCmd = new RoutedCommand(((RibbonMenuItem)subIter).Name, subIter.GetType());
								if (((RibbonMenuItem)subIter).Command == null)
									((RibbonMenuItem)subIter).Command = routedCmd;
								CommandBinding cbb = new CommandBinding(((RibbonMenuItem)subIter).Command, commandExecuted,
									commandCanExecute);
								commandBindings.Add(cbb);
							}
						}
					}
				}
			}
			// Icons are refreshed last, once all controls have their commands, because
			// RefreshIcons picks each icon from the command's name.
			RibbonHelper.RefreshIcons(ribbon);

		}

		/// <summary>
		/// Descriptor order matters. A plain descriptor, one that is neither toggle, menu nor top
		/// command, becomes an item of the menu button seen most recently. Example: [menu "Stampa",
		/// A, B, toggle T] gives an enabled "Stampa" menu holding A and B, followed by toggle
		/// button T.
		/// </summary>
		public static void GenerateControls(Ribbon ribbon, CommandBindingCollection commandBindings, List<CommandDescriptor> commandDescriptorList, ExecutedRoutedEventHandler commandExecuted,
																		CanExecuteRoutedEventHandler commandCanExecute)
		{
			// Holds the menu that later plain descriptors are added to; it is replaced each time a
			// menu descriptor is processed.
			RibbonMenuButton routedMenuButton = new RibbonMenuButton();

			RibbonTab theTab = null;
			if (ribbon.Items.Count > 0)
			{
				theTab = (RibbonTab)ribbon.Items[0];
			}
			else
			{
				theTab = new RibbonTab();
				theTab.Header = new TextItem("Operazioni").Text;
				ribbon.Items.Add(theTab);
			}


			// An existing "Azioni" group on tab 0 is reused. It is created only when there are
			// descriptors, so an empty list leaves the ribbon unchanged apart from the tab.
			var lastGroup = RibbonHelper.GetGroup(ribbon, "Azioni", 0);
			if (commandDescriptorList.Count>0 && lastGroup == null)
			{
				lastGroup = new RibbonGroup()
				{
					Name = "Azioni",
					Header = "Azioni"
				};

				theTab.Items.Add( lastGroup);
			}

			foreach (var commandDescriptor in commandDescriptorList)
			{
				RoutedCommand routedCmd = null;

				// Menu descriptors that are not top commands get no routed command, because their
				// button carries none. A custom command is a new RoutedCommand owned by
				// RibbonButton that also carries the descriptor's key gesture. Any other command
				// is looked up by name in EstroAppCommands.
				if (!commandDescriptor.IsMenu || commandDescriptor.IsTopCommand)
				{
					if (commandDescriptor.CustomCommand)
					{
						routedCmd = new RoutedCommand(commandDescriptor.Name, typeof(RibbonButton));
						if (commandDescriptor.InputBinding != null && commandDescriptor.InputBinding.Gesture != null)
							routedCmd.InputGestures.Add(commandDescriptor.InputBinding.Gesture);
					}
					else
						routedCmd = EstroAppCommands.GetRoutedCommand(commandDescriptor.Name);
				}

				// IsToggle is tested first, so a descriptor that is both toggle and menu becomes a
				// toggle button.
				if (commandDescriptor.IsToggle)
				{
					RibbonToggleButton but = new RibbonToggleButton();
					but.Name = commandDescriptor.Name;
					but.Command = routedCmd;
					but.Label = commandDescriptor.Title;
					but.ToolTipDescription = commandDescriptor.Tooltip;
					but.ToolTipTitle = commandDescriptor.TooltipTitle;
					
					if (!String.IsNullOrEmpty(commandDescriptor.Image))
					{
						but.SmallImageSource = GetImageSource(commandDescriptor.Image);
						but.LargeImageSource = GetImageSource(commandDescriptor.Image);
					}

					CommandBinding cbb = new CommandBinding(but.Command, commandExecuted,
																				commandCanExecute);
					commandBindings.Add(cbb);
					lastGroup.Items.Add(but);
				}
				else if (commandDescriptor.IsMenu)
				{
					// Menu buttons are matched by Label, so descriptors with the same title share
					// one button. SingleOrDefault throws if the group already holds two menu
					// buttons with that label.
					routedMenuButton = lastGroup.Items?.Cast<object>().Where(i => i is RibbonMenuButton && ((RibbonMenuButton)i).Label == commandDescriptor.Title).SingleOrDefault() as RibbonMenuButton;
					if (routedMenuButton == null)
					{
						RibbonMenuButton but = new RibbonMenuButton();
						but.Label = commandDescriptor.Title;
						but.ToolTipDescription = commandDescriptor.Tooltip;
						but.ToolTipTitle = commandDescriptor.TooltipTitle;
						// The descriptor kept in Tag lets SetIconOnRibbonMenuButton reload the
						// image later.
						but.Tag = commandDescriptor;
						if (!String.IsNullOrEmpty(commandDescriptor.Image))
						{
							but.SmallImageSource = GetImageSource(commandDescriptor.Image);
							but.LargeImageSource = GetImageSource(commandDescriptor.Image);
						}

						routedMenuButton = but;
						// Stays disabled until the first menu item is added to it.
						routedMenuButton.IsEnabled = false;
						lastGroup.Items.Add( but);
					}
				}
				else if (commandDescriptor.IsTopCommand)
				{
					var but = new RibbonButton();
					but.Name = commandDescriptor.Name;
					but.Label = commandDescriptor.Title;
					but.ToolTipDescription = commandDescriptor.Tooltip;
					but.ToolTipTitle = commandDescriptor.TooltipTitle;
					if (!String.IsNullOrEmpty(commandDescriptor.Image))
					{
						but.SmallImageSource = GetImageSource(commandDescriptor.Image);
						but.LargeImageSource = GetImageSource(commandDescriptor.Image);
					}
					
					but.Command = routedCmd;

					CommandBinding cbb = new CommandBinding(but.Command, commandExecuted,
																					commandCanExecute);
					commandBindings.Add(cbb);

					lastGroup.Items.Add(but);				
				}
				else if (!commandDescriptor.IsToggle && !commandDescriptor.IsMenu && !commandDescriptor.IsTopCommand)
				{
					var menuItem = new RibbonMenuItem();
					menuItem.Name = commandDescriptor.Name;
					menuItem.Header = commandDescriptor.Title;
					menuItem.ToolTipDescription = commandDescriptor.Tooltip;
					menuItem.ToolTipTitle = commandDescriptor.TooltipTitle;

					menuItem.Command = routedCmd;

					CommandBinding cbb = new CommandBinding(menuItem.Command, commandExecuted, commandCanExecute);
					commandBindings.Add(cbb);
					if (routedMenuButton != null)
					{
						routedMenuButton.IsEnabled = true;
						routedMenuButton.CommandBindings.Add(cbb);
						routedMenuButton.Items.Add(menuItem);
					}
				}
			}
		}

		/// <summary>
		/// Each report becomes a split menu item that shares PrintCommand and passes the report
		/// name as CommandParameter, which is how the handler tells the reports apart. With no
		/// reports the split button is disabled.
		/// </summary>
		public static void DefinePrintMenuButton(CommandBindingCollection commandBindings, RibbonSplitButton printMenu, List<Report> reports, ExecutedRoutedEventHandler executedHandler, CanExecuteRoutedEventHandler canExecuteHandler)
		{
			foreach (var report in reports)
			{
				var menuItem = new RibbonSplitMenuItem();
				menuItem.Name = report.Name;
				menuItem.Header = report.Description;
				menuItem.Command = EstroAppCommands.PrintCommand;
				menuItem.CommandParameter = report.Name;

				CommandBinding cbb = new CommandBinding(menuItem.Command, executedHandler, canExecuteHandler);
				commandBindings.Add(cbb);
				printMenu.CommandBindings.Add(cbb);
				printMenu.Items.Add(menuItem);
			}

			printMenu.IsEnabled = reports.Count() > 0;
		}

		/// <summary>
		/// Each tab's background is set to the ribbon's. Every item must be a RibbonTab, since the
		/// as-cast result is used without a check. A null ribbon is ignored.
		/// </summary>
		internal static void RefreshIcons(Ribbon ribbon)
		{
			if (ribbon != null)
			{
				foreach (var tab in ribbon.Items)
				{
					(tab as RibbonTab).Background = ribbon.Background;
					RefreshIcons(tab as RibbonTab);
				}
			}
		}

		/// <summary>
		/// Buttons, toggle buttons and split buttons with an EstroAppCommands routed command get
		/// both icons regenerated from the command name. A RibbonSplitButton is also a
		/// RibbonMenuButton, so it reaches the last branch as well, where nothing changes unless
		/// its Tag holds a CommandDescriptor.
		/// </summary>
		internal static void RefreshIcons(RibbonTab tab)
		{
			foreach (RibbonGroup group in tab.Items)
			{
				for (int i = 0; i < group.Items.Count; i++)
				{
					if (group.Items[i] is RibbonButton)
					{
						RibbonButton ribbonButton = ((RibbonButton)group.Items[i]);
						if (ribbonButton.Command is RoutedCommand && EstroAppCommands.IsEstroAppCommand((RoutedCommand)ribbonButton.Command))
						{
							var routedCommand = (RoutedCommand)ribbonButton.Command;
							Brush iconBrush = RibbonIconElement.GetIconBrush(ribbonButton);
							ribbonButton.SmallImageSource = GetImageSource(routedCommand.Name, iconBrush);
							ribbonButton.LargeImageSource = GetImageSource(routedCommand.Name, iconBrush);
						}
					}
					if (group.Items[i] is RibbonToggleButton)
					{
						RibbonToggleButton ribbonButton = ((RibbonToggleButton)group.Items[i]);
						if (ribbonButton.Command is RoutedCommand && EstroAppCommands.IsEstroAppCommand((RoutedCommand)ribbonButton.Command))
						{
							var routedCommand = (RoutedCommand)ribbonButton.Command;
							Brush iconBrush = RibbonIconElement.GetIconBrush(ribbonButton);
							ribbonButton.SmallImageSource = GetImageSource(routedCommand.Name, iconBrush);
							ribbonButton.LargeImageSource = GetImageSource(routedCommand.Name, iconBrush);
						}
					}
					if (group.Items[i] is RibbonSplitButton)
					{
						RibbonSplitButton ribbonButton = group.Items[i] as RibbonSplitButton;
						if (ribbonButton != null)
						{
							if (ribbonButton.Command is RoutedCommand && EstroAppCommands.IsEstroAppCommand((RoutedCommand)ribbonButton.Command))
							{
								var routedCommand = (RoutedCommand)ribbonButton.Command;
								Brush iconBrush = RibbonIconElement.GetIconBrush(ribbonButton);
								ribbonButton.SmallImageSource = GetImageSource(routedCommand.Name, iconBrush);
								ribbonButton.LargeImageSource = GetImageSource(routedCommand.Name, iconBrush);
							}
						}
					}

					if (group.Items[i] is RibbonMenuButton)
					{
						RibbonMenuButton ribbonMenuButton = (RibbonMenuButton)group.Items[i] as RibbonMenuButton;
						var commandDescriptor = ribbonMenuButton.Tag as CommandDescriptor;
						SetIconOnRibbonMenuButton(ribbonMenuButton, commandDescriptor);
					}
				}
			}
		}

		/// <summary>
		/// When Image is set, both icons load from a URI built from the descriptor's assembly file,
		/// the image name and the current theme name. Otherwise the descriptor's preset small and
		/// large images are used. A null descriptor leaves the button untouched.
		/// </summary>
		internal static void SetIconOnRibbonMenuButton(this RibbonMenuButton menuButton, CommandDescriptor commandDescriptor)
		{
			if (commandDescriptor != null)
			{
				if (!String.IsNullOrEmpty(commandDescriptor.Image))
				{
					menuButton.SmallImageSource = new BitmapImage(
						BuilderUtil.GetUri(commandDescriptor.ImageAssemblyFile, commandDescriptor.Image, ControlTheme.Instance.ThemeName));
					menuButton.LargeImageSource = new BitmapImage(
						BuilderUtil.GetUri(commandDescriptor.ImageAssemblyFile, commandDescriptor.Image, ControlTheme.Instance.ThemeName));
				}
				else
				{
					menuButton.SmallImageSource = commandDescriptor.SmallImage;
					menuButton.LargeImageSource = commandDescriptor.LargeImage;
				}
			}
		}

		/// <summary>
		/// A null brush is passed straight to EstroAppCommands, which chooses the icon for the
		/// command name.
		/// </summary>
		public static ImageSource GetImageSource(string name, Brush brush = null)
		{
			return EstroAppCommands.GetIconImageFromCommandName(name, brush);
		}
	}
}
