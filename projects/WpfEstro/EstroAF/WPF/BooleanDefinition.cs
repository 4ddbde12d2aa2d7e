/*
 * Describes a column bound to a boolean database type; validation adds nothing to the shared
 * checks and returns true once they pass.
 */
using System;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class BooleanDefinition : EstroAF.Core.AbstractDefinition
    {
        public BooleanDefinition()
        {
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsSupported(Type columnType)
        {
            return DBHelper.GetDbColumnType(columnType) == DataType.Boolean;
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsValid()
        {
            this.CheckCommonProperty();
            return true;
        }
    }
}
