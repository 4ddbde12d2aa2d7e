/*
 * Drives the edit form for a personnel record held as a PersonaleEntity. OnInit must run first: it
 * creates the CardCommand whose AlbeTor every lookup handler uses, and it attaches the browser
 * filters and grid callbacks to the descriptors. OnDataLoaded and OnDataChanged keep the
 * point-of-sale and SignBook controls locked or unlocked to match the entity, and both use
 * AbilitaControlliSignBook for the SignBook part. OnDataSlaveChanged fills descriptions and
 * default sub-codes on rows of the RigheInquadramento and RigheDefaultTimeSheet grids. The browser
 * filters narrow lookup lists by validity date, by allocation type or by the parent code on the
 * current grid row.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// The descriptor properties have protected setters and are dereferenced in OnInit without null
	/// checks, so they must already be non-null when OnInit runs.
	/// </summary>
	public class PersonaleManager : UIManagerBase 
	{
		/// <summary>
		/// Created in OnInit. Every AlbeTor lookup in the handlers goes through it, so those
		/// handlers rely on OnInit having run first.
		/// </summary>
		protected CardCommand mServerCommand;
		/// <summary>
		/// Hides the base Entity with a direct cast of mEntity, which throws if mEntity holds an
		/// object of another type.
		/// </summary>
		public new PersonaleEntity Entity { get { return (PersonaleEntity)mEntity; } }

		public PersonaleManager() : base() { }

		#region Controllo dei dati

		public TextControlDescriptor TempoManodopera { get; protected set; }
		public CodeControlDescriptor ContoAnaliticoCommessa { get; protected set; }
		public CodeControlDescriptor ContoAnaliticoCdc { get; protected set; }
		public CodeControlDescriptor UtenteLogin { get; protected set; }
		public ControlDescriptor PermettiModificaPrezzoSconto { get; protected set; }
		public CodeControlDescriptor Reparto { get; protected set; }
		public CodeControlDescriptor RigheInquadramento_IdInquadramento { get; protected set; }
		public GridControlDescriptor RigheInquadramento { get; protected set; }
		public GridControlDescriptor RigheDefaultTimeSheet { get; protected set; }
		public CodeControlDescriptor RigheDefaultTimeSheet_Commessa { get; protected set; }
		public CodeControlDescriptor RigheDefaultTimeSheet_SottoCommessa { get; protected set; }
		public CodeControlDescriptor RigheDefaultTimeSheet_CentroDiCosto { get; protected set; }
		public CodeControlDescriptor RigheDefaultTimeSheet_SottoCentroDiCosto { get; protected set; }
		public CodeControlDescriptor RigheDefaultTimeSheet_LavorazioneInterna { get; protected set; }
		public ControlDescriptor Disattivo { get; protected set; }
		public CodeControlDescriptor UtenteTilby { get; protected set; }
		public ControlDescriptor ControlloSignBook { get; protected set; }
		public ControlDescriptor RagioneSocialeSignBook { get; protected set; }
		public ControlDescriptor PartitaIvaSignBook { get; protected set; }
		public ControlDescriptor InviaMailCompletamentoSignBook { get; protected set; }
		public ControlDescriptor PermettiDownloadDocumentiSignBook { get; protected set; }
		public CodeControlDescriptor IdFluida { get; protected set; }
		public CodeControlDescriptor ContoAnaliticoCommessaRicavo { get; protected set; }
		public CodeControlDescriptor ContoAnaliticoCdcRicavo { get; protected set; }
		#endregion

		#region Override dei metodi di ManagerBase

		public override void OnInit()
		{
			mServerCommand = CreateCommand<CardCommand>();

			TempoManodopera.Mask = @"00\:00\:00";

			// The four analytic-account lookups share one mask, one browser start and
			// ContoAnalitico_BrowserFilter. The Commessa pair reads the PianoContiAnaliticoSottCom
			// view and the Cdc pair reads PianoContiAnaliticoSottCdc. The Ricavo descriptors
			// repeat the same setup as their non-Ricavo counterparts.
			ContoAnaliticoCommessa.ViewName = "PianoContiAnaliticoSottCom";
			ContoAnaliticoCommessa.Mask = Common.CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			ContoAnaliticoCommessa.BrowserStart = Common.UIUtility.BrowserStartPDCA;
			ContoAnaliticoCommessa.BrowserFilter = ContoAnalitico_BrowserFilter;

			ContoAnaliticoCdc.ViewName = "PianoContiAnaliticoSottCdc";
			ContoAnaliticoCdc.Mask = Common.CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			ContoAnaliticoCdc.BrowserStart = Common.UIUtility.BrowserStartPDCA;
			ContoAnaliticoCdc.BrowserFilter = ContoAnalitico_BrowserFilter;

			ContoAnaliticoCommessaRicavo.ViewName = "PianoContiAnaliticoSottCom";
			ContoAnaliticoCommessaRicavo.Mask = Common.CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			ContoAnaliticoCommessaRicavo.BrowserStart = Common.UIUtility.BrowserStartPDCA;
			ContoAnaliticoCommessaRicavo.BrowserFilter = ContoAnalitico_BrowserFilter;

			ContoAnaliticoCdcRicavo.ViewName = "PianoContiAnaliticoSottCdc";
			ContoAnaliticoCdcRicavo.Mask = Common.CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			ContoAnaliticoCdcRicavo.BrowserStart = Common.UIUtility.BrowserStartPDCA;
			ContoAnaliticoCdcRicavo.BrowserFilter = ContoAnalitico_BrowserFilter;

			UtenteLogin.ViewName = "UtentiLogin";
			Reparto.ViewName = "RepartiAziendali";
			IdFluida.ViewName = "ContractsFluida";
			IdFluida.BrowserFilter = IdFluida_BrowserFilter;

			RigheInquadramento_IdInquadramento.ViewName = "InquadramentoOrario";
			// Moving to another row rebuilds that row's schedule lines from data the entity
			// already holds. Deleting a row also removes the row's data from the entity.
			RigheInquadramento.CurrentPositionChanged = RigheInquadramento_CurrentPositionChanged;
			RigheInquadramento.AfterDelete = RigheInquadramento_AfterDelete;

			// Commessa and CentroDiCosto are filtered by the record's allocation type.
			// SottoCommessa and SottoCentroDiCosto are filtered by the parent code on the current
			// row. LavorazioneInterna gets a view but no filter.
			RigheDefaultTimeSheet_Commessa.ViewName = "Commesse";
			RigheDefaultTimeSheet_Commessa.BrowserFilter = RigheDefaultTimeSheet_Commessa_BrowserFilter;

			RigheDefaultTimeSheet_SottoCommessa.ViewName = "SottoCommesse";
			RigheDefaultTimeSheet_SottoCommessa.BrowserFilter = RigheDefaultTimeSheet_SottoCommessa_BrowserFilter;

			RigheDefaultTimeSheet_CentroDiCosto.ViewName = "CentriCosto";
			RigheDefaultTimeSheet_CentroDiCosto.BrowserFilter = RigheDefaultTimeSheet_CentroDiCosto_BrowserFilter;

			RigheDefaultTimeSheet_SottoCentroDiCosto.ViewName = "SottoCentriDiCosto";
			RigheDefaultTimeSheet_SottoCentroDiCosto.BrowserFilter = RigheDefaultTimeSheet_SottoCentroDiCosto_BrowserFilter;

			RigheDefaultTimeSheet_LavorazioneInterna.ViewName = "AnagraficaLavorazioniInterne";
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// On load, the two point-of-sale fields are only locked or unlocked, and their stored
			// values are kept. The OperatorePuntoVendita case in OnDataChanged also clears them.
			PermettiModificaPrezzoSconto.IsReadOnly = !Entity.OperatorePuntoVendita;
			UtenteTilby.IsReadOnly = !Entity.OperatorePuntoVendita;

			// This can change the loaded record: for Nessuno, Personale or Cliente,
			// AbilitaControlliSignBook also blanks the entity fields that the chosen type does not
			// use.
			AbilitaControlliSignBook();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			MessageList ml = new MessageList();

			switch (e.Property)
			{
				case "Ruolo":
					// The role code is resolved through the server command and the resulting
					// RuoloPersonaleResult is handed to the entity's SetRuolo.
					Tabelle.RuoloPersonaleResult rpr = Tabelle.AlbeTorTabelle.GetRuoloPersonaleResult(mServerCommand.AlbeTor, Entity.Ruolo);
					Entity.SetRuolo(rpr);
					break;
                case "OperatorePuntoVendita":
					// Unlocking only enables the fields. Locking also resets
					// PermettiModificaPrezzoSconto to false and UtenteTilby to empty, so a
					// non-operator keeps neither value.
					if (Entity.OperatorePuntoVendita)
					{
						PermettiModificaPrezzoSconto.IsReadOnly = false;
						UtenteTilby.IsReadOnly = false;
					}
					else
					{
						PermettiModificaPrezzoSconto.IsReadOnly = true;
						Entity.PermettiModificaPrezzoSconto = false;
						UtenteTilby.IsReadOnly = true;
						Entity.UtenteTilby = string.Empty;
					}
					break;
                case "TipoUtenteSignBook":
					AbilitaControlliSignBook();
					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			RigaInquadramento ri;
			RigaDefaultTimeSheet rdts;

			// DataSlave names the grid whose row changed, and Property names the column, so each
			// inner switch handles one grid's columns.
			switch (e.DataSlave)
			{
				case "RigheInquadramento":
					ri = e.CurrentItem as RigaInquadramento;

					switch (e.Property)
					{
						case "IdInquadramento":
							// Only a positive id triggers the lookup. Zero or a negative id leaves
							// the row's description and schedule lines as they were.
							if (ri.IdInquadramento > 0)
							{
								TimeSheet.Inquadramento ie = TimeSheet.AlbeTorTimeSheet.GetInquadramento(mServerCommand.AlbeTor, ri.IdInquadramento);
								ri.DescrizioneInquadramento = ie.Descrizione;
								// The schedule lines of the inquadramento just looked up are
								// handed to the entity for this row.
								// RigheInquadramento_CurrentPositionChanged later reads them back
								// from the entity.
								Entity.SetRigheInquadramento(ri, ie.GetRigheRegimeOrario());
							}
							break;
					}
					break;
				case "RigheDefaultTimeSheet":
					rdts = e.CurrentItem as RigaDefaultTimeSheet;

					switch (e.Property)
					{
						case "LavorazioneInterna":
							// A non-empty code is looked up, and its description is copied only
							// when the result is valid, so an unknown code keeps the previous
							// description. An empty code clears the description.
							if (!string.IsNullOrEmpty(rdts.LavorazioneInterna))
							{
								Common.ProdottiLavorazioni pc = Common.AlbeTorCommon.GetProdottiLavorazioni(mServerCommand.AlbeTor, rdts.LavorazioneInterna);
								if (pc.IsValid)
								{
									rdts.DescrizioneLavorazione = pc.Descrizione;
								}
							}
							else
							{
								rdts.DescrizioneLavorazione = string.Empty;
							}
							break;
						case "Commessa":
							// Every change of Commessa overwrites SottoCommessa, so a sub-commessa
							// chosen earlier is lost. The field gets the commessa's
							// SottoCommessaDefault when one is set and empty otherwise, and it is
							// also empty when Commessa is blank.
							if (!string.IsNullOrWhiteSpace(rdts.Commessa))
							{
								Analitica.Commessa coc = Analitica.AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, rdts.Commessa);
								if (!string.IsNullOrWhiteSpace(coc.SottoCommessaDefault))
								{
									rdts.SottoCommessa = coc.SottoCommessaDefault;
								}
								else
								{
									rdts.SottoCommessa = string.Empty;
								}
							}
							else
							{
								rdts.SottoCommessa = string.Empty;
							}
							break;
						case "CentroDiCosto":
							// Works like the Commessa case: SottoCentroDiCosto becomes the cost
							// center's SottoCentroDefault, or empty when there is no default or no
							// cost center.
							if (!string.IsNullOrWhiteSpace(rdts.CentroDiCosto))
							{
								Analitica.CentroDiCosto cdc = Analitica.AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, rdts.CentroDiCosto);
								if (!string.IsNullOrWhiteSpace(cdc.SottoCentroDefault))
								{
									rdts.SottoCentroDiCosto = cdc.SottoCentroDefault;
								}
								else
								{
									rdts.SottoCentroDiCosto = string.Empty;
								}
							}
							else
							{
								rdts.SottoCentroDiCosto = string.Empty;
							}
							break;
					}
					break;
			}
		}

		#region Operazioni di automatizzazione della UI

		/// <summary>
		/// Sets the SignBook controls from TipoUtenteSignBook. Nessuno locks all five controls and
		/// clears every SignBook field on the entity. Personale unlocks the control, mail and
		/// download options, and locks and clears company name and VAT. Cliente does the reverse
		/// for those pairs. Any other value changes nothing.
		/// </summary>
		private void AbilitaControlliSignBook()
		{
			switch (Entity.TipoUtenteSignBook)
			{
				case TipoUtenteSignBook.Nessuno:
					ControlloSignBook.IsReadOnly = true;
					RagioneSocialeSignBook.IsReadOnly = true;
					PartitaIvaSignBook.IsReadOnly = true;
					InviaMailCompletamentoSignBook.IsReadOnly = true;
					PermettiDownloadDocumentiSignBook.IsReadOnly = true;
					Entity.CodiceFiscaleSignBook = string.Empty;
					Entity.NomeSignBook = string.Empty;
					Entity.CognomeSignBook = string.Empty;
					Entity.EmailSignBook = string.Empty;
					Entity.CellulareSignBook = string.Empty;
					Entity.RagioneSocialeSignBook = string.Empty;
					Entity.PartitaIvaSignBook = string.Empty;
					Entity.InviaMailCompletamentoSignBook = false;
					Entity.PermettiDownloadDocumentiSignBook = false;
					break;
				case TipoUtenteSignBook.Personale:
					ControlloSignBook.IsReadOnly = false;
					RagioneSocialeSignBook.IsReadOnly = true;
					PartitaIvaSignBook.IsReadOnly = true;
					InviaMailCompletamentoSignBook.IsReadOnly = false;
					PermettiDownloadDocumentiSignBook.IsReadOnly = false;
					Entity.RagioneSocialeSignBook = string.Empty;
					Entity.PartitaIvaSignBook = string.Empty;
					break;
				case TipoUtenteSignBook.Cliente:
					ControlloSignBook.IsReadOnly = false;
					RagioneSocialeSignBook.IsReadOnly = false;
					PartitaIvaSignBook.IsReadOnly = false;
					InviaMailCompletamentoSignBook.IsReadOnly = true;
					PermettiDownloadDocumentiSignBook.IsReadOnly = true;
					Entity.InviaMailCompletamentoSignBook = false;
					Entity.PermettiDownloadDocumentiSignBook = false;
					break;
			}
		}

		#endregion
		#endregion

		#region Gestione Eventi

		private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
		{
			// The filter applies only when AbilitaDataFineValidita is set. ForceWherePattern joins
			// the two named parameters with OR, so only accounts whose FineValidita is on or after
			// the user's DataApplicazione, or is null, are listed.
			if (Entity.AbilitaDataFineValidita)
			{
				arg.Filters.ForceWherePattern = @"(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
			}
		}

		private void RigheInquadramento_CurrentPositionChanged(CurrentPositionArg arg)
		{
			RigaInquadramento r = arg.CurrentItem as RigaInquadramento;

			// The lines come from the entity's GetRigheAttivitaRegimeOrario for this row rather
			// than from a new server lookup.
			Entity.SetRigheInquadramento(r, Entity.GetRigheAttivitaRegimeOrario(r));
		}

		private void RigheInquadramento_AfterDelete(AfterDeleteArg arg)
		{
			RigaInquadramento r = arg.CurrentItem as RigaInquadramento;

			Entity.DeleteRigaInquadramento(r);
		}

		private void IdFluida_BrowserFilter(BrowserFilterArg arg)
		{
			// The filter is skipped when the allocation type is Nessuno. Otherwise only contracts
			// whose CodOperaio equals this person's CodicePersonale, or is null, are listed.
			if (Entity.TipoRipartoCausaleAnaliticaTimeSheet != TipoRipartoAnalitico.Nessuno)
			{
				arg.Filters.ForceWherePattern = @"(CodOperaio OR CodOperaioNullo)";
				arg.Filters.Add(new DataParameter("CodOperaio", "CodOperaio", "FLDContracts", DataType.String, Operator.Equal, Entity.CodicePersonale));
				arg.Filters.Add(new DataParameter("CodOperaioNullo", "CodOperaio", "FLDContracts", DataType.String, Operator.Equal, null));
			}
		}

		private void RigheDefaultTimeSheet_Commessa_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.TipoRipartoCausaleAnaliticaTimeSheet != TipoRipartoAnalitico.Nessuno)
			{
				arg.Filters.ForceWherePattern = @"(TipoRiparto OR TipoRipartoTutti)";
				// The type Costo maps to TipoRipartoCdcCom.Costi, and any other non-Nessuno type
				// maps to Ricavi. Entrambi is always accepted as well. For example, with Costo the
				// list shows commesse marked Costi or Entrambi.
				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, Entity.TipoRipartoCausaleAnaliticaTimeSheet == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
			}
		}

		private void RigheDefaultTimeSheet_SottoCommessa_BrowserFilter(BrowserFilterArg arg)
		{
			// The filter reads the grid's current row rather than the filter argument. When that
			// row has no Commessa, no condition is added and every sub-commessa is listed.
			RigaDefaultTimeSheet r = RigheDefaultTimeSheet.CurrentItem as RigaDefaultTimeSheet;

			if (!string.IsNullOrWhiteSpace(r.Commessa))
			{
				arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, r.Commessa));
			}
		}

		private void RigheDefaultTimeSheet_CentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.TipoRipartoCausaleAnaliticaTimeSheet != TipoRipartoAnalitico.Nessuno)
			{
				arg.Filters.ForceWherePattern = @"(TipoRiparto OR TipoRipartoTutti)";
				// Uses the same Costo-to-Costi, otherwise-Ricavi mapping as the Commessa filter,
				// here applied to ANACentriCosto.
				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, Entity.TipoRipartoCausaleAnaliticaTimeSheet == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
			}
		}

		private void RigheDefaultTimeSheet_SottoCentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			RigaDefaultTimeSheet r = RigheDefaultTimeSheet.CurrentItem as RigaDefaultTimeSheet;

			// Unlike the sub-commessa filter, this condition is added even when the row has no
			// cost center, and the row's CentroDiCosto is passed as it is.
			arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, r.CentroDiCosto));
		}

		#endregion
	}
}
