/*
 * Drives the filter form of the job-order analyses. OnInit sets the analytic-account view and
 * gives the Sottocommessa lookup a filter on the chosen Commessa. On load, and each time Commessa
 * changes, the sub-order control is locked while no job order is set. A change of job order also
 * replaces the sub-order with that order's default, which is read through the inherited
 * mServerCommand.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class AnalisiCommesseManager : AnalisiAnaliticaManager
	{
        #region Descrittori

        public CodeControlDescriptor Sottocommessa { get; protected set; }

        #endregion

		#region Entita		
        public AnalisiCommesseEntity Entity { get { return mEntity as AnalisiCommesseEntity; } }		
		#endregion

		#region Membri di UIManagerBase
		
		/// <summary>
		/// base.OnInit creates mServerCommand and the analytic mask, which are needed before the
		/// view is set here and before OnDataChanged_Commessa reads AlbeTor.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			CodContoAnalitico.ViewName = AnalisiAnaliticaViews.PianoContiAnaliticoSottCom;
			
			Sottocommessa.ViewName = AnalisiAnaliticaViews.SottoCommesse;
			Sottocommessa.BrowserFilter = new Action<BrowserFilterArg>(Sottocommessa_BrowserFilter);
		}

		/// <summary>
		/// ConsideraDefinitivi is forced to true on every load, whatever value the entity arrived
		/// with.
		/// </summary>
		protected override void OnDataLoaded()
		{
		    AnalisiCommesseEntity entity = (AnalisiCommesseEntity)Entity;
			Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(entity.Commessa);
            //Include per default i documenti definitivi
            entity.ConsideraDefinitivi = true;
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case AnalisiCommessaNames.Commessa:
					OnDataChanged_Commessa();
					break;
			}
		}
		
		#endregion

		#region DataChanged

		/// <summary>
		/// With a job order, its SottoCommessaDefault is copied, or an empty string if it has none.
		/// With no job order, the sub-order is cleared. Either way, any sub-order picked earlier is
		/// overwritten.
		/// </summary>
		private void OnDataChanged_Commessa()
		{
            Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                {
                    Entity.Sottocommessa = commessa.SottoCommessaDefault;
                }
                else
                {
                    Entity.Sottocommessa = string.Empty;
                }
            }
            else
            {
                Entity.Sottocommessa = string.Empty;
            }
		}

		#endregion

		#region Browser

		/// <summary>
		/// Shows only rows of ANAMatriceCommesse whose CodCommessa equals the current Commessa. The
		/// value is read each time the lookup opens.
		/// </summary>
		private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter(SottoCommessaNames.CodCommessa, SottoCommessaNames.CodCommessa, "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
		}

		#endregion
	}
}
