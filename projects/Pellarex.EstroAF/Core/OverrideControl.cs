/*
 * Pairs a property name with the override action to apply to that control.
 */
namespace Pellarex.EstroAF.Core
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class OverrideControl
    { 
		[DataMember]
        public string Property { get; set; }

		[DataMember]
        public ControlOverrideAction Action { get; set; }
    }
}
