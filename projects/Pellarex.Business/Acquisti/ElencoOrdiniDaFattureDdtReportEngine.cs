/*
 * Report engine that fills the _RPTPASElencoOrdiniDaFattureDDT table by running the stored
 * procedure PASConfrontaOrdiniDaFattureDDT over an article-code range. CheckEntity rejects a start
 * date later than the end date. GetFormulas passes the company's quantity precision. GetLocations
 * turns the article range into @ArticoloDa and @ArticoloA, adds them to the shared parameter
 * collection, and registers a location whose fill action runs the procedure with that collection.
 * GetHeaderSelection describes the article range, RagioneSociale and the dates.
 */
using System.Collections.Generic;

using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Acquisti
{
	/// <summary>
	/// Report Engine per la stampa degli ordini da evadere
	/// </summary>
	/// <creation date="03/11/2006"></creation>
	public class ElencoOrdiniDaFattureDdtReportEngine : CategorieArticoliRptEngine
	{
		// constructors
		protected ElencoOrdiniDaFattureDdtReportEngine(string itemName) : base(itemName) { }

		// protected properties
        protected ElencoOrdiniDaFattureDdtReportEntity Entity
		{
			get
			{
				return this.mEntity as ElencoOrdiniDaFattureDdtReportEntity;
			}
		}

		// protected methods
		protected override List<TextItem> GetHeaderSelection()
		{
			// get super items
			List<TextItem> items = base.GetHeaderSelection();
				
			// add articolo da
			if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
			{
				items.Add(new TextItem("Da Articolo: " + Entity.ArticoloDa, -1));
			}

			// add articolo a
			if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
			{
				items.Add(new TextItem("A Articolo: " + Entity.ArticoloA, -1));
			}
				
			// add ragionesociale
			if(Entity.RagioneSociale != "0")
			{
				// The string "0" means no company was chosen. Any other value, including an empty
				// string, adds a line.
				items.Add(new TextItem("Ragione Sociale: " + Entity.RagioneSociale, -1));
			}

			// add date da
			if (!DBHelper.IsNullDate(Entity.DaDataDocumento))
			{
				// A date line appears only when DBHelper.IsNullDate reports the date as set, so an
				// open-ended range shows just one bound.
				items.Add(new TextItem("Da Data: " + Entity.DaDataDocumento.ToShortDateString(), -1));
			}
				
			// add date a
			if (!DBHelper.IsNullDate(Entity.ADataDocumento))
			{
				items.Add(new TextItem("A Data: " + Entity.ADataDocumento.ToShortDateString(), -1));
			}

			// save
			return items;		
		}

        protected override DataParameters GetFormulas()
        {
            // The company parameters are read first so that their PrecisioneQuantita can be passed
            // to the report as the integer formula @PrecisioneQta.
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);

            // get super formulas 
            DataParameters parameters = base.GetFormulas();
            
            parameters.Add(new DataParameter("@PrecisioneQta", DataType.Int, parametriAzienda.PrecisioneQuantita));
            return parameters;

        }

		// overrides
		protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
		{
			base.CheckEntity (entity, messageList);

			// check date
			if (!DBHelper.IsNullDate(Entity.DaDataDocumento) && 
				!DBHelper.IsNullDate(Entity.ADataDocumento) && 
				Entity.DaDataDocumento > Entity.ADataDocumento )
			{
				// The error is raised only when both dates are set and the start is later than the
				// end. Equal dates pass, and so does a range with only one date set.
				messageList.Add(new MessageItem("La data di Fine non può essere precedente a quella di Inizio", -1, MessageType.Error));
			}
		}
		protected override List<Location> GetLocations(DataParameters parameters)
		{
			// calculation if codes are numeric or alfanumeric with length
			List<Location> locations = base.GetLocations(parameters);
			// CodBetween gets the article range, the declared length of ArticoloDa, the flag true,
			// and the MAGAnagraficaArticoli.CodArt column. Its result is read at positions 0 and
			// 1, so it must hold at least two entries.
			var locationArticoli = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(
				Entity.ArticoloDa, 
				Entity.ArticoloA, 
				Entity.GetStringLenFromAttribute("ArticoloDa"), 
				true, 
				"MAGAnagraficaArticoli",
                "CodArt");
			// The bounds are added to the collection passed in by the caller, which is the same
			// object the stored procedure later receives.
			parameters.Add(new DataParameter("@ArticoloDa",DataType.String, locationArticoli[0]));
			parameters.Add(new DataParameter("@ArticoloA", DataType.String, locationArticoli[1]));
		
			locations.Add(
				new Location
					{
						ReportTable = "_RPTPASElencoOrdiniDaFattureDDT",
						FillReportTable = () =>
                            {
                                // The lambda captures parameters and runs only when the location
                                // is filled, not here. Whatever the collection holds at that
                                // moment is passed to the procedure.
                                DataDBFactory.DBCreate().ExecuteStoredProc("PASConfrontaOrdiniDaFattureDDT", parameters);
                            }
					}
				);
			
			// save
			return locations;
		}
	}
}
