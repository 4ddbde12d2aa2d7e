/*
 * Drives a cost-centre dashboard. OnInit wires the lookup controls with views, masks, browser
 * filters and hidden combo values. OnDataLoaded locks the business-line and product-line fields
 * and hides their list columns when the entity does not manage them. OnDataChanged keeps dependent
 * fields in step as the user edits. The Refresh action sends the whole entity to the server
 * command and then shows the Risultati container, and choosing a row in ListMovimenti opens the
 * document behind it. Lookups of cost centres and allocation models use the AlbeTor handle of
 * mServerCommand, so OnInit must run before any change handler.
 */
namespace Pellarex.Analitica
{
	using System;
	using Pellarex.Common;
	using Pellarex.Enum;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;

	public class CruscottoOperativoCdcManager : UIManagerBase
	{
		/// <summary>
		/// Document-type value hidden from the TipoDocumento combo in OnInit, so it cannot be
		/// chosen as a filter.
		/// </summary>
		private const int TipoDocumentoEscluso = 26;

		protected DataViewCommand mServerCommand;
		protected bool mInValuta;

		public CruscottoOperativoCdcManager()
		{
		}

		public new CruscottoOperativoCdcEntity Entity
		{
			get { return (CruscottoOperativoCdcEntity)this.mEntity; }
		}

		public ListViewControlDescriptor ListMovimenti { get; protected set; }

		public CodeControlDescriptor CodConto { get; protected set; }

		public CodeControlDescriptor CodContoAnalitico { get; protected set; }

		public CodeControlDescriptor SottocentroDiCosto { get; protected set; }

		public CodeControlDescriptor CodRiparto { get; protected set; }

		public ComboControlDescriptor TipoRipartizione { get; protected set; }

		public CodeControlDescriptor LineaProdotto { get; protected set; }

		public CodeControlDescriptor LineaBusiness { get; protected set; }

		public ComboControlDescriptor TipoDocumento { get; protected set; }

		public ComboControlDescriptor TipoOrdinamento { get; protected set; }

		public override void OnInit()
		{
			base.OnInit();
			this.mServerCommand = this.CreateCommand<DataViewCommand>();
			// Choosing a row opens its document through ApriDocumento.
			this.ListMovimenti.UserSelect = this.ListMovimenti_UserSelect;
			this.CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
			this.CodConto.BrowserStart = UIUtility.BrowserStartPDC;
			this.CodConto.ViewName = "PianoDeiContiSoloSottoconti";
			this.CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCDC";
			this.CodContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			this.CodContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;
			this.CodContoAnalitico.BrowserFilter = this.CodContoAnalitico_BrowserFilter;
			this.SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
			this.SottocentroDiCosto.BrowserFilter = this.SottocentroDiCosto_BrowserFilter;
			this.CodRiparto.ViewName = "ModelliRiparto";
			this.LineaProdotto.ViewName = "LineeProdotto";
			this.LineaBusiness.ViewName = "UnitaBusiness";
			this.TipoDocumento.HiddenValues.Add(TipoDocumentoEscluso);
			// Ordering by article code or by model is removed from the choices on this screen.
			this.TipoOrdinamento.HiddenValues.Add((int)OrdinamentoProduzioneAvanzata.CodiceArticolo);
			this.TipoOrdinamento.HiddenValues.Add((int)OrdinamentoProduzioneAvanzata.Modello);
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			this.LineaBusiness.IsReadOnly = !this.Entity.GestisciLineaBusiness;
			this.LineaProdotto.IsReadOnly = !this.Entity.GestisciLineaProdotto;
			this.GestisciAbilitazioneColonne();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
				case "CentroDiCosto":
					this.OnDataChanged_CentroDiCosto();
					break;
				case "TipoDocAnalitico":
					this.OnDataChanged_TioDocAnaitico();
					break;
				case "ModelloRiparto":
					this.OnDataChanged_CodRiparto();
					break;
			}
		}

		protected override void OnAction(string action)
		{
			// Only Refresh is handled, and this override does not call base.OnAction.
			if (action == "Refresh")
			{
				this.EseguiRicerca();
				this.DynamicContainers.Show("Risultati");
			}
		}

