/*
 * A titled list of menu items shown together as one screen; Items starts empty.
 */
using System.Collections.Generic;

using System.Windows;

namespace Configurator
{
	public class MenuArea
	{
		public MenuArea()
		{
			Items = new List<MenuItem>();
		}

		public List<MenuItem> Items { get; set; }
		public string Title { get; set; }
		public string TitleImage { get; set; }
	}
}
