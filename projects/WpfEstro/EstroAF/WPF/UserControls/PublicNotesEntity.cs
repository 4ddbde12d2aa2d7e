/*
 * Bindable model that holds the popup's top margin. It raises changing and changed notifications
 * only when the value actually changes.
 */
using System.Windows;

namespace Pellarex.EstroAF.WPF.UserControls
{
    public class PublicNotesEntity : AbstractBindableEntity
    {
        private Thickness mFirstRowHeight;
        public Thickness FirstRowHeight
        {
            get
            {
                return mFirstRowHeight;
            }
            set
            {
                // Assigning a value equal to the current one raises no notifications.
                if (mFirstRowHeight != value)
                {
                    this.RaiseNotifyPropertyChanging("FirstRowHeight");
                    mFirstRowHeight = value;
                    this.RaiseNotifyPropertyChanged("FirstRowHeight");
                }
            }
        }
    }
}
