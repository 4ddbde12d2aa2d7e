/*
 * Adds cost-centre behaviour to the analytic balance manager. OnInit points the account and
 * sub-centre lookups at their views and attaches browse filters. OnDataChanged routes edits of
 * CentroDiCosto, Infrannuale and Provvisori to their handlers. The sub-centre field stays
 * read-only while no cost centre is set, and its browser is filtered on that centre, so the two
 * fields move together. ImpostaInfrannuale is virtual, and the comparative and simple managers
 * here call it first before adjusting their own dates.
 */
namespace Pellarex.Analitica
{
	using System;
	using System.Collections.Generic;
	using System.Data.Common;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using Pellarex.EstroAF.Factories;
	using Pellarex.EstroAF.Provider;
	using Pellarex.Common;
	using Pellarex.Enum;
	
	///<summary>
	///Un manager fornisce una struttura per inserire nella UI solo la logica relativa alla UI.
	///Tutte le altre logiche dovrebbero essere inserite in  un Command o in un Factory, che viene eseguito da remoto.
	///</summary>
	public abstract class BilancioAnaliticoCdcManager: BilancioAnaliticoManager
	{
		#region Constructors

		public BilancioAnaliticoCdcManager() 
		{
		}
		
		#endregion

		public BilancioAnaliticoCdcEntity Entity
		{
			get { return mEntity as BilancioAnaliticoCdcEntity; }
		}

		public CodeControlDescriptor SottocentroDiCosto { get; protected set; }
		public ControlDescriptor DateInizio { get; protected set; }

		public override void OnInit()
		{
			base.OnInit();

			CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCDC";
			CodContoAnalitico.BrowserFilter = CodContoAnalitico_BrowserFilter;
			
			SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
			SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;

            // These two register types are hidden from the document type choices for this balance.
            TipoDocumento.HiddenValues.Add((int)TipoRegistroIVA.FatturaOMU);
            TipoDocumento.HiddenValues.Add((int)TipoRegistroIVA.FatturaOMU_AcquistiAssimilati);
        }

		protected override void OnDataLoaded()
		{
			//Valorizzo la proprietà IsReadOnly quando ha finito di caricare l'entity
			SottocentroDiCosto.IsReadOnly = String.IsNullOrWhiteSpace(Entity.CentroDiCosto);
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "CentroDiCosto":
					OnDataChanged_CentroDiCosto();
					break;
				case "Infrannuale":
					ImpostaInfrannuale();
					break;
				case "Provvisori":
					OnDataChanged_Provvisori();
					break;
			}
		}

		private void OnDataChanged_Provvisori()
		{
			if (Entity.Provvisori)
			{
				AltriFiltri.ReadonlyValues.Remove("ConsideraChiusureParziali");
			}
			else
			{
				// When provisional entries are excluded, partial closings are locked and the flag
				// is reset to false, so a value chosen earlier is not left set while it cannot be
				// edited.
				AltriFiltri.ReadonlyValues.Add("ConsideraChiusureParziali");
                Entity.ConsideraChiusureParziali = false;
            }
		}

		protected virtual void ImpostaInfrannuale()
		{
			// The start date is locked while the interim option is on, because the overrides in
			// the comparative and simple managers fill it from the fiscal year start.
			DateInizio.IsReadOnly = Entity.Infrannuale;
		}

		private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			// The filter reads Entity.CentroDiCosto each time the browser opens, so only
			// sub-centres of the centre currently chosen are listed.
			arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentroDiCosto));
		}

		private void OnDataChanged_CentroDiCosto()
		{
			//Valorizzo la proprietà IsReadOnly quando lo richiede
			SottocentroDiCosto.IsReadOnly = String.IsNullOrWhiteSpace(Entity.CentroDiCosto);
			// A blank centre clears the sub-centre; otherwise the centre's default sub-centre is
			// copied in, or an empty string if it has none.
			if (!String.IsNullOrWhiteSpace(Entity.CentroDiCosto))
			{
				CentroDiCosto centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(this.mServerCommand.AlbeTor, Entity.CentroDiCosto);
				if (!String.IsNullOrWhiteSpace(centroDiCosto.SottoCentroDefault))
				{
					Entity.SottocentroDiCosto = centroDiCosto.SottoCentroDefault;
				}
				else
				{
					Entity.SottocentroDiCosto = String.Empty;
				}
			}
			else
			{
				Entity.SottocentroDiCosto = String.Empty;
			}
		}

		private void CodContoAnalitico_BrowserFilter(BrowserFilterArg arg)
		{
			//Aggiungo il filtro sul Pianodeiconti per la gestione delle date di validità di conto.
			if (Entity.AbilitaGestioneDateValidita)
			{
				// The pattern joins the two named parameters with OR, so an account is listed when
				// its end of validity is on or after the application date, or when it is not set.
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", EstroAF.DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", EstroAF.DataType.Date, Operator.Equal, null));

			}
		}

	}
}
