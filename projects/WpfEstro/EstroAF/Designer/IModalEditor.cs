using Pellarex.EstroAF.Core;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    /// <summary>
    /// Allows CRUD agains all the Modal envolved in the form layout
    /// </summary>
    public interface IModalEditor 
    {
        List<MenuItemEntity> Read();

        ResultEntity Update(MenuItemEntity item);

        /// <summary>
        /// Opens a single modal by its item name, apart from Read and Update.
        /// </summary>
        void ShowModal(string itemName);
    }
}
