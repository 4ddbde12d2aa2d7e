/*
 * Serializable bundle of lists sent back together as one data contract. No constructor creates the
 * lists, so any of them can be null on a new instance.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract()]
    public class ClientCacheResult
    {
        [DataMember()]
        public List<AreaInfo> AreaInfos { get; set; }

        [DataMember()]
        public List<MenuItemConfig> MenuItems { get; set; }

        /// <summary>
        /// ModalItems has the same element type as MenuItems but is kept as a separate list.
        /// </summary>
        [DataMember()]
        public List<MenuItemConfig> ModalItems { get; set; }

        [DataMember()]
        public List<MenuItemTimeout> MenuItemTimeouts { get; set; }

        [DataMember()]
        public List<CodeConfig> CodeConfigs { get; set; }

        [DataMember()]
        public List<UserGridDefinitions> CodeUserGridDefinitions { get; set; }
    }
}
