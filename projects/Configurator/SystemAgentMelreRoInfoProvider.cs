/*
 * Reports whether the system agent is active, as a SystemAgentEDI whose State is Active or
 * NotActive according to IsAgentActive.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Configurator
{
	/// <summary>SystemAgentEDI Entity data info provider</summary>
	public class SystemAgentMelreRoInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(SystemAgentEDI);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string ediName)
		{
			var result = this.Create<SystemAgentEDI>();
			if (IsAgentActive())
			{
				result.State = AgentState.Active;
			}
			else
			{
				result.State = AgentState.NotActive;
			}

			return result;
		}

	}
}
