// Stand-in for the selection service of ICSharpCode.WpfDesign.Designer (ICSharpCode WpfDesigner,
// not served by any package registry): the items selected on the design panel.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ICSharpCode.WpfDesign.Designer.Services
{
    public class SelectionService : INotifyPropertyChanged
    {
        private IList<DesignItem> mSelectedItems = new List<DesignItem>();

        public event PropertyChangedEventHandler PropertyChanged;

        public IList<DesignItem> SelectedItems
        {
            get { return mSelectedItems; }
        }

        /// <summary>
        /// Replaces the selection; null items are left out.
        /// </summary>
        public void SetSelectedComponents(IEnumerable<DesignItem> items)
        {
            mSelectedItems = (items ?? Enumerable.Empty<DesignItem>()).Where(a => a != null).ToList();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedItems)));
        }
    }
}
