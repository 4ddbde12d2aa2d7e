/*
 * Offers menu folders as candidate parents: the configurator menu tree for the current user is
 * read and every item that is not a folder is dropped, so only folders can be chosen.
 */
namespace Configurator
{
    using System.Collections.Generic;
    using System.Linq;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Engines;

    public class ChooseParentInTreeEngine : ModalEngineBase
    {
        private ChooseParentInTreeEngine(string itemName) : base(itemName) { }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            ChooseParentInTreeEntity entity = base.Read(param) as ChooseParentInTreeEntity;
            entity.Tree = new ObservableList<MenuItemConfig>(this.Read());
            return entity;
        }

        /// <summary>
        /// Returns a new filtered list on each call; the caller wraps it in an ObservableList.
        /// </summary>
        protected List<MenuItemConfig> Read()
        {
            return ConfigEngine.ConfiguratorReadMenuTree(UserContext.Current.User, true)
                .Where(item => item.IsFolder)
                .ToList();
        }
    }
}
