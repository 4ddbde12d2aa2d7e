using System.Data;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// 這是 SearchDataDialog 及 SearchDataSimpleDialog 的客製化結果
    /// </summary>
    public class DataListViewCustomizationResult
    {
        /// <summary>
        /// 查詢結果的 SQL 指令
        /// </summary>
        public string Sql { get; set; }
        /// <summary>
        /// 表示查詢的結果是在 Sql 和 TableName / PrimaryKey 之間做選擇，請製作 View 或 HardParameter
        /// </summary>
        public bool UseSimpleMode { get; set; }
        /// <summary>
        /// 目標表格名稱
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 目標表格用來檢索的某一個數值欄位，通常是 PK
        /// </summary>
        public string PrimaryKey { get; set; }
        /// <summary>
        /// 使用者選擇的欄位。如果用Sql指令，呼叫見使用時的舊欄位是dr["代號"]，用SimpleMode則是dr["TableName_欄位"]
        /// </summary>
        public List<AbstractDefinition> SelectedColumns { get; set; } = new List<AbstractDefinition>();
        /// <summary>
        /// 資料
        /// </summary>
        public DataTable Data { get; set; }
        /// <summary>
        /// 表示使用者在客製化後，還要回去刪除 HardParameter
        /// </summary>
        public bool DeleteAdvancedSql { get; set; }
    }
}
