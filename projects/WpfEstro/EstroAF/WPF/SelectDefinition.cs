/*
 * Describes a selection column over an integer database type whose bound property the constructor
 * fixes as "IsSelected". It has a Mode, and its validation rejects any ControlDescriptor.
 */
using System;

namespace Pellarex.EstroAF.WPF
{
    public class SelectDefinition : EstroAF.Core.AbstractDefinition
    {
        public SelectDefinition() : base()
        {
            mProperty = "IsSelected";
        }
        public SelectDefinitionMode Mode { get; set; }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsSupported(Type columnType)
        {
            return DBHelper.GetDbColumnType(columnType) == DataType.Int;
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsValid()
        {
            // No CheckCommonProperty call comes before this check; without a descriptor the method
            // returns true.
            if (!string.IsNullOrWhiteSpace(ControlDescriptorName))
            {
                throw new Exception(new TextItem("Non è possibile usare l'attributo ControlDescriptor la colonna di tipo SelectDefinition", 1).Text);
            }
            return true;
        }
    }
}
