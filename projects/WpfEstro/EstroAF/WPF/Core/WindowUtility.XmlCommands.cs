/*
 * Static helpers that read XML resources attached to a WPF element and turn them into command,
 * shortcut and dynamic-container lists, then wire those lists into routed commands, command and
 * input bindings, and toolbar buttons. ConvertXmlToCommandList produces the descriptors that
 * GenerateToolbarButton and ListValidatingCommand consume. ConvertXmlToShortcutList produces the
 * descriptors that DefineWindowShortcuts registers and that ShortCutCommandCanExecute matches
 * against the focused control or grid. ResetMessageActionRoutine, ReadCodeViewNameSetting and
 * DisposeActionRoutine share a (parent, element, object) signature and act on one element per
 * call. Missing XML attributes read as empty strings or false through GetStringValue and
 * GetBooleanValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml;

namespace Pellarex.EstroAF.WPF.Core
{
	public static partial class WindowUtility
	{
		/// <summary>
		/// Clears the error display of one element. The two interface checks are independent, so an
		/// element implementing both IControlBinding and IGridBinding gets both resets.
		/// </summary>
		public static void ResetMessageActionRoutine(FrameworkElement parent, FrameworkElement element, object param)
		{
			if (element is IControlBinding)
			{
				IControlBinding item = (IControlBinding)element;
				// ESCheckBoxList clears its errors per item instead of through the ErrorMessage
				// setter that other bound controls use.
				if (item is ESCheckBoxList)
				{
					((ESCheckBoxList)item).SetErroMessageOnItem(null);
				}
				else
				{
					((IControlBinding)item).ErrorMessage = string.Empty;
				}
			}
			if (element is IGridBinding)
			{
				(element as IGridBinding).SetErrorOnControl(null);
			}
		}

		/// <summary>
		/// Reports whether the element's bound value is its type's default. For a check box list
		/// this means no items are selected, and a null value always counts as default.
		/// </summary>
		private static bool HasDefaultValue(FrameworkElement element, IControlBinding control)
		{
			if (element is ESCheckBoxList)
			{
				return ((ESCheckBoxList)element).NumberOfSelectedItems == 0;
			}
			// DataPropertyName is passed to FrameworkElement.GetValue, so it must be a dependency
			// property of the element.
			object value = element.GetValue(control.DataPropertyName);
			if (value != null)
			{
				object defaultValue = Pellarex.EstroAF.DBHelper.GetDefaultValue(value.GetType());
				// Types are compared by simple Name rather than by Type identity. When the names
				// match, plain Equals decides; otherwise both values are compared as strings.
				if (value.GetType().Name == defaultValue.GetType().Name)
				{
					return value.Equals(defaultValue);
				}
				// The string fallback lets values of different types match when their text forms
				// agree, e.g. an int 0 against a default whose converter also yields "0".
				var typeConverter1 = TypeDescriptor.GetConverter(defaultValue);
				var typeConverter2 = TypeDescriptor.GetConverter(value);
				return typeConverter1.ConvertTo(defaultValue, typeof(string)).Equals(typeConverter2.ConvertTo(value, typeof(string)));
			}
			return true;
		}
		/// <summary>
		/// Records the user's chosen code view keys into the WindowSettings object. param must be a
		/// non-empty object array; when its first entry is not a WindowSettings, nothing happens.
		/// </summary>
		public static void ReadCodeViewNameSetting(FrameworkElement parent, FrameworkElement element, object param)
		{
			Pellarex.EstroAF.Core.WindowSettings settings = ((object[])param)[0] as Pellarex.EstroAF.Core.WindowSettings;
			if (settings != null)
			{
				string viewName = string.Empty;
				string property = string.Empty;
				string slaveName = string.Empty;
				short key = 0;
				// A single code control contributes its own view name, binding name, property path
				// and user key. A key of 0 removes any stored entry (see AddCodeViewNameSetting).
				if (element is ESCode)
				{
					ESCode estroCode = (ESCode)element;
					viewName = estroCode.ViewName;
					property = estroCode.RealBindingName;
					slaveName = ((IControlBinding)estroCode).PropertyPath;
					key = estroCode.UserRequestedKey;
					AddCodeViewNameSetting(settings, viewName, property, slaveName, key);
				}
				if (element is IGridBinding)
				{
					IGridBinding grid = (element as IGridBinding);
					var columnDefinitions = grid.GetCurrentColumnDefinitions();
					if (columnDefinitions != null)
					{
						var cellDefinitionComponents = columnDefinitions.Where(a => a.Type == typeof(CodeDefinition));
						// Every entry belonging to this grid is removed before the columns are
						// re-added, so columns that no longer carry a user key leave no stale
						// entries behind.
						if (settings.CodeViewNames != null)
						{
							// ToList takes a snapshot first, so removing from CodeViewNames does
							// not alter the sequence being enumerated.
							settings.CodeViewNames.Where(a => a.SlaveName == grid.PropertyPath).ToList().ForEach(a => 
							{
								settings.CodeViewNames.Remove(a);
							});
						}

						foreach (CodeDefinition cellDescriptor in cellDefinitionComponents)
						{
							viewName = cellDescriptor.ViewName;
							// A CodeControlDescriptor on the column overrides the column's own
							// ViewName.
							if (cellDescriptor.ControlDescriptor != null)
							{
								var codedescriptor = cellDescriptor.ControlDescriptor as Pellarex.EstroAF.CodeControlDescriptor;
								if (codedescriptor != null)
								{
									viewName = codedescriptor.ViewName;
								}
							}
							property = cellDescriptor.RealBindingName;
							slaveName = grid.PropertyPath;
							// Only views for which the grid holds a user key are stored; other
							// code columns are skipped.
							if (!string.IsNullOrEmpty(viewName) && grid.ViewNamesUserKeys != null && grid.ViewNamesUserKeys.ContainsKey(viewName))
							{
								AddCodeViewNameSetting(settings, viewName, property, slaveName, grid.ViewNamesUserKeys[viewName]);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Inserts or updates the entry keyed by (ViewName, Property, SlaveName), creating the list
		/// on first use. Empty viewName or property does nothing. Key 0 means delete. For example,
		/// an existing entry (V, P, S) with key 3, updated with key 0, is found, overwritten and
		/// then removed.
		/// </summary>
		private static void AddCodeViewNameSetting(Pellarex.EstroAF.Core.WindowSettings settings, string viewName, string property, string slaveName, short key)
		{
			if (!(string.IsNullOrEmpty(viewName) || string.IsNullOrEmpty(property)))
			{
				if (settings.CodeViewNames == null)
				{
					settings.CodeViewNames = new List<Pellarex.EstroAF.Core.CodeViewNameSetting>();
				}
				Pellarex.EstroAF.Core.CodeViewNameSetting codeViewNameSetting = settings.CodeViewNames.FirstOrDefault(a => a.ViewName == viewName && a.Property == property && a.SlaveName == slaveName);
				if (codeViewNameSetting == null)
				{
					codeViewNameSetting = new Pellarex.EstroAF.Core.CodeViewNameSetting();
					settings.CodeViewNames.Add(codeViewNameSetting);
				}
				codeViewNameSetting.ViewName = viewName;
				codeViewNameSetting.Key = key;
				codeViewNameSetting.Property = property;
				codeViewNameSetting.SlaveName = slaveName;
				if (key == 0)
				{
					settings.CodeViewNames.Remove(codeViewNameSetting);
				}
			}
		}

		/// <summary>
		/// Disposes the element when it implements IDisposable; other elements are left as they
		/// are.
		/// </summary>
		public static void DisposeActionRoutine(FrameworkElement parent, FrameworkElement element, object param)
		{
			IDisposable disposeObj = element as IDisposable;
			if (disposeObj != null)
			{
				disposeObj.Dispose();
			}
		}

		/// <summary>
		/// Builds command descriptors from the XmlDataProvider stored under resourceName in the
		/// element's own Resources. The list is empty when the resource is missing, is not an
		/// XmlDataProvider, lacks a Commands node, or the element is in design mode.
		/// </summary>
		public static List<Pellarex.EstroAF.Core.CommandDescriptor> ConvertXmlToCommandList(FrameworkElement uiElement, string resourceName)
		{
			List<Pellarex.EstroAF.Core.CommandDescriptor> commandDescriptorList = new List<Pellarex.EstroAF.Core.CommandDescriptor>();
			if (uiElement.Resources.Contains(resourceName))
			{
				System.Windows.Data.XmlDataProvider commandProvider = uiElement.FindResource(resourceName) as System.Windows.Data.XmlDataProvider;
				if (commandProvider != null && !WpfUtility.IsDesignMode(uiElement))
				{
					// The Command nodes are of the following form
					// <Command Name = "Read" IsToggle = "true|false" Title = "" Tooltip = "" Image = "" ModalCloseAction = "true|false" RequireValidation = "true|false">
					if (commandProvider.Document.SelectSingleNode("//Commands") is XmlNode commandsNode && commandsNode.HasChildNodes)
					{
						Pellarex.EstroAF.Core.CommandDescriptor commandDescriptor = null;
						// Descriptors keep document order. GenerateToolbarButton relies on this
						// order, placing a menu descriptor directly before the descriptors of its
						// items.
						foreach (XmlNode node in commandsNode)
						{
							switch (node.Name)
							{
								// A Menu whose license check fails returns null, and its items are
								// then skipped as well.
								case "Menu":
									commandDescriptor = ConvertMenu(node);
									if (commandDescriptor != null)
									{
										commandDescriptorList.Add(commandDescriptor);
										foreach (XmlNode menuitemNode in node.ChildNodes)
										{
											// Menu items are not checked by element name; any
											// non-comment child is converted as a menu button.
											if (menuitemNode.NodeType != XmlNodeType.Comment)
											{
												commandDescriptor = ConvertMenuButton(menuitemNode);
												if (commandDescriptor != null)
												{
													commandDescriptorList.Add(commandDescriptor);
												}
											}
										}
									}
									break;
								case "Command":
									commandDescriptor = ConvertToggleButton(node);
									if (commandDescriptor != null)
									{
										commandDescriptorList.Add(commandDescriptor);
									}
									break;
								case "#comment":
									break;
								// Any child element other than Menu, Command or a comment makes
								// the whole conversion throw.
								default:
									throw new NotSupportedException();
							}
						}
					}
				}
			}
			return commandDescriptorList;
		}

		/// <summary>
		/// Builds the descriptor for a menu header. IsToggle is forbidden here, even with the value
		/// "false", and RequireValidation is always false, so menus never appear in
		/// ListValidatingCommand.
		/// </summary>
		private static Pellarex.EstroAF.Core.CommandDescriptor ConvertMenu(XmlNode node)
		{
			string commandName = GetStringValue(node.Attributes["Name"]);
			if (node.Attributes["IsToggle"] != null)
			{
				throw new Exception(new Pellarex.EstroAF.TextItem("Definizione Ribbon: all'interno di RibbonButtonMenu non è possibile impostare l'attributo IsToggle verificare il CustomCommand <{0}>!", -1, commandName).Text);
			}
			if (!VerifyLicense(node))
			{
				return null;
			}
			// Menu holds the menu's own name; ConvertMenuButton copies this same name into each of
			// its items.
			return new Pellarex.EstroAF.Core.CommandDescriptor(commandName)
			{
				CustomCommand = true,
				Title = GetStringValue(node.Attributes["Title"]),
				TooltipTitle = GetStringValue(node.Attributes["TooltipTitle"]),
				Tooltip = GetStringValue(node.Attributes["Tooltip"]),
				Image = GetStringValue(node.Attributes["Image"]),
				ImageAssemblyFile = GetStringValue(node.Attributes["ImageAssemblyFile"]),
				InputBinding = BuildInputBinding(node, commandName),
				ModalCloseAction = GetBooleanValue(node.Attributes["ModalCloseAction"]),
				RequireValidation = false,
				IsToggle = false,
				IsMenu = true,
				Menu = commandName
			};
		}

		/// <summary>
		/// Builds the descriptor for one menu item. RequireValidation must be present and IsToggle
		/// must be absent, otherwise it throws. Image fields stay empty, and Menu is the parent
		/// node's Name, which links the item to its menu.
		/// </summary>
		private static Pellarex.EstroAF.Core.CommandDescriptor ConvertMenuButton(XmlNode node)
		{
			string commandName = GetStringValue(node.Attributes["Name"]);
			if (node.Attributes["RequireValidation"] == null)
			{
				throw new Exception(new Pellarex.EstroAF.TextItem("Definizione Ribbon: definire attributo RequireValidation per il CustomCommand <{0}>!", -1, commandName).Text);
			}
			if (node.Attributes["IsToggle"] != null)
			{
				throw new Exception(new Pellarex.EstroAF.TextItem("Definizione Ribbon: all'interno di RibbonButtonMenu non è possibile impostare l'attributo IsToggle verificare il CustomCommand <{0}>!", -1, commandName).Text);
			}
			if (!VerifyLicense(node))
			{
				return null;
			}
			return new Pellarex.EstroAF.Core.CommandDescriptor(commandName)
			{
				CustomCommand = true,
				Title = GetStringValue(node.Attributes["Title"]),
				TooltipTitle = GetStringValue(node.Attributes["TooltipTitle"]),
				Tooltip = GetStringValue(node.Attributes["Tooltip"]),
				Image = string.Empty,
				ImageAssemblyFile = string.Empty,
				InputBinding = BuildInputBinding(node, commandName),
				ModalCloseAction = GetBooleanValue(node.Attributes["ModalCloseAction"]),
				RequireValidation = GetBooleanValue(node.Attributes["RequireValidation"]),
				IsToggle = false,
				IsMenu = false,
				Menu = GetStringValue(node.ParentNode.Attributes["Name"])
			};
		}

		/// <summary>
		/// Nodes with no LicenseGroup, or an empty one, always pass. Otherwise LicenseHelper
		/// decides, and a failing node yields a null descriptor that callers skip.
		/// </summary>
		private static bool VerifyLicense(XmlNode node)
		{
			string licenseGroup = GetStringValue(node.Attributes["LicenseGroup"]);
			return string.IsNullOrEmpty(licenseGroup) || Pellarex.EstroAF.LicenseHelper.IsEnabled(licenseGroup);
		}

		/// <summary>
		/// Builds the descriptor for a top-level Command. RequireValidation is mandatory; IsToggle
		/// may be absent or true, but false throws. This is the only converter that reads
		/// ControlDescriptor, which GenerateToolbarButton later resolves against the UI manager.
		/// </summary>
		private static Pellarex.EstroAF.Core.CommandDescriptor ConvertToggleButton(XmlNode node)
		{
			string commandName = GetStringValue(node.Attributes["Name"]);
			if (node.Attributes["RequireValidation"] == null)
			{
				throw new Exception(new Pellarex.EstroAF.TextItem("Definizione Ribbon: definire attributo RequireValidation per il CustomCommand <{0}>!", -1, commandName).Text);
			}
			if (node.Attributes["IsToggle"] != null && !GetBooleanValue(node.Attributes["IsToggle"]))
			{
				throw new Exception(new Pellarex.EstroAF.TextItem("Definizione Ribbon: l'attributo IsToggle per il CustomCommand <{0}> dev'essere impostato \"true\"!", -1, commandName).Text);
			}
			if (!VerifyLicense(node))
			{
				return null;
			}
			return new Pellarex.EstroAF.Core.CommandDescriptor(commandName)
			{
				CustomCommand = true,
				Title = GetStringValue(node.Attributes["Title"]),
				TooltipTitle = GetStringValue(node.Attributes["TooltipTitle"]),
				Tooltip = GetStringValue(node.Attributes["Tooltip"]),
				Image = GetStringValue(node.Attributes["Image"]),
				ImageAssemblyFile = GetStringValue(node.Attributes["ImageAssemblyFile"]),
				InputBinding = BuildInputBinding(node, commandName),
				ModalCloseAction = GetBooleanValue(node.Attributes["ModalCloseAction"]),
				RequireValidation = GetBooleanValue(node.Attributes["RequireValidation"]),
				IsToggle = true,
				IsMenu = false,
				Menu = string.Empty,
				ControlDescriptor = GetStringValue(node.Attributes["ControlDescriptor"])
			};
		}

		/// <summary>
		/// Returns an InputBinding only when a Command.InputBinding/KeyBinding child yields a
		/// gesture; otherwise it returns null. The command name serves as both text and name of the
		/// routed command.
		/// </summary>
		private static InputBinding BuildInputBinding(XmlNode node, string commandName)
		{
			var keyBindingNode = node.SelectSingleNode("Command.InputBinding/KeyBinding");
			InputBinding commandKeyGesture = null;
			if (keyBindingNode != null)
			{
				var gesture = WpfUtility.GetKeyGesture(keyBindingNode);
				if (gesture != null)
				{
					commandKeyGesture = new InputBinding(new RoutedUICommand(commandName, commandName, typeof(ItemWindowBase)), gesture);
				}
			}
			return commandKeyGesture;
		}

		/// <summary>
		/// Builds the dynamic container collection from the DynamicContainers XmlDataProvider, with
		/// the /Items root node as source. The collection is empty in design mode or when the
		/// resource is absent.
		/// </summary>
		public static Pellarex.EstroAF.Core.EnumDyamicContainerCollection ConvertXmlToDynamicList(FrameworkElement uiElement, bool resolveUserVariable)
		{
			Pellarex.EstroAF.Core.EnumDyamicContainerCollection dynamicContainerList = new Pellarex.EstroAF.Core.EnumDyamicContainerCollection();
			if (!WpfUtility.IsDesignMode(uiElement) && uiElement.Resources.Contains("DynamicContainers"))
			{
				System.Windows.Data.XmlDataProvider dynProvider = uiElement.Resources["DynamicContainers"] as System.Windows.Data.XmlDataProvider;
				if (dynProvider != null)
				{
					XmlNode items = dynProvider.Document.SelectSingleNode("/Items");
					Pellarex.EstroAF.Core.EnumCollection<Pellarex.EstroAF.Core.DynamicContentItem> dynamicItemList = Pellarex.EstroAF.Builder.EnumCollectionBuilder.ConvertTo<Pellarex.EstroAF.Core.DynamicContentItem>(items, resolveUserVariable);
					((Pellarex.EstroAF.Core.ITrustedCollectionAccessor<Pellarex.EstroAF.Core.DynamicContentItem>)dynamicContainerList).Add(dynamicItemList);
					// A non-empty Default attribute selects the container with that name through
					// the collection indexer.
					if (items.Attributes["Default"] != null)
					{
						string defDynamicContainerName = items.Attributes["Default"].Value;
						if (!string.IsNullOrEmpty(defDynamicContainerName))
						{
							dynamicContainerList[defDynamicContainerName].IsSelected = true;
						}
					}
				}
			}
			return dynamicContainerList;
		}
		
		/// <summary>
		/// Builds shortcut descriptors from an XmlDataProvider resource. TryFindResource also
		/// searches ancestors and application resources, unlike the Resources.Contains check used
		/// for commands.
		/// </summary>
		public static List<ShortcutDescriptor> ConvertXmlToShortcutList(FrameworkElement uiElement, string resourceName)
		{
			List<ShortcutDescriptor> shortcutDescriptorList = new List<ShortcutDescriptor>();
			if (uiElement.TryFindResource(resourceName) is XmlDataProvider shortcutProvider && !WpfUtility.IsDesignMode(uiElement))
			{
				// The Shortcut nodes are of the following form
				// <Shortcut Name="ActionName or translation key" Property="BindingName" DataSlave="GridName BindingName | None" >
				//		<KeyGesture Key="S" Modifiers="Ctrl"/>
				// </Shortcut>
				var shortcutDoc = System.Xml.Linq.XDocument.Parse(shortcutProvider.Document.OuterXml);
				var shortcutsNode = shortcutDoc.Element("Shortcuts");
				if (shortcutsNode != null && shortcutsNode.HasElements)
				{
					var shortcutNodes = shortcutsNode.Elements("Shortcut").ToList();
					if (shortcutNodes.Count > 0)
					{
						Action<System.Xml.Linq.XElement, List<ShortcutDescriptor>> defineShortcut = (elem, collection) =>
						{
							// Elements that fail the license check are dropped silently, before
							// the mandatory Property attribute is checked.
							if (Pellarex.EstroAF.Builder.BuilderUtil.CanUseAccordingLicense(elem))
							{
								string bindingName = string.Empty;
								if (elem.Attribute("Property") != null)
								{
									bindingName = elem.Attribute("Property").Value;
								}
								else
								{
									throw new Exception("E' obbligatorio definire l'attributo 'Property' per definire un elemento <Shortcut>");
								}
								// Name is read without a null check, as is Key inside KeyGesture,
								// so both must be present.
								string action = elem.Attribute("Name").Value;
								string slaveName = elem.Attribute("DataSlave") != null ? elem.Attribute("DataSlave").Value : string.Empty;
								var gestureElem = elem.Element("KeyGesture");
								// A Shortcut without a KeyGesture child produces no descriptor.
								// Key and Modifiers are kept as strings and turned into a gesture
								// later by DefineWindowShortcuts.
								if (gestureElem != null)
								{
									string key = gestureElem.Attribute("Key").Value;
									string modifiers = gestureElem.Attribute("Modifiers") != null ? gestureElem.Attribute("Modifiers").Value : string.Empty;
									WpfUtility.GetKeyGesture(gestureElem);
									shortcutDescriptorList.Add(new ShortcutDescriptor { Action = action, RealBindingName = bindingName, DataSlave = slaveName, Key = key, Modifiers = modifiers });
								}
							}
						};
						shortcutNodes.ForEach(a => { defineShortcut(a, shortcutDescriptorList); });
					}
				}
			}
			return shortcutDescriptorList;
		}

		/// <summary>
		/// A missing attribute reads as an empty string, never as null.
		/// </summary>
		private static string GetStringValue(XmlAttribute attribute)
		{
			if (attribute != null)
			{
				return attribute.Value;
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// A missing or empty attribute reads as false. Any other text goes through Boolean.Parse,
		/// which ignores case and throws FormatException for values other than true or false:
		/// "True" gives true, "yes" throws.
		/// </summary>
		private static bool GetBooleanValue(XmlAttribute attribute)
		{
			string value = GetStringValue(attribute);
			return (!string.IsNullOrEmpty(value) && Boolean.Parse(value));
		}

		/// <summary>
		/// Gives the button a new routed command whose text is the button's Content and whose name
		/// is the button's Name. Content must therefore be a string or null. The command binding
		/// lives on the button itself.
		/// </summary>
		public static void AttachCommandHandler(Type typeofOwner, System.Windows.Controls.Primitives.ButtonBase button, ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExecute, InputGesture gesture = null)
		{
			RoutedUICommand command = new RoutedUICommand((string)button.Content, button.Name, typeofOwner);
			if (gesture != null)
			{
				command.InputGestures.Add(gesture);
			}
			button.Command = command;
			button.CommandBindings.Add(new CommandBinding(command, commandExecuted, commandCanExecute));
		}

		/// <summary>
		/// Detaches the given handlers from every command binding on the button. The bindings and
		/// the button's Command stay in place.
		/// </summary>
		public static void ClearCommandHandler(System.Windows.Controls.Primitives.ButtonBase btn,
			ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExecute)
		{
			var command = btn.Command as RoutedUICommand;
			// ripulisco i CommandBindings dalla gestione del command personalizzato
			if (command != null)
			{
				foreach (CommandBinding cmdBinding in btn.CommandBindings)
				{
					cmdBinding.Executed -= commandExecuted;
					cmdBinding.CanExecute -= commandCanExecute;
				}
			}
		}

		/// <summary>
		/// For each shortcut, creates a new routed command, adds its command binding and an input
		/// binding for its gesture to uiElement, and records gesture-to-action pairs in keyGestures
		/// when a dictionary is supplied.
		/// </summary>
		public static void DefineWindowShortcuts(FrameworkElement uiElement,
			List<ShortcutDescriptor> commandDescriptorList,
			ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExecute, IDictionary<KeyGesture, string> keyGestures)
		{
			Action<ShortcutDescriptor> defineShortcutAction = (ShortcutDescriptor s) =>
			{
				RoutedUICommand command = new RoutedUICommand(s.Action, s.Action, typeof(System.Windows.Controls.Control));
				var gesture = WpfUtility.GetKeyGesture(s.Key, s.Modifiers);
				if (s.Key != null)
				{
					command.InputGestures.Add(gesture);
					if (gesture != null && keyGestures != null)
					{
						// Adding a gesture that the dictionary already holds as a key follows the
						// dictionary's Add rules for duplicates.
						keyGestures.Add(gesture, s.Action);
					}
				}
				uiElement.CommandBindings.Add(new CommandBinding(command, commandExecuted, commandCanExecute));
				uiElement.InputBindings.Add(new InputBinding(command, gesture));
			};
			commandDescriptorList.ForEach(a => { defineShortcutAction(a); });
		}

		/// <summary>
		/// Fills the toolbar in descriptor order. Separator descriptors add a zero-width separator.
		/// Menu headers add a plain separator, except as the first item, and get no button. Every
		/// other descriptor gets an ESButton bound to a routed command that is registered on
		/// uiElement. Example: [Read, Menu M, Item A] gives a Read button, a separator, then an A
		/// button.
		/// </summary>
		public static void GenerateToolbarButton(FrameworkElement uiElement,
			Pellarex.EstroAF.Core.IUIManager uiManager,
			ItemsControl toolBar,
			List<Pellarex.EstroAF.Core.CommandDescriptor> commandDescriptorList,
			ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExecute)
		{
			foreach (Pellarex.EstroAF.Core.CommandDescriptor commandDescriptor in commandDescriptorList)
			{
				RoutedCommand ribbonCommand = null;
				if (commandDescriptor.IsSeparator)
				{
					toolBar.Items.Add(new Separator { Margin = new Thickness(8, 0, 8, 0), Width=0, MinWidth = 0});
				}
				else if (!commandDescriptor.IsMenu)
				{
					// Without a predefined command, a new RoutedCommand is created, named after
					// the descriptor and owned by the element's type.
					if (commandDescriptor.EstroCommand == null)
					{
						ribbonCommand = new RoutedCommand(commandDescriptor.Name, uiElement.GetType());
					}
					else
					{
						ribbonCommand = commandDescriptor.EstroCommand as RoutedCommand;
					}
					if (commandDescriptor.InputBinding != null && commandDescriptor.InputBinding.Gesture != null)
					{
						ribbonCommand.InputGestures.Add(commandDescriptor.InputBinding.Gesture);
					}
					CommandBinding commandBinding = new CommandBinding(ribbonCommand, commandExecuted, commandCanExecute);
					uiElement.CommandBindings.Add(commandBinding);
					var ribbonButton = new ESButton { Command = ribbonCommand, Name = commandDescriptor.Name, Content = commandDescriptor.Title, Margin = new Thickness(0, 0, 4, 0), IsToggleable = commandDescriptor.IsToggle };
					toolBar.Items.Add(ribbonButton);
					// ControlDescriptor names a property on the UI manager, found by reflection,
					// that holds a ToggleButtonControlDescriptor. This keeps the button's checked
					// state in step with that descriptor.
					if (!string.IsNullOrEmpty(commandDescriptor.ControlDescriptor))
					{
						var propInfo = uiManager.GetType().GetProperties().FirstOrDefault(a => a.Name == commandDescriptor.ControlDescriptor);
						if (propInfo != default(PropertyInfo))
						{
							IWeakEventListener target = uiElement as IWeakEventListener;
							var descriptor = propInfo.GetValue(uiManager, null) as Pellarex.EstroAF.ToggleButtonControlDescriptor;
							// Syncing happens only when uiElement implements IWeakEventListener.
							// Weak event managers keep the descriptor and the button from holding
							// strong references to uiElement.
							if (descriptor != null && target != null)
							{
								((Pellarex.EstroAF.Core.ITrustedSetterDescriptor)descriptor).Set("CommandName", commandDescriptor.Name);
								// The button's state starts from the descriptor's IsChecked; later
								// changes on either side are reported to uiElement through the
								// listeners.
								ribbonButton.IsChecked = descriptor.IsChecked;
								PropertyChangedEventManager.AddListener(descriptor, target, "IsChecked");
								CheckedEventManager.AddListener(ribbonButton, target);
								UncheckedEventManager.AddListener(ribbonButton, target);
							}
						}
					}
				}
				else
				{
					if (toolBar.Items.Count > 0)
					{
						toolBar.Items.Add(new Separator());
					}
				}
			}
		}

		/// <summary>
		/// Refreshes the icon only for buttons whose command is a recognized application command,
		/// looking the image up by the command's name.
		/// </summary>
		public static void RefreshIcon(Pellarex.EstroAF.WPF.ESButton estroButton)
		{
			if (estroButton != null)
			{
				var routedCommand = estroButton.Command as RoutedCommand;
				if (routedCommand != null && EstroAppCommands.IsEstroAppCommand(routedCommand) && estroButton != null)
				{
					estroButton.ImageIcon = RibbonHelper.GetImageSource(routedCommand.Name);
				}
			}
		}

		/// <summary>
		/// Finds the first shortcut whose Action equals the command name and asks
		/// OnCanExecuteAction only when the focus matches; otherwise the result is false.
		/// </summary>
		public static bool ShortCutCommandCanExecute(FrameworkElement uiElement, IList<ShortcutDescriptor> windowShortcutList, Func<string, bool> OnCanExecuteAction, RoutedUICommand command)
		{
			bool result = false;
			if (command != null)
			{
				var descriptor = windowShortcutList
					.Where(a => a.Action == command.Name)
					.FirstOrDefault();

				if (descriptor!=null && descriptor.Action == command.Name)
				{
					var focussedElement = Keyboard.FocusedElement as UIElement;
					// Without DataSlave, the focused control must be bound to the shortcut's
					// property. With "*" any focused element matches, even one that is not a bound
					// control: for example, a plain focused TextBox with Property="*" still
					// reaches the callback.
					if (string.IsNullOrEmpty(descriptor.DataSlave))
					{
						if (focussedElement is IControlBinding)
						{
							IControlBinding control = focussedElement as IControlBinding;
							if (control != null && (control.RealBindingName == descriptor.RealBindingName || descriptor.RealBindingName == "*"))
							{
								result = OnCanExecuteAction(descriptor.Action);
							}
						}
						else if(descriptor.RealBindingName =="*")
						{
							result = OnCanExecuteAction(descriptor.Action);
						}
					}
					else
					{
						// With DataSlave, a grid under uiElement must match the PropertyPath and
						// its current cell binding, or "*". The keyboard-focused element must also
						// have that grid as its nearest ESGrid ancestor.
						var dataslave = WpfUtility.FindVisualChild<Control>(uiElement, a => a is IGridBinding 
							&& ((IGridBinding)a).PropertyPath == descriptor.PropertyPath 
							&& (((IGridBinding)a).CurrentCellBindingName == descriptor.RealBindingName || descriptor.RealBindingName == "*"));
						if (dataslave != null)
						{
							var celleditor = Keyboard.FocusedElement as UIElement;
							if (celleditor != null && celleditor.IsKeyboardFocused && WpfUtility.GetVisualParent<ESGrid>(celleditor) == dataslave)
							{
								result = OnCanExecuteAction(descriptor.Action);
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the names of descriptors marked RequireValidation, in list order. Menu headers
		/// never appear because ConvertMenu sets RequireValidation to false.
		/// </summary>
		public static IList<string> ListValidatingCommand(List<Pellarex.EstroAF.Core.CommandDescriptor> commandList)
		{
			return commandList.Where(item => item.RequireValidation).Select(item => item.Name).ToList();
		}
	}
}
