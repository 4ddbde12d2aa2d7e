/*
 * Routed event data for a tree item identified by a string key; the shorter constructors default
 * the event to ESTreeView.ItemChangedEvent and the source to null, and CurrentItem is settable
 * only inside the assembly.
 */
using System.Windows.Automation.Peers;
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public class TreeItemArgs : RoutedEventArgs
    {
		string mKey;
		/// <summary>
		/// Uses ESTreeView.ItemChangedEvent with no source object.
		/// </summary>
		public TreeItemArgs(string key) : this(ESTreeView.ItemChangedEvent, key)
		{
        
		}

		public TreeItemArgs(RoutedEvent ev, string key) : this(ev, key, null)
		{

		}
		public TreeItemArgs(RoutedEvent ev, string key, object source) : base(ev, source)
		{
			mKey = key;
		}

		public string Key { get { return mKey; } }

		public object CurrentItem { get; internal set; }
    }
}
