/*
 * Graphic combo descriptor; everything comes from the enum descriptor base, typed to
 * GraphicComboItem items.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del GraphicComboControl
    /// </summary>    
    public class GraphicComboControlDescriptor : EnumControlDescriptorBase<GraphicComboItem>
    {
        public GraphicComboControlDescriptor()
        {
        }
    }
}
