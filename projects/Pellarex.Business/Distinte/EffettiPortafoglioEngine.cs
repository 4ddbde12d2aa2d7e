/*
 * Report engines for the Effetti records, built on InvioMailBaseReportEngine.
 * EffettiPortafoglioEngine supplies the shared parts: default filters, header text for the active
 * filters, and record filters on the payment-type flag and on the effect state.
 * PortafoglioEffettiEngine and ScadenzarioEffettiEngine each call the base override first and then
 * append their own filters, formulas and data location. Both fill the _RPTTMPEstratto table
 * through the COGEffettiPortafoglio stored procedure. They differ in the Effetti parameter they
 * pass, the EffettiPortafoglio formula and which StatoEffetto values they keep.
 */
using System;
using System.Collections.Generic;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Distinte
{
	public class EffettiPortafoglioEngine : InvioMailBaseReportEngine
	{
		private const Int16 RICEVUTA_BANCARIA = 4;

		protected EffettiPortafoglioEngine(String itemName) : base(itemName)
		{ }

		/// <summary>
		/// Casts the shared mEntity with as, so it yields null when the entity is of another type;
		/// each subclass declares its own Entity typed to its own entity class.
		/// </summary>
		protected EffettiPortafoglioEntity Entity { get { return mEntity as EffettiPortafoglioEntity; } }

		/// <summary>
		/// Runs base.Read first and then overwrites the filters with defaults; the value base.Read
		/// returns is ignored and the typed entity is returned instead.
		/// </summary>
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);

			// The due-date range defaults to the whole month of the application date, from its
			// first to its last day.
			this.Entity.DataScadenzaDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
			this.Entity.DataScadenzaA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);

			// Zero is the neutral value for client and bank: GetHeaderSelection prints no client
			// or bank line for it.
			this.Entity.IdAnagrafica = 0;
			this.Entity.BancheDitta = 0;
			this.Entity.StatoEffettiEmessi = StatoEffettiEmessi.Tutti;
			this.Entity.StampaTotaliScadenza = true;

			return Entity;
		}

		/// <summary>
		/// Starts from an empty list rather than the base header and adds one line per active
		/// filter, formatting dates with the current user's FormatInfo.
		/// </summary>
		protected override List<TextItem> GetHeaderSelection()
		{
			var list = new List<TextItem>();
			FormatInfo format = UserContext.Current.Data();
			// Due dates are shown only as a full range. Emission dates also cover an open start or
			// an open end, and nothing is shown when both are null.
			if (!this.Entity.DataScadenzaDa.IsNullDate() && !this.Entity.DataScadenzaA.IsNullDate())
				list.Add(new TextItem("Scadenti Dal {0} Al {1} ", -1, this.Entity.DataScadenzaDa.ToString(format), this.Entity.DataScadenzaA.ToString(format)));

			if (!this.Entity.DataEmissioneDa.IsNullDate() && !this.Entity.DataEmissioneA.IsNullDate())
				list.Add(new TextItem("Emessi Dal {0} Al {1} ", -1, this.Entity.DataEmissioneDa.ToString(format), this.Entity.DataEmissioneA.ToString(format)));

			if (!this.Entity.DataEmissioneDa.IsNullDate() && this.Entity.DataEmissioneA.IsNullDate())
				list.Add(new TextItem("Emessi Dal {0} ", -1, this.Entity.DataEmissioneDa.ToString(format)));

			if (this.Entity.DataEmissioneDa.IsNullDate() && !this.Entity.DataEmissioneA.IsNullDate())
				list.Add(new TextItem("Emessi Fino al {0} ", -1, this.Entity.DataEmissioneA.ToString(format)));

			if (this.Entity.TipologiePagamento != 0)
				list.Add(new TextItem("Tipologia Pagamento: {0} ", -1, this.Entity.DescrizioneTipologiaPagamento));

			if (this.Entity.IdAnagrafica != 0)
				list.Add(new TextItem("Cliente: {0}", -1, this.Entity.RagioneSociale));

			if (this.Entity.BancheDitta != 0)
				list.Add(new TextItem("Banca di Presentazione: {0}", -1, this.Entity.DescrizioneBanca));

			// A state outside the four listed cases adds no line.
			switch (this.Entity.StatoEffettiEmessi)
			{
				case StatoEffettiEmessi.Tutti:
					list.Add(new TextItem("Stato Effetti: Tutti", -1));
					break;

				case StatoEffettiEmessi.Insoluti:
					list.Add(new TextItem("Stato Effetti: Insoluti", -1));
					break;

				case StatoEffettiEmessi.Pagati:
					list.Add(new TextItem("Stato Effetti: Pagati", -1));
					break;

				case StatoEffettiEmessi.SenzaEsito:
					list.Add(new TextItem("Stato Effetti: Senza Esito", -1));
					break;
			}

			return list;
		}

		/// <summary>
		/// Keeps only rows whose STDTipologiePagamento.Effetto flag is true, then narrows by state;
		/// Tutti adds no state condition.
		/// </summary>
		protected override DataParameters GetRecordSelections()
		{
			DataParameters dataParams = base.GetRecordSelections();

			dataParams.Add(new DataParameter("Effetto", "Effetto", "STDTipologiePagamento", DataType.Boolean, Operator.Equal, true));

			switch (this.Entity.StatoEffettiEmessi)
			{
				case StatoEffettiEmessi.Insoluti:
					dataParams.Add(new DataParameter("StatoInsoluto", "StatoEffetto", "_RPTTMPEstratto", DataType.Int, Operator.Equal, StatoEffettiEmessi.Insoluti));
					break;

				case StatoEffettiEmessi.Pagati:
					dataParams.Add(new DataParameter("StatoPagato", "StatoEffetto", "_RPTTMPEstratto", DataType.Int, Operator.Equal, StatoEffettiEmessi.Pagati));
					break;

				// Senza Esito is expressed as two NotEqual conditions that exclude both the unpaid
				// and the paid states.
				case StatoEffettiEmessi.SenzaEsito:
					dataParams.Add(new DataParameter("StatoInsoluto", "StatoEffetto", "_RPTTMPEstratto", DataType.Int, Operator.NotEqual, StatoEffettiEmessi.Insoluti));
					dataParams.Add(new DataParameter("StatoPagato", "StatoEffetto", "_RPTTMPEstratto", DataType.Int, Operator.NotEqual, StatoEffettiEmessi.Pagati));
					break;
			}


			return dataParams;
		}

		/// <summary>
		/// Pass-through overrides that the subclasses extend.
		/// </summary>
		protected override DataParameters GetFormulas()
		{
			return base.GetFormulas();
		}

		protected override List<Location> GetLocations(DataParameters parameters)
		{
			return base.GetLocations(parameters);
		}
	}

	/// <summary>
	/// Portfolio variant: keeps only rows with a nonzero StatoEffetto and sets the
	/// EffettiPortafoglio formula to true.
	/// </summary>
	public class PortafoglioEffettiEngine : EffettiPortafoglioEngine

	{
		protected PortafoglioEffettiEngine(String itemName) : base(itemName)
		{ }

		protected PortafoglioEffettiEntity Entity { get { return mEntity as PortafoglioEffettiEntity; } }

		protected override DataParameters GetRecordSelections()
		{
			DataParameters dataParams = base.GetRecordSelections();

			// Appended after the base filters, so it is added alongside any state condition chosen
			// through StatoEffettiEmessi.
			dataParams.Add(new DataParameter("StatoEffetto", "StatoEffetto", "_RPTTMPEstratto", DataType.Int, Operator.NotEqual, 0));

			return dataParams;
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters dataParam = base.GetFormulas();
			dataParam.Add(new DataParameter("EffettiPortafoglio", DataType.Boolean, true));

			return dataParam;
		}

		/// <summary>
		/// Adds Effetti false and ConsideraEffetti 0 to the caller's parameters collection, which
		/// the lambda captures. The stored procedure runs only when FillReportTable is invoked, and
		/// it then sees every parameter in that collection at that moment.
		/// </summary>
		protected override List<Location> GetLocations(DataParameters parameters)
		{
			List<Location> locations = base.GetLocations(parameters);
			parameters.Add(new DataParameter("Effetti", DataType.Boolean, false));
			parameters.Add(new DataParameter("ConsideraEffetti", DataType.Int, 0));

			locations.Add(new Location
			{
				ReportTable = "_RPTTMPEstratto",
				FillReportTable = () => DataDBFactory.DBCreate().ExecuteStoredProc("COGEffettiPortafoglio", parameters)
			});
			return locations;
		}
	}

	/// <summary>
	/// Schedule variant: by default it shows only effects already issued, and it calls the same
	/// stored procedure with Effetti true.
	/// </summary>
	public class ScadenzarioEffettiEngine : EffettiPortafoglioEngine
	{
		protected ScadenzarioEffettiEngine(String itemName) : base(itemName)
		{ }

		protected ScadenziarioEffettiEntity Entity { get { return mEntity as ScadenziarioEffettiEntity; } }

		/// <summary>
		/// After the base defaults, sets ConsideraEffetti to None and selects issued effects only
		/// (Emesso true, DaEmettere false).
		/// </summary>
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);
			this.Entity.ConsideraEffetti = EffettidaEmettere.None;
			this.Entity.Emesso = true;
			this.Entity.DaEmettere = false;

			return this.Entity;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> list = base.GetHeaderSelection();

			FormatInfo format = UserContext.Current.Data();
			// None adds no line; the other two cases label assigned or unassigned effects.
			switch (this.Entity.ConsideraEffetti)
			{
				case EffettidaEmettere.NonHaCreatoDistinta:
					list.Add(new TextItem("NON Assegnati Distinta ", -1));
					break;
				case EffettidaEmettere.HaCreatoDistinta:
					list.Add(new TextItem("Assegnati Distinta ", -1));
					break;
			}

			// Issued only, the default from Read, adds no line.
			if (this.Entity.Emesso && this.Entity.DaEmettere)
				list.Add(new TextItem("Effetti: Da Emettere ed Emessi", -1));

			if (!this.Entity.Emesso && this.Entity.DaEmettere)
				list.Add(new TextItem("Effetti: solo da Emettere", -1));
			return list;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters dataParams = base.GetRecordSelections();

			// Emesso alone keeps StatoEffetto other than 0, and DaEmettere alone keeps
			// StatoEffetto 0. With both or neither set, no condition is added and every state
			// passes.
			if (this.Entity.Emesso && !this.Entity.DaEmettere)
			{
				dataParams.Add(new DataParameter("StatoEffetto", "StatoEffetto", "_RPTTMPEstratto", DataType.Int, Operator.NotEqual, 0));
			}
			if (!this.Entity.Emesso && this.Entity.DaEmettere)
			{
				dataParams.Add(new DataParameter("StatoEffetto", "StatoEffetto", "_RPTTMPEstratto", DataType.Int, Operator.Equal, 0));
			}

			return dataParams;
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters dataParam = base.GetFormulas();
			dataParam.Add(new DataParameter("EffettiPortafoglio", DataType.Boolean, false));

			return dataParam;
		}

		/// <summary>
		/// Unlike the portfolio variant, ConsideraEffetti is not added here; Effetti true is the
		/// only extra parameter.
		/// </summary>
		protected override List<Location> GetLocations(DataParameters parameters)
		{
			List<Location> locations = base.GetLocations(parameters);
			parameters.Add(new DataParameter("Effetti", DataType.Boolean, true));

			locations.Add(new Location
			{
				ReportTable = "_RPTTMPEstratto",
				FillReportTable = () => DataDBFactory.DBCreate().ExecuteStoredProc("COGEffettiPortafoglio", parameters)
			});
			return locations;
		}
	}
}
