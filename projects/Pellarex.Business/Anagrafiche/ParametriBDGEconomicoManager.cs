/*
 * Manages the economic-budget parameters card and ties the SforamentoBudgetBloccante option to
 * ControlloBDGEconomicoBloccanteOrdini. SetReadonly runs after load and whenever the blocking flag
 * changes. It clears the checklist's read-only list and, when the flag is on, forces
 * SforamentoBudgetBloccante to true and locks it. The default supplier-contract class lookup is
 * filtered to the year of the application date.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.Anagrafiche
{
	public class ParametriBDGEconomicoManager : UIManagerBase
	{
		private CardCommand mServerCommand;

		public ChecklistControlDescriptor Opzioni { get; protected set; }
		public CodeControlDescriptor TipoRettificaDefault { get; protected set; }
		public CodeControlDescriptor ClasseContrattiFornitoreDefault { get; protected set; }

		public ParametriBDGEconomicoManager()
		{
		}

		public ParametriBDGEconomicoEntity Entity
		{
			get { return this.mEntity as ParametriBDGEconomicoEntity; }
		}

		public override void OnInit()
		{
			base.OnInit();
			this.mServerCommand = this.CreateCommand<CardCommand>();
			this.TipoRettificaDefault.ViewName = "TipoRettificaBDGEconomico";
			this.ClasseContrattiFornitoreDefault.ViewName = "NumerazioneGestStanziamento";
			this.ClasseContrattiFornitoreDefault.BrowserFilter = this.ClasseContrattiFornitoreDefault_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// Runs after the base load so that the checklist lock matches the stored flag.
			this.SetReadonly();
		}
		protected override void OnDataChanged (DataChangedEventArgs e)
		{
			base.OnDataChanged (e);

			// Only the blocking-order flag changes the lock; every other property is left to the
			// base.
			if (e.Property == nameof(Anagrafiche.ParametriBDGEconomicoEntity.ControlloBDGEconomicoBloccanteOrdini))
			{
				this.SetReadonly();
			}
		} 

		private void ClasseContrattiFornitoreDefault_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
		{
			// Anno must equal the year of the current application date, so classes belonging to
			// other years are hidden.
			arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Pellarex.EstroAF.UserContext.Current.DataApplicazione.Year));
		}

		private void SetReadonly()
		{
			// The list is cleared first so that turning the flag off unlocks the option again,
			// though the option keeps its true value.
			this.Opzioni.ReadonlyValues.Clear();

			if (this.Entity.ControlloBDGEconomicoBloccanteOrdini)
			{
				this.Entity.SforamentoBudgetBloccante = true;
				this.Opzioni.ReadonlyValues.Add(nameof(Anagrafiche.ParametriBDGEconomicoEntity.SforamentoBudgetBloccante));
			}
		}
	}
}
