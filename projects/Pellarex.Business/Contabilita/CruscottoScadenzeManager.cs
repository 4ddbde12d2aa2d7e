/*
 * Drives a screen with two read-only grids: open items (Aperture) and the closing rows linked to
 * them (Chiusure). The screen also has a subject selector and a sub-account lookup. The server
 * command is created in OnInit and later used to reload data, fetch report entities and look up
 * accounts, so OnInit must run before any of that. Loading data and changing TipoAnagrafica decide
 * which selectors are editable and which grid columns are hidden. Changing the subject re-reads
 * its account code. Actions open the prime-note card, document card or situation report for the
 * current row of either grid.
 */
using System;

using C = Pellarex.Common;
using E = Pellarex.Enum;
using EA = Pellarex.EstroAF;
using ES = Pellarex.Scadenziari;

namespace Pellarex.Contabilita
{
	public class CruscottoScadenzeManager : EA.UIManagerBase
	{
		/// <summary>
		/// Created in OnInit; used for the Refresh reload, report entities and subject lookups.
		/// </summary>
		protected EA.DataViewCommand mServerCommand;
		protected bool mInValuta;

		public CruscottoScadenzeManager()
			: base()
		{ }

		/// <summary>
		/// Typed view of the base entity; the cast assumes the screen is bound to a
		/// CruscottoScadenzeEntity.
		/// </summary>
		public CruscottoScadenzeEntity Entity
		{
			get { return (CruscottoScadenzeEntity)mEntity; }
		}

		public EA.CodeControlDescriptor IdAnagrafica { get; protected set; }
		public EA.CodeControlDescriptor CodConto { get; protected set; }

		public EA.GridControlDescriptor Aperture { get; protected set; }
		public EA.GridControlDescriptor Chiusure { get; protected set; }

		#region Eventi

		/// <summary>
		/// Grids are display-only, so rows can't be added or edited. The account lookup shows only
		/// sub-accounts, uses the user's account mask, and is filtered by CodConto_BrowserFilter
		/// each time it opens.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<EA.DataViewCommand>();

			this.Aperture.AllowAddNew = false;
			this.Chiusure.AllowAddNew = false;

			this.Aperture.IsReadOnly = true;
			this.Chiusure.IsReadOnly = true;

			this.CodConto.ViewName = "PianoDeiContiSoloSottoconti";
			this.CodConto.Mask = C.CurrentUserContext.MaskConto(EA.UserContext.Current);
			this.CodConto.BrowserStart = C.UIUtility.BrowserStartPDC;
			this.CodConto.BrowserFilter = this.CodConto_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Must precede ImpostaVisibilitaColonneSaldo, which reads ConsideraProvvisorie to
			// choose the balance columns.
			Entity.ConsideraProvvisorie = Entity.Provvisorie;
			
			ImpostaTipoAnagrafica();
			ImpostaVisibilitaColonneSaldo();
		}

