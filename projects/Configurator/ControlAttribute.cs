/*
 * Marks a control as normal or required; EnumMember serializes both values.
 */
using System.Runtime.Serialization;

namespace Configurator
{
    public enum ControlAttribute
    {
        [EnumMember]
        Normal = 0,
        [EnumMember]
        Required = 1
    }
}
