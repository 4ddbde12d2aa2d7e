/*
 * Drives the filter form of the cost-centre analyses. OnInit points the analytic account,
 * sub-centre and ledger-account controls at their views and attaches browser filters that read the
 * current entity. When CentroDiCosto changes, SottocentroDiCosto is locked or unlocked and
 * refilled from the centre's default, which is fetched through mServerCommand. When Provvisori
 * changes, the ConsideraChiusureParziali checklist option is enabled or forced off. The browser
 * filters are built each time a lookup opens, so they always use the values the entity holds at
 * that moment.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Analitica
{
	public class AnalisiCentriDiCostoManager : AnalisiAnaliticaManager
	{
		#region Descrittori

		public CodeControlDescriptor SottocentroDiCosto { get; protected set; }

		public CodeControlDescriptor CodContoContabile { get; protected set; }

		#endregion

		#region Entita
		/// <summary>
		/// The `as` cast yields null when the loaded entity is of another type, and every handler
		/// below then fails on first access.
		/// </summary>
		public AnalisiCentriDiCostoEntity Entity { get { return mEntity as AnalisiCentriDiCostoEntity; } }		
		#endregion

		#region Membri di UIManagerBase
				
		/// <summary>
		/// Running base.OnInit first creates mServerCommand and sets the analytic mask. The lines
		/// below then replace the view and attach the filter.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			CodContoAnalitico.ViewName = AnalisiAnaliticaViews.PianoContiAnaliticoSottCDC;
			CodContoAnalitico.BrowserFilter = new Action<BrowserFilterArg>(CodContoAnalitico_BrowserFilter);

			SottocentroDiCosto.ViewName = AnalisiAnaliticaViews.SottoCentriDiCosto;
			SottocentroDiCosto.BrowserFilter = new Action<BrowserFilterArg>(SottocentroDiCosto_BrowserFilter);

			CodContoContabile.ViewName = AnalisiAnaliticaViews.PianoDeiContiSoloSottoconti;
			CodContoContabile.Mask = CurrentUserContext.MaskConto(UserContext.Current);

			CodContoContabile.BrowserStart = UIUtility.BrowserStartPDC;
		}

		/// <summary>
		/// A centre made only of spaces counts as empty, so the sub-centre stays locked until a
		/// real code is entered.
		/// </summary>
		protected override void OnDataLoaded()
		{
            AnalisiCentriDiCostoEntity entity = (AnalisiCentriDiCostoEntity)Entity;
            SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(entity.CentroDiCosto);
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case AnalisiCentriDiCostoNames.CentroDiCosto:
					OnDataChanged_CentroDiCosto();
					break;
                // ConsideraChiusureParziali is editable only while Provvisori is true. Unticking
                // Provvisori also resets it to false, so a value the user can no longer change is
                // never left set.
                case AnalisiCentriDiCostoNames.Provvisori:
                    if (Entity.Provvisori)
                    {
                        AltriFiltri.ReadonlyValues.Remove(AnalisiCentriDiCostoNames.ConsideraChiusureParziali);
                    }
                    else
                    {
                        AltriFiltri.ReadonlyValues.Add(AnalisiCentriDiCostoNames.ConsideraChiusureParziali);
                        Entity.ConsideraChiusureParziali = false;
                    }
                    break; 
			}
		}

		#endregion

		#region DataChanged

		/// <summary>
		/// Every change of the centre replaces the sub-centre. With a code, the centre is read
		/// through AlbeTor and its SottoCentroDefault is copied, or an empty string if it has none.
		/// With no code, the sub-centre is cleared, so one from another centre can never stay
		/// selected.
		/// </summary>
		private void OnDataChanged_CentroDiCosto()
		{            
			SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCosto);
            
            if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
            {
                CentroDiCosto centroCosto = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CentroDiCosto);
                if (!string.IsNullOrWhiteSpace(centroCosto.SottoCentroDefault))
                {
                    Entity.SottocentroDiCosto = centroCosto.SottoCentroDefault;
                }
                else
                {
                    Entity.SottocentroDiCosto = string.Empty;
                }
            }
            else
            {
                Entity.SottocentroDiCosto = string.Empty;
            }
		}

		#endregion

		#region Browser

		/// <summary>
		/// Limits the sub-centre lookup to rows of ANAMatriceCentriCosto whose CodCdc equals the
		/// centre currently on the entity.
		/// </summary>
		private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter(SottoCdcNames.CodCdc, SottoCdcNames.CodCdc, "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentroDiCosto));
		}

		/// <summary>
		/// Without date-validity management no filter is added, and every analytic account is
		/// listed.
		/// </summary>
		private void CodContoAnalitico_BrowserFilter(BrowserFilterArg arg)
		{
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The pattern joins the two parameters below by name with OR. Both test the same
                // FineValidita column, so an account passes if it ends on or after the application
                // date or has no end date. An account that ended before that date is hidden.
                arg.Filters.ForceWherePattern = string.Format("({0} OR {1})", PdcaNames.DataFineValidita, PdcaNames.FineValiditaNulla);

                DataParameter paramDataFine = new DataParameter(PdcaNames.DataFineValidita, PdcaNames.FineValidita, "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione);
                arg.Filters.Add(paramDataFine);

                DataParameter paramDataFineNulla = new DataParameter(PdcaNames.FineValiditaNulla, PdcaNames.FineValidita, "ANAPianoConti", DataType.Date, Operator.Equal, null);
                arg.Filters.Add(paramDataFineNulla);
            }
		}

		#endregion
	
	}
}
