/*
 * Adds no members and only passes the item name to PagedDataSupportBase.
 */
using System;

namespace Pellarex.EstroAF.Engines
{
	public class DataLayerBase : PagedDataSupportBase
	{
		protected DataLayerBase(String itemName) : base(itemName){ }
	}
}
