/*
 * Maps an item name to two qualified names, one read from the XMLDALQualifiedName column and one
 * from the ExcelDALQualifiedName column.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class XMLDALConfig
    {
        [ColumnAttribute("ItemName")]
        public String ItemName { get; set; }
        [ColumnAttribute("XMLDALQualifiedName")]
        public String XMLDALQualifiedName { get; set; }
        [ColumnAttribute("ExcelDALQualifiedName")]
        public String ExcelDALQualifiedName { get; set; }
    }
}
