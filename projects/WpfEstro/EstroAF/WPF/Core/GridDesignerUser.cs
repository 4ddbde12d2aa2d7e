/*
 * A bindable row for the grid designer's user list, holding a user name and a checked flag. Each
 * setter raises PropertyChanged only when the new value differs, so assigning an equal value stays
 * silent.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    internal class GridDesignerUser : AbstractBindableEntity
    {
        private bool mIsChecked;
        private string mUserName;
        public bool IsChecked
        {
            get { return mIsChecked; }
            set
            {
                if (mIsChecked != value)
                {
                    mIsChecked = value;
                    RaiseNotifyPropertyChanged("IsChecked");
                }
            }
        }
        public string UserName
        {
            get { return mUserName; }
            set
            {
                if (mUserName != value)
                {
                    mUserName = value;
                    RaiseNotifyPropertyChanged("UserName");
                }
            }
        }
    }
}
