/*
 * Describes a string column filled by choosing a file, with settings for the dialog type and for
 * whether the full path is shown; its validation always returns true.
 */
using System;

namespace Pellarex.EstroAF.WPF
{
    public class SelectFileDefinition : EstroAF.Core.AbstractDefinition
    {
        public SelectFileDefinition()
        {

        }
        public bool ShowFullPath { get; set; }
        public DialogType DialogType { get; set; }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsSupported(Type columnType)
        {
            return DBHelper.GetDbColumnType(columnType) == DataType.String;
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsValid()
        {
            return true;
        }
    }
}
