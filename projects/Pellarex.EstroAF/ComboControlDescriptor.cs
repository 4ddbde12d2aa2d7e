/*
 * Combo box descriptor with all behaviour inherited from the enum descriptor base over ComboItem.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del ComboBoxControl
    /// </summary>    
    public class ComboControlDescriptor : EnumControlDescriptorBase<ComboItem>
    {
        public ComboControlDescriptor()
        {
        }
    }

}
