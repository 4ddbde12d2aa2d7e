/*
 * After the base card update saves a model, stamps the application date on all articles of that
 * model, unless the model was deleted.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Magazzino
{
	public class ModelliEngine : CardEngineBase
	{

		#region Constructors

		protected ModelliEngine(string item) : base(item)
		{
		}

		#endregion

		#region Properties

		protected ModelliEntity Entity
		{
			// The cast throws InvalidCastException if the base entity is not a ModelliEntity.
			get { return (ModelliEntity) mBusinessEntity; }
		}

		#endregion

		#region Business logic

		protected override void Update(DataDB db)
		{
			base.Update(db);

			if (Entity.EntityState != CardEntityState.Deleted)
			{
				AggiornaUltimaModificaArticoli();
			}
		}

		private void AggiornaUltimaModificaArticoli()
		{
			// Uses a new connection from the factory, not the db passed to Update.
			DataDB db = DataDBFactory.DBCreate();
			DataParameters p = new DataParameters();
			StringBuilder sb = new StringBuilder();

			p = new DataParameters();
			p.Add(new DataParameter("@Codice", DataType.String, Entity.Modello));
			// .Date drops the time part, so only the day is stored.
			p.Add(new DataParameter("@DataApp", DataType.Date, UserContext.Current.DataApplicazione.Date));

			sb.Append("UPDATE MAGAnagraficaArticoli ");
			sb.Append("SET UltimaModifica = @DataApp ");
			sb.Append("WHERE CodModello = @Codice ");

			db.ExecuteCommand(sb.ToString(), p);
		}

		#endregion
	}
}
