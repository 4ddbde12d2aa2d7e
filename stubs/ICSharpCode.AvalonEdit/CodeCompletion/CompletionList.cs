// Stand-in for ICSharpCode.AvalonEdit.CodeCompletion.CompletionList (AvalonEdit, not served by any
// package registry): a list box of completion entries.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    public class CompletionList : ListBox
    {
        readonly ObservableCollection<ICompletionData> mData = new ObservableCollection<ICompletionData>();

        public CompletionList()
        {
            ItemsSource = mData;
            DisplayMemberPath = "Content";
        }

        public IList<ICompletionData> CompletionData
        {
            get { return mData; }
        }

        /// <summary>Raised when the selected entry is to be inserted.</summary>
        public event EventHandler InsertionRequested;

        public void RequestInsertion(EventArgs e)
        {
            if (SelectedItem == null && mData.Count > 0)
                SelectedIndex = 0;
            InsertionRequested?.Invoke(this, e);
        }
    }
}
