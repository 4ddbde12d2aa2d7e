/*
 * Returns the menu item list for the parent choice in Tree.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    [DataContract]
    public class ChooseParentInTreeResult: ResultEntity
    {
        [DataMember]
        public ObservableList<MenuItemConfig> Tree { get; set; }
    }
}
