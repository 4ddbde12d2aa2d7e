/*
 * Drives the modal editor for an analytic job-costing movement linked to a document. OnInit
 * configures the rows grid, the lookup controls and their browser filters. Edits to the head or to
 * a row arrive in OnDataSlaveChanged, which recomputes amounts, unit costs, default accounts,
 * sub-jobs and totals on the shared Entity.MovimentoAnaliticoCollegato. OnDataLoaded and
 * CancellaRigenera rebuild the grid's hidden columns from the document type and the split type.
 * Toolbar actions are gated by OnAllowAction and dispatched to entity operations by OnAction. The
 * lookup handlers use mServerCommand, which exists only after OnInit has run.
 */
using System;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
	public class MovimentoAnaliticoComManager : UIManagerBase
	{
		#region Fields
		/// <summary>
		/// Created in OnInit. Its AlbeTor is passed to every lookup of products, analytic causes,
		/// jobs and default accounts, so those handlers fail if they run before OnInit.
		/// </summary>
		protected ModalCommand mServerCommand;
		#endregion

		#region Constructors
		public MovimentoAnaliticoComManager(): base()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Casts the base mEntity on each access. It yields null if the loaded entity is of another
		/// type, and every handler below dereferences it without a check.
		/// </summary>
		public new MovimentoAnaliticoComEntity Entity => mEntity as MovimentoAnaliticoComEntity;
		/// <summary>
		/// OnInit dereferences this descriptor and the lookup descriptors below, so all of them
		/// must be assigned before OnInit runs.
		/// </summary>
		public GridControlDescriptor RigheMovimentoAnaliticoCom { get; protected set; }
		public CodeControlDescriptor RigaMovimentoAnaliticoComCollegato_ContoAnalitico { get; protected set; }
		public CodeControlDescriptor RigaMovimentoAnaliticoComCollegato_CodCommessa { get; protected set; }
		public CodeControlDescriptor RigaMovimentoAnaliticoComCollegato_CodSottoCommessa { get; protected set; }
		public CodeControlDescriptor RigheMovimentoAnalitico_Operaio { get; protected set; }
		public CodeControlDescriptor RigaMovimentoAnaliticoComCollegato_CausaleAnalitica { get; protected set; }
		public ControlDescriptor Date { get; protected set; }
		public ComboControlDescriptor RigaMovimentoAnaliticoComCollegato_TipoMovimento { get; protected set; }
		#endregion

		#region Public Methods
		public override void OnInit()
		{
			// Must be created before any edit handler runs, because those handlers pass
			// mServerCommand.AlbeTor to their lookups.
			this.mServerCommand = CreateCommand<ModalCommand>();
			// Rows cannot be added directly in the grid. Deletions are allowed, and
			// RigheMovimentoAnaliticoCom_AfterDelete renumbers the rows that remain.
			this.RigheMovimentoAnaliticoCom.AllowAddNew = false;
			this.RigheMovimentoAnaliticoCom.AfterDelete = RigheMovimentoAnaliticoCom_AfterDelete;
			this.RigaMovimentoAnaliticoComCollegato_ContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
			// The account mask comes from the current user context rather than being fixed here.
			this.RigaMovimentoAnaliticoComCollegato_ContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			this.RigaMovimentoAnaliticoComCollegato_ContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;
			this.RigaMovimentoAnaliticoComCollegato_ContoAnalitico.BrowserFilter = RigaMovimentoAnaliticoComCollegato_ContoAnalitico_BrowserFilter;
			this.RigaMovimentoAnaliticoComCollegato_CodCommessa.ViewName = "Commesse";
			this.RigaMovimentoAnaliticoComCollegato_CodCommessa.BrowserFilter = RigaMovimentoAnaliticoComCollegato_CodCommessa_BrowserFilter;
			this.RigaMovimentoAnaliticoComCollegato_CodSottoCommessa.ViewName = "SottoCommesse";
			this.RigaMovimentoAnaliticoComCollegato_CodSottoCommessa.BrowserFilter = RigaMovimentoAnaliticoComCollegato_CodSottoCommessa_BrowserFilter;
			this.RigheMovimentoAnalitico_Operaio.ViewName = "Operai";
			this.RigheMovimentoAnalitico_Operaio.BrowserFilter = RigheMovimentoAnalitico_Operaio_BrowserFilter;
			this.RigaMovimentoAnaliticoComCollegato_CausaleAnalitica.ViewName = "CausaliAnaMovCommesse";
			this.RigaMovimentoAnaliticoComCollegato_CausaleAnalitica.BrowserFilter = RigaMovimentoAnaliticoComCollegato_CausaleAnalitica_BrowserFilter;
			// Hides the two document-total movement types from the row combo so a user cannot
			// assign them to a single row.
			this.RigaMovimentoAnaliticoComCollegato_TipoMovimento.HiddenValues.Add((int)Enum.TipoMovimentoAnalitico.TotaleDocumento);
			this.RigaMovimentoAnaliticoComCollegato_TipoMovimento.HiddenValues.Add((int)Enum.TipoMovimentoAnalitico.RigaTotaleDocumento);
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Runs after the base load, so the column layout reflects the loaded document type and
		/// split type.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			GestisciVisibilitaColonneImporti();
			GestisciVisibilitaDate();
		}
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			// Any edit, on the head or on a row, flags the linked movement as manual before the
			// change is dispatched.
			this.Entity.MovimentoAnaliticoCollegato.Testa.MovimentoManuale = true;
			GestisciVisibilitaDate();
			// currentRiga is null when the edited item is not a row. The nameof labels below are
			// compile-time constants and are safe, but the row handlers dereference it.
			RigaMovimentoAnaliticoComCollegatoEntity currentRiga = e.CurrentItem as RigaMovimentoAnaliticoComCollegatoEntity;
			switch (e.Property)
			{
				case nameof(this.Entity.MovimentoAnaliticoCollegato.Testa.DataCompetenza):
					// The date is propagated only when the change came from the head path
					// "MovimentoAnaliticoCollegato.Testa". It is then copied to every row.
					if (e.DataSlave == $"{nameof(this.Entity.MovimentoAnaliticoCollegato)}.{nameof(this.Entity.MovimentoAnaliticoCollegato.Testa)}")
						this.Entity.MovimentoAnaliticoCollegato.Righe.ToList().ForEach(r => r.DataCompetenza = this.Entity.MovimentoAnaliticoCollegato.Testa.DataCompetenza);
					break;
				case nameof(currentRiga.CostoVB):
				case nameof(currentRiga.RicavoVB):
					OnDataSlaveChanged_Importo(currentRiga);
					break;
				case nameof(currentRiga.Articolo):
					OnDataSlaveChanged_Articolo(currentRiga);
					break;
				case nameof(currentRiga.CodCommessa):
					OnDataChanged_Commessa(currentRiga);
					break;
				case nameof(currentRiga.ContoAnalitico):
					OnDataSlaveChanged_Slave_ContoAnalitico(currentRiga);
					break;
				case nameof(currentRiga.Quantita):
				case nameof(currentRiga.CostoUnitario):
					// The amount is rebuilt from unit cost times quantity. For example, 3 × 10.50
					// = 31.50 goes to CostoVB for a Costo split and to RicavoVB for any other
					// split.
					AggiornaImporto(this.Entity.MovimentoAnaliticoCollegato.Testa.TipoRipartizione, currentRiga, currentRiga.CostoUnitario * currentRiga.Quantita);
					break;
				case nameof(currentRiga.CausaleAnalitica):
					OnDataSlaveChanged_CausaleAnalitica(currentRiga, this.Entity.MovimentoAnaliticoCollegato.Testa);
					break;
			}
		}
		protected override bool OnAllowAction(string action)
		{
			if (action == "CMSplitRiga")
			{
				RigaMovimentoAnaliticoComCollegatoEntity currentRiga = RigheMovimentoAnaliticoCom.CurrentItem as RigaMovimentoAnaliticoComCollegatoEntity;
				// With the recovery option on and a row selected, invoices and credit notes allow
				// splitting only the row whose LinkNrRigaPrimaNota matches the document's customer
				// or supplier ledger row. Every other case needs at least one row.
				if (currentRiga != default && Entity.ParametriAziendaAnaliticaEDI.RecuperaAnaComAperture)
				{
					Enum.TipologiaDocumento tipoDocumento = Entity.Parametri.TipoDocumento;
					if (tipoDocumento == Enum.TipologiaDocumento.FatturaAccompagnatoria || tipoDocumento == Enum.TipologiaDocumento.FatturaImmediata || tipoDocumento == Enum.TipologiaDocumento.NotaDiCredito)
						return Entity.Parametri.NrRigaContabileCliFor == currentRiga.LinkNrRigaPrimaNota;
					else
						return Entity.MovimentoAnaliticoCollegato.Righe.Count() > 0;
				}
				else
					return Entity.MovimentoAnaliticoCollegato.Righe.Count() > 0;
			}

			return base.OnAllowAction(action);
		}
		protected override void OnAction(string action)
		{
			// The base handler runs before the local dispatch.
			base.OnAction(action);
			switch (action)
			{
				case "Cancella":
					OnAction_Cancella();
					break;
				case "CancellaRigenera":
					OnAction_CancellaRigenera();
					break;
				case "Ok":
					OnAction_Ok();
					break;
				case "CMSplitRiga":
					OnAction_CMSplitRiga();
					break;
			}
		}

		#endregion

		#region Private Methods
		private void RigaMovimentoAnaliticoComCollegato_CausaleAnalitica_BrowserFilter(BrowserFilterArg obj)
		{
			// Only causes whose TipoRipartizione equals the head's split type are offered.
			obj.Filters.Add(new DataParameter(nameof(CausaleMovimentoAnalitico.TipoRipartizione), nameof(CausaleMovimentoAnalitico.TipoRipartizione), "ANACausaliMovimenti", DataType.Int, Operator.Equal, Entity.MovimentoAnaliticoCollegato.Testa.TipoRipartizione));
		}
		private void RigaMovimentoAnaliticoComCollegato_CodCommessa_BrowserFilter(BrowserFilterArg arg)
		{
			// For a Costo or Ricavo head, jobs must match the split side or be marked Entrambi.
			// For example, a Ricavo head lists jobs with Ricavi or Entrambi.
			if (Entity.MovimentoAnaliticoCollegato.Testa.TipoRipartizione != Enum.TipoRipartoAnalitico.Nessuno)
			{
				arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, Entity.MovimentoAnaliticoCollegato.Testa.TipoRipartizione == Enum.TipoRipartoAnalitico.Costo ? Enum.TipoRipartoCdcCom.Costi : Enum.TipoRipartoCdcCom.Ricavi));
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, Enum.TipoRipartoCdcCom.Entrambi));
			}

			// The reference date is DataDocumento, or DataRegistrazione when the document date is
			// a null date. A job qualifies if both bounds enclose it, or one bound is empty and
			// the other bound holds, or both bounds are empty. Each placeholder appears once in
			// the pattern, so the …2 parameters duplicate the same values.
			if (Entity.AbilitaGestioneDateValidita)
			{
				// The clause is joined with AND when a split-type clause already exists. Otherwise
				// the pattern starts with it.
				if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
					arg.Filters.ForceWherePattern += " AND ((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";
				else
					arg.Filters.ForceWherePattern += "((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";

				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANACommesse", DataType.Date, Operator.GreatEqual, DBHelper.IsNullDate(Entity.Parametri.DataDocumento) ? Entity.Parametri.DataRegistrazione : Entity.Parametri.DataDocumento));
				arg.Filters.Add(new DataParameter("DataFineValidita2", "FineValidita", "ANACommesse", DataType.Date, Operator.GreatEqual, DBHelper.IsNullDate(Entity.Parametri.DataDocumento) ? Entity.Parametri.DataRegistrazione : Entity.Parametri.DataDocumento));
				arg.Filters.Add(new DataParameter("DataInizioValidita", "InizioValidita", "ANACommesse", DataType.Date, Operator.LessEqual, DBHelper.IsNullDate(Entity.Parametri.DataDocumento) ? Entity.Parametri.DataRegistrazione : Entity.Parametri.DataDocumento));
				arg.Filters.Add(new DataParameter("DataInizioValidita2", "InizioValidita", "ANACommesse", DataType.Date, Operator.LessEqual, DBHelper.IsNullDate(Entity.Parametri.DataDocumento) ? Entity.Parametri.DataRegistrazione : Entity.Parametri.DataDocumento));

				arg.Filters.Add(new DataParameter("DataFineValiditaVuota", "FineValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
				arg.Filters.Add(new DataParameter("DataFineValiditaVuota2", "FineValidita", "ANACommesse", DataType.Date, Operator.Equal, null));

				arg.Filters.Add(new DataParameter("DataInizioValiditaVuota", "InizioValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
				arg.Filters.Add(new DataParameter("DataInizioValiditaVuota2", "InizioValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
			}

			// Closed jobs are always excluded, whatever clauses precede this one.
			if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
				arg.Filters.ForceWherePattern += " AND Chiusa";
			else
				arg.Filters.ForceWherePattern = "Chiusa";

			arg.Filters.Add(new DataParameter("Chiusa", nameof(Commessa.Chiusa), "ANACommesse", DataType.Boolean, Operator.Equal, 0));
		}
		private void RigaMovimentoAnaliticoComCollegato_CodSottoCommessa_BrowserFilter(BrowserFilterArg arg)
		{
			// With no job on the current row, no filter is added and every sub-job is listed.
			RigaMovimentoAnaliticoComCollegatoEntity currentRiga = RigheMovimentoAnaliticoCom.CurrentItem as RigaMovimentoAnaliticoComCollegatoEntity;
			if (!string.IsNullOrWhiteSpace(currentRiga.CodCommessa))
				arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRiga.CodCommessa));
		}
		private void RigheMovimentoAnalitico_Operaio_BrowserFilter(BrowserFilterArg arg)
		{
			// Excludes workers flagged as disabled.
			arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
		}
		private void RigaMovimentoAnaliticoComCollegato_ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
		{
			// Accounts are checked against the user's application date, not the document date used
			// for jobs. They qualify if their end of validity is on or after that date, or empty.
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
			}
		}
		/// <summary>
		/// Renumbers the remaining rows contiguously from 1. For example, deleting row 2 of rows 1,
		/// 2, 3 leaves rows 1 and 2.
		/// </summary>
		private void RigheMovimentoAnaliticoCom_AfterDelete(AfterDeleteArg obj)
		{
			this.Entity.MovimentoAnaliticoCollegato.Testa.MovimentoManuale = true;
			var nrRiga = 1;
			foreach (RigaMovimentoAnaliticoComCollegatoEntity entity in this.Entity.MovimentoAnaliticoCollegato.Righe)
			{
				entity.NrRiga = nrRiga++;
			}
		}
		/// <summary>
		/// A blank article changes nothing. CategoriaMerceologica is set before
		/// GetDefaultContoAnalitico because the account lookup reads it from the row.
		/// </summary>
		private void OnDataSlaveChanged_Articolo(RigaMovimentoAnaliticoComCollegatoEntity currentRiga)
		{
			if (!string.IsNullOrWhiteSpace(currentRiga.Articolo))
			{
				ProdottiArticoli prodotto = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, currentRiga.Articolo);
				if (prodotto.IsValid)
				{
					currentRiga.CodLineaProdotto = prodotto.LineaProdotto;
					currentRiga.CategoriaMerceologica = prodotto.CategoriaMerceologica;
					GetDefaultContoAnalitico(currentRiga, prodotto.TipoProdotto);
				}
			}
		}
		/// <summary>
		/// The sign here belongs to the newly selected cause. The magnitude of the amount is kept.
		/// Its sign follows the original row's amount sign, and that sign is inverted when the new
		/// cause's sign differs from the original cause's sign.
		/// </summary>
		private void OnDataSlaveChanged_CausaleAnalitica(RigaMovimentoAnaliticoComCollegatoEntity currentRiga, TestaMovimentoAnaliticoComCollegatoEntity testa)
		{
			Enum.Segno oldSegno = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, currentRiga.CausaleAnalitica).Segno;
			switch (testa.TipoRipartizione)
			{
				case Enum.TipoRipartoAnalitico.Costo:
					if (oldSegno == currentRiga.SegnoCausaleAnaliticaRigaOriginale)
						currentRiga.CostoVB = Math.Abs(currentRiga.CostoVB) * (int)currentRiga.SegnoImportoRigaOriginale;
					else
						currentRiga.CostoVB = Math.Abs(currentRiga.CostoVB) * (int)currentRiga.SegnoImportoRigaOriginale * -1;
					break;
				case Enum.TipoRipartoAnalitico.Ricavo:
					if (oldSegno == currentRiga.SegnoCausaleAnaliticaRigaOriginale)
						currentRiga.RicavoVB = Math.Abs(currentRiga.RicavoVB) * (int)currentRiga.SegnoImportoRigaOriginale;
					else
						currentRiga.RicavoVB = Math.Abs(currentRiga.RicavoVB) * (int)currentRiga.SegnoImportoRigaOriginale * -1;
					break;
			}

			// Totals are recalculated even when the split type matched neither case and no amount
			// changed.
			Entity.MovimentoAnaliticoCollegato.CalcoloTotaleMovimento();
		}
		/// <summary>
		/// Choosing a job replaces the sub-job with the job's default, or clears it. Clearing the
		/// job also clears the sub-job.
		/// </summary>
		private void OnDataChanged_Commessa(RigaMovimentoAnaliticoComCollegatoEntity currentRiga)
		{
			if (!string.IsNullOrWhiteSpace(currentRiga.CodCommessa))
			{
				Pellarex.Analitica.Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, currentRiga.CodCommessa);
				if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
					currentRiga.CodSottoCommessa = commessa.SottoCommessaDefault;
				else
					currentRiga.CodSottoCommessa = string.Empty;

				// Only purchase-register documents take the business unit from the job.
				if (Entity.Parametri.TipoRegistro == Enum.TipoRegistro.Acquisti)
					currentRiga.CodUnitaBusiness = commessa.UnitaBusinessDaCliente;
			}
			else
				currentRiga.CodSottoCommessa = string.Empty;
		}
		/// <summary>
		/// The description is filled only from a value picked in the browser. If no browser result
		/// exists, the previous description stays.
		/// </summary>
		private void OnDataSlaveChanged_Slave_ContoAnalitico(RigaMovimentoAnaliticoComCollegatoEntity currentRiga)
		{
			if (string.IsNullOrWhiteSpace(currentRiga.ContoAnalitico))
				currentRiga.DescrizioneContoAnalitico = string.Empty;
			else
				if (RigaMovimentoAnaliticoComCollegato_ContoAnalitico.LastBrowserResult != null)
				currentRiga.DescrizioneContoAnalitico = RigaMovimentoAnaliticoComCollegato_ContoAnalitico.LastBrowserResult.Description;
		}
		private void OnAction_CMSplitRiga()
		{
			// The current grid item is passed as is, so it is null when no row is selected.
			Entity.SplitRigaMovimento(RigheMovimentoAnaliticoCom.CurrentItem as RigaMovimentoAnaliticoComCollegatoEntity);
		}
		private void OnAction_Cancella()
		{
			Entity.CancellaRigheMovimento();
		}
		private void OnAction_CancellaRigenera()
		{
			Entity.CancellaRigeneraMovimento();
			GestisciVisibilitaColonneImporti();
		}
		private void OnAction_Ok()
		{
			// Entity.Result carries the edited linked movement back to the caller of the modal.
			Entity.Result = new MovimentoAnaliticoComCollegatoResult { MovimentoAnaliticoCom = Entity.MovimentoAnaliticoCollegato };
		}
		/// <summary>
		/// The register is derived from the split type: Costo becomes Acquisti and anything else
		/// becomes Vendite. A null article type becomes the enum's default value. The row is
		/// changed only when a valid default is found.
		/// </summary>
		private void GetDefaultContoAnalitico(RigaMovimentoAnaliticoComCollegatoEntity currentRiga, Enum.TipoArticolo? tipoArticolo = null)
		{
			DefaultContoAnalitico defaultContoAnalitico = AlbeTorCommon.GetDefaultContoAnaliticoCOM(mServerCommand.AlbeTor, string.Empty, Enum.TipoAnagraficaOperativa.Cliente, Entity.MovimentoAnaliticoCollegato.Testa.TipoRipartizione == Enum.TipoRipartoAnalitico.Costo ? Enum.TipoRegistro.Acquisti : Enum.TipoRegistro.Vendite, string.Empty, 0, currentRiga.CategoriaMerceologica, tipoArticolo.GetValueOrDefault(), currentRiga.Articolo);
			if (defaultContoAnalitico.IsValid)
			{
				currentRiga.ContoAnalitico = defaultContoAnalitico.Conto;
				currentRiga.DescrizioneContoAnalitico = defaultContoAnalitico.Descrizione;
			}
		}
		/// <summary>
		/// Every split type other than Costo, including Nessuno, writes to RicavoVB.
		/// </summary>
		private void AggiornaImporto(Enum.TipoRipartoAnalitico tipoRipartizione, RigaMovimentoAnaliticoComCollegatoEntity currentRiga, decimal importo)
		{
			if (tipoRipartizione == Enum.TipoRipartoAnalitico.Costo)
				currentRiga.CostoVB = importo;
			else
				currentRiga.RicavoVB = importo;

			Entity.MovimentoAnaliticoCollegato.CalcoloTotaleMovimento();
		}
		private void GestisciVisibilitaDate()
		{
		}
		private void GestisciVisibilitaColonneImporti()
		{
			// Guards against the grid descriptor not yet being assigned.
			if (this.RigheMovimentoAnaliticoCom != null)
			{
				// The list is cleared and rebuilt, so the result depends only on the current
				// parameters and repeated calls give the same layout.
				this.RigheMovimentoAnaliticoCom.HiddenColumns.Clear();

				// Runs right after the clear, so the product-line and business-unit columns start
				// from an empty list.
				GestisciVisibilitaColonneLineeProdottoBusiness();

				this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.Operaio));
				this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.Ruolo));
				this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.Ore));
				this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.LavorazioneInterna));
				this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.LavorazioneEsterna));
				this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.Macchina));
				// The document type decides which link columns are hidden. Immediate and
				// accompanying invoices keep LinkNrRigaPrimaNota visible, and ReceiptDocument
				// hides all three link columns.
				switch (this.Entity.Parametri.TipoDocumento)
				{
					case Enum.TipologiaDocumento.FatturaAccompagnatoria:
					case Enum.TipologiaDocumento.FatturaImmediata:
						this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.LinkNrRiga));
						this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.DescrizioneLinkIdRiga));
						break;
					case Enum.TipologiaDocumento.ReceiptDocument:
						this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.LinkNrRigaPrimaNota));
						this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.DescrizioneLinkIdRiga));
						this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.LinkNrRiga));
						break;
					default:
						this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.LinkNrRigaPrimaNota));
						this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.LinkNrRiga));
						this.RigheMovimentoAnaliticoCom.HiddenColumns.Remove(nameof(RigaMovimentoAnaliticoComCollegatoEntity.TipoMovimento));
						break;
				}

				// Only the amount column matching the split side stays visible. Nessuno or any
				// other value hides both.
				switch (this.Entity.MovimentoAnaliticoCollegato.Testa.TipoRipartizione)
				{
					case Enum.TipoRipartoAnalitico.Costo:
						this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.RicavoVB));
						break;
					case Enum.TipoRipartoAnalitico.Ricavo:
						this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.CostoVB));
						break;
					default:
						this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.RicavoVB));
						this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.CostoVB));
						break;
				}
			}
		}
		private void GestisciVisibilitaColonneLineeProdottoBusiness()
		{
			// When the company parameters are null, both columns stay visible because the list was
			// just cleared.
			if (this.Entity.ParametriAziendaAnaliticaEDI != null)
			{
				if (this.Entity.ParametriAziendaAnaliticaEDI.GestisciLineaProdotto)
					this.RigheMovimentoAnaliticoCom.HiddenColumns.Remove(nameof(RigaMovimentoAnaliticoComCollegatoEntity.CodLineaProdotto));
				else
					this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.CodLineaProdotto));

				if (this.Entity.ParametriAziendaAnaliticaEDI.GestisciUnitaBusiness)
					this.RigheMovimentoAnaliticoCom.HiddenColumns.Remove(nameof(RigaMovimentoAnaliticoComCollegatoEntity.CodUnitaBusiness));
				else
					this.RigheMovimentoAnaliticoCom.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoComCollegatoEntity.CodUnitaBusiness));

			}
		}
		private void OnDataSlaveChanged_Importo(RigaMovimentoAnaliticoComCollegatoEntity currentRiga)
		{
			// Both steps run inside the base RunWithoutNotification. The writes to CostoUnitario
			// and Quantita made here are the same properties that OnDataSlaveChanged routes to
			// AggiornaImporto.
			RunWithoutNotification(() =>
			{
				AggiornaValoreUnitario(currentRiga);
				this.Entity.MovimentoAnaliticoCollegato.CalcoloTotaleMovimento();
			});
		}
		/// <summary>
		/// The unit cost is the combined cost and revenue divided by quantity. For example, CostoVB
		/// 50 with quantity 4 gives 12.5.
		/// </summary>
		private void AggiornaValoreUnitario(RigaMovimentoAnaliticoComCollegatoEntity currentRiga)
		{
			if (currentRiga.Quantita != 0)
			{
				var totaleImporto = currentRiga.CostoVB + currentRiga.RicavoVB;
				currentRiga.CostoUnitario = totaleImporto / currentRiga.Quantita;
			}
			else
			{
				// A zero quantity avoids division by zero: the unit cost takes the whole amount
				// and quantity becomes 1. For example, 80 with quantity 0 gives a unit cost of 80
				// and a quantity of 1.
				currentRiga.CostoUnitario = currentRiga.CostoVB + currentRiga.RicavoVB;
				currentRiga.Quantita = 1;
			}
		}
		#endregion
	}
}
