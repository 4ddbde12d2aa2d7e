/*
 * Items of this type describe one piece of dynamic content: a display name, where it is placed,
 * and either an assembly-qualified type name, a UI container or a grid container. Text,
 * IsSelected, IsLoaded and IsVisible raise PropertyChanged, but only when the new value differs
 * from the stored one. The explicit IEnumItem members let generic list code read and write the
 * item through string keys, and they map those keys onto the same properties.
 */
namespace Pellarex.EstroAF.Core
{
    public class DynamicContentItem : IEnumItem, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backs Name. It is set by the constructors and by the IEnumItem "Id" and "Name" keys, and
        /// changing it never raises a notification.
        /// </summary>
        private string mName;
        private bool mIsLoaded;
        private string mText;
        private bool mIsSelected;
        /// <summary>
        /// Items start visible. Only code in the same assembly can change visibility, because the
        /// IsVisible setter is internal.
        /// </summary>
        private bool mIsVisible = true;

        public string Text
        {
            get { return mText; }
            // The inequality check means that assigning the same text twice raises at most one
            // "Text" event.
            set
            {
                if (mText != value)
                {
                    mText = value;
                    NotifyPropertyChanged("Text");
                }
            }
        }

        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }
        
        public DynamicContentItem()
        { 
        }

        /// <summary>
        /// With this overload both container properties keep their default null, so
        /// QualifiedAssemblyName is the only source of the content.
        /// </summary>
        public DynamicContentItem(string name, string qualifieldAssemblyName, DynamicContainerPlacement placement)
        {
            mName = name;
            Text = name;
            QualifiedAssemblyName = qualifieldAssemblyName;
            Placement = placement;
        }

        public DynamicContentItem(string name, UIContainer uiExtensionContainer, DynamicContainerPlacement placement)
            : this()
        {
            mName = name;
            Text = name;
            Placement = placement;
            UIExtensionContainer = uiExtensionContainer;
            // Only one of the two container properties is filled, so code using the item can tell
            // a plain container from a grid container by which one is non-null.
            UIExtensionGridContainer = null;
        }

        public DynamicContentItem(string name, UIGridContainer uiExtensionGridContainer, DynamicContainerPlacement placement)
            : this()
        {
            mName = name;
            Text = name;
            Placement = placement;
            UIExtensionContainer = null;
            UIExtensionGridContainer = uiExtensionGridContainer;
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public UIContainer UIExtensionContainer { get; set; }
        public UIGridContainer UIExtensionGridContainer { get; set; }

        public string QualifiedAssemblyName { get; set; }

        public DynamicContainerPlacement Placement { get; set; }

        public bool IsLoaded
        {
            get { return mIsLoaded; }
            set
            {
                if (mIsLoaded != value)
                {
                    mIsLoaded = value;
                    NotifyPropertyChanged("IsLoaded");
                }
            }
        }

        public bool IsVisible
        {
            get { return mIsVisible; }
            internal set
            {
                if (mIsVisible != value)
                {
                    mIsVisible = value;
                    NotifyPropertyChanged("IsVisible");
                }
            }
        }

        public bool IsDataBindingInitialized { get; set; }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Holds the subscribers added through the explicit INotifyPropertyChanged event. It is
        /// protected, so derived classes can see it, and NotifyPropertyChanged raises it.
        /// </summary>
        protected event System.ComponentModel.PropertyChangedEventHandler mPropertyChanged;

        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add { mPropertyChanged += value; }
            remove { mPropertyChanged -= value; }
        }

        #endregion

        protected void NotifyPropertyChanged(string p)
        {
            if (mPropertyChanged != null)
            {
                mPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(p));
            }
        }

        #region IEnumItem Members

        /// <summary>
        /// Both "Id" and "Name" return Name. Unknown keys return null.
        /// </summary>
        object IEnumItem.Get(string propertyName)
        {
            switch (propertyName)
            {
                case "Id":
                    return Name;
                case "Name":
                    return Name;
                case "IsSelected":
                    return IsSelected;
                case "Text":
                    return Text;
                case "IsVisible":
                    return IsVisible;
                case "Value":
                    // Exposes selection as a number: selected gives 1, not selected gives 0.
                    return IsSelected ? 1 : 0;
                case "IsReadOnly":
                    // "IsReadOnly" is derived from visibility and can only be read; Set has no
                    // case for it.
                    return !IsVisible;
            }
            return null;
        }

        /// <summary>
        /// Unknown keys and "IsReadOnly" are silently ignored. The bool and int casts throw if
        /// value is null or of another type, while "Id" and "Name" use `as`, so a non-string value
        /// gives a null Name.
        /// </summary>
        void IEnumItem.Set(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "Id":
                    Name = value as string;
                    break;
                case "Name":
                    Name = value as string;
                    break;
                case "IsSelected":
                    IsSelected = (bool)value;
                    break;
                case "Text":
                    // This writes the field directly, so a change made through this key raises no
                    // "Text" notification, unlike the Text property setter.
                    mText = (string)value;
                    break;
                case "IsVisible":
                    IsVisible = (bool)value;
                    break;
                case "Value":
                    // Any positive integer selects the item: 3 gives true, while 0 or -1 give
                    // false.
                    IsSelected = ((int)value) > 0 ? true : false;
                    break;
            }
        }
        #endregion


        /// <summary>
        /// Always 0. Searches through IEnumItem can only match on SearchName, which is Name.
        /// </summary>
        int IEnumItem.SearchValue
        {
            get { return 0; }
        }

        string IEnumItem.SearchName
        {
            get { return Name; }
        }
    }
}
