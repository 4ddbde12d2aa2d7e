/*
 * Keeps the entity's deviation figure current for linked cost-centre movements. The inherited
 * manager's load, total-change and row-delete handling runs first, then CalcolaScostamento is
 * called on the entity after a load, after each TotMovimento change and after a row is deleted.
 */
using Pellarex.Analitica;
using Pellarex.Enum;

using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class MovimentiCentriDiCostoCollegatiManager : MovimentiCentriDiCostoManager
	{
		public MovimentiCentriDiCostoCollegatiManager()
		{
		}

		public MovimentiCentriDiCostoCollegatiEntity Entity
		{
		    get { return mEntity as MovimentiCentriDiCostoCollegatiEntity; }
		}


		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			Entity.CalcolaScostamento();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case nameof(Entity.TotMovimento):
					Entity.CalcolaScostamento();
					break;
			}
		}

		protected override void RigheMovimentoAnalitico_AfterDelete(AfterDeleteArg arg)
		{
			base.RigheMovimentoAnalitico_AfterDelete(arg);

			Entity.CalcolaScostamento();
		}
	}
}
