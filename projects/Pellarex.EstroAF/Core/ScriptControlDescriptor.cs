/*
 * Pairs a control's name with its ControlType. The lowercased LName is derived from Name and is
 * null when Name is null.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
	[DataContract]
	public class ScriptControlDescriptor
	{
		[DataMember]
		public string Name { get; set; }

		[EstroJsonIgnore]
		public string LName => Name?.ToLower();

		[DataMember]
		public ControlType ControlType { get; set; }
	}
}
