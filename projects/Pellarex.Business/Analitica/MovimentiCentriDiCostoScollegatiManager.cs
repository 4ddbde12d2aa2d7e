/*
 * Extends the cost-centre movement manager to keep header and rows consistent while the user
 * edits. Header changes to DataCompetenza, CodRiparto or CausaleAnalitica are pushed down to the
 * rows, and the last two also lock their fields, set TipoRipartizione and refresh editability and
 * column visibility. Row edits fill a blank cost centre and sub-centre from the header, re-sign
 * cost or revenue amounts against the header causale, and most per-field overrides call the base
 * handler first and then GetDefaultContoAnalitico to propose an analytic account. Every lookup
 * goes through mServerCommand.AlbeTor, and all state lives in Entity.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using System;
using System.Collections.Generic; 
using Pellarex.Enum;
using Pellarex.Tabelle;
using System.Linq;
using Pellarex.Common;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Manager Movimenti Centri di Costo
	/// </summary>
	public class MovimentiCentriDiCostoScollegatiManager : MovimentiCentriDiCostoManager
	{
		/// <summary>
		/// Costruttore
		/// </summary>
		public MovimentiCentriDiCostoScollegatiManager() : base()
		{ }
		
		/// <summary>
		/// La mia entità tipizzata
		/// </summary>
		public new MovimentiCentriDiCostoScollegatiEntity Entity
		{ 
			// Uses a soft cast, so this returns null whenever mEntity holds a different entity
			// type.
			get { return this.mEntity as MovimentiCentriDiCostoScollegatiEntity; }
		}
		
		/// <summary>
		/// On Init
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			// Hides two movement types from the type selector as soon as the manager starts.
			this.NascondiTipologie();
		}
		/// <summary>
		/// Questo evento scatta quando vengono caricati i dati dell'entità corrente.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// When detail management is on, the allocation type is locked each time data is
			// loaded.
			this.TipoRipartizione.IsReadOnly = this.Entity.GestioneDettagli;
		}

		#region EventiBrowser

		/// <summary>
		/// Limits the sub-centre browser to the current row's cost centre; a blank row code adds no
		/// filter and shows every sub-centre.
		/// </summary>
		private void RigheDocumento_Sottocentro_BrowserFilter(BrowserFilterArg arg)
		{
			RigaMovimentoAnaliticoCentroDiCosto rigaMovimentoAnaliticoCentroDiCosto = this.RigheMovimentoAnalitico.CurrentItem as RigaMovimentoAnaliticoCentroDiCosto;
			if (string.IsNullOrWhiteSpace(rigaMovimentoAnaliticoCentroDiCosto.CodiceCDC) == false)
			{
				arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, rigaMovimentoAnaliticoCentroDiCosto.CodiceCDC));
			}
		}
		#endregion
		/// <summary>
		/// Eventi per gestire l'OnDataChanged dell'entità padre
		/// </summary>
		/// <param name="e">argomento di DataChangedEventArgs che contiene info sul campo cambiato</param>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			string property;
			property = e.Property;
			if (property != null)
			{
				if (property == "DataCompetenza")
				{
					// Copies the header date onto every existing row; rows added later do not
					// receive it from this branch.
					this.Entity.RigheMovimentoAnalitico.ToList().ForEach(a => a.DataCompetenza = this.Entity.DataCompetenza);
					return;
				}
				else if (property == "CodRiparto")
				{
					// Both fields are locked before the model's rows are generated, so the model
					// and the type it sets are not changed again from this screen.
					this.CodRiparto.IsReadOnly = true;
					this.TipoRipartizione.IsReadOnly = true;
					this.OnDataChanged_CodRiparto();
					this.GestisciEditabilitaCampi();
					this.GestisciEditabilitaRighe();
				}
				else if (property == "CausaleAnalitica")
				{
					// The causale field is locked before it sets the allocation type.
					this.CodCausale.IsReadOnly = true;
					this.OnDataChanged_CodCausale();
					this.GestisciEditabilitaCampi();
					this.GestisciEditabilitaRighe();
				}
			}
		}

		/// <summary>
		/// Gestione dell'evento OnDataSlaveChanged per gestire i cambi delle psoizioni del bindingsource delle righe del documento
		/// l'evento può scaturire anche se non viene cambiato il valore ma semplicemente la riga selezionata (onAfterScroll)
		/// </summary>
		/// <param name="e">proprietà di e</param>
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			// Slave changes whose current item is not a cost-centre row are ignored.
			RigaMovimentoAnaliticoCentroDiCosto currentRow = e.CurrentItem as RigaMovimentoAnaliticoCentroDiCosto;

			if (currentRow == null)
				return;

			if (e.DataSlave == "RigheMovimentoAnalitico")
			{
				//Codice CausaleAnalitica
				switch (e.Property)
				{
					// A new row causale re-signs the row amount against the header causale.
					case "CodCausaleAnalitica":
						this.OnDataSlaveChanged_CodCausaleAnalitica(currentRow, this.Entity.TipoRipartizione, this.Entity.CausaleAnalitica);
						break;
					// Typing an amount resets the row causale to the header one.
					case "CostoVB":
					case "RicavoVB":
						currentRow.CodCausaleAnalitica = this.Entity.CausaleAnalitica;
						break;
				}
				
				// Gestione default riga
				if (string.IsNullOrWhiteSpace(currentRow.CodiceCDC) && string.IsNullOrWhiteSpace(this.Entity.CentroDiCosto) == false)
				{
					currentRow.CodiceCDC = this.Entity.CentroDiCosto;
				}

				if (string.IsNullOrWhiteSpace(currentRow.SottoCDC) && string.IsNullOrWhiteSpace(this.Entity.SottocentroDiCosto) == false)
				{
					currentRow.SottoCDC = this.Entity.SottocentroDiCosto;
				}

				// Editability is refreshed after every row change of this grid, even when the row
				// only scrolled.
				this.GestisciEditabilitaCampi();
			}
		}
		private void OnDataSlaveChanged_CodCausaleAnalitica(RigaMovimentoAnaliticoCentroDiCosto currentRiga, TipoRipartoAnalitico tipoRipartizione, string causaleAnalitica)
		{
			// Both causali are looked up and only their Segno is compared. For example, with
			// matching signs a cost of -50 becomes 50, and with different signs it becomes -50.
			Segno segnoCausaleMagazzino = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.mServerCommand.AlbeTor, causaleAnalitica).Segno;
			Segno segnoCausaleRiga = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.mServerCommand.AlbeTor, currentRiga.CodCausaleAnalitica).Segno;

			switch (tipoRipartizione)
			{
				// An allocation type other than Costo or Ricavo leaves both amounts unchanged, but
				// totals are still recomputed.
				case TipoRipartoAnalitico.Costo:
					// When the signs match, the amount is made positive. When they differ, the
					// amount is made negative, whatever the row holds.
					currentRiga.CostoVB = segnoCausaleMagazzino == segnoCausaleRiga ? Math.Abs(currentRiga.CostoVB) : -Math.Abs(currentRiga.CostoVB);
					break;
				case TipoRipartoAnalitico.Ricavo:
					currentRiga.RicavoVB = segnoCausaleMagazzino == segnoCausaleRiga ? Math.Abs(currentRiga.RicavoVB) : -Math.Abs(currentRiga.RicavoVB);
					break;
			}

			// Totals are recomputed with change notifications suppressed, so the values
			// CalcolaTotali writes do not raise further change handling.
			base.RunWithoutNotification(() => this.Entity.CalcolaTotali());
		}

		/// <summary>
		/// on acion
		/// </summary>
		/// <param name="arg">la azione</param>
		protected override void RigheMovimentoAnalitico_BeforeDataEdit(BeforeDataEditArg arg)
		{
			// Row edits are refused with a message until the header carries what the rows depend
			// on.
			base.RigheMovimentoAnalitico_BeforeDataEdit(arg);

			// With detail management only the header causale is required. Otherwise, at least one
			// of an allocation type or a model must be set.
			if (this.Entity.GestioneDettagli)
			{
				// una volta scelta la causale non è possibile inserire dati nelle singole righe se non ho una causale analitica valorizzata (che la prenderà certamente dalle righe)
				if (string.IsNullOrWhiteSpace(Entity.CausaleAnalitica))
				{
					arg.CancelMessage = new TextItem("Non è possibile inserire valori di riga senza aver indicato una Causale Analitica", -1);
					return;
				}
			}
			else if (this.Entity.TipoRipartizione == TipoRipartoAnalitico.Nessuno && string.IsNullOrWhiteSpace(this.Entity.CodRiparto))
			{
				arg.CancelMessage = new TextItem("Non è possibile inserire valori di riga senza aver indicato un Modello di Riparto o un Tipo di Ripartizione", -1);
				return;
			}
		}

		/// <summary>
		/// The hidden types are added to the selector again after each allocation-type change.
		/// </summary>
		protected override void OnDataChanged_TipoRipartizione()
		{
			base.OnDataChanged_TipoRipartizione();

			this.NascondiTipologie();
		}

		protected override void OnDataSlaveChanged_Ruolo(RigaMovimentoAnalitico currentRow, RuoloPersonaleResult ruoloPersonale)
		{
			base.OnDataSlaveChanged_Ruolo(currentRow, ruoloPersonale);
			GetDefaultContoAnalitico(currentRow);
		}

		/// <summary>
		/// Proposes an analytic account for a row. The first switch picks the internal or external
		/// processing field by movement type; any other type leaves tipoLavoro empty.
		/// </summary>
		protected void GetDefaultContoAnalitico(RigaMovimentoAnalitico currentRow, TipoArticolo? tipoArticolo = null)
		{
			string tipoLavoro = string.Empty;
			switch (this.Entity.TipologiaMovimento)
			{
				case TipoMovimentoAnalitico.LavorazioneInterna:
				case TipoMovimentoAnalitico.CollegatoVenditaConLavorazioneInterna:
				case TipoMovimentoAnalitico.CollegatoVenditaConLavorazioneInternaEmaterialeEsterno:
				case TipoMovimentoAnalitico.LavorazioneMobili:
					tipoLavoro = currentRow.LavorazioneInterna;
					break;
				case TipoMovimentoAnalitico.LavorazioneEsterna:
				case TipoMovimentoAnalitico.CollegatoVenditaConLavorazioneEsterna:
					tipoLavoro = currentRow.LavorazioneEsterna;
					break;
			}
			DefaultContoAnalitico defaultConto = null;
			switch (this.Entity.TipologiaMovimento)
			{
				// Article-linked types look up by article and product category. The register is
				// Acquisti for Costo and Vendite for any other allocation type, and a null
				// tipoArticolo becomes its default value.
				case TipoMovimentoAnalitico.CollegatoVenditaConArticolo:
				case TipoMovimentoAnalitico.CollegatoAcquistoConArticolo:
					defaultConto = AlbeTorCommon.GetDefaultContoAnaliticoCDC(this.mServerCommand.AlbeTor
						, string.Empty, TipoAnagraficaOperativa.Nessuna, this.Entity.TipoRipartizione == TipoRipartoAnalitico.Costo ? TipoRegistro.Acquisti : TipoRegistro.Vendite
							, string.Empty, 0, currentRow.CategoriaMerceologica, tipoArticolo.GetValueOrDefault(), currentRow.Articolo);
					break;
				default:
					// Every other type looks up by work centre, processing, machine, worker and
					// role.
					defaultConto = AlbeTorCommon.GetDefaultContoAnaliticoCDC(this.mServerCommand.AlbeTor
							, currentRow.CentroLavoro, tipoLavoro, this.Entity.TipologiaMovimento
							, currentRow.AnagraficaLavorazioni, currentRow.Macchina
							, currentRow.Operaio, currentRow.Ruolo, this.Entity.TipoRipartizione);
					break;
			}
			// The row's account and description are overwritten only when the lookup returns a
			// valid result; otherwise the row keeps its current account.
			if (defaultConto.IsValid)
			{
				currentRow.CodContoAnalitico = defaultConto.Conto;
				currentRow.DescrizioneContoAnalitico = defaultConto.Descrizione;
			}
		}

		/// <summary>
		/// Sovrascritura del metodo
		/// </summary>
		/// <param name="currentRow">row corrente</param>
		/// <param name="personale">operaio</param>
		protected override void OnDataSlaveChanged_Operaio(RigaMovimentoAnalitico currentRow, Personale personale)
		{
			base.OnDataSlaveChanged_Operaio(currentRow, personale);
			GetDefaultContoAnalitico(currentRow);
		}

		protected override void OnDataSlaveChanged_Articolo(RigaMovimentoAnalitico currentRow, ProdottiArticoli prodottiArticoliEDI)
		{
			base.OnDataSlaveChanged_Articolo(currentRow, prodottiArticoliEDI);
			// Passes the article's product type so the article-linked lookup can use it.
			GetDefaultContoAnalitico(currentRow, prodottiArticoliEDI.TipoProdotto);
		}
		protected override void AssegnaDefaultLavorazioni(RigaMovimentoAnalitico currentRow, LavorazioniAnalitiche lavorazioni)
		{
			base.AssegnaDefaultLavorazioni(currentRow, lavorazioni);
			GetDefaultContoAnalitico(currentRow);
		}

		protected override void OnDataSlaveChanged_AnagraficaLavorazioni(RigaMovimentoAnalitico currentRow)
		{
			base.OnDataSlaveChanged_AnagraficaLavorazioni(currentRow);
			GetDefaultContoAnalitico(currentRow);
		}


		protected override void OnDataSlaveChanged_Macchina(RigaMovimentoAnalitico currentRow, Macchinario macchinario)
		{
			base.OnDataSlaveChanged_Macchina(currentRow, macchinario);
			GetDefaultContoAnalitico(currentRow);
		}

		protected override void OnDataSlaveChanged_CategoriaMerceologica(RigaMovimentoAnalitico currentRow, CategoriaMerceologica categoriaMerceologica)
		{
			// An invalid category skips both the base handling and the account proposal.
			if (categoriaMerceologica.IsValid)
			{
				base.OnDataSlaveChanged_CategoriaMerceologica(currentRow, categoriaMerceologica);
				GetDefaultContoAnalitico(currentRow);
			}
		}
		protected override void OnDataSlaveChanged_CentroLavoro(RigaMovimentoAnalitico currentRow)
		{
			// Cost centre and sub-centre are taken from the work centre. If the code is still
			// blank, the analytic parameter defaults are used, but only when a work centre is set.
			base.OnDataSlaveChanged_CentroLavoro(currentRow);

			// Recupero il centro di costo e sottocentro di costo dal centro di lavoro se presente
			if (string.IsNullOrWhiteSpace(currentRow.CentroLavoro) == false)
			{
				CentroLavoro centroLav = AlbeTorTabelle.GetCentroLavoro(this.mServerCommand.AlbeTor, currentRow.CentroLavoro);
				if (centroLav.IsValid)
				{
					((RigaMovimentoAnaliticoCentroDiCosto)currentRow).CodiceCDC = centroLav.CentroDiCosto;
					((RigaMovimentoAnaliticoCentroDiCosto)currentRow).SottoCDC = centroLav.Sottocentro;
				}
				if (String.IsNullOrWhiteSpace(((RigaMovimentoAnaliticoCentroDiCosto)currentRow).CodiceCDC))
				{
					((RigaMovimentoAnaliticoCentroDiCosto)currentRow).CodiceCDC = ((MovimentoAnaliticoEntity)this.Entity).ParametriAnaliticaEDI.CodCDCDefault;
					((RigaMovimentoAnaliticoCentroDiCosto)currentRow).SottoCDC = ((MovimentoAnaliticoEntity)this.Entity).ParametriAnaliticaEDI.CodSottoCdcDefault;
				}
			}
			// The account is proposed even when the work centre is cleared.
			GetDefaultContoAnalitico(currentRow);
		}
		protected override void GestisciVisibilitaColonneRighe()
		{
			base.GestisciVisibilitaColonneRighe();
			switch (this.Entity.TipologiaMovimento)
			{
				// Article-linked sales movements hide the article and quantity columns that the
				// base handling may leave visible.
				case TipoMovimentoAnalitico.CollegatoVenditaConArticolo:
					this.RigheMovimentoAnalitico.HiddenColumns.Add("Articolo");
					this.RigheMovimentoAnalitico.HiddenColumns.Add("DescrizioneMatServLav");
					this.RigheMovimentoAnalitico.HiddenColumns.Add("Quantita");
					this.RigheMovimentoAnalitico.HiddenColumns.Add("CodUnitaMisura");
					this.RigheMovimentoAnalitico.HiddenColumns.Add("CategoriaMerceologica");
					this.RigheMovimentoAnalitico.HiddenColumns.Add("CostoUnitario");
					break;
			}
			// With detail management the Percentuale column is hidden. The Contains check keeps it
			// from being added twice when this method runs again.
			if (this.Entity.GestioneDettagli)
			{
				// aggiungo la colonna di percentuale solo se non è già presente in hidden
				if (!this.RigheMovimentoAnalitico.HiddenColumns.Contains("Percentuale"))
				{
					this.RigheMovimentoAnalitico.HiddenColumns.Add("Percentuale");
				}
			}
		}
		private void NascondiTipologie()
		{
			// These two movement types cannot be chosen here. Each call adds both values again.
			this.TipologiaMovimento.HiddenValues.Add((int)TipoMovimentoAnalitico.NonDefinito);
			this.TipologiaMovimento.HiddenValues.Add((int)TipoMovimentoAnalitico.CollegatoAcquistoConArticolo);
		}
		/// <summary>
		/// Gestisce il cambiamento della ripartizione e genera in automatico le righe
		/// </summary>
		private void OnDataChanged_CodRiparto()
		{
			// A model with no rows leaves the movement and the allocation type unchanged.
			ModelloDiRiparto modelloRiparto = Pellarex.Common.AlbeTorCommon.GetModelloDiRiparto(this.mServerCommand.AlbeTor, this.Entity.CodRiparto);
			if (modelloRiparto.RigheModelloDiRiparto.Count > 0)
			{
				// Rows are generated without notifications so that filling them does not trigger
				// the row handlers above.
				base.RunWithoutNotification(() => Entity.GeneraRigheMovimento(modelloRiparto.RigheModelloDiRiparto));
				// The allocation type is copied from the model only after the rows exist.
				this.Entity.TipoRipartizione = modelloRiparto.TipoRipartizione;

				// Row amounts are redistributed only when the movement total is nonzero; with a
				// zero total the generated rows keep the amounts they were created with.
				if (Entity.TotMovimento != 0)
				{
					Entity.RicalcolaImportiRighe();
				}

				GestisciVisibilitaColonneRighe();
			}
		}
		/// <summary>
		/// Gestisce il cambiamento della causale analitica e aggiorna il tipo di ripartizione
		/// </summary>
		private void OnDataChanged_CodCausale()
		{
			// The causale sets the allocation type, and the columns are refreshed to match it.
			CausaleMovimentoAnalitico causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.mServerCommand.AlbeTor, this.Entity.CausaleAnalitica);
			this.Entity.TipoRipartizione = causale.TipoRipartizione;
			this.GestisciVisibilitaColonneRighe();
		}

	}
}
