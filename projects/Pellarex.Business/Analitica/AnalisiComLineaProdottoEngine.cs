/*
 * Job analysis by product line. It inherits the header of AnalisiCommesseEngine but replaces its
 * report locations with a single one. That location fills _RPTTMPAnalisiCommesse through
 * ANAAnalisiCommesse with analysis type 2, using the parent's parameter list and order, but with
 * the type fixed and a movement id of 0.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Definizioni di stampa per le analisi delle commesse.
	/// </summary>
	public class AnalisiComLineaProdottoEngine : AnalisiCommesseEngine
	{
		#region Construction methods

		/// <summary>
		/// Costruttore di default
		/// </summary>
		/// <param name="itemName"></param>
		protected AnalisiComLineaProdottoEngine(string itemName) : base(itemName)
		{ }

		protected AnalisiComLineaProdottoEntity Entity
		{
			get{ return this.mEntity as AnalisiComLineaProdottoEntity;}
		}
		#endregion

		#region Overriders

		protected override List<Location> GetLocations(EstroAF.DataParameters parameters)
		{
			// Without a base.GetLocations call, this list holds only this location. The parent's
			// location, and any location added higher in the chain, are left out.
			return new List<Location>{ new EstroAF.Engines.Location
				{
					ReportTable = "_RPTTMPAnalisiCommesse",
					FillReportTable = delegate()
					{
						EstroAF.DataDB objDataDB = EstroAF.DataDBFactory.DBCreate();
						EstroAF.DataParameters par = new EstroAF.DataParameters();

						// Analysis type 2 marks the product-line grouping: the business-line
						// engine sends 1, and AnalisiCommesseEngine sends 0 or 3.
						par.Add(new EstroAF.DataParameter("@TipoAnalisi", EstroAF.DataType.Int, 2));
						par.Add(new EstroAF.DataParameter("@Definitivi", EstroAF.DataType.Boolean, Entity.ConsideraDefinitivi));
						par.Add(new EstroAF.DataParameter("@Provvisori", EstroAF.DataType.Boolean, Entity.ConsideraProvvisori));
						par.Add(new EstroAF.DataParameter("@Incerti", EstroAF.DataType.Boolean, Entity.ConsideraIncerti));
						par.Add(new EstroAF.DataParameter("@CommesseChiuse", EstroAF.DataType.Boolean, Entity.ConsideraCommesseChiuse));
						par.Add(new EstroAF.DataParameter("@Causale", EstroAF.DataType.String, Entity.CausaleAnalitica));
						par.Add(new EstroAF.DataParameter("@Commessa", EstroAF.DataType.String, Entity.Commessa));
						par.Add(new EstroAF.DataParameter("@Sottocommessa", EstroAF.DataType.String, Entity.Sottocommessa));
						par.Add(new EstroAF.DataParameter("@StatoCommessa", EstroAF.DataType.String, Entity.CodStatoCommessa));
						par.Add(new EstroAF.DataParameter("@LineaBusiness", EstroAF.DataType.String, Entity.LineaBusiness));
						par.Add(new EstroAF.DataParameter("@LineaProdotto", EstroAF.DataType.String, Entity.LineaProdotto));

						// The date filters are passed unchecked. Unset dates reach the procedure
						// in whatever form the entity holds them.
						par.Add(new EstroAF.DataParameter("@DataRegDal", EstroAF.DataType.Date, Entity.DallaDataRegistrazione));
						par.Add(new EstroAF.DataParameter("@DataRegAl", EstroAF.DataType.Date, Entity.AllaDataRegistrazione));
						par.Add(new EstroAF.DataParameter("@DataCompDal", EstroAF.DataType.Date, Entity.DallaDataCompetenza));
						par.Add(new EstroAF.DataParameter("@DataCompAl", EstroAF.DataType.Date, Entity.AllaDataCompetenza));
						par.Add(new EstroAF.DataParameter("@CodContoDal", EstroAF.DataType.String, Entity.DalContoAnalitico));
						par.Add(new EstroAF.DataParameter("@CodContoAl", EstroAF.DataType.String, Entity.AlContoAnalitico));
						// This is always 0 here, instead of the entity's movement id that the
						// parent engine sends.
						par.Add(new EstroAF.DataParameter("@IdMovimento", EstroAF.DataType.Int, 0));
						// ItemName and UserName are resolved from the module parameters by name
						// each time the delegate runs.
						par.Add(parameters.FindByName("ItemName"));
						par.Add(parameters.FindByName("UserName"));

						objDataDB.ExecuteStoredProc("ANAAnalisiCommesse", par);
					}
				}
			};
		}

		#endregion
	}
}
