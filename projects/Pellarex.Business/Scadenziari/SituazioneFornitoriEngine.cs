/*
 * Specialises a shared situation-report engine. Read sets defaults after the base has run.
 * GetLocations adds the Sintetica parameter before the base builds its locations. GetFormulas and
 * GetHeaderSelection add formulas and header lines from the same entity. Which formulas are added
 * depends on whether DataValutazioneImporti holds a date.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Scadenziari
{
	public class SituazioneFornitoriEngine : ScadenziariCommonEngine
	{
		protected SituazioneFornitoriEngine(String itemName)
			: base(itemName)
		{
		}

		/// <summary>
		/// The shared mEntity is cast with as, so this is null if mEntity holds another type; every
		/// member below dereferences it.
		/// </summary>
		protected SituazioneFornitoriEntity Entity
		{
			get { return mEntity as SituazioneFornitoriEntity; }
		}

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);

			// The default end date is derived from the application date in the user context, not
			// from the system clock.
			Entity.RateAperteFinoAl = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);

			// Without this license, OrdinaContoAnagrafico keeps whatever value base.Read left.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
			{
				Entity.OrdinaContoAnagrafico = true;
			}//if
			return Entity;
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters param = base.GetFormulas();

			// Ordinamento is added only when a valuation date is set. Its value is a field
			// reference: DataScadenza for Rate analysis and Partita for any other analysis type.
			if (!DBHelper.IsNullDate(Entity.DataValutazioneImporti))
			{
				if (Entity.TipoAnalisi == TipoAnalisiSituazione.Rate)
				{
					param.Add(new DataParameter("Ordinamento", DataType.Boolean, "{_RPTTMPEstratto.DataScadenza}"));
				}
				else
				{
					param.Add(new DataParameter("Ordinamento", DataType.Boolean, "{_RPTTMPEstratto.Partita}"));
				}//if
			}//if

			// This test is the opposite of the one above, so exactly one group of formulas is
			// added. A null valuation date gives SoloAperte and NoSaldoProgressivo but no
			// Ordinamento.
			if (DBHelper.IsNullDate(Entity.DataValutazioneImporti))
			{
				param.Add(new DataParameter("SoloAperte", DataType.Boolean, (Entity.TipologiaScadenze == TipoScadenze.SoloAperte)));
				param.Add(new DataParameter("NoSaldoProgressivo", DataType.Boolean, Entity.NoSaldoProgressivo));
			}//if
			return param;
		}

		protected override List<Location> GetLocations(DataParameters parameters)
		{
			// Sintetica is added before calling the base so that the locations the base builds see
			// it in the shared parameters.
			parameters.Add(new DataParameter("Sintetica", DataType.Boolean, (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)));
			return base.GetLocations(parameters);
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> list = base.GetHeaderSelection();

			FormatInfo format = CurrentUserContext.Data(UserContext.Current);

			//tipo analisi
			if (Entity.TipoAnalisi == TipoAnalisiSituazione.Partite)
			{
				list.Add(new TextItem("Elaborazione per Partita", -1));
			}
			else
			{
				list.Add(new TextItem("Elaborazione per Rata", -1));
			}

			if (Entity.TipologiaScadenze == TipoScadenze.SoloAperte)
			{
				list.Add(new TextItem("Solo Scadenze Aperte", -1));

				if (!DBHelper.IsNullDate(Entity.RateAperteFinoAl))
				{
					list.Add(new TextItem("Situazione Al {0}", -1, Entity.RateAperteFinoAl.ToString(format)));
				}//if
			}
			else
			{
				list.Add(new TextItem("Tutte le Scadenze", -1));

				// The range is printed only when both ends are set; a single date prints nothing.
				if (!DBHelper.IsNullDate(Entity.RateAperteDal) && !DBHelper.IsNullDate(Entity.RateAperteFinoAl))
				{
					list.Add(new TextItem("Dal {0} Al {1}", -1, Entity.RateAperteDal.ToString(format), Entity.RateAperteFinoAl.ToString(format)));
				}//if
			}

			return list;
		}
	}
}
