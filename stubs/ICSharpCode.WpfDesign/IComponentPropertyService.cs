// Stand-in for ICSharpCode.WpfDesign.IComponentPropertyService (ICSharpCode WpfDesigner, not served
// by any package registry): the service that tells the property grid which properties and events
// of the selected items it shows.
using System.Collections.Generic;
using System.ComponentModel;

namespace ICSharpCode.WpfDesign
{
    public interface IComponentPropertyService
    {
        IEnumerable<MemberDescriptor> GetAvailableProperties(DesignItem designItem);

        IEnumerable<MemberDescriptor> GetAvailableEvents(DesignItem designItem);

        /// <summary>
        /// The properties that every item of a multi-selection has.
        /// </summary>
        IEnumerable<MemberDescriptor> GetCommonAvailableProperties(IEnumerable<DesignItem> designItems);
    }
}
