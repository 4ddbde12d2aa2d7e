/*
 * Serialized wrapper around a single AgentState value named State, with no logic of its own.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    #region SystemAgentEDI

    [DataContract]
	public class SystemAgentEDI: EntityDataInfoBase
	{

		#region Fields

		[DataMember]
		public AgentState State { get; set; }

		#endregion
	}

	#endregion
}
