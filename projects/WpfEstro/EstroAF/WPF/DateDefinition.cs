/*
 * Describes a column bound to a date database type; its Init override selects the "Data" format
 * name.
 */
using System;

namespace Pellarex.EstroAF.WPF
{
    public class DateDefinition : EstroAF.Core.AbstractNumericDefinition
    {
        public DateDefinition()
        {
        }
        protected override void Init()
        {
            FormatInfoName = "Data";
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsSupported(Type columnType)
        {
            return DBHelper.GetDbColumnType(columnType) == DataType.Date;
        }
    }
}
