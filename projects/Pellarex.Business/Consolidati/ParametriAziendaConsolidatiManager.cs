/*
 * Sets up the lookup controls of a company-parameters card for consolidation, extending the base
 * company-parameters manager. After the base initialization, OnInit binds each code control to its
 * lookup view. For Conto, ContoQuadrature and AziendaAggregata it also attaches a filter method
 * that adds query conditions to their lookup browser.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;

namespace Pellarex.Consolidati
{
	/// <summary>
	/// Classe di tipo UIManager, accessibile inoltre tramite JavaScript.
	/// </summary>
	public class ParametriAziendaConsolidatiManager : Anagrafiche.ParametriAziendaManager
	{
		protected CardCommand mServerCommand;
		public CodeControlDescriptor Causale { get; protected set; }
		public CodeControlDescriptor Conto { get; protected set; }
		public CodeControlDescriptor ContoQuadrature { get; protected set; }
		public CodeControlDescriptor AziendaAggregata { get; protected set; }

		public ParametriAziendaConsolidatiManager()
		{
		}

		/// <summary>
		/// Returns null when the loaded entity is not a ParametriAziendaConsolidatiEntity, because
		/// of the as cast.
		/// </summary>
		public ParametriAziendaConsolidatiEntity Entity { get { return mEntity as ParametriAziendaConsolidatiEntity; } }

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<CardCommand>();

			Causale.ViewName = "CausaliScritture";
			Conto.ViewName = "PianoDeiContiAggregato";

			// Both account controls get the same view, browser start routine and user-dependent
			// consolidation mask, and differ only in the filter they attach.
			Conto.BrowserFilter = Conto_BrowserFilter;
			Conto.BrowserStart = UIUtility.BrowserStartPDCAggregato;
			Conto.Mask = CurrentUserContext.MaskContoConsolidato(UserContext.Current);

			ContoQuadrature.ViewName = "PianoDeiContiAggregato";
			ContoQuadrature.BrowserFilter = ContoQuadrature_BrowserFilter;
			ContoQuadrature.BrowserStart = UIUtility.BrowserStartPDCAggregato;
			ContoQuadrature.Mask = CurrentUserContext.MaskContoConsolidato(UserContext.Current);

			AziendaAggregata.ViewName = "PerimetroConsolidamento";
			AziendaAggregata.BrowserFilter = AziendaAggregata_BrowserFilter;
		}
		#region BrowserFilter

		private void Conto_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("NaturaConto", "TipoConto", "CNSPianoDeiConti", DataType.Int, Operator.Equal, Enum.TipologiaContoAggregato.Conto));
		}

		/// <summary>
		/// Offers only accounts of type Conto whose nature is Passivo. ForceWherePattern joins the
		/// two conditions by the names given as first DataParameter argument, so renaming a
		/// parameter requires the same change in the pattern.
		/// </summary>
		private void ContoQuadrature_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("TipoConto", "TipoConto", "CNSPianoDeiConti", DataType.Int, Operator.Equal, Enum.TipologiaContoAggregato.Conto));
			arg.Filters.Add(new DataParameter("NaturaConto", "Natura", "CNSPianoDeiConti", DataType.Int, Operator.Equal, Enum.NaturaContoAggregato.Passivo));
			arg.Filters.ForceWherePattern = "NaturaConto and TipoConto";
		}

		/// <summary>
		/// The aggregated-company lookup lists only perimeter companies of type Controparte.
		/// </summary>
		private void AziendaAggregata_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("TipoAzienda", "TipoAzienda", "CNSPerimetroConsolidamento", DataType.Int, Operator.Equal, Enum.TipologiaAzienda.Controparte));
		}
		#endregion

	}

}
