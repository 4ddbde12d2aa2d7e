/*
 * View-model types for the main menu. MainMenuGroups is a list of objects that mixes
 * MainMenuSection headers and MainMenuItem entries in display order. Each of the three types
 * carrying MenuMode raises PropertyChanged only when the value really changes. MainMenuItem gains
 * IsSelected from UserSelectableItem. MainMenuGroups, MainMenuSection and UserSelectableItem each
 * keep a private event field behind explicit add and remove accessors.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF
{
	public class MainMenuItem : UserSelectableItem
	{
        private MenuMode mMemuMode;

        public string Title { get; set; }
        public string ID { get; set; }
        public IconImages Icon { get; set; }
        /// <summary>
        /// Items are enabled unless their creator sets this to false.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        public Typeface Typeface { get; set; }
        public MenuMode MenuMode
        {
            get { return mMemuMode; }
            set
            {
                if (mMemuMode != value)
                {
                    mMemuMode = value;
                    OnPropertyChanged("MenuMode");
                }
            }
        }

        public string QualifiedAssemblyName { get; set; }

    }

    /// <summary>
    /// INotifyPropertyChanged here covers MenuMode only; adding or removing entries raises no
    /// notification.
    /// </summary>
    public class MainMenuGroups : List<object>, INotifyPropertyChanged
    {
        private MenuMode mMemuMode;

        public MainMenuGroups()
        {
        }

        public MenuMode MenuMode
        {
            get { return mMemuMode; }
            set
            {
                if (mMemuMode != value)
                {
                    mMemuMode = value;
                    OnPropertyChanged("MenuMode");
                }
            }
        }

        /// <summary>
        /// Filters a fresh copy on every read, so changes to the returned list do not touch the
        /// group.
        /// </summary>
        public List<MainMenuItem> MenuItems => this.OfType<MainMenuItem>().ToList();

        /// <summary>
        /// Matches case-insensitively through ToLower and returns null when nothing matches; a null
        /// id, or an item with a null ID checked before a match, throws NullReferenceException.
        /// </summary>
        public MainMenuItem Get (string id)
        {
            return MenuItems.FirstOrDefault(a => a.ID.ToLower() == id.ToLower());
        }

        #region PropertyChanged:

        event PropertyChangedEventHandler mPropertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { mPropertyChanged += value; }
            remove { mPropertyChanged -= value; }
        }
        protected void OnPropertyChanged(string propertyName)
        {
            if (mPropertyChanged != null) mPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    public class MainMenuSection : INotifyPropertyChanged
    {
        private MenuMode mMemuMode;

        public string Description { get; set; }
        public MenuMode MenuMode
        {
            get { return mMemuMode; }
            set
            {
                if (mMemuMode != value)
                {
                    mMemuMode = value;
                    OnPropertyChanged("MenuMode");
                }
            }
        }

        #region PropertyChanged:

        event PropertyChangedEventHandler mPropertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { mPropertyChanged += value; }
            remove { mPropertyChanged -= value; }
        }
        protected void OnPropertyChanged(string propertyName)
        {
            if (mPropertyChanged != null) mPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }

    public class UserSelectableItem : INotifyPropertyChanged
    {
        private bool mIsSelected;

        /// <summary>
        /// Notifies only on an actual change, so setting IsSelected to its current value raises
        /// nothing.
        /// </summary>
        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        #region PropertyChanged:

        event PropertyChangedEventHandler mPropertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { mPropertyChanged += value; }
            remove { mPropertyChanged -= value; }
        }
        protected void OnPropertyChanged(string propertyName)
        {
            if (mPropertyChanged != null) mPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
