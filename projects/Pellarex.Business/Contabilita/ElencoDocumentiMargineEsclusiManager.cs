/*
 * Manages the input controls of a report form built on UIManagerBase, with a ReportCommand created
 * in OnInit. OnInit also wires two lookup browsers. The period browser is filtered by the entity's
 * Trimestrale flag. The sectional browser is limited to sales registers flagged
 * RegIvaMargineGlobale. Changes to entity fields cascade through OnDataChanged: a new year resets
 * the period fields and reloads Trimestrale from the IVA parameters, a tabulated period is decoded
 * into Periodo, and TuttiSezionali locks and clears the sectional.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.Contabilita
{
	public class ElencoDocumentiMargineEsclusiManager : UIManagerBase
	{
		/// <summary>
		/// RiempiIvaTrimestrale reads AlbeTor from this command, so OnInit must run before any year
		/// change.
		/// </summary>
		protected ReportCommand mServerCommand;

		public ElencoDocumentiMargineEsclusiEntity Entity
		{
			get
			{
				return mEntity as ElencoDocumentiMargineEsclusiEntity;
			}
		}

		public ElencoDocumentiMargineEsclusiManager()
		{
		}

		public CodeControlDescriptor PeriodoTabellato
		{
			get;
			protected set;
		}

		public ComboControlDescriptor TipoReg
		{
			get;
			protected set;
		}

		public ControlDescriptor TuttiSezionali
		{
			get;
			protected set;
		}

		public CodeControlDescriptor Sezionale
		{
			get;
			protected set;
		}

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ReportCommand>();
			PeriodoTabellato.ViewName = "IvaPeriodi";
			PeriodoTabellato.BrowserFilter = PeriodoTabellato_BrowserFilter;
			Sezionale.ViewName = "SezionaliIva";
			Sezionale.BrowserFilter = Sezionale_BrowserFilter;
		}

		private void Sezionale_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("TipoRegistro", "TipoRegIva", null, DataType.Int, Operator.Equal, TipoRegistro.Vendite));
			arg.Filters.Add(new DataParameter("SoloSezMargine", "RegIvaMargineGlobale", "COGNumerazioniIva", DataType.Boolean, Operator.Equal, true));
		}

		private void PeriodoTabellato_BrowserFilter(BrowserFilterArg arg)
		{
			// Trimestrale is filled by RiempiIvaTrimestrale when the year changes, so only periods
			// of the matching liquidation type (quarterly or monthly) are offered.
			if (Entity.Trimestrale)
			{
				arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, DataType.Int, Operator.Equal, TipoPeriodoLiquidazioneIva.Trimestrale));
			}
			else
			{
				arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, DataType.Int, Operator.Equal, TipoPeriodoLiquidazioneIva.Mensile));
			}
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// Applies the lock at load time too, so a loaded TuttiSezionali = true already
			// disables the sectional.
			OnDataChanged_TuttiSezionali();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
				case "Anno": OnDataChanged_Anno(); break;
				case "TuttiSezionali": OnDataChanged_TuttiSezionali(); break;
				case "PeriodoTabellato": OnDataChanged_Mese(); break;
			}
		}

		private void OnDataChanged_TuttiSezionali()
		{
			// When all sectionals are selected, the single sectional is made read-only and blanked
			// so no stale code is used.
			Sezionale.IsReadOnly = Entity.TuttiSezionali;
			if (Sezionale.IsReadOnly)
				Entity.SezionaleIva = "";
		}

		private void OnDataChanged_Mese()
		{
			// Periodo is derived from the selected tabulated code together with Trimestrale, so
			// the same code can decode differently for quarterly and monthly years.
			Entity.Periodo = UtilityGestionale.DecodificaPeriodoTabellato(Entity.Trimestrale, Entity.PeriodoTabellato);
		}

		protected void OnDataChanged_Anno()
		{
			//reimposta campi dati
			if (Entity.Anno != 0)
			{
				// Both period fields are reset before Trimestrale is reloaded, because a period
				// chosen under the old liquidation type may not fit the new one.
				Entity.Periodo = 0;
				Entity.PeriodoTabellato = 0;
				RiempiIvaTrimestrale();
			}
			else
			{
				// A zero year leaves the period fields unchanged and only shows a warning tied to
				// the Anno field.
				var messList = new MessageList();
				messList.Add(new MessageItem("Inserire un anno valido", -1, "Anno"));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messList);
			}
		}

		private void RiempiIvaTrimestrale()
		{
			var parametriIva = AlbeTorCommon.GetParametriIva(mServerCommand.AlbeTor, Entity.Anno);
			
			if(parametriIva != null)
			{
				Entity.Trimestrale = parametriIva.IvaTrimestrale;
			}
			else
			{
				var messList = new MessageList();
				messList.Add(new MessageItem("Non esistono i parametri iva per l'anno selezionato", -1, "Anno"));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messList);
				// With no IVA parameters for the year, Trimestrale keeps its previous value and
				// the year is zeroed.
				Entity.Anno = 0;
			}


		}
	}
}
