/*
 * Describes one menu entry: its display text, the type that decides what selecting it does, and
 * child items for folders. IsEnabled is simply the inverse of IsReadOnly.
 */
using System;
using System.Collections.Generic;

using Pellarex.EstroAF.WPF;

namespace Configurator
{
	public class MenuItem
	{
		public MenuItem()
		{
			Children = new List<MenuItem>();
			IconCode = IconImages.None;
		}
		public string Name { get; set; }
		public string Description { get; set; }
		public MenuItemType Type { get; set; }
		public string MenuItemName { get; set; }
		public bool IsReadOnly { get; set; }
		public bool IsEnabled
		{
			get
			{
				return !IsReadOnly;
			}
		}
		public List<MenuItem> Children { get; set; }
		public MenuItemType ParentArea { get; set; }
		public IconImages IconCode { get; set; }
	}
}
