/*
 * Holds a modal dialog's state for choosing a parent node: a MenuItemConfig list named Tree and
 * the chosen item as a string. Both setters notify before and after the assignment, and only when
 * the value changes.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    [DataContract]
    public class ChooseParentInTreeEntity: AbstractModalEntity
    {
        private ObservableList<MenuItemConfig> mTree;
        [DataMember]
        public ObservableList<MenuItemConfig> Tree
        {
            get { return mTree; }
            set
            {
                if (mTree != value)
                {
                    RaiseNotifyPropertyChanging("Tree");
                    mTree = value;
                    RaiseNotifyPropertyChanged("Tree");
                }
            }
        }

        public ChooseParentInTreeEntity()
        {
            // Tree starts empty so bindings can attach before the items are loaded.
            this.Tree = new ObservableList<MenuItemConfig>();
        }

        /// <summary>
        /// SelectedItem stores text, not a reference to a MenuItemConfig.
        /// </summary>
        private string mSelectedItem;
        [DataMember]
        public string SelectedItem
        {
            get { return mSelectedItem; }
            set
            {
                if (mSelectedItem != value)
                {
                    RaiseNotifyPropertyChanging("SelectedItem");
                    mSelectedItem = value;
                    RaiseNotifyPropertyChanged("SelectedItem");
                }
            }
        }

    }
}