		private void GestisciAbilitazioneColonne()
		{
			// Cleared first so the hidden set is rebuilt from the current flags instead of piling
			// up names across loads.
			this.ListMovimenti.HiddenColumns.Clear();

			if (!this.Entity.GestisciLineaProdotto)
			{
				this.ListMovimenti.HiddenColumns.Add("LineaProdotto");
			}

			if (!this.Entity.GestisciLineaBusiness)
			{
				this.ListMovimenti.HiddenColumns.Add("LineaBusiness");
			}
		}

		private void OnDataChanged_CodRiparto()
		{
			// A blank model resets the allocation type to Nessuno and lets the user choose it.
			if (string.IsNullOrWhiteSpace(this.Entity.ModelloRiparto))
			{
				this.Entity.TipoRipartizione = TipoRipartoAnalitico.Nessuno;
				this.TipoRipartizione.IsReadOnly = false;
				return;
			}

			// Otherwise the type is copied from the stored model and locked, so the field and the
			// model cannot disagree.
			this.Entity.TipoRipartizione = AlbeTorCommon.GetModelloDiRiparto(this.mServerCommand.AlbeTor, this.Entity.ModelloRiparto).TipoRipartizione;
			this.TipoRipartizione.IsReadOnly = true;
		}

		private void OnDataChanged_TioDocAnaitico()
		{
			// Locks the ledger account when the analytic document type is MovimentiAnalitici; any
			// other type unlocks it.
			this.CodConto.IsReadOnly = this.Entity.TipoDocAnalitico == TipologiaDocumentoAnalitico.MovimentiAnalitici;
		}

		private void OnDataChanged_CentroDiCosto()
		{
			// A chosen centre fills in its default sub-centre. A centre without a default, or a
			// blank centre, clears the field, so a sub-centre from the previous centre is not
			// kept.
			if (!string.IsNullOrWhiteSpace(this.Entity.CentroDiCosto))
			{
				var cdc = AlbeTorAnalitica.GetCentroDiCosto(this.mServerCommand.AlbeTor, this.Entity.CentroDiCosto);

				if (!string.IsNullOrWhiteSpace(cdc.SottoCentroDefault))
				{
					this.Entity.SottocentroDiCosto = cdc.SottoCentroDefault;
				}
				else
				{
					this.Entity.SottocentroDiCosto = string.Empty;
				}
			}
			else
			{
				this.Entity.SottocentroDiCosto = string.Empty;
			}
		}

		private void ApriDocumento()
		{
			// Nothing opens when there is no current row or the row is not a
			// RigaMovimentiAnaliticiCruscottoCdc.
			var riga = ListMovimenti.CurrentItem as RigaMovimentiAnaliticiCruscottoCdc;
			if (riga == null)
			{
				return;
			}

			// Ledger entries open MovCdc by IdMovimento. Issued and received invoices resolve the
			// card from the type plus the VAT register and open it by IdDocumento. Every other
			// type resolves the card from the type alone and uses IdDocReale.
			switch (riga.TipoDocumentoReale)
			{
				case TipologiaDocumento.MovContabile:
					base.ClientCommand.ShowCard("MovCdc", riga.IdMovimento); // swith al movimento relativo al CDC

					break;
				case TipologiaDocumento.FatturaEmessa:
				case TipologiaDocumento.FatturaRicevuta:
					base.ClientCommand.ShowCard(ItemName.GetItemName(riga.TipoDocumentoReale, riga.TipoRegistroIva), riga.IdDocumento);
					break;
				default:
					base.ClientCommand.ShowCard(ItemName.GetItemName(riga.TipoDocumentoReale), riga.IdDocReale);
					break;
			}
		}

		private void EseguiRicerca()
		{
			ResultEntity result = mServerCommand.ExecuteAction("Refresh", Entity);
			this.EseguiRicercaRisultati(result);
		}

		private void EseguiRicercaRisultati(ResultEntity result)
		{
		}

		private void CodContoAnalitico_BrowserFilter(BrowserFilterArg arg)
		{
			if (this.Entity.AbilitaGestioneDateValidita == true)
			{
				// Offers only accounts whose FineValidita is on or after the application date, or
				// is null; the pattern ORs the two named parameters below. For example, an account
				// ending the day before DataApplicazione is hidden.
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
			}
		}

		private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			// Limits sub-centres to those linked in ANAMatriceCentriCosto to the cost centre now
			// on the entity.
			arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, this.Entity.CentroDiCosto));
		}

		private void ListMovimenti_UserSelect(UserSelectArg arg)
		{
			arg.CloseWindow = false;
			this.ApriDocumento();
		}
	}
}
