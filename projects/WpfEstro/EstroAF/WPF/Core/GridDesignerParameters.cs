using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Settings passed to the grid designer dialog, with no logic of its own. RemoveColumnDelegate
    /// takes a string, the column definitions and a callback for a bool result, so removal may
    /// finish later. UserGridDefinitions is keyed by string, and UserList feeds the user choice
    /// list.
    /// </summary>
    internal class GridDesignerParameters
    {
        /// <summary>
        /// Tham chiếu tới design của grid
        /// </summary>
        public GridAdorner Adorner { get; set; }
        /// <summary>
        /// Tham chiếu tới đối tượng cấu hình
        /// </summary>
        public string CustomizationOwner { get; set; }
        /// <summary>
        /// Cho phép xóa design
        /// </summary>
        public bool CanDelete { get; set; }
        /// <summary>
        /// Đóng form
        /// </summary>
        public Action CloseCallback { get; set; }
        /// <summary>
        /// Cho phép thay đổi cách hiển thị form chi tiết trong hay màn hình con
        /// </summary>
        public bool CanChangeOpenDetailInModalWindow { get; set; }
        /// <summary>
        /// Danh sách thông tin user thay đổi layout
        /// </summary>
        public Dictionary<string, UserGridDefinitions> UserGridDefinitions { get; set; }
        /// <summary>
        /// Danh sách các user có thông tin lưới
        /// </summary>
        public List<GridDesignerUser> UserList { get; set; }
        /// <summary>
        /// Cho phép thay mặt user thay đổi lưới
        /// </summary>
        public bool DisableSaveForOtherUser { get; set; }
        /// <summary>
        /// Cho phép sửa đổi sql
        /// </summary>
        public bool EnableAdvancedSql { get; set; }
        /// <summary>
        /// Chỉ sử dụng trong SDK
        /// </summary>
        public bool IsFromSDK { get; set; }
        /// <summary>
        /// Hàm Xoa cột
        /// </summary>
        public Action<string, List<AbstractDefinition>, Action<bool>> RemoveColumnDelegate { get; set; }
        /// <summary>
        /// Sử dụng giao diện đơn giản
        /// </summary>
        public bool UseSimpleMode { get; set; }
        /// <summary>
        /// Hiện các field không được hiển thị ở hiện tại
        /// </summary>
        public bool ShowNotIncluded { get; set; }
    }
}
