/*
 * A report engine for effects that, in Read, fills its entity with starting values: the month
 * containing the application date, payment type 4 with its looked-up description, totals by due
 * date, and risk valuation at month end for all effects. GetHeaderSelection turns the entity's
 * filters into header text lines. GetFormulas adds report parameters. GetLocations registers the
 * temporary table that the COGSituazioneEffetti stored procedure fills. These three overrides only
 * read the entity and do not change it.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
	public class SituazioneEffettiEngine : InvioMailBaseReportEngine
	{
        private const short RICEVUTA_BANCARIA = 4;

		#region Constructors
		protected SituazioneEffettiEngine(string itemName) : base(itemName)
		{
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Casts the base class's mEntity with as, so this is null when that object is not a
		/// SituazioneEffettiEntity.
		/// </summary>
		protected SituazioneEffettiEntity Entity
		{
			get { return mEntity as SituazioneEffettiEntity; }
		}
		#endregion Properties

		#region Read
		/// <summary>
		/// The base Read runs first and the defaults are set after it, so each field set here
		/// overrides anything base.Read put there.
		/// </summary>
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);

			// Both ends come from the same application date, so the range is one whole calendar
			// month.
			Entity.DataInizio = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
            Entity.DataFine = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);

			Entity.TipologiePagamento = RICEVUTA_BANCARIA;
			Entity.DescrizioneTipologiaPagamento = AlbeTorCommon.GetTipologiaPagamento(base.AlbeTor, RICEVUTA_BANCARIA).Descrizione;
            Entity.StampaTotaliScadenza = true;

			Entity.ValutaRischio = true;
			// The valuation date is the same month end as DataFine.
			Entity.DataValutazione = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
		
			Entity.ListaEffetti = ListaStatoEffetti.Tutti;

			return Entity;
		}
		#endregion Read

		#region GetHeaderSelection

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> headerSelection = new List<TextItem>();
			FormatInfo aFormat = CurrentUserContext.Data(UserContext.Current);
			// Any value other than Sintetica gives the Dettagliata label.
			if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
				headerSelection.Add(new TextItem(@"Sintetica"));
			else
				headerSelection.Add(new TextItem(@"Dettagliata"));

            // The range is printed only when neither date is null.
            if (!(DBHelper.IsNullDate(Entity.DataInizio) || DBHelper.IsNullDate(Entity.DataFine)))				
                headerSelection.Add(new TextItem(@"Dal {0} Al {1} ", Entity.DataInizio.ToString(aFormat), Entity.DataFine.ToString(aFormat)));
            if (Entity.TipologiePagamento != 0)
                headerSelection.Add(new TextItem(@"Tipologia Pagamento: {0} ", Entity.DescrizioneTipologiaPagamento));

            // Any other ConsideraEffetti value adds no line.
            switch (Entity.ConsideraEffetti)
			{
                case EffettidaEmettere.NonHaCreatoDistinta:
            		headerSelection.Add(new TextItem(@"NON Assegnati Distinta "));
					break;
				case EffettidaEmettere.HaCreatoDistinta:
					headerSelection.Add(new TextItem(@"Assegnati Distinta "));
					break;
			}

			if (Entity.IdAnagrafica != 0)
				headerSelection.Add(new TextItem(@"Cliente: {0}",Entity.RagioneSociale));

			if (Entity.BancheDitta != 0)
				headerSelection.Add(new TextItem(@"Banca di Presentazione: {0}",Entity.DescrizioneBanca));
			
			// Risk valuation gets a line with its date, or a plain line when the date is null;
			// when ValutaRischio is false nothing is added.
			if (Entity.ValutaRischio && ! DBHelper.IsNullDate(Entity.DataValutazione))
				headerSelection.Add(new TextItem(@"Valutazione Rischio al: {0} ",Entity.DataValutazione.ToString(aFormat)));
			else if (Entity.ValutaRischio)
				headerSelection.Add(new TextItem(@"Valutazione Rischio "));

			return headerSelection;
		}
        #endregion GetHeaderSelection

		#region GetFormulas

		protected override DataParameters GetFormulas()
		{
			var result = base.GetFormulas(); 

            result.Add(new DataParameter("DataElaborazione", DataType.Date, UserContext.Current.DataApplicazione));
			// SoloImporti and StTotaliScadenza are sent only for the summary layout; SoloImporti
			// is the inverse of StampaNrEffetti.
			if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
			{
				result.Add(new DataParameter("SoloImporti", DataType.Boolean, !Entity.StampaNrEffetti));
				result.Add(new DataParameter("StTotaliScadenza", DataType.Boolean, Entity.StampaTotaliScadenza));
			}

			return result;
		}

		#endregion GetFormulas

		#region GetLocations

		protected override List<Location> GetLocations(DataParameters parameters)
		{
			var locations = base.GetLocations(parameters);

			#region Locations

			// FillReportTable is a deferred lambda, so the stored procedure runs only when the
			// report invokes it, with the contents parameters has at that time.
			locations.Add(new Location
				{
					ReportTable = @"_RPTTMPEstratto",
					FillReportTable = () => EstroAF.DataDBFactory.DBCreate().ExecuteStoredProc(@"COGSituazioneEffetti", parameters)
				});
			
			#endregion Locations

			return locations;
		}
		#endregion GetLocations

		
	}
}
