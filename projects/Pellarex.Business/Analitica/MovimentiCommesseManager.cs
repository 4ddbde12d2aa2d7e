/*
 * Adapts the analytic movement manager to movements on a commessa: OnInit wires view names and
 * browser filter callbacks to the header and row lookups, and the change handlers keep header and
 * rows consistent afterwards. Changing the header CodCommessa resets its CodSottocommessa. Each
 * row change first inherits the header's causale, movement type and competence date, then runs the
 * property-specific step: amount recalculation, sign normalisation against the causale, or
 * refilling the row from its commessa. The commessa lookups filter by allocation type, validity
 * dates and closed state, all read from the current Entity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System;
using System.Data;

namespace Pellarex.Analitica
{
	public class MovimentiCommesseManager : MovimentiAnaliticiManager
	{
		public MovimentiCommesseManager()
		{
		}

		/// <summary>
		/// Casts the base mEntity with as, so it is null for any other entity type; the handlers
		/// below dereference it without checking.
		/// </summary>
		public MovimentoAnaliticoCommessaEntity Entity
		{
			get { return mEntity as MovimentoAnaliticoCommessaEntity; }
		}

		public CodeControlDescriptor CodCausale { get; protected set; }
		public CodeControlDescriptor Commessa { get; protected set; }
		public CodeControlDescriptor SottoCommessa { get; protected set; }
		public ComboControlDescriptor RigaMovimentoAnaliticoComCollegato_TipoMovimento { get; protected set; }

		/// <summary>
		/// Runs after base.OnInit, and every descriptor assigned here must already be non-null, or
		/// the assignment throws.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			this.Classe.ViewName = "NumMovCommesse";
			this.CodCausale.ViewName = "CausaliAnaMovCommesse";
			this.CodCausale.BrowserFilter = this.CodCausale_BrowserFilter;
			this.Commessa.ViewName = "Commesse";
			this.Commessa.BrowserFilter = this.Commessa_BrowserFilter;
			this.SottoCommessa.ViewName = "SottoCommesse";
			// The header SottoCommessa lookup is limited to the header's own CodCommessa by
			// SottocentroDiCosto_BrowserFilter.
			this.SottoCommessa.BrowserFilter = this.SottocentroDiCosto_BrowserFilter;
			this.RigheMovimentoAnalitico_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
			this.RigheMovimentoAnalitico_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
			this.RigheMovimentoAnalitico_CentroDiCostoCommessa.ViewName = "Commesse";
			this.RigheMovimentoAnalitico_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnalitico_CentroDiCostoCommessa_BrowserFilter;
			this.RigheMovimentoAnalitico_SottocentroSottocommessa.ViewName = "SottoCommesse";
			this.RigheMovimentoAnalitico_SottocentroSottocommessa.BrowserFilter = this.RigheMovimento_Sottocommessa_BrowserFilter;
			// Costo and Ricavo are hidden from the row type combo, which is also read-only, so a
			// row's type only comes from the header or from code.
			this.RigaMovimentoAnaliticoComCollegato_TipoMovimento.HiddenValues.Add((int)TipoMovimentoAnalitico.Costo);
			this.RigaMovimentoAnaliticoComCollegato_TipoMovimento.HiddenValues.Add((int)TipoMovimentoAnalitico.Ricavo);
			this.RigaMovimentoAnaliticoComCollegato_TipoMovimento.IsReadOnly = true;
			// Moving between rows recomputes the article and category views for the new row's
			// type.
			this.RigheMovimentoAnalitico.CurrentPositionChanged = this.RigheMovimentoAnalitico_CurrentPositionChanged;
			this.TotaleMovimento.IsReadOnly = true;
		}

		private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg obj)
		{
			// With no header commessa no filter is added, so every sottocommessa is listed.
			if (!String.IsNullOrWhiteSpace(this.Entity.CodCommessa))
			{
				obj.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, this.Entity.CodCommessa));
			}
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// The causale can only be picked on a new entity, and rows stay locked until a causale
			// exists.
			this.CodCausale.IsReadOnly = this.Entity.EntityState != CardEntityState.Added;
			this.RigheMovimentoAnalitico.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.CodCausale);
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				// A change to the total or to the allocation type can change which fields are
				// editable.
				case "TotMovimento":
				case "TipoRipartizione":
					GestisciEditabilitaCampi();
					break;
				case "CodCommessa":
					// A blank CodCommessa clears the sottocommessa; otherwise the commessa's
					// default one replaces whatever was there.
					if (!string.IsNullOrWhiteSpace(this.Entity.CodCommessa))
					{
						Commessa comm = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, this.Entity.CodCommessa);
						this.Entity.CodSottocommessa = comm.SottoCommessaDefault;
					}
					else
					{
						this.Entity.CodSottocommessa = string.Empty;
					}
					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			// The row values are copied from the header before the property switch runs, so the
			// property-specific steps already see the header causale and type.
			var currentRiga = e.CurrentItem as RigaMovimentoAnaliticoCommessa;

			if (!String.IsNullOrEmpty(this.Entity.CodCausale))
			{
				currentRiga.CodCausaleAnalitica = this.Entity.CodCausale;
			}

			// NonDefinito on the header leaves the row's own type untouched.
			if (this.Entity.TipologiaMovimento != TipoMovimentoAnalitico.NonDefinito)
			{
				currentRiga.TipoMovimento = this.Entity.TipologiaMovimento;
			}

			OnDataSlaveChanged_DataCompetenza(currentRiga);

			OnDataSlaveChanged_TipoMovimento(currentRiga);

			switch (e.Property)
			{
				case "CostoVB":
				case "RicavoVB":
					OnDataSlaveChanged_Importo(currentRiga);
					break;
				case "CodCausaleAnalitica":
					// Passes the header's allocation type and causale so the row amount's sign can
					// be compared with the header causale.
					OnDataSlaveChanged_CodCausaleAnalitica(currentRiga, this.Entity.TipoRipartizione, this.Entity.CodCausale);
					break;
				case "CodCommessa":
					OnDataSlaveChanged_CodCommessa(currentRiga);
					break;
			}
		}

		protected virtual void OnDataSlaveChanged_DataCompetenza(RigaMovimentoAnaliticoCommessa currentRow)
		{
			// Only an empty competence date is filled from the header; a date the user set is
			// kept.
			if (DBHelper.IsNullDate(currentRow.DataCompetenza))
			{
				currentRow.DataCompetenza = this.Entity.DataCompetenza;
			}
		}

		protected virtual void OnDataSlaveChanged_TipoMovimento(RigaMovimentoAnaliticoCommessa currentRow)
		{
			// The header type is used only as a fallback for undefined rows, then the lookup views
			// follow the resulting type.
			if (currentRow.TipoMovimento == TipoMovimentoAnalitico.NonDefinito)
			{
				currentRow.TipoMovimento = this.Entity.TipologiaMovimento;
			}

			AssegnaViewNameDaRiga(currentRow);
		}

		private void OnDataSlaveChanged_Importo(RigaMovimentoAnaliticoCommessa currentRow)
		{
			// The unit value update and the total recalculation both run inside
			// RunWithoutNotification, after a change to CostoVB or RicavoVB.
			RunWithoutNotification(() =>
			{
				AggiornaValoreUnitario(currentRow);

				this.Entity.CalcolaTotali();
			});
		}


		protected override void OnDataSlaveChanged_Default(RigaMovimentoAnalitico currentRow, string property)
		{
			base.OnDataSlaveChanged_Default(currentRow, property);

			// Applies only to new rows under a header with a defined type, and is skipped when the
			// changed property is Commento, CodCommessa, CodSottocommessa or CodUnitaBusiness, so
			// editing those fields never triggers this defaulting.
			if (currentRow != null && currentRow.State == EntityState.Added && this.Entity.TipologiaMovimento != TipoMovimentoAnalitico.NonDefinito && property != "Commento" && property != "CodCommessa" && property != "CodSottocommessa" && property != "CodUnitaBusiness")
			{
				var riga = currentRow as RigaMovimentoAnaliticoCommessa;
				// An empty row commessa inherits the header's; TipoRipartoCommessa and the header
				// sottocommessa are copied only when that commessa is valid.
				if (string.IsNullOrWhiteSpace(riga.CodCommessa))
				{
					riga.CodCommessa = this.Entity.CodCommessa;
					if (!string.IsNullOrWhiteSpace(riga.CodCommessa))
					{
						Commessa comm = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, riga.CodCommessa);
						if (comm.IsValid)
						{
							riga.TipoRipartoCommessa = comm.TipoRiparto;
							riga.CodSottocommessa = this.Entity.CodSottocommessa;
						}
					}
					// With business units enabled, a Documento register takes
					// LineaBusinessDaCommessa and any other register the general CodUnitaBusiness.
					if (this.Entity.ParametriAnaliticaEDI.GestisciUnitaBusiness)
					{
						if (this.Entity.TipoRegistro == TipoRegistro.Documento)
							riga.CodUnitaBusiness = this.Entity.ParametriAnaliticaEDI.LineaBusinessDaCommessa;
						else
							riga.CodUnitaBusiness = this.Entity.ParametriAnaliticaEDI.CodUnitaBusiness;
					}
				}
				else
				{
					// A row that already has a commessa is overridden by non-blank header values:
					// row "A" with header "B" becomes "B", and with a blank header it stays "A";
					// the sottocommessa follows the same rule.
					riga.CodCommessa = String.IsNullOrWhiteSpace(this.Entity.CodCommessa) ? riga.CodCommessa : this.Entity.CodCommessa;
					riga.CodSottocommessa = String.IsNullOrWhiteSpace(this.Entity.CodSottocommessa) ? riga.CodSottocommessa : this.Entity.CodSottocommessa;
				}
			}
		}

		/// <summary>
		/// Returns 0 for a null row, a row of another type, an empty commessa code or an invalid
		/// commessa; otherwise the commessa's IdCliente.
		/// </summary>
		protected override int GetIdAnagraficaCliente(RigaMovimentoAnalitico currentRow)
		{
			var idCliente = 0;
			if (currentRow != null)
			{
				var riga = currentRow as RigaMovimentoAnaliticoCommessa;
				if ((riga != null) && !String.IsNullOrWhiteSpace(riga.CodCommessa))
				{
					Commessa comm = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, riga.CodCommessa);
					if (comm.IsValid)
					{
						idCliente = comm.IdCliente;
					}
				}
			}
			return idCliente;
		}

		protected virtual void AssegnaViewNameDaRiga(RigaMovimentoAnaliticoCommessa riga)
		{

			// Servizio switches to the service views; the three merchandise types and every other
			// type use the same article and merchandise category views.
			switch (riga.TipoMovimento)
			{
				case TipoMovimentoAnalitico.Servizio:
					this.RigheMovimentoAnalitico_Articolo.ViewName = "AnagraficaServizi";
					this.RigheMovimentoAnalitico_Categoria.Description = "Cat. Servizi";
					this.RigheMovimentoAnalitico_Categoria.ViewName = "CategorieServizi";
					break;
				case TipoMovimentoAnalitico.MercGrezza:
				case TipoMovimentoAnalitico.MercFinita:
				case TipoMovimentoAnalitico.MercSemilav:
					this.RigheMovimentoAnalitico_Articolo.ViewName = "AnagraficaArticoli";
					this.RigheMovimentoAnalitico_Categoria.Description = "Cat. Merc.";
					this.RigheMovimentoAnalitico_Categoria.ViewName = "CategorieMerceologiche";
					break;
				default:
					this.RigheMovimentoAnalitico_Articolo.ViewName = "AnagraficaArticoli";
					this.RigheMovimentoAnalitico_Categoria.Description = "Cat. Merc.";
					this.RigheMovimentoAnalitico_Categoria.ViewName = "CategorieMerceologiche";
					break;
			}
		}

		protected virtual void RigheMovimentoAnalitico_CurrentPositionChanged(CurrentPositionArg arg)
		{
			var currentRiga = arg.CurrentItem as RigaMovimentoAnaliticoCommessa;
			// Items that are not commessa rows, or no current item, are ignored.
			if (currentRiga == null)
				return;

			if ((this.Entity.TipologiaMovimento != TipoMovimentoAnalitico.NonDefinito) && (currentRiga.TipoMovimento == TipoMovimentoAnalitico.NonDefinito))
			{
				currentRiga.TipoMovimento = Entity.TipologiaMovimento;
			}
			AssegnaViewNameDaRiga(currentRiga);
		}

		protected override void RigheMovimentoAnalitico_AfterDelete(AfterDeleteArg arg)
		{
			base.RigheMovimentoAnalitico_AfterDelete(arg);

			// Totals and field editability are recomputed after a row is removed.
			this.Entity.CalcolaTotali();
			GestisciEditabilitaCampi();
		}

		private void RigheMovimentoAnalitico_CentroDiCostoCommessa_BrowserFilter(BrowserFilterArg arg)
		{
			// The whole filter depends on the header allocation type being set; with Nessuno the
			// row commessa lookup is unfiltered.
			if (this.Entity.TipoRipartizione != TipoRipartoAnalitico.Nessuno)
			{
				arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti) ";
				// Costo on the causale selects commesse allocated to Costi, any other value
				// selects Ricavi, and commesse marked Entrambi always pass.
				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, (this.Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo) ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
				if (Entity.EntityState != CardEntityState.None)
				{
					if (this.Entity.AbilitaGestioneDateValidita)
					{
						if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
						{
							// The pattern refers to parameters by name and each name appears once,
							// hence the paired "2" copies. A commessa passes when its validity
							// brackets the reference date, when one bound is empty and the other
							// covers it, or when both are empty. The reference date is
							// DataDocumento, or DataRegistrazione when that is null: with only a
							// start date on day 1 and a reference date of day 10, the commessa
							// passes through the second group.
							arg.Filters.ForceWherePattern += "AND ((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";
						}
						else
						{
							arg.Filters.ForceWherePattern += "((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";
						}
						arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANACommesse", DataType.Date, Operator.GreatEqual, (!DBHelper.IsNullDate(this.Entity.DataDocumento) ? this.Entity.DataDocumento : this.Entity.DataRegistrazione)));
						arg.Filters.Add(new DataParameter("DataFineValidita2", "FineValidita", "ANACommesse", DataType.Date, Operator.GreatEqual, (!DBHelper.IsNullDate(this.Entity.DataDocumento) ? this.Entity.DataDocumento : this.Entity.DataRegistrazione)));
						arg.Filters.Add(new DataParameter("DataInizioValidita", "InizioValidita", "ANACommesse", DataType.Date, Operator.LessEqual, (!DBHelper.IsNullDate(this.Entity.DataDocumento) ? this.Entity.DataDocumento : this.Entity.DataRegistrazione)));
						arg.Filters.Add(new DataParameter("DataInizioValidita2", "InizioValidita", "ANACommesse", DataType.Date, Operator.LessEqual, (!DBHelper.IsNullDate(this.Entity.DataDocumento) ? this.Entity.DataDocumento : this.Entity.DataRegistrazione)));
						arg.Filters.Add(new DataParameter("DataFineValiditaVuota", "FineValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
						arg.Filters.Add(new DataParameter("DataFineValiditaVuota2", "FineValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
						arg.Filters.Add(new DataParameter("DataInizioValiditaVuota", "InizioValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
						arg.Filters.Add(new DataParameter("DataInizioValiditaVuota2", "InizioValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
					}
					if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
					{
						// Excludes commesse whose Chiusa flag is set or whose CodStato is
						// "Chiusa"; a null CodStato still passes.
						arg.Filters.ForceWherePattern += " AND Chiusa AND (CodStato OR CodStatoVuoto)";
					}
					else
					{
						arg.Filters.ForceWherePattern = "Chiusa AND (CodStato OR CodStatoVuoto)";
					}
					arg.Filters.Add(new DataParameter("Chiusa", "Chiusa", "ANACommesse", DataType.Boolean, Operator.Equal, 0));
					arg.Filters.Add(new DataParameter("CodStato", "CodStato", "ANACommesse", DataType.String, Operator.NotEqual, "Chiusa"));
					arg.Filters.Add(new DataParameter("CodStatoVuoto", "CodStato", "ANACommesse", DataType.String, Operator.Equal, null));
				}
			}
		}

		private void RigheMovimento_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
		{
			// The row sottocommessa lookup follows the current row's commessa rather than the
			// header's.
			var riga = this.RigheMovimentoAnalitico.CurrentItem as RigaMovimentoAnaliticoCommessa;

			if (!String.IsNullOrWhiteSpace(riga.CodCommessa))
			{
				arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, riga.CodCommessa));
			}
		}

		private void RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter(BrowserFilterArg arg)
		{
			if (this.Entity.AbilitaGestioneDateValidita)
			{
				// Accounts pass when their end validity is on or after the user's application date
				// or is empty; the document dates are not used here.
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
			}
		}

		private void CodCausale_BrowserFilter(BrowserFilterArg arg)
		{
			// Only causali with GeneraMovCom set to true are offered.
			arg.Filters.Add(new DataParameter("GeneraMovimentoCommessa", "GeneraMovCom", "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
		}

		private void OnDataSlaveChanged_CodCausaleAnalitica(RigaMovimentoAnaliticoCommessa currentRiga, TipoRipartoAnalitico tipoRipartizione, string causaleAnalitica)
		{
			// Both causali are looked up every time, and their Segno values decide the sign of the
			// row amount.
			var seg = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, causaleAnalitica).Segno;
			var segCurrentRiga = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, currentRiga.CodCausaleAnalitica).Segno;
			switch (tipoRipartizione)
			{
				case TipoRipartoAnalitico.Costo:
					// Same sign on the header and row causale takes the absolute value, otherwise
					// the amount is forced negative. With CostoVB -50 or 50: same sign gives 50,
					// different sign gives -50.
					currentRiga.CostoVB = (seg == segCurrentRiga ? Math.Abs(currentRiga.CostoVB) : -Math.Abs(currentRiga.CostoVB));
					break;
				// Ricavo applies the same rule to RicavoVB; for any other allocation type the
				// amounts are left as they are.
				case TipoRipartoAnalitico.Ricavo:
					currentRiga.RicavoVB = (seg == segCurrentRiga ? Math.Abs(currentRiga.RicavoVB) : -Math.Abs(currentRiga.RicavoVB));
					break;
			}
			// Totals are recalculated whatever the allocation type.
			RunWithoutNotification(() =>
			{
				this.Entity.CalcolaTotali();
			});
		}

		private void Commessa_BrowserFilter(BrowserFilterArg arg)
		{
			FiltraCommessaPerTipoRipartizione(arg);
		}

		protected virtual void FiltraCommessaPerTipoRipartizione(BrowserFilterArg arg)
		{
			// Unlike the row filter, only the allocation clause depends on the type here, so with
			// Nessuno the validity and closed clauses still apply and the pattern may start empty,
			// which is why each later step checks before prefixing AND.
			if (this.Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
			{
				arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti) ";
				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, (this.Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo) ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
			}

			// An entity in state None gets no validity or closed filter at all.
			if (Entity.EntityState != CardEntityState.None)
			{
				if (this.Entity.AbilitaGestioneDateValidita)
				{
					if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
					{
						arg.Filters.ForceWherePattern += "AND ((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";
					}
					else
					{
						arg.Filters.ForceWherePattern += "((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";
					}
					arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANACommesse", DataType.Date, Operator.GreatEqual, (!DBHelper.IsNullDate(this.Entity.DataDocumento) ? this.Entity.DataDocumento : this.Entity.DataRegistrazione)));
					arg.Filters.Add(new DataParameter("DataFineValidita2", "FineValidita", "ANACommesse", DataType.Date, Operator.GreatEqual, (!DBHelper.IsNullDate(this.Entity.DataDocumento) ? this.Entity.DataDocumento : this.Entity.DataRegistrazione)));
					arg.Filters.Add(new DataParameter("DataInizioValidita", "InizioValidita", "ANACommesse", DataType.Date, Operator.LessEqual, (!DBHelper.IsNullDate(this.Entity.DataDocumento) ? this.Entity.DataDocumento : this.Entity.DataRegistrazione)));
					arg.Filters.Add(new DataParameter("DataInizioValidita2", "InizioValidita", "ANACommesse", DataType.Date, Operator.LessEqual, (!DBHelper.IsNullDate(this.Entity.DataDocumento) ? this.Entity.DataDocumento : this.Entity.DataRegistrazione)));
					arg.Filters.Add(new DataParameter("DataFineValiditaVuota", "FineValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
					arg.Filters.Add(new DataParameter("DataFineValiditaVuota2", "FineValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
					arg.Filters.Add(new DataParameter("DataInizioValiditaVuota", "InizioValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
					arg.Filters.Add(new DataParameter("DataInizioValiditaVuota2", "InizioValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
				}
				if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
				{
					// Only the Chiusa flag is checked here; CodStato is not filtered in the header
					// lookup.
					arg.Filters.ForceWherePattern += " AND Chiusa";
				}
				else
				{
					arg.Filters.ForceWherePattern = "Chiusa";
				}
				arg.Filters.Add(new DataParameter("Chiusa", "Chiusa", "ANACommesse", DataType.Boolean, Operator.Equal, 0));
			}
		}

		private void OnDataSlaveChanged_CodCommessa(RigaMovimentoAnaliticoCommessa currentRow)
		{
			if (currentRow != null)
			{
				if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa))
				{
					Commessa comm = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, currentRow.CodCommessa);
					// A valid commessa supplies its default sottocommessa and allocation type. Its
					// customer's business unit is used only in a Documento register and is cleared
					// otherwise.
					if (comm.IsValid)
					{
						currentRow.CodSottocommessa = comm.SottoCommessaDefault;
						currentRow.TipoRipartoCommessa = comm.TipoRiparto;
						if (Entity.TipoRegistro == TipoRegistro.Documento)
							currentRow.CodUnitaBusiness = comm.UnitaBusinessDaCliente;
						else
							currentRow.CodUnitaBusiness = string.Empty;
					}
					else
					{
						// An invalid or empty commessa clears only the sottocommessa; the
						// allocation type and business unit keep their previous values.
						currentRow.CodSottocommessa = string.Empty;
					}
				}
				else
				{
					currentRow.CodSottocommessa = string.Empty;
				}
			}
		}
	}
}
