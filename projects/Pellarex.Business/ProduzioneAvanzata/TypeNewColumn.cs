/*
 * Describes a custom Gantt column. ColumnName keys GanttInteropt's field map, DataType picks a
 * Text, Number or Date field, and a null ColumnValue is not written.
 */
namespace Pellarex.ProduzioneAvanzata
{
    using Pellarex.EstroAF;

    public class TypeNewColumn
    {
        public TypeNewColumn(string columnName, string columnHeader, DataType dataType)
        {
            this.ColumnName = columnName;
            this.ColumnHeader = columnHeader;
            this.DataType = dataType;
        }

        public string ColumnName { get; set; }

        public string ColumnHeader { get; set; }

        public object ColumnValue { get; set; }

        public DataType DataType { get; set; }
    }
}
