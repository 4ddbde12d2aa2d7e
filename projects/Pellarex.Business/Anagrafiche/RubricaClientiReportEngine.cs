/*
 * Turns the address-book report into a customer address book. In summary mode it keeps only
 * records flagged as customers. It may add a formula flag that depends on the electronic-invoicing
 * option, and it names the chosen customer, area and customer category in the header. Every
 * override builds on the results of the base address-book engine.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;

namespace Pellarex.Anagrafiche
{
	public class RubricaClientiReportEngine : RubricheReportEngine
	{
		protected RubricaClientiReportEngine(string itemName) : base(itemName) { }

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			// The value returned by base.Read is discarded, and mEntity itself is returned.
			base.Read(param);
			return mEntity;
		}

		protected RubricaClientiReportEntity Entity => mEntity as RubricaClientiReportEntity;

		protected override DataParameters GetRecordSelections()
		{
			DataParameters pars = base.GetRecordSelections();
			// The Cliente = 1 filter on STDAnagrafiche is added only in summary mode. Otherwise
			// only the base filters apply.
			if (Entity.RubricaSintetica)
			{
				pars.Add(new DataParameter("Cliente", "Cliente", "STDAnagrafiche", DataType.Int, Operator.Equal, 1));
			}
			return pars;
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters formulas = base.GetFormulas();

			// The flag is added unless NoDatiFatturazioneEl is true and RubricaSintetica is false.
			// For example, true and true adds it, and true and false does not.
			if (!Entity.NoDatiFatturazioneEl || Entity.RubricaSintetica)
			{
				formulas.Add(new DataParameter("@NoDestinatarioNoPEC", DataType.Boolean, true));
			}

			return formulas;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> headerSelection = base.GetHeaderSelection();
			// Zero means that no customer was chosen, so no lookup is made. Otherwise the
			// customer's RagioneSociale is fetched for the header.
			if (Entity.IdAnagrafica != 0)
			{
				var anag = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
				headerSelection.Add(new TextItem("Cliente: {0}", -1, anag.RagioneSociale));
			}
			if (!string.IsNullOrWhiteSpace(Entity.Area))
			{
				headerSelection.Add(new TextItem("Area: {0}", -1, Entity.Area));
			}
			if (!string.IsNullOrWhiteSpace(Entity.CategoriaCliente))
			{
				headerSelection.Add(new TextItem("Cat. Cli: {0}", -1, Entity.CategoriaCliente));
			}
			return headerSelection;
		}

		/// <summary>
		/// The empty body runs no checks and does not call the base CheckEntity.
		/// </summary>
		protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
		{
		}
	}
}
