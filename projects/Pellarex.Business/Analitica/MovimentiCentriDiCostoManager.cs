/*
 * Drives the header and rows of a cost-centre analytic movement: OnInit binds lookup views and
 * browser filters, and the data-change handlers recompute row amounts, percentages, totals and
 * field editability. Two modes are chosen by OperativitaModelloRiparto, which is true when
 * CodRiparto is not blank. With a distribution model, TotMovimento is editable and each row's
 * percentage is derived from its amount divided by that total. Without one, totals come from the
 * rows, and row percentages are recomputed unless GestioneDettagli is set. Most recalculations are
 * grouped inside RunWithoutNotification blocks, and editability is refreshed after the values
 * change.
 */
using System;

using Pellarex.Analitica;
using Pellarex.Enum;

using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class MovimentiCentriDiCostoManager : MovimentiAnaliticiManager
	{
		/// <summary>
		/// Blank or whitespace-only CodRiparto (for example "" or "  ") gives false, which selects
		/// the row-driven mode in every handler that checks this flag.
		/// </summary>
		protected bool OperativitaModelloRiparto { get { return !string.IsNullOrWhiteSpace(Entity.CodRiparto); } }

		public MovimentiCentriDiCostoManager()
		{
		}

		public MovimentoAnaliticoCentroDiCostoEntity Entity
		{
		    get { return mEntity as MovimentoAnaliticoCentroDiCostoEntity; }
		}

		/// <summary>
		/// These descriptors are not assigned here, but OnInit, OnDataLoaded and the editability
		/// methods dereference them, so they must be non-null by then.
		/// </summary>
		public CodeControlDescriptor CodRiparto { get; protected set; }
		public ComboControlDescriptor TipoRipartizione { get; protected set; }
		public ControlDescriptor RigheMovimentoAnalitico_Percentuale { get; protected set; }

		public CodeControlDescriptor CodCausale { get; protected set; }
		public CodeControlDescriptor CentroDiCosto { get; protected set; }
		public CodeControlDescriptor SottocentroDiCosto { get; protected set; }

		public override void OnInit()
		{
			base.OnInit();

			Classe.ViewName = "NumMovCentriCosto";
			
			CodRiparto.ViewName = "ModelliRiparto";
			
			CodCausale.ViewName = "CausaliAnaMovCommesse";
			CodCausale.BrowserFilter = CodCausale_BrowserFilter;

			CentroDiCosto.ViewName = "CentriCosto";
			SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
			CentroDiCosto.BrowserFilter = CentroDiCosto_BrowserFilter;
			SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;

			RigheMovimentoAnalitico_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCDC";
			RigheMovimentoAnalitico_CodContoAnalitico.BrowserFilter = RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;

			this.RigheMovimentoAnalitico_CentroDiCostoCommessa.ViewName = "CentriCosto";
			RigheMovimentoAnalitico_CentroDiCostoCommessa.BrowserFilter = RigheMovimentoAnalitico_CentroDiCostoCommessa_BrowserFilter;
			RigheMovimentoAnalitico_SottocentroSottocommessa.ViewName = "SottoCentriDiCosto";
			RigheMovimentoAnalitico_SottocentroSottocommessa.BrowserFilter = RigheMovimentoAnalitico_Sottocentro_BrowserFilter;

			// This hook stops edits to CostoVB, RicavoVB and Percentuale while a distribution
			// model is active and the total is still zero.
			RigheMovimentoAnalitico.BeforeDataEdit = RigheMovimentoAnalitico_BeforeDataEdit;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// The three header fields stay editable only while the entity is in the Modified
			// state; every other state locks them.
			CodRiparto.IsReadOnly = !(Entity.EntityState == CardEntityState.Modified);
			CodCausale.IsReadOnly = !(Entity.EntityState == CardEntityState.Modified);
			TipoRipartizione.IsReadOnly = !(Entity.EntityState == CardEntityState.Modified);
			
			GestisciEditabilitaRighe();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case nameof(Entity.TotMovimento):
					OnDataChanged_TotMovimento();
					break;
				case nameof(Entity.CodRiparto):
					OnDataChanged_CodRiparto();
					break;
			}
		}

		/// <summary>
		/// Changing the distribution model clears the header cost centre and sub-centre.
		/// GestisciEditabilitaCampi then locks both fields whenever a model code is present.
		/// </summary>
		protected virtual void OnDataChanged_CodRiparto()
		{
			Entity.CentroDiCosto = string.Empty;
			Entity.SottocentroDiCosto = string.Empty;

			GestisciEditabilitaCampi();
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			// A row with no competence date inherits the header's DataCompetenza before the
			// property dispatch, so every handler below sees a date.
			var currentRow = e.CurrentItem as RigaMovimentoAnaliticoCentroDiCosto;

			if (DBHelper.IsNullDate(currentRow.DataCompetenza))
				currentRow.DataCompetenza = Entity.DataCompetenza;

			switch (e.Property)
			{
				case nameof(currentRow.CodiceCDC):
					OnDataSlaveChanged_CodiceCDC(currentRow);
					break;
				case nameof(currentRow.Percentuale):
					OnDataSlaveChanged_Percentuale(currentRow);
					break;
				// Cost and revenue edits share one handler, which recomputes unit values and then
				// either the percentage or the totals.
				case nameof(currentRow.CostoVB):
				case nameof(currentRow.RicavoVB):
					OnDataSlaveChanged_Importo(currentRow);
					break;
			}
		}

		/// <summary>
		/// Row amounts are first rebuilt from the new total, then every row's unit value is
		/// refreshed. Editability is updated afterwards, so rows unlock once the total leaves zero
		/// in model mode.
		/// </summary>
		void OnDataChanged_TotMovimento()
		{
			RunWithoutNotification(() =>
			{
				Entity.RicalcolaImportiRighe();

				foreach (var item in Entity.RigheMovimentoAnalitico)
				{
					AggiornaValoreUnitario(item);
				}
			});

			GestisciEditabilitaRighe();
			GestisciEditabilitaCampi();
		}

		protected override void OnDataChanged_TipoRipartizione()
		{
			base.OnDataChanged_TipoRipartizione();

			// After a distribution type is chosen, both the model code and the type are locked for
			// the rest of the edit.
			CodRiparto.IsReadOnly = true;
			TipoRipartizione.IsReadOnly = true;

			GestisciVisibilitaColonneRighe();
			GestisciEditabilitaCampi();
		}

		void OnDataSlaveChanged_CodiceCDC(RigaMovimentoAnaliticoCentroDiCosto currentRow)
		{
			// The sub-centre and distribution type are taken from the cost centre only when the
			// row has no sub-centre yet and the lookup is valid. An existing sub-centre is never
			// overwritten.
			if (string.IsNullOrWhiteSpace(currentRow.SottoCDC))
			{
				var cdc = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, currentRow.CodiceCDC);
				if (((EntityDataInfoBase)cdc).IsValid)
				{
					currentRow.SottoCDC = cdc.SottoCentroDefault;
					currentRow.TipoRipartoCdc = cdc.TipoRiparto;
				}
			}
		}
		
		void OnDataSlaveChanged_Percentuale(RigaMovimentoAnaliticoCentroDiCosto currentRow)
		{
			// Percentage becomes an amount: a total of 1000 at 25% writes 250 to CostoVB for
			// Costo. Any other type, Nessuno included, writes RicavoVB. The amount handler then
			// runs as if the user had typed it.
			if (Entity.TipoRipartizione == TipoRipartoAnalitico.Costo)
			{
				currentRow.CostoVB = Entity.TotMovimento * currentRow.Percentuale / 100m;
			}
			else
			{
				currentRow.RicavoVB = Entity.TotMovimento * currentRow.Percentuale / 100m;
			}

			OnDataSlaveChanged_Importo(currentRow);
		}

		void OnDataSlaveChanged_Importo(RigaMovimentoAnaliticoCentroDiCosto currentRow)
		{
			RunWithoutNotification(() =>
			{
				AggiornaValoreUnitario(currentRow);

				// In model mode the percentage is re-derived from the amount. After a percentage
				// edit this gives back the same value, because the amount was just computed from
				// it.
				if (OperativitaModelloRiparto)
					AggiornaPercentuale(currentRow);
				else
				{
					Entity.CalcolaTotali();
					GestisciEditabilitaRighe();

					if (!Entity.GestioneDettagli)
					{
						Entity.RicalcolaPercentualiRighe();
					}
				}
			});
		}

		void RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				// ForceWherePattern joins the two named parameters with OR. Accounts are listed if
				// their validity ends on or after the application date, or has no end date.
				arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
			}
		}

		void CentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			FiltraCdcPerTipoRipartizione(arg);
		}

		void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			// An empty header cost centre adds no filter, so every sub-centre is listed.
			if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
				arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentroDiCosto));
		}

		void FiltraCdcPerTipoRipartizione(BrowserFilterArg arg)
		{
			// Costo lists centres typed Costi or Entrambi, any other type except Nessuno lists
			// Ricavi or Entrambi, and Nessuno adds no filter. This uses the causal's distribution
			// type, not the movement's.
			if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
			{
				arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";

				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
			}
		}

		protected override void RigheMovimentoAnalitico_AfterDelete(AfterDeleteArg arg)
		{
			base.RigheMovimentoAnalitico_AfterDelete(arg);

			RunWithoutNotification(() =>
			{
				// In model mode nothing beyond the base delete handling happens, so the remaining
				// rows keep their percentages.
				if (!OperativitaModelloRiparto)
				{
					Entity.CalcolaTotali();
					GestisciEditabilitaRighe();
					GestisciEditabilitaCampi();

					if (!Entity.GestioneDettagli)
					{
						Entity.RicalcolaPercentualiRighe();
					}
				}
			});
		}
		
		protected virtual void RigheMovimentoAnalitico_BeforeDataEdit(BeforeDataEditArg arg)
		{
			// Only analytic movement rows are checked, and any other item is left editable.
			// Setting CancelMessage refuses the edit and shows the text.
			if (!(arg.CurrentItem is RigaMovimentoAnalitico))
			{
				return;
			}

			switch (arg.Property)
			{
				case "CostoVB":
				case "RicavoVB":
				case "Percentuale":
					{
						// With a zero total, AggiornaPercentuale cannot derive a percentage, so
						// amount and percentage edits are refused until a total is entered.
						if (Entity.TotMovimento == 0 && OperativitaModelloRiparto)
						{
							arg.CancelMessage = new TextItem("Non è possibile modificare questo valore fino a che il Totale Movimento è 0", -1);
						}
					}
					break;
			}
		}

		void RigheMovimentoAnalitico_CentroDiCostoCommessa_BrowserFilter(BrowserFilterArg arg)
		{
			// This is the same cost/revenue/both rule as FiltraCdcPerTipoRipartizione, but it is
			// keyed on the movement's TipoRipartizione.
			if (Entity.TipoRipartizione != TipoRipartoAnalitico.Nessuno)
			{
				arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";

				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, Entity.TipoRipartizione == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
			}
		}

		protected virtual void RigheMovimentoAnalitico_Sottocentro_BrowserFilter(BrowserFilterArg arg)
		{
			var row = RigheMovimentoAnalitico.CurrentItem as RigaMovimentoAnaliticoCentroDiCosto;

			// Sub-centres are limited to those matching the current row's cost-centre code, with
			// no check for an empty code.
			arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, row.CodiceCDC));
		}

		void CodCausale_BrowserFilter(BrowserFilterArg arg)
		{
			// Only causals flagged GeneraMovCdc are offered.
			arg.Filters.Add(new DataParameter("GeneraMovimentoCDC", "GeneraMovCdc", "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
		}
		
		void AggiornaPercentuale(RigaMovimentoAnaliticoCentroDiCosto currentRow)
		{
			// A zero total returns early, which avoids a decimal division by zero. Example:
			// CostoVB 250 over a total of 1000 gives 25.
			if (Entity.TotMovimento == 0)
				return;

			if (Entity.TipoRipartizione == TipoRipartoAnalitico.Costo)
				currentRow.Percentuale = currentRow.CostoVB / Entity.TotMovimento * 100m;
			else
				currentRow.Percentuale = currentRow.RicavoVB / Entity.TotMovimento * 100m;
		}

		/// <summary>
		/// Unit cost, hours and quantity changes follow the same mode split as the amount handler,
		/// after the base has recomputed the row.
		/// </summary>
		protected override void OnDataSlaveChanged_CostoUnitario(RigaMovimentoAnalitico currentRow)
		{
			base.OnDataSlaveChanged_CostoUnitario(currentRow);

			RunWithoutNotification(() =>
			{
				if (OperativitaModelloRiparto)
					AggiornaPercentuale(currentRow as RigaMovimentoAnaliticoCentroDiCosto);
				else
				{
					Entity.CalcolaTotali();
					GestisciEditabilitaRighe();

					if (!Entity.GestioneDettagli)
					{
						Entity.RicalcolaPercentualiRighe();
					}
				}
			});
		}

		protected override void OnDataSlaveChanged_Ore(RigaMovimentoAnalitico currentRow)
		{
			base.OnDataSlaveChanged_Ore(currentRow);

			RunWithoutNotification(() =>
			{
				if (OperativitaModelloRiparto)
					AggiornaPercentuale(currentRow as RigaMovimentoAnaliticoCentroDiCosto);
				else
				{
					Entity.CalcolaTotali();
					GestisciEditabilitaRighe();

					if (!Entity.GestioneDettagli)
					{
						Entity.RicalcolaPercentualiRighe();
					}
				}
			});
		}

		protected override void OnDataSlaveChanged_Quantita(RigaMovimentoAnalitico currentRow)
		{
			base.OnDataSlaveChanged_Quantita(currentRow);

			RunWithoutNotification(() =>
			{
				if (OperativitaModelloRiparto)
					AggiornaPercentuale(currentRow as RigaMovimentoAnaliticoCentroDiCosto);
				else
				{
					Entity.CalcolaTotali();
					GestisciEditabilitaRighe();

					if (!Entity.GestioneDettagli)
					{
						Entity.RicalcolaPercentualiRighe();
					}
				}
			});
		}

		protected override void OnDataSlaveChanged_Default(RigaMovimentoAnalitico currentRow, string property)
		{
			base.OnDataSlaveChanged_Default(currentRow, property);

			// Only modified rows are handled. Prima-nota analysis movements and edits to the
			// comment, cost centre, sub-centre or business unit are skipped.
			if (currentRow != null && currentRow.State == EntityState.Modified)
			{
				if (Entity.TipologiaMovimento != TipoMovimentoAnalitico.AnalisiPrimaNota &&
						property != nameof(currentRow.Commento) &&
						property != nameof(RigaMovimentoAnaliticoCentroDiCosto.CodiceCDC) &&
						property != nameof(RigaMovimentoAnaliticoCentroDiCosto.SottoCDC) &&
						property != nameof(currentRow.CodUnitaBusiness))
				{
					var currentItem = currentRow as RigaMovimentoAnaliticoCentroDiCosto;

					if (string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
					{
						// When the header has no cost centre, only a row without one gets the EDI
						// default centre and sub-centre. Its distribution type is then read from a
						// valid lookup.
						if (string.IsNullOrWhiteSpace(currentItem.CodiceCDC))
						{
							currentItem.CodiceCDC = Entity.ParametriAnaliticaEDI.CodCDCDefault;
							currentItem.SottoCDC = Entity.ParametriAnaliticaEDI.CodSottoCdc;

							if (!string.IsNullOrWhiteSpace(currentItem.CodiceCDC))
							{
								var cdc = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, currentItem.CodiceCDC);
								if (((EntityDataInfoBase)cdc).IsValid)
								{
									currentItem.TipoRipartoCdc = cdc.TipoRiparto;
								}
							}
						}
					}
					else
					{
						// When the header has a cost centre, the row's own centre and sub-centre
						// are always overwritten with the header values.
						currentItem.CodiceCDC = Entity.CentroDiCosto;
						currentItem.SottoCDC = Entity.SottocentroDiCosto;
					}

					// The default business unit fills only a blank row value, and only when
					// business-unit management is enabled.
					if (Entity.ParametriAnaliticaEDI.GestisciUnitaBusiness && string.IsNullOrWhiteSpace(currentItem.CodUnitaBusiness))
						currentItem.CodUnitaBusiness = Entity.ParametriAnaliticaEDI.CodUnitaBusiness;
				}
			}
		}

		protected override void GestisciEditabilitaCampi()
		{
			// Model mode skips the base editability rules entirely. It only unlocks the total and
			// the row percentage column.
			if (OperativitaModelloRiparto)
			{
				TotaleMovimento.IsReadOnly = false;
				RigheMovimentoAnalitico_Percentuale.IsReadOnly = false;
			}
			else
			{
				base.GestisciEditabilitaCampi();
				
				TotaleMovimento.IsReadOnly = true;
				RigheMovimentoAnalitico_Percentuale.IsReadOnly = true;
			}

			// Header cost centre and sub-centre are locked in either mode whenever a distribution
			// model code is set.
			CentroDiCosto.IsReadOnly = !string.IsNullOrWhiteSpace(Entity.CodRiparto);
			SottocentroDiCosto.IsReadOnly = !string.IsNullOrWhiteSpace(Entity.CodRiparto);
		}

		protected void GestisciEditabilitaRighe()
		{
			// In model mode with a zero total, all rows are read-only. This matches the
			// BeforeDataEdit refusal and lifts once TotMovimento becomes non-zero.
			var operativitaInitRighe = (OperativitaModelloRiparto && Entity.TotMovimento == 0);

			RigheMovimentoAnalitico.IsReadOnly = operativitaInitRighe;
		}

	}
}
