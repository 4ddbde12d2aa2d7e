/*
 * Supplies the entity data for a production progress reason: the reported entity type is always
 * CausaleAvanzamento, and the instance is read with a single query on PRDCausaliFeedBack filtered
 * by the reason code.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Produzione
{
	/// <summary>
	/// Summary description for CausaleAvanzamentoDataInfoProvider.
	/// </summary>
	public class CausaleAvanzamentoDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(CausaleAvanzamento);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			var s = new StringBuilder();

            // Leggo le proprietà dalla causale dell'avanzamento di produzione
			s.Append("SELECT * FROM PRDCausaliFeedBack WHERE CodCausale = @Causale");

			// The @Causale value is taken from the inherited Parameters collection, so it must be
			// present there when the entity is built.
			return DataDBFactory.DBCreate().ExecuteRead<CausaleAvanzamento>(s.ToString(), Parameters);
		}

    }
}
