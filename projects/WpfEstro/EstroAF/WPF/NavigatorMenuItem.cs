/*
 * A menu list container that passes the menu mode on to its DataContext when that is a
 * MainMenuSection or a MainMenuItem.
 */
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public class NavigatorMenuItem : UserSelectableListBoxItem<object>
    {

        public NavigatorMenuItem() : base()
        {
            DefaultStyleKey = typeof(NavigatorMenuItem);
            Focusable = true;
        }

        /// <summary>
        /// Both types are checked in turn; a DataContext of any other type, or null, is left
        /// unchanged.
        /// </summary>
        internal void ChangeMode(MenuMode mode)
        {
            MainMenuSection tmpMS = this.DataContext as MainMenuSection;

            if (tmpMS != null)
            {
                tmpMS.MenuMode = mode;

            }

            MainMenuItem tmpMI = this.DataContext as MainMenuItem;

            if (tmpMI != null)
            {
                tmpMI.MenuMode = mode;

            }

        }
    }
}
