/*
 * Sets up the lookups on the company quality-parameters card. OnInit points each code control at
 * its view and attaches a filter callback that adds DataParameter conditions when the lookup
 * browser opens. Operator lookups hide deactivated operators. The quality deposit lookup always
 * filters on deposit quality type, while the operational, reconditioning and defect deposit
 * lookups add their type filter only when the Qualita module is licensed. The unload causal lookup
 * keeps moves between deposits with a negative available-quantity sign, and the three load causal
 * lookups keep moves that are not between deposits and have a positive sign.
 */
using System;
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
	public class ParametriAziendaQualitaManager : UIManagerBase
	{
		public ParametriAziendaQualitaEntity Entity
		{
			// A direct cast, so a loaded entity of another type throws InvalidCastException
			// instead of giving null.
			get { return (ParametriAziendaQualitaEntity)this.mEntity; }
		}
		public ParametriAziendaQualitaManager()
		{
		}

		public CodeControlDescriptor CodDepQualita { get; protected set; }

		public CodeControlDescriptor CodDepOperativo { get; protected set; }

		public CodeControlDescriptor CodDepRicondizionamento { get; protected set; }

		public CodeControlDescriptor CodDepDifettosita { get; protected set; }

		public CodeControlDescriptor CodCausaleScaricoDepQualita { get; protected set; }

		public CodeControlDescriptor CodCausaleCaricoDepOperativo { get; protected set; }

		public CodeControlDescriptor CodCausaleCaricoDepDifettosita { get; protected set; }

		public CodeControlDescriptor CodCausaleCaricoDepRicondizionamento { get; protected set; }
		
		public CodeControlDescriptor ClasseRapportiCollaudo { get; protected set; }
		
		public CodeControlDescriptor Operatore { get; protected set; }
		public CodeControlDescriptor Reparto { get; protected set; }

		public GridControlDescriptor ParametriPuntualita { get; protected set; }
		public GridControlDescriptor ParametriPrezzi { get; protected set; }
		public GridControlDescriptor ParametriQualitaMerce { get; protected set; }

		public override void OnInit()
		{
			// The base initialization runs first, and then each descriptor gets its view and
			// filter.
			base.OnInit();

			this.Operatore.ViewName = "Operai";
			this.Operatore.BrowserFilter = this.Operatore_BrowserFilter;
			this.ClasseRapportiCollaudo.ViewName = "CodClasseRapportiCollaudo";
			this.Reparto.ViewName = "RepartiAziendali";
			// All four deposit controls browse the same Depositi view and differ only in their
			// filter callback.
			this.CodDepQualita.ViewName = "Depositi";
			this.CodDepQualita.BrowserFilter = this.CodDepQualita_BrowserFilter;
			this.CodDepOperativo.ViewName = "Depositi";
			this.CodDepOperativo.BrowserFilter = this.CodDepOperativo_BrowserFilter;
			this.CodDepRicondizionamento.ViewName = "Depositi";
			this.CodDepRicondizionamento.BrowserFilter = this.CodDepRicondizionamento_BrowserFilter;
			this.CodDepDifettosita.ViewName = "Depositi";
			this.CodDepDifettosita.BrowserFilter = this.CodDepDifettosita_BrowserFilter;
			// All four causal controls share the CausaliMagazzino view; their filters decide
			// between unload and load causals.
			this.CodCausaleScaricoDepQualita.ViewName = "CausaliMagazzino";
			this.CodCausaleScaricoDepQualita.BrowserFilter = this.CodCausaleScaricoDepQualita_BrowserFilter;
			this.CodCausaleCaricoDepOperativo.ViewName = "CausaliMagazzino";
			this.CodCausaleCaricoDepOperativo.BrowserFilter = this.CodCausaleCaricoDepOperativo_BrowserFilter;
			this.CodCausaleCaricoDepDifettosita.ViewName = "CausaliMagazzino";
			this.CodCausaleCaricoDepDifettosita.BrowserFilter = this.CodCausaleCaricoDepDifettosita_BrowserFilter;
			this.CodCausaleCaricoDepRicondizionamento.ViewName = "CausaliMagazzino";
			this.CodCausaleCaricoDepRicondizionamento.BrowserFilter = this.CodCausaleCaricoDepRicondizionamento_BrowserFilter;

		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		
		private void Operatore_BrowserFilter(BrowserFilterArg arg)
		{
			// Keeps only operators whose Disattivo column in PRDOperai equals false.
			arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
		}

		/// <summary>
		/// Declared virtual, like the operational filter below, so a derived manager can replace
		/// these two filters.
		/// </summary>
		protected virtual void CodDepQualita_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoDepositoQualita.Operativo));
		}

		protected virtual void CodDepOperativo_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
		{
			// The license is checked each time the browser opens, so when the module is unlicensed
			// the lookup lists every deposit.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
			{
				arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, Pellarex.Enum.TipoDepositoQualita.Operativo));
			}
		}

		protected void CodDepRicondizionamento_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
			{
				// Excludes defect deposits from the reconditioning lookup, while deposits of any
				// other quality type stay listed.
				arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, Pellarex.Enum.TipoDepositoQualita.Difettosita));
			}
		}

		protected void CodDepDifettosita_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
			{
				// The defect lookup keeps only deposits whose quality type equals Difettosita.
				arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoDepositoQualita.Difettosita));
			}
		}
		protected void CodCausaleScaricoDepQualita_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
		{
			// Both conditions are added to the same filter list: a move between deposits, and an
			// available quantity with a negative sign.
			arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, true));
			arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Pellarex.Enum.Segno.Negativo));
		}

		/// <summary>
		/// The three load filters below are identical: not a move between deposits, and an
		/// available quantity with a positive sign.
		/// </summary>
		protected void CodCausaleCaricoDepOperativo_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
			arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Pellarex.Enum.Segno.Positivo));
		}

		protected void CodCausaleCaricoDepDifettosita_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
			arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Pellarex.Enum.Segno.Positivo));
		}

		protected void CodCausaleCaricoDepRicondizionamento_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
			arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Pellarex.Enum.Segno.Positivo));
		}
	}
}
