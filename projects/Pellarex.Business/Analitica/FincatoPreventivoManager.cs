/*
 * Drives the estimate report filter form. OnInit creates the report command and binds the cost and
 * revenue causal lookups to one view with different filters. OnDataLoaded picks the customer or
 * lead view and sets the default filters. The LeadsCliente action switches the registry type and
 * refreshes that view. Both paths rebuild the registry view through
 * ImpostaViewNameAnagraficaPreventivo after TipoAnagrafica is set.
 */
namespace Pellarex.Analitica
{
	using System;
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
	public class FincatoPreventivoManager: UIManagerBase 
	{
		#region Constructors

		public FincatoPreventivoManager() 
		{
		}
		
		#endregion

		protected Pellarex.EstroAF.ReportCommand mServerCommand;
		public FincatoPreventivoEntity Entity
		{
			get { return mEntity as FincatoPreventivoEntity; }
		}

		public CodeControlDescriptor IdAnagrafica { get; protected set; }
		public CodeControlDescriptor CodClasse { get; protected set; }
		public CodeControlDescriptor CodCausaleCosto { get; protected set; }
		public CodeControlDescriptor CodCausaleRicavo { get; protected set; }

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = this.CreateCommand<Pellarex.EstroAF.ReportCommand>();

			CodCausaleCosto.ViewName = "CausaliAnaMovCommesse";
			CodCausaleCosto.BrowserFilter = CodCausaleCosto_BrowserFilter;

			CodCausaleRicavo.ViewName = "CausaliAnaMovCommesse";
			CodCausaleRicavo.BrowserFilter = CodCausaleRicavo_BrowserFilter;

			CodClasse.ViewName = "CodClassePreventiviCommessa";
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// This runs before the defaults below and uses whatever TipoAnagrafica the entity was
			// loaded with, since that value is not reset here.
			ImpostaViewNameAnagraficaPreventivo();

			Entity.StatoAvanzamento = StatoAvanzamentoPreventivoFiltro.Aperti;
			Entity.GeneraMovAnalitico = GeneraMovimentoAnaliticoFiltro.No;
			Entity.DettagliCapitoliSpesa = true;
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);
			switch (action)
			{
				case "LeadsCliente":
					// This toggles the type: Lead becomes Cliente, and any other value becomes
					// Lead.
					if (Entity.TipoAnagrafica == TipoAnagrafica.Lead)
					{
						Entity.TipoAnagrafica = TipoAnagrafica.Cliente;
					}
					else
					{
						Entity.TipoAnagrafica = TipoAnagrafica.Lead;
					}
					// Otherwise IdAnagrafica would keep the view of the previous type.
					ImpostaViewNameAnagraficaPreventivo();
					break;
			}
		}

		private void CodCausaleCosto_BrowserFilter(BrowserFilterArg arg)
		{
			// Both causal filters require GeneraMovCom to be true and differ only in
			// TipoRipartizione, which is Costo here and Ricavo below.
			arg.Filters.Add(new DataParameter("GeneraMovimentoCommessa", "GeneraMovCom", "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
			arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, Operator.Equal, TipoRipartoAnalitico.Costo));
		}

		private void CodCausaleRicavo_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("GeneraMovimentoCommessa", "GeneraMovCom", "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
			arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, Operator.Equal, TipoRipartoAnalitico.Ricavo));
		}

		private void ImpostaViewNameAnagraficaPreventivo()
		{
			// Lead maps to the leads view, and every other type falls back to the customers view.
			if (Entity.TipoAnagrafica == TipoAnagrafica.Lead)
			{
				IdAnagrafica.ViewName = "AnagraficaLeads";
			}
			else
			{
				IdAnagrafica.ViewName = "AnagraficaClienti";
			}
		}
	}
}
