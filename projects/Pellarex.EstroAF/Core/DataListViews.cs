/*
 * A list of views with a lookup by list name that ignores case and returns the first match, or
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
	public class DataListViews : List<DataListView>
	{
		public DataListView this[string listName]
		{
			get
			{
				return this.FirstOrDefault(a => a.ListName.ToLower() == listName.ToLower());
			}
		}
	}
}
