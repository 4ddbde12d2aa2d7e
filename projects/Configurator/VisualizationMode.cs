/*
 * Lists three layout modes with fixed numeric values, each tagged with EnumMember.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace Configurator
{
    public enum VisualizationMode
    {
        [EnumMember]
        Wrap = 0,
        [EnumMember]
        Stack = 1,
        [EnumMember]
        Grid = 2
    }
}