		protected override void OnDataChanged(EA.DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				// The subject and account are cleared first; OnDataChanged_IdAnagrafica then locks
				// CodConto because the id is 0. ImpostaTipoAnagrafica runs last and sets
				// CodConto's read-only state from the new type. Example: switching to Clienti ends
				// with CodConto editable, and switching to Vuoto ends with it locked.
				case "TipoAnagrafica":
					{
						Entity.IdAnagrafica = 0;
						Entity.CodConto = string.Empty;

						OnDataChanged_IdAnagrafica();
						ImpostaTipoAnagrafica();
					}
					break;
				case "IdAnagrafica":
					OnDataChanged_IdAnagrafica();
					break;
			}
		}

		protected override EA.MessageList OnBeforeAction(string action)
		{
			// Refresh gets an empty message list; every other action gets null.
			if (action == "Refresh")
				return new EA.MessageList();

			return null;
		}

		/// <summary>
		/// Document actions need a current row with a nonzero IdDoc. The situation report needs a
		/// current open-item row with a nonzero IdCliFor. Any other action is allowed.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			var rigaApertura = this.Aperture.CurrentItem as RigaScadenzeAperture;
			var rigaChiusura = this.Chiusure.CurrentItem as RigaScadenzeChiusureCollegate;

			switch (action)
			{
				case "ApriDocumentoApertura":
					return rigaApertura != null && rigaApertura.IdDoc != 0;
				case "ApriDocumentoChiusura":
					return rigaChiusura != null && rigaChiusura.IdDoc != 0;
				case "ApriSituazioneCliFor":
					return rigaApertura != null && rigaApertura.IdCliFor != 0;
			}

			return true;
		}

		protected override void OnAction(string action)
		{
			var rigaApertura = this.Aperture.CurrentItem as RigaScadenzeAperture;
			var rigaChiusura = this.Chiusure.CurrentItem as RigaScadenzeChiusureCollegate;

			switch (action)
			{
				case "Refresh":
					{
						// The server reload runs first. The balance columns are then re-chosen
						// from the current ConsideraProvvisorie value, which the user may have
						// changed since loading.
						mServerCommand.ExecuteAction("Refresh", Entity);

						ImpostaVisibilitaColonneSaldo();
					}
					break;
				case "ApriPrimaNotaApertura":
					if (rigaApertura != null)
						ApriPrimaNotaApertura(rigaApertura);
					break;
				case "ApriDocumentoApertura":
					{
						// Document types with no card mapping yield an empty name, and no card is
						// opened.
						var itemName = SetItemNameAperture(rigaApertura);

						if (!string.IsNullOrEmpty(itemName))
							ClientCommand.ShowCard(itemName, rigaApertura.IdDoc);
					}
					break;
				case "ApriPrimaNotaChiusura":
					if (rigaChiusura != null)
						ApriPrimaNotaChiusura(rigaChiusura);
					break;
				case "ApriDocumentoChiusura":
					{
						var itemName = SetItemNameChiusure(rigaChiusura);

						ClientCommand.ShowCard(itemName, rigaChiusura.IdDoc);
					}
					break;
				case "ApriSituazioneCliFor":
					ApriStampaSituazioneCliFor(rigaApertura);
					break;
			}
		}

		#endregion

		#region Help methods

		/// <summary>
		/// Picks one of four cards from two tests. An original type of PrimaNotaNoDoc picks a
		/// non-provisional card; any other type picks a "Provv" card. A register other than Nessuno
		/// picks a document card; Nessuno picks an accounting card. Example: a PrimaNotaNoDoc row
		/// with register Nessuno opens PrimeNoteContabili.
		/// </summary>
		private void ApriPrimaNotaChiusura(RigaScadenzeChiusureCollegate rigaChiusura)
		{
			if (rigaChiusura.TipoDocOriginale == E.TipologiaDocumento.PrimaNotaNoDoc)
			{
				if (rigaChiusura.TipoRegistro != E.TipoRegistro.Nessuno)
					ClientCommand.ShowCard("PrimeNoteDocumenti", rigaChiusura.IdPrimaNota);
				else
					ClientCommand.ShowCard("PrimeNoteContabili", rigaChiusura.IdPrimaNota);
			}
			else
			{
				if (rigaChiusura.TipoRegistro != E.TipoRegistro.Nessuno)
					ClientCommand.ShowCard("PrimeNoteDocumentiProvv", rigaChiusura.IdPrimaNota);
				else
					ClientCommand.ShowCard("PrimeNoteContabiliProvv", rigaChiusura.IdPrimaNota);
			}
		}

		/// <summary>
		/// Same four-way choice as for closing rows, applied to the open-item row's original type
		/// and register.
		/// </summary>
		private void ApriPrimaNotaApertura(RigaScadenzeAperture rigaApertura)
		{
			if (rigaApertura.TipoDocOriginale == E.TipologiaDocumento.PrimaNotaNoDoc)
			{
				if (rigaApertura.TipoRegistro != E.TipoRegistro.Nessuno)
					ClientCommand.ShowCard("PrimeNoteDocumenti", rigaApertura.IdPrimaNota);
				else
					ClientCommand.ShowCard("PrimeNoteContabili", rigaApertura.IdPrimaNota);
			}
			else
			{
				if (rigaApertura.TipoRegistro != E.TipoRegistro.Nessuno)
					ClientCommand.ShowCard("PrimeNoteDocumentiProvv", rigaApertura.IdPrimaNota);
				else
					ClientCommand.ShowCard("PrimeNoteContabiliProvv", rigaApertura.IdPrimaNota);
			}
		}

		/// <summary>
		/// Only client and supplier rows open a report; any other TipoCliFor does nothing.
		/// </summary>
		private void ApriStampaSituazioneCliFor(RigaScadenzeAperture rigaApertura)
		{
			switch (rigaApertura.TipoCliFor)
			{
				case E.TipoAnagrafica.Cliente:
					ApriSituazioneClienti(rigaApertura);
					break;
				case E.TipoAnagrafica.Fornitore:
					ApriSituazioneFornitori(rigaApertura);
					break;
			}
		}

		/// <summary>
		/// Builds the supplier situation report for the row's subject. A non-empty Partita narrows
		/// the analysis to that item; otherwise it covers the whole subject. Scope is all deadlines
		/// or only open ones, following SoloScadenzeAperte. Output is detailed and counts every
		/// kind of effect.
		/// </summary>
		private void ApriSituazioneFornitori(RigaScadenzeAperture rigaApertura)
		{
			var entity = this.mServerCommand.GetEntity<ES.SituazioneFornitoriEntity>("RptSituazioneFornitori");
			entity.IdAnagrafica = rigaApertura.IdCliFor;
			entity.RagioneSociale = rigaApertura.RagioneSociale;

			if (!string.IsNullOrEmpty(rigaApertura.Partita))
			{
				entity.TipoAnalisi = ES.TipoAnalisiSituazione.Partite;
				entity.Partita = rigaApertura.Partita;
			}
			else
				entity.TipoAnalisi = ES.TipoAnalisiSituazione.GlobaleSoggetto;

			if (!Entity.SoloScadenzeAperte)
				entity.TipologiaScadenze = ES.TipoScadenze.AncheChiuse;
			else
				entity.TipologiaScadenze = ES.TipoScadenze.SoloAperte;

			entity.TipoStampa = E.TipoStampaSinteticaDettagliata.Dettagliata;
			entity.ConsideraEffetti = ES.ConsideraEffetti.Tutti;

			// The open-installment limit is the last day of the year of the first set date,
			// checked in order: due date "to", then document date "to", then the application date.
			// Example: with no due-date limit and a document limit anywhere in a year, the report
			// runs to that year's last day.
			if (!EA.DBHelper.IsNullDate(Entity.DataScadenzaAl))
				entity.RateAperteFinoAl = EA.DateHelper.LastDayOfTheYear(this.Entity.DataScadenzaAl);
			else if (!EA.DBHelper.IsNullDate(Entity.DataDocumentoAl))
				entity.RateAperteFinoAl = EA.DateHelper.LastDayOfTheYear(Entity.DataDocumentoAl);
			else
				entity.RateAperteFinoAl = EA.DateHelper.LastDayOfTheYear(EA.UserContext.Current.DataApplicazione);

			// Ordering by account code is switched on only when the accounting module is licensed;
			// otherwise the entity keeps its value from GetEntity.
			if (EA.LicenseHelper.IsEnabled(E.ModuliGestionali.Contabilita))
				entity.OrdinaContoAnagrafico = true;

			ClientCommand.ShowReport("RptSituazioneFornitori", entity);
		}

		/// <summary>
		/// Same setup as the supplier report, except this report also turns on the effects summary.
		/// </summary>
		private void ApriSituazioneClienti(RigaScadenzeAperture rigaApertura)
		{
			var entity = this.mServerCommand.GetEntity<ES.SituazioneClientiEntity>("RptSituazioneClienti");
			entity.IdAnagrafica = rigaApertura.IdCliFor;
			entity.RagioneSociale = rigaApertura.RagioneSociale;

			if (!string.IsNullOrEmpty(rigaApertura.Partita))
			{
				entity.TipoAnalisi = ES.TipoAnalisiSituazione.Partite;
				entity.Partita = rigaApertura.Partita;
			}
			else
				entity.TipoAnalisi = ES.TipoAnalisiSituazione.GlobaleSoggetto;

			if (!Entity.SoloScadenzeAperte)
				entity.TipologiaScadenze = ES.TipoScadenze.AncheChiuse;
			else
				entity.TipologiaScadenze = ES.TipoScadenze.SoloAperte;

			entity.TipoStampa = E.TipoStampaSinteticaDettagliata.Dettagliata;

			// Configuro la stampa con i riepiloghi effetti
			entity.RiepilogoEffetti = true;
			entity.ConsideraEffetti = ES.ConsideraEffetti.Tutti;

			// Same date fallback as the supplier report: due date, then document date, then
			// application date, each taken to the last day of its year.
			if (!EA.DBHelper.IsNullDate(Entity.DataScadenzaAl))
				entity.RateAperteFinoAl = EA.DateHelper.LastDayOfTheYear(Entity.DataScadenzaAl);
			else if (!EA.DBHelper.IsNullDate(Entity.DataDocumentoAl))
				entity.RateAperteFinoAl = EA.DateHelper.LastDayOfTheYear(Entity.DataDocumentoAl);
			else
				entity.RateAperteFinoAl = EA.DateHelper.LastDayOfTheYear(EA.UserContext.Current.DataApplicazione);

			if (EA.LicenseHelper.IsEnabled(E.ModuliGestionali.Contabilita))
				entity.OrdinaContoAnagrafico = true;

			ClientCommand.ShowReport("RptSituazioneClienti", entity);
		}

		/// <summary>
		/// Two sets of closing balance and amount columns, in plain and VB forms. When provisional
		/// entries are considered, the four columns that include them are shown and the four
		/// "NoProvv" ones are hidden. Otherwise the opposite four are shown.
		/// </summary>
		private void ImpostaVisibilitaColonneSaldo()
		{
			if (Entity.ConsideraProvvisorie)
			{
				this.Aperture.HiddenColumns.Add("SaldoChiusuraNoProvv");
				this.Aperture.HiddenColumns.Add("ImportoChiusuraNoProvv");
				this.Aperture.HiddenColumns.Add("SaldoChiusuraNoProvvVB");
				this.Aperture.HiddenColumns.Add("ImportoChiusuraNoProvvVB");
				this.Aperture.HiddenColumns.Remove("SaldoChiusura");
				this.Aperture.HiddenColumns.Remove("ImportoChiusura");
				this.Aperture.HiddenColumns.Remove("SaldoChiusuraVB");
				this.Aperture.HiddenColumns.Remove("ImportoChiusuraVB");
			}
			else
			{
				this.Aperture.HiddenColumns.Remove("SaldoChiusuraNoProvv");
				this.Aperture.HiddenColumns.Remove("ImportoChiusuraNoProvv");
				this.Aperture.HiddenColumns.Remove("SaldoChiusuraNoProvvVB");
				this.Aperture.HiddenColumns.Remove("ImportoChiusuraNoProvvVB");
				this.Aperture.HiddenColumns.Add("SaldoChiusura");
				this.Aperture.HiddenColumns.Add("ImportoChiusura");
				this.Aperture.HiddenColumns.Add("SaldoChiusuraVB");
				this.Aperture.HiddenColumns.Add("ImportoChiusuraVB");
			}
		}

		/// <summary>
		/// IdAnagrafica is editable only for Clienti and Fornitori (and any unlisted type).
		/// CodConto is locked only for Vuoto. Example: Tutti leaves the subject read-only but the
		/// account editable.
		/// </summary>
		private void ImpostaTipoAnagrafica()
		{
			this.IdAnagrafica.IsReadOnly = Entity.TipoAnagrafica == E.TipoAnagraficaCruscotto.Tutti || Entity.TipoAnagrafica == E.TipoAnagraficaCruscotto.Vuoto;
			this.CodConto.IsReadOnly = Entity.TipoAnagrafica == E.TipoAnagraficaCruscotto.Vuoto;

			switch (Entity.TipoAnagrafica)
			{
				// With every subject type, Aperture shows Descrizione instead of RagioneSociale,
				// and Chiusure also shows CodConto.
				case E.TipoAnagraficaCruscotto.Tutti:
					IdAnagrafica.ViewName = "Anagrafiche";
					this.Aperture.HiddenColumns.Add("RagioneSociale");
					this.Aperture.HiddenColumns.Remove("Descrizione");
					this.Chiusure.HiddenColumns.Add("RagioneSociale");
					this.Chiusure.HiddenColumns.Remove("CodConto");
					this.Chiusure.HiddenColumns.Remove("Descrizione");
					break;
				// For Clienti, Fornitori and Vuoto, both grids show RagioneSociale and hide the
				// description columns; Chiusure also hides CodConto.
				case E.TipoAnagraficaCruscotto.Clienti:
					IdAnagrafica.ViewName = "AnagraficaClienti";
					this.Aperture.HiddenColumns.Remove("RagioneSociale");
					this.Aperture.HiddenColumns.Add("Descrizione");
					this.Chiusure.HiddenColumns.Remove("RagioneSociale");
					this.Chiusure.HiddenColumns.Add("CodConto");
					this.Chiusure.HiddenColumns.Add("Descrizione");
					break;
				case E.TipoAnagraficaCruscotto.Fornitori:
					IdAnagrafica.ViewName = "AnagraficaFornitori";
					this.Aperture.HiddenColumns.Remove("RagioneSociale");
					this.Aperture.HiddenColumns.Add("Descrizione");
					this.Chiusure.HiddenColumns.Remove("RagioneSociale");
					this.Chiusure.HiddenColumns.Add("CodConto");
					this.Chiusure.HiddenColumns.Add("Descrizione");
					break;
				case E.TipoAnagraficaCruscotto.Vuoto:
					IdAnagrafica.ViewName = "Anagrafiche";
					this.Aperture.HiddenColumns.Remove("RagioneSociale");
					this.Aperture.HiddenColumns.Add("Descrizione");
					this.Chiusure.HiddenColumns.Remove("RagioneSociale");
					this.Chiusure.HiddenColumns.Add("CodConto");
					this.Chiusure.HiddenColumns.Add("Descrizione");
					break;
				// Unlisted types only reset the lookup view and leave column visibility as it was.
				default:
					IdAnagrafica.ViewName = "Anagrafiche";
					break;
			}
		}

		/// <summary>
		/// A zero id clears and locks the account. Otherwise the account code is read from the
		/// subject's register: the client register for Clienti, and the supplier register for every
		/// other type.
		/// </summary>
		private void OnDataChanged_IdAnagrafica()
		{
			if (Entity.IdAnagrafica == 0)
			{
				CodConto.IsReadOnly = true;
				Entity.CodConto = string.Empty;
			}
			else
			{
				if (Entity.TipoAnagrafica == E.TipoAnagraficaCruscotto.Clienti)
					Entity.CodConto = C.AlbeTorCommon.GetAnagraficaCliente(mServerCommand.AlbeTor, Entity.IdAnagrafica).Conto;
				else
					Entity.CodConto = C.AlbeTorCommon.GetAnagraficaFornitore(mServerCommand.AlbeTor, Entity.IdAnagrafica).Conto;

				CodConto.IsReadOnly = false;
			}
		}

		/// <summary>
		/// Maps the row's document type to the card that opens it. Unlisted types return an empty
		/// string.
		/// </summary>
		private static string SetItemNameAperture(RigaScadenzeAperture rigaApertura)
		{
			var itemName = string.Empty;

			switch (rigaApertura.TipoDoc)
			{
				case E.TipologiaDocumento.FatturaEmessa:
					itemName = "FattureEmesse";
					break;
				case E.TipologiaDocumento.NotaDiCreditoEmessa:
					itemName = "NoteAccreditoEmesse";
					break;
				case E.TipologiaDocumento.FatturaRicevuta:
					itemName = "FattureRicevute";
					break;
				case E.TipologiaDocumento.NotaDiCreditoRicevuta:
					itemName = "NoteAccreditoRicevute";
					break;
				case E.TipologiaDocumento.PrimaNotaNoDoc:
					itemName = "PrimeNoteDocumenti";
					break;
				case E.TipologiaDocumento.PrimaNotaNoDocProvvisoria:
					itemName = "PrimeNoteDocumentiProvv";
					break;
				case E.TipologiaDocumento.PrimaNotaNoDocRettifica:
					itemName = "PrimeNoteContabiliRett";
					break;
			}

			return itemName;
		}

		/// <summary>
		/// Same mapping as SetItemNameAperture, applied to the closing row's document type.
		/// </summary>
		private static string SetItemNameChiusure(RigaScadenzeAperture rigaChiusura)
		{
			var itemName = string.Empty;

			switch (rigaChiusura.TipoDoc)
			{
				case E.TipologiaDocumento.FatturaEmessa:
					itemName = "FattureEmesse";
					break;
				case E.TipologiaDocumento.NotaDiCreditoEmessa:
					itemName = "NoteAccreditoEmesse";
					break;
				case E.TipologiaDocumento.FatturaRicevuta:
					itemName = "FattureRicevute";
					break;
				case E.TipologiaDocumento.NotaDiCreditoRicevuta:
					itemName = "NoteAccreditoRicevute";
					break;
				case E.TipologiaDocumento.PrimaNotaNoDoc:
					itemName = "PrimeNoteDocumenti";
					break;
				case E.TipologiaDocumento.PrimaNotaNoDocProvvisoria:
					itemName = "PrimeNoteDocumentiProvv";
					break;
				case E.TipologiaDocumento.PrimaNotaNoDocRettifica:
					itemName = "PrimeNoteContabiliRett";
					break;
			}

			return itemName;
		}

		/// <summary>
		/// Every lookup is limited to accounts that generate deadlines. With date validity on, a
		/// forced where pattern also requires an end of validity that is empty or not before the
		/// application date. Tutti matches accounts whose TipoCliFor is Nessuna; Clienti and
		/// Fornitori match their own type. Vuoto adds no TipoCliFor parameter.
		/// </summary>
		protected void CodConto_BrowserFilter(EA.BrowserFilterArg filter)
		{
			//Se consideri date validità
			if (Entity.ConsideraDateValidita)
			{
				filter.Filters.ForceWherePattern = "((DataFineValidita OR FineValiditaNulla) AND TipoCliFor AND GeneraScadenze)";
				filter.Filters.Add(new EA.DataParameter("DataFineValidita", "FineValidita", "STDPianoDeiConti", EA.DataType.Date, EA.Operator.GreatEqual, EA.UserContext.Current.DataApplicazione));
				filter.Filters.Add(new EA.DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", EA.DataType.Date, EA.Operator.Equal, null));
			}

			filter.Filters.Add(new EA.DataParameter("GeneraScadenze", "GeneraScadenze", "STDPianoDeiConti", EA.DataType.Boolean, EA.Operator.Equal, true));
			switch (Entity.TipoAnagrafica)
			{
				case E.TipoAnagraficaCruscotto.Tutti:
					filter.Filters.Add(new EA.DataParameter("TipoCliFor", "TipoCliFor", "STDPianoDeiConti", EA.DataType.Decimal, EA.Operator.Equal, E.TipoAnagraficaOperativa.Nessuna));
					break;
				case E.TipoAnagraficaCruscotto.Clienti:
					filter.Filters.Add(new EA.DataParameter("TipoCliFor", "TipoCliFor", "STDPianoDeiConti", EA.DataType.Decimal, EA.Operator.Equal, E.TipoAnagraficaOperativa.Cliente));
					break;
				case E.TipoAnagraficaCruscotto.Fornitori:
					filter.Filters.Add(new EA.DataParameter("TipoCliFor", "TipoCliFor", "STDPianoDeiConti", EA.DataType.Decimal, EA.Operator.Equal, E.TipoAnagraficaOperativa.Fornitore));
					break;
			}
		}
		#endregion
	}
}
