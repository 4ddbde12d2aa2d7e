/*
 * Job analysis report. The header adds the job, sub-job, business line, product line and the
 * chosen document and detail options to the common analytic filters. A single extra location fills
 * _RPTTMPAnalisiCommesse by calling ANAAnalisiCommesse with every selection field. The analysis
 * type sent is 3 when movement detail is on and 0 otherwise. The business-line and product-line
 * subclasses reuse this header but build their own location list.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Definizioni di stampa per le analisi delle commesse.
	/// </summary>
	public class AnalisiCommesseEngine : AnalisiAnaliticaEngine
	{
		#region Construction methods

		/// <summary>
		/// Costruttore di default
		/// </summary>
		/// <param name="itemName"></param>
		protected AnalisiCommesseEngine(string itemName) : base(itemName)
		{ }

		/// <summary>
		/// This hides the parent Entity with a typed view of the same mEntity. For an entity of
		/// another type the as cast returns null, and the members read below would throw.
		/// </summary>
		protected AnalisiCommesseEntity Entity
		{
			get{ return this.mEntity as AnalisiCommesseEntity;}
		}

		#endregion

		#region Overriders

		/// <summary>
		/// The lines follow a fixed order: the common lines from AnalisiAnaliticaEngine, then the
		/// text filters that are not blank, then one fixed line for each document flag or detail
		/// flag that is true.
		/// </summary>
		protected override List<EstroAF.TextItem> GetHeaderSelection()
		{
			List<EstroAF.TextItem> result = base.GetHeaderSelection();

			if (!string.IsNullOrWhiteSpace( Entity.Commessa))
				result.Add(new EstroAF.TextItem("Commessa: {0}", -1, Entity.Commessa));

			if (!string.IsNullOrWhiteSpace( Entity.Sottocommessa))
				result.Add(new EstroAF.TextItem("Sottocommessa: {0}", -1, Entity.Sottocommessa));

			if (!string.IsNullOrWhiteSpace( Entity.LineaBusiness))
                result.Add(new EstroAF.TextItem("Linea Business: {0}", -1, Entity.LineaBusiness));

			if (!string.IsNullOrWhiteSpace( Entity.LineaProdotto))
                result.Add(new EstroAF.TextItem("Linea Prodotto: {0}", -1, Entity.LineaProdotto));

			if (Entity.ConsideraDefinitivi)
                result.Add(new EstroAF.TextItem("Documenti Definitivi"));

			if (Entity.ConsideraProvvisori)
                result.Add(new EstroAF.TextItem("Documenti Provvisori"));

			if (Entity.ConsideraIncerti)
                result.Add(new EstroAF.TextItem("Documenti Incerti"));

			if (Entity.DettaglioSottocommesse)
                result.Add(new EstroAF.TextItem("Dettaglio per Sottocommesse"));

			if (Entity.DettaglioMovimenti)
                result.Add(new EstroAF.TextItem("Dettaglio per Movimenti"));

			return result;
		}

		protected override List<Location> GetLocations(EstroAF.DataParameters parameters)
		{
			// The base locations are kept and this one is appended. The line subclasses override
			// this method without calling it, so they never get this location.
			List<Location> result = base.GetLocations(parameters);

			result.Add(new EstroAF.Engines.Location
			{
				ReportTable = "_RPTTMPAnalisiCommesse",
				FillReportTable = delegate()
				{
					EstroAF.DataDB objDataDB = EstroAF.DataDBFactory.DBCreate();
					EstroAF.DataParameters par = new EstroAF.DataParameters();

					// Movement detail picks analysis type 3, otherwise 0 is sent. For example,
					// with DettaglioMovimenti true the procedure gets 3 together with
					// Entity.IdMovimento below.
					if (Entity.DettaglioMovimenti)
						par.Add(new EstroAF.DataParameter("@TipoAnalisi", EstroAF.DataType.Int, 3));
					else
						par.Add(new EstroAF.DataParameter("@TipoAnalisi", EstroAF.DataType.Int, 0));

					par.Add(new EstroAF.DataParameter("@Definitivi", EstroAF.DataType.Boolean, Entity.ConsideraDefinitivi));
					par.Add(new EstroAF.DataParameter("@Provvisori", EstroAF.DataType.Boolean, Entity.ConsideraProvvisori));
					par.Add(new EstroAF.DataParameter("@Incerti", EstroAF.DataType.Boolean, Entity.ConsideraIncerti));
					par.Add(new EstroAF.DataParameter("@CommesseChiuse", EstroAF.DataType.Boolean, Entity.ConsideraCommesseChiuse));
					// Every string filter is passed even when blank, unlike the header, which
					// skips blank values.
					par.Add(new EstroAF.DataParameter("@Causale", EstroAF.DataType.String, Entity.CausaleAnalitica));
					par.Add(new EstroAF.DataParameter("@Commessa", EstroAF.DataType.String, Entity.Commessa));
					par.Add(new EstroAF.DataParameter("@Sottocommessa", EstroAF.DataType.String, Entity.Sottocommessa));
					par.Add(new EstroAF.DataParameter("@StatoCommessa", EstroAF.DataType.String, Entity.CodStatoCommessa));
					par.Add(new EstroAF.DataParameter("@LineaBusiness", EstroAF.DataType.String, Entity.LineaBusiness));
					par.Add(new EstroAF.DataParameter("@LineaProdotto", EstroAF.DataType.String, Entity.LineaProdotto));

					par.Add(new EstroAF.DataParameter("@DataRegDal", EstroAF.DataType.Date, Entity.DallaDataRegistrazione));
					par.Add(new EstroAF.DataParameter("@DataRegAl", EstroAF.DataType.Date, Entity.AllaDataRegistrazione));
					par.Add(new EstroAF.DataParameter("@DataCompDal", EstroAF.DataType.Date, Entity.DallaDataCompetenza));
					par.Add(new EstroAF.DataParameter("@DataCompAl", EstroAF.DataType.Date, Entity.AllaDataCompetenza));
					par.Add(new EstroAF.DataParameter("@CodContoDal", EstroAF.DataType.String, Entity.DalContoAnalitico));
					par.Add(new EstroAF.DataParameter("@CodContoAl", EstroAF.DataType.String, Entity.AlContoAnalitico));
					// Only this engine sends the entity's movement id; the two line engines send
					// 0.
					par.Add(new EstroAF.DataParameter("@IdMovimento", EstroAF.DataType.Int, Entity.IdMovimento));
					// ItemName and UserName from the module parameters end the list, as in the
					// other fill procedures of these engines.
					par.Add(parameters.FindByName("ItemName"));
					par.Add(parameters.FindByName("UserName"));

					objDataDB.ExecuteStoredProc("ANAAnalisiCommesse", par);
				}
			});

			return result;
		}

		#endregion
	}
}
