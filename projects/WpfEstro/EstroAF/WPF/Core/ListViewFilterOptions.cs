using System.ComponentModel;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Filter bar state of a list: whether the filter row and its operator panel are shown. The list
    /// listens to PropertyChanged to show or hide them, so it is raised only on a real change.
    /// </summary>
    public class ListViewFilterOptions : INotifyPropertyChanged
    {
        private bool mShowFilters;
        private bool mShowFilterOperators;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Filter row visible
        /// </summary>
        public bool ShowFilters
        {
            get { return mShowFilters; }
            set
            {
                if (mShowFilters != value)
                {
                    mShowFilters = value;
                    OnPropertyChanged(nameof(ShowFilters));
                }
            }
        }

        /// <summary>
        /// Operator panel of the filter row visible
        /// </summary>
        public bool ShowFilterOperators
        {
            get { return mShowFilterOperators; }
            set
            {
                if (mShowFilterOperators != value)
                {
                    mShowFilterOperators = value;
                    OnPropertyChanged(nameof(ShowFilterOperators));
                }
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
