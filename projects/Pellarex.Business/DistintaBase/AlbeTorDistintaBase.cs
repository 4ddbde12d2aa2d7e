/*
 * Turns lookups into calls on the factory's GetEntityDataInfo. Each extension method packs its
 * arguments into one of two forms: a DataParameters set of named, typed values, or a
 * DistintaBaseInfoParamEntity. It passes that with a fixed entity name string and returns whatever
 * the factory yields. The methods share no state and need no call order. Overloads of one loader
 * differ only in which keys carry caller values and which carry defaults.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
	/// <summary>
	/// Extension loaders on EDIAbstractFactoryBase. Each one builds a parameter set and asks
	/// GetEntityDataInfo for the entity by its registered name string, so that string and the
	/// parameter keys must match what the factory expects.
	/// </summary>
	public static class AlbeTorDistintaBase
	{
		/// <summary>
		/// Sends the code as a String under Distinta and the revision as an Int under IdRevisione.
		/// No default is filled in, so both values come straight from the caller.
		/// </summary>
		public static LegamiDistintaBaseResult GetLegamiDistintaBaseResult(this EDIAbstractFactoryBase instance, string codiceDistinta, int idRevisione)
		{
            var parameters = new DataParameters()
			{
				{ new DataParameter("Distinta", DataType.String, codiceDistinta)},
                { new DataParameter("IdRevisione", DataType.Int, idRevisione)}
			};
			return instance.GetEntityDataInfo<LegamiDistintaBaseResult>("LegamiDistintaBaseResult", parameters);
		}



		// GetRigaLegameDistintaBaseResult
		public static RigaLegameDistintaBaseResult GetRigaLegameDistintaBaseResult(this EDIAbstractFactoryBase instance, TipoRigaLegameDistintaBase tipoFiglio, string codiceFiglio)
		{
			// All three overloads always send the same four keys. Keys a caller does not supply
			// are sent as 0 or an empty string, not left out.
			var parameters = new DataParameters()
			{
				{ new DataParameter("TipoFiglio", DataType.Int, tipoFiglio)},
				{ new DataParameter("Figlio", DataType.String, codiceFiglio)},
				{ new DataParameter("IdRevisioneSL", DataType.Int, 0)},
				{ new DataParameter("IdDistintaSL", DataType.Int, 0)}

			};

			return instance.GetEntityDataInfo<RigaLegameDistintaBaseResult>("RigaLegameDistintaBaseResult", parameters);
		}

		/// <summary>
		/// Looks a line up by numeric id instead of by code, so Figlio is sent as an empty string
		/// and IdRevisioneSL as 0. The tipoFiglio enum value is passed as is and tagged
		/// DataType.Int, as in the other two overloads.
		/// </summary>
		public static RigaLegameDistintaBaseResult GetRigaLegameDistintaBaseResult(this EDIAbstractFactoryBase instance, TipoRigaLegameDistintaBase tipoFiglio, int idDistintaSL)
		{
			var parameters = new DataParameters()
			{
				{ new DataParameter("TipoFiglio", DataType.Int, tipoFiglio)},
				{ new DataParameter("Figlio", DataType.String, "")},
				{ new DataParameter("IdDistintaSL", DataType.Int, idDistintaSL)},
				{ new DataParameter("IdRevisioneSL", DataType.Int, 0)}
			};

			return instance.GetEntityDataInfo<RigaLegameDistintaBaseResult>("RigaLegameDistintaBaseResult", parameters);
		}

		/// <summary>
		/// Sends the same key set as the code-only overload, except that IdRevisioneSL carries the
		/// caller's value. For example, calling this with idRevisioneSL 0 produces exactly the
		/// parameters of the two-argument code overload.
		/// </summary>
		public static RigaLegameDistintaBaseResult GetRigaLegameDistintaBaseResult(this EDIAbstractFactoryBase instance, TipoRigaLegameDistintaBase tipoFiglio, string codiceFiglio, int idRevisioneSL)
		{
			var parameters = new DataParameters()
			{
				{ new DataParameter("TipoFiglio", DataType.Int, tipoFiglio)},
				{ new DataParameter("Figlio", DataType.String, codiceFiglio)},
				{ new DataParameter("IdRevisioneSL", DataType.Int, idRevisioneSL)},
				{ new DataParameter("IdDistintaSL", DataType.Int, 0)}
			};

			return instance.GetEntityDataInfo<RigaLegameDistintaBaseResult>("RigaLegameDistintaBaseResult", parameters);
		}



		// GetRigaFaseDistintaBaseResult
		public static RigaFaseDistintaBaseResult GetRigaFaseDistintaBaseResult(this EDIAbstractFactoryBase instance, TipoFaseProduzione tipoFase, string codiceFase)
		{
			// TipoFase goes as an Int from the enum value and Fase as a String. The no-argument
			// overload shares the entity name but sends neither key.
			var parameters = new DataParameters()
			{
				{ new DataParameter("TipoFase", DataType.Int, tipoFase)},
				{ new DataParameter("Fase", DataType.String, codiceFase)}
			};

			return instance.GetEntityDataInfo<RigaFaseDistintaBaseResult>("RigaFaseDistintaBaseResult", parameters);
		}
		public static RigaFaseDistintaBaseResult GetRigaFaseDistintaBaseResult(this EDIAbstractFactoryBase instance)
		{
			// An empty parameter set, so no phase type or code is passed to the loader.
			var parameters = new DataParameters();

			return instance.GetEntityDataInfo<RigaFaseDistintaBaseResult>("RigaFaseDistintaBaseResult", parameters);
		}




		// DistintaBaseInfo
		// GetRevisioneDistintaBase
		public static DistintaBaseInfo GetRevisioneDistintaBase(this EDIAbstractFactoryBase instance, string codDistinta)
		{
			// All three overloads fill the same four fields. Fields the caller does not supply get
			// IdRevisione 0, an empty deposit and DBHelper.NullDateValue as the date.
			var parameter = new DistintaBaseInfoParamEntity
			{
				Distinta = codDistinta,
				IdRevisione = 0,
				DataCalcolo = DBHelper.NullDateValue,
				DepositoRicalcoloValoreUnitario = ""
			};

			// Unlike the DataParameters loaders, this passes a typed DistintaBaseInfoParamEntity,
			// so the values travel as properties of one object rather than as named, typed keys.
			return instance.GetEntityDataInfo<DistintaBaseInfo>("DistintaBaseInfo", parameter);
		}

		/// <summary>
		/// This is the only overload that lets the caller set the deposit and the date. IdRevisione
		/// stays 0 here, just as in the code-only overload.
		/// </summary>
		public static DistintaBaseInfo GetRevisioneDistintaBase(this EDIAbstractFactoryBase instance, string codDistinta, string depositoRicalcoloValoreUnitario, System.DateTime dataCalcolo)
		{
			var parameter = new DistintaBaseInfoParamEntity
			{
				Distinta = codDistinta,
				IdRevisione = 0,
				DepositoRicalcoloValoreUnitario = depositoRicalcoloValoreUnitario,
				DataCalcolo = dataCalcolo
			};

			return instance.GetEntityDataInfo<DistintaBaseInfo>("DistintaBaseInfo", parameter);
		}

		/// <summary>
		/// Calling this with idRevisione 0 builds the same parameter entity as the code-only
		/// overload: an empty deposit and DBHelper.NullDateValue.
		/// </summary>
		public static DistintaBaseInfo GetRevisioneDistintaBase(this EDIAbstractFactoryBase instance, string codDistinta, int idRevisione)
		{
			var parameter = new DistintaBaseInfoParamEntity
			{
				Distinta = codDistinta,
				IdRevisione = idRevisione,
				DepositoRicalcoloValoreUnitario = "",
				DataCalcolo = DBHelper.NullDateValue
			};

			return instance.GetEntityDataInfo<DistintaBaseInfo>("DistintaBaseInfo", parameter);
		}



		// ParametriEsplosioneDistintaBase
		public static ParametriEsplosioneDistintaBase GetParametriEsplosioneDistintaBase(this EDIAbstractFactoryBase instance, string codice, TipoFamigliaDocumento tipoFamiglia)
		{
			// These key names carry a leading @, unlike every other loader in this class, so the
			// prefix is part of the names the factory must match. The tipoFamiglia enum value is
			// tagged DataType.Int.
			var parameters = new DataParameters()
			{
				{ new DataParameter("@CodProprieta", DataType.String, codice)},
				{ new DataParameter("@Famiglia", DataType.Int, tipoFamiglia)}
			};

			return instance.GetEntityDataInfo<ParametriEsplosioneDistintaBase>("ParametriEsplosioneDistintaBase", parameters);
		}
	}
}
