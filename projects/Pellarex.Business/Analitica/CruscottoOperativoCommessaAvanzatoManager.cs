using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Manager del Cruscotto Operativo Commessa Avanzato
	/// </summary>
	///
	public class CruscottoOperativoCommessaAvanzatoManager : UIManagerBase
	{
		protected DataViewCommand mServerCommand;

		private const string DCNAME_PNPROVVISORIE = "PNProvvisorie";
		private const string DCNAME_FEPROVVISORIE = "FattureEmesseProvvisorie";
		private const string DCNAME_NCEPROVVISORIE = "NoteCreditoEmesseProvvisorie";
		private const string DCNAME_RCPROVVISORIE = "RicevuteFiscaliProvvisorie";
		private const string DCNAME_FRPROVVISORIE = "FattureRicevuteProvvisorie";
		private const string DCNAME_NCRPROVVISORIE = "NoteCreditoRicevuteProvvisorie";

		/// <summary>
		/// Entità che contiene le proprietà del parametro del Cruscotto Operativo Commessa Avanzato
		/// </summary>
		public CruscottoOperativoCommessaAvanzatoEntity Entity
		{
			// Returns null when mEntity is of another type; every handler below dereferences it
			// without a check.
			get { return (mEntity as CruscottoOperativoCommessaAvanzatoEntity); }
		}

		/// <summary>
		/// Descriptor del controllo della Commessa
		/// </summary>
		public CodeControlDescriptor Commessa { get; protected set; }

		/// <summary>
		/// Descriptor del controllo della Sottocommessa
		/// </summary>
		public CodeControlDescriptor Sottocommessa { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dell'Anagrafica
		/// </summary>
		public CodeControlDescriptor Anagrafica { get; protected set; }

		/// <summary>
		/// Descriptor del controllo della Linea Prodotto
		/// </summary>
		public CodeControlDescriptor LineaProdotto { get; protected set; }

		/// <summary>
		/// Descriptor del controllo della Linea Business
		/// </summary>
		public CodeControlDescriptor LineaBusiness { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dell'Articolo
		/// </summary>
		public CodeControlDescriptor Articolo { get; protected set; }

		/// <summary>
		/// Descriptor del controllo del Tipo Controparte
		/// </summary>
		public ComboControlDescriptor TipoControparte { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dello Stato Chiusura
		/// </summary>
		public ChecklistControlDescriptor StatoChiusura { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti tipo Generici Costo
		/// </summary>
		public ListViewControlDescriptor MovimentiGenericiCosto { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti tipo Generici Ricavo
		/// </summary>
		public ListViewControlDescriptor MovimentiGenericiRicavo { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Manodopera Costo
		/// </summary>
		public ListViewControlDescriptor MovimentiManodoperaCosto { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Manodopera Ricavo
		/// </summary>
		public ListViewControlDescriptor MovimentiManodoperaRicavo { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Manodopera Esterna Costo
		/// </summary>
		public ListViewControlDescriptor MovimentiManodoperaEsternaCosto { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Manodopera Esterna Ricavo
		/// </summary>
		public ListViewControlDescriptor MovimentiManodoperaEsternaRicavo { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Materiali Acquistati Costo
		/// </summary>
		public ListViewControlDescriptor MovimentiMatAcquistatiCosto { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Materiali Acquistati Ricavo
		/// </summary>
		public ListViewControlDescriptor MovimentiMatAcquistatiRicavo { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Materiali Rilevati Costo
		/// </summary>
		public ListViewControlDescriptor MovimentiMatRilevatiCosto { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Materiali Rilevati Ricavo
		/// </summary>
		public ListViewControlDescriptor MovimentiMatRilevatiRicavo { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Servizi Costo
		/// </summary>
		public ListViewControlDescriptor MovimentiServiziCosto { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Servizi Ricavo
		/// </summary>
		public ListViewControlDescriptor MovimentiServiziRicavo { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Lavorazioni Interne Costo
		/// </summary>
		public ListViewControlDescriptor MovimentiLavInterneCosto { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Lavorazioni Interne Ricavo
		/// </summary>
		public ListViewControlDescriptor MovimentiLavInterneRicavo { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Lavorazioni Esterne Costo
		/// </summary>
		public ListViewControlDescriptor MovimentiLavEsterneCosto { get; protected set; }

		/// <summary>
		/// Descriptor del controllo dei Movimenti di tipo Lavorazioni Esterne Ricavo
		/// </summary>
		public ListViewControlDescriptor MovimentiLavEsterneRicavo { get; protected set; }

		#region Creazione Manager

		/// <summary>
		/// Costruttore di default
		/// </summary>
		public CruscottoOperativoCommessaAvanzatoManager()
		{
		}

		#endregion

		//-----------------------------------------------------------------------------------
		#region Funzioni Base

		/// <summary>
		/// Funzione di inizializzazione base del manager
		/// </summary>
		public override void OnInit()
		{
			#region Comandi Base

			// Comandi base
			mServerCommand = CreateCommand<DataViewCommand>();

			#endregion


			#region Controlli Base

			// Controllo Commessa
			Commessa.ViewName = "Commesse";
			// The filter depends on the causale ripartizione, which is filled only when a causale
			// is entered.
			Commessa.BrowserFilter = Commessa_BrowserFilter;

			// Controllo Sottocommessa
			Sottocommessa.ViewName = "SottoCommesse";
			// Without a commessa the browser is not restricted and lists every sottocommessa.
			Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;

			// Controllo Anagrafica
			Anagrafica.ViewName = "Anagrafiche";
			// Starts read-only because no counterparty type is chosen yet; only the
			// TipoControparte handler enables it.
			Anagrafica.IsReadOnly = true;
			Anagrafica.BrowserStart = Pellarex.Common.UIUtility.BrowserStartAnagrafiche;

			// Controllo Tipo Controparte
			TipoControparte.HiddenValues.Add(3);

			// Controllo Linea Prodotto
			LineaProdotto.ViewName = "LineeProdotto";

			// Controllo Unità Business
			LineaBusiness.ViewName = "UnitaBusiness";

			// Controllo Articolo
			Articolo.ViewName = "AnagraficaArticoliServiziLav";

			// Barra dei filtri sulle liste dei movimenti
			MovimentiGenericiCosto.AllowFilterBar = true;
			MovimentiGenericiRicavo.AllowFilterBar = true;
			MovimentiManodoperaCosto.AllowFilterBar = true;
			MovimentiManodoperaRicavo.AllowFilterBar = true;
			MovimentiManodoperaEsternaCosto.AllowFilterBar = true;
			MovimentiManodoperaEsternaRicavo.AllowFilterBar = true;
			MovimentiMatAcquistatiCosto.AllowFilterBar = true;
			MovimentiMatAcquistatiRicavo.AllowFilterBar = true;
			MovimentiMatRilevatiCosto.AllowFilterBar = true;
			MovimentiMatRilevatiRicavo.AllowFilterBar = true;
			MovimentiServiziCosto.AllowFilterBar = true;
			MovimentiServiziRicavo.AllowFilterBar = true;
			MovimentiLavInterneCosto.AllowFilterBar = true;
			MovimentiLavInterneRicavo.AllowFilterBar = true;
			MovimentiLavEsterneCosto.AllowFilterBar = true;
			MovimentiLavEsterneRicavo.AllowFilterBar = true;

			#endregion
		}

		/// <summary>
		/// Funzione da richiamare al termine del caricamento dati da server
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Controlli in base al customer
			LineaProdotto.IsReadOnly = !Entity.GestioneLineaProdotto;
			// The customer flags come from the loaded entity, so this cannot be decided in OnInit.
			// When a flag is off, the field cannot be edited.
			LineaBusiness.IsReadOnly = !Entity.GestioneLineaBusiness;
		}

		/// <summary>
		/// Funzione richiamata al cambiamento di un dato dell'Entity
		/// </summary>
		/// <param name="e">Argomenti dell'evento</param>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			// Property names must match those raised by the entity; changes to Sottocommessa,
			// LineaProdotto, LineaBusiness and Articolo have no handler here.
			switch (e.Property)
			{
				case "Causale": OnDataChanged_Causale(); break;
				case "Commessa": OnDataChanged_Commessa(); break;
				case "Anagrafica": OnDataChanged_Anagrafica(); break;
				case "TipoControparte": OnDataChanged_TipoControparte(); break;
			}
		}

		/// <summary>
		/// Funzione richiamata quando viene richiesta una Action
		/// </summary>
		/// <param name="action">Azione invocata</param>
		protected override void OnAction(string action)
		{
			base.OnAction(action);

			// Each list has two actions: one opens the source document, the other its analytic
			// movement. The generic lists use their own document handler because their rows are a
			// different type; the analytic handler is shared by all sixteen lists.
			switch (action)
			{
				case "Refresh": OnAction_Refresh(); break;
				case "CMVisualizzaDocumentoGenericoCosto": VisualizzaDocumentoGenerico(MovimentiGenericiCosto); break;
				case "CMVisualizzaDocumentoGenericoRicavo": VisualizzaDocumentoGenerico(MovimentiGenericiRicavo); break;
				case "CMVisualizzaDocumentoManodoperaCosto": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiManodoperaCosto); break;
				case "CMVisualizzaDocumentoManodoperaRicavo": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiManodoperaRicavo); break;
				case "CMVisualizzaDocumentoManodoperaEsternaCosto": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiManodoperaEsternaCosto); break;
				case "CMVisualizzaDocumentoManodoperaEsternaRicavo": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiManodoperaEsternaRicavo); break;
				case "CMVisualizzaDocumentoMatAcquistatiCosto": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiMatAcquistatiCosto); break;
				case "CMVisualizzaDocumentoMatAcquistatiRicavo": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiMatAcquistatiRicavo); break;
				case "CMVisualizzaDocumentoMatRilevatiCosto": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiMatRilevatiCosto); break;
				case "CMVisualizzaDocumentoMatRilevatiRicavo": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiMatRilevatiRicavo); break;
				case "CMVisualizzaDocumentoServiziCosto": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiServiziCosto); break;
				case "CMVisualizzaDocumentoServiziRicavo": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiServiziRicavo); break;
				case "CMVisualizzaDocumentoLavInterneCosto": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiLavInterneCosto); break;
				case "CMVisualizzaDocumentoLavInterneRicavo": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiLavInterneRicavo); break;
				case "CMVisualizzaDocumentoLavEsterneCosto": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiLavEsterneCosto); break;
				case "CMVisualizzaDocumentoLavEsterneRicavo": VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(MovimentiLavEsterneRicavo); break;
				case "CMVisualizzaANAGenericoCosto": VisualizzaAnaliticaDocumentoGenerico(MovimentiGenericiCosto); break;
				case "CMVisualizzaANAGenericoRicavo": VisualizzaAnaliticaDocumentoGenerico(MovimentiGenericiRicavo); break;
				case "CMVisualizzaANAManodoperaCosto": VisualizzaAnaliticaDocumentoGenerico(MovimentiManodoperaCosto); break;
				case "CMVisualizzaANAManodoperaRicavo": VisualizzaAnaliticaDocumentoGenerico(MovimentiManodoperaRicavo); break;
				case "CMVisualizzaANAManodoperaEsternaCosto": VisualizzaAnaliticaDocumentoGenerico(MovimentiManodoperaEsternaCosto); break;
				case "CMVisualizzaANAManodoperaEsternaRicavo": VisualizzaAnaliticaDocumentoGenerico(MovimentiManodoperaEsternaRicavo); break;
				case "CMVisualizzaANAMatAcquistatiCosto": VisualizzaAnaliticaDocumentoGenerico(MovimentiMatAcquistatiCosto); break;
				case "CMVisualizzaANAMatAcquistatiRicavo": VisualizzaAnaliticaDocumentoGenerico(MovimentiMatAcquistatiRicavo); break;
				case "CMVisualizzaANAMatRilevatiCosto": VisualizzaAnaliticaDocumentoGenerico(MovimentiMatRilevatiCosto); break;
				case "CMVisualizzaANAMatRilevatiRicavo": VisualizzaAnaliticaDocumentoGenerico(MovimentiMatRilevatiRicavo); break;
				case "CMVisualizzaANAServiziCosto": VisualizzaAnaliticaDocumentoGenerico(MovimentiServiziCosto); break;
				case "CMVisualizzaANAServiziRicavo": VisualizzaAnaliticaDocumentoGenerico(MovimentiServiziRicavo); break;
				case "CMVisualizzaANALavInterneCosto": VisualizzaAnaliticaDocumentoGenerico(MovimentiLavInterneCosto); break;
				case "CMVisualizzaANALavInterneRicavo": VisualizzaAnaliticaDocumentoGenerico(MovimentiLavInterneRicavo); break;
				case "CMVisualizzaANALavEsterneCosto": VisualizzaAnaliticaDocumentoGenerico(MovimentiLavEsterneCosto); break;
				case "CMVisualizzaANALavEsterneRicavo": VisualizzaAnaliticaDocumentoGenerico(MovimentiLavEsterneRicavo); break;
			}
		}

		#endregion

		#region BrowserFilter

		/// <summary>
		/// Azione sulla ricerca della commessa per filtrare le commesse coerenti con la causale analitica
		/// </summary>
		/// <param name="arg">Oggetto con i dati da eleborare per il filtraggio</param>
		private void Commessa_BrowserFilter(BrowserFilterArg arg)
		{
			//FILTRI SUL TIPO RIPARTIZIONE COMMESSA
			if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
			{
				// Both filters are joined with OR, so the browser lists commesse whose TipoRiparto
				// matches the causale and also those managed as Tutti. The names in the pattern
				// must match the first argument of the two DataParameter objects below.
				arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
				// Any ripartizione other than Commessa is mapped to SottoCommessa; Nessuno never
				// reaches here because of the check above.
				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal,
					Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
			}
		}

		/// <summary>
		/// Azione sulla ricerca della sotto commessa per filtrare le sotto commesse coerenti con la commessa scelta
		/// </summary>
		/// <param name="arg">Oggetto con i dati da eleborare per il filtraggio</param>
		private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
		{
			//FILTRI SULLA COMMESSA SELEZIONATA
			if (!string.IsNullOrWhiteSpace(Entity.Commessa))
			{
				arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
			}
		}

		#endregion

		#region Action

		/// <summary>
		/// Funzione richiamata quando viene chiesta l'azione su Causale immessa
		/// </summary>
		private void OnDataChanged_Causale()
		{
			if (!string.IsNullOrWhiteSpace(Entity.Causale))
			{
				CausaleMovimentoAnalitico movimentoCausaleAnalitico = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, Entity.Causale);
				if (movimentoCausaleAnalitico.IsValid)
				{
					// If the causale is not valid the previous ripartizione is kept, and the check
					// below runs against that older value.
					Entity.TipoRipartoCausaleAnalitica = movimentoCausaleAnalitico.TipoRipartizione;
				}
				// Controllo che siano coerenti il gestito della commessa con quello della causale
				if (Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Entrambi) // controllo solo se il gestito è diverso da tutti
				{
					// A commessa survives only when both sides are Commessa or both are
					// SottoCommessa. Unlike the Commessa handler, this check does not skip a
					// causale whose ripartizione is Nessuno, so such a causale clears any commessa
					// not managed as Tutti.
					if (!(Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Costi && Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo)
						&& !(Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Ricavi && Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo))
					{	// non coerente: svuoto il codice commessa
						// Sottocommessa is cleared together with the commessa because it only
						// exists within it.
						Entity.Commessa = string.Empty;
						Entity.Sottocommessa = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Funzione richiamata quando viene chiesta l'azione su Commessa immessa
		/// </summary>
		private void OnDataChanged_Commessa()
		{
			// Sulla commessa scelta vado a prendere gli altri valori
			if (!string.IsNullOrWhiteSpace(Entity.Commessa))
			{
				// When the code does not resolve to a valid commessa nothing is changed, including
				// the sottocommessa.
				Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
				if (commessa.IsValid)
				{
					// Assegno le proprietà delle commessa
					if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
					{
						// The default sottocommessa replaces whatever was chosen before; when
						// there is none the field is emptied, so a sottocommessa belonging to the
						// previous commessa is never left in place.
						Entity.Sottocommessa = commessa.SottoCommessaDefault;
					}
					else
					{
						Entity.Sottocommessa = string.Empty;
					}

					// This must be assigned before the coherence check below, which reads it; the
					// Causale handler also relies on it being left from the last chosen commessa.
					Entity.TipoRipartoCommessa = commessa.TipoRiparto;

					// Controllo che siano coerenti il gestito della commessa con quello della causale
					if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno
						&& Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Entrambi) // controllo solo se il gestito è diverso da tutti
					{
						// Same rule as in the Causale handler, but skipped while no causale
						// ripartizione is known (Nessuno), so a commessa can be picked before the
						// causale.
						if (!(Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Costi && Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo)
							&& !(Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Ricavi && Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo))
						{	// non coerente: svuoto il codice commessa
							Entity.Commessa = string.Empty;
							Entity.Sottocommessa = string.Empty;
						}
					}

					// Overwrites any business unit already entered, and runs whether or not the
					// check above has just cleared the commessa.
					if (Entity.GestioneLineaBusiness)
					{
						Entity.LineaBusiness = commessa.UnitaBusinessDaCliente;
					}
				}
			}
			else
			{
				// An empty commessa leaves no parent for the sottocommessa, so it is cleared as
				// well.
				Entity.Sottocommessa = string.Empty;
			}
		}

		/// <summary>
		/// Funzione richiamata quando viene chiesta l'azione su Anagrafica immessa
		/// </summary>
		private void OnDataChanged_Anagrafica()
		{
			// Zero means no counterparty chosen. Only a client carries a business unit, and it is
			// used only when none is set yet, so a value taken from the commessa is not
			// overwritten.
			if (Entity.Anagrafica != 0 && Entity.TipoControparte == Pellarex.Enum.TipoControparte.Cliente)
			{
				if (Entity.GestioneLineaBusiness && string.IsNullOrWhiteSpace(Entity.LineaBusiness))
				{
                    AnagraficaCliente cliente = AlbeTorCommon.GetAnagraficaCliente(mServerCommand.AlbeTor, Entity.Anagrafica);
					Entity.LineaBusiness = cliente.CodUnitaBusiness;
				}
			}
		}

		/// <summary>
		/// Funzione richiamata quando viene chiesta l'azione su Tipo Controparte immesso
		/// </summary>
		private void OnDataChanged_TipoControparte()
		{
			// Resetting to read-only and zero first drops a code picked for the previous
			// counterparty type; only Cliente and Fornitore re-enable the field with a matching
			// view.
			Anagrafica.IsReadOnly = true;
			Entity.Anagrafica = 0;
			switch (Entity.TipoControparte)
			{
				case Pellarex.Enum.TipoControparte.Cliente:
					Anagrafica.ViewName = "AnagraficaClienti";
					Anagrafica.IsReadOnly = false;
					break;

				case Pellarex.Enum.TipoControparte.Fornitore:
					Anagrafica.ViewName = "AnagraficaFornitori";
					Anagrafica.IsReadOnly = false;
					break;

				default:
					Anagrafica.ViewName = "Anagrafiche";
					break;
			}
		}

		#region OnAction

		/// <summary>
		/// Funzione di Refresh di dei Movimenti
		/// </summary>
		private void OnAction_Refresh()
		{
			// The server receives the whole entity, so every filter field must already be set on
			// it when Refresh is invoked.
			mServerCommand.ExecuteAction("Refresh", Entity);
		}
		#endregion

		#region Visualizza Documenti

		/// <summary>
		/// Funzione virtuale per visualizzare il codumento dei movimenti gestionali
		/// </summary>
		/// <param name="controlDescriptor"></param>
		protected virtual void VisualizzaDocumentoGenerico(ListViewControlDescriptor controlDescriptor)
		{
			// With no current row, or a row of another type, nothing is opened. Only client quotes
			// and provisional prime note open a card; other document types do nothing.
			RigaCruscottoOperativoAvanzatoCommessaGenerici riga = controlDescriptor.CurrentItem as RigaCruscottoOperativoAvanzatoCommessaGenerici;

			if (riga != null)
			{
				switch (riga.TipoDocumento)
				{
					case TipologiaDocumento.Preventivo:
						ClientCommand.ShowCard("PreventiviPerCommessa", riga.IdDoc);
						break;
					case TipologiaDocumento.PrimaNotaProvvisoria:
						// A provisional prima nota on a NoIVA register opens the accounting entry
						// card; any other register opens the document entry card.
						if (riga.TipoRegIva == TipoRegistro.Nessuno)
						{
							ClientCommand.ShowCard("PrimeNoteContabili", riga.IdDoc);
						}
						else
						{
							ClientCommand.ShowCard("PrimeNoteDocumenti", riga.IdDoc);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Funzione virtuale per visualizzare il codumento dei movimenti manodopera
		/// </summary>
		/// <param name="controlDescriptor"></param>
		protected virtual void VisualizzaDocumentoMaterialiServiziManodoperaLavorazioni(ListViewControlDescriptor controlDescriptor)
		{
			// Nessuno marks a movement with no source document, so there is nothing to open.
			RigaCruscottoOperativoAvanzatoCommessaBase riga = controlDescriptor.CurrentItem as RigaCruscottoOperativoAvanzatoCommessaBase;

			if (riga != null && riga.TipoDocumento != TipologiaDocumento.Nessuno)
			{
				// The card name is derived from the document type, so one handler serves labour,
				// materials, services and processing rows.
				ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName(riga.TipoDocumento), riga.IdDoc);
			}
		}

		#endregion

		/// <summary>
		/// Funzione per visualizzare il movimento analitico collegato al documento
		/// </summary>
		/// <param name="controlDescriptor"></param>
		private void VisualizzaAnaliticaDocumentoGenerico(ListViewControlDescriptor controlDescriptor)
		{
			RigaCruscottoOperativoAvanzatoCommessaBase riga = controlDescriptor.CurrentItem as RigaCruscottoOperativoAvanzatoCommessaBase;

			if (riga != null)
			{
				// Rows with a real source document, other than client quotes, open the linked
				// movements card; rows without a document and quotes open the plain movements
				// card. Both use the analytic movement id, not the document id.
				if (riga.TipoDocumento != TipologiaDocumento.Nessuno && riga.TipoDocumento != TipologiaDocumento.Preventivo)
				{
					ClientCommand.ShowCard("MovCommesseCollegati", riga.IdMovCommessa);
				}
				else
				{
					ClientCommand.ShowCard("MovCommesse", riga.IdMovCommessa);
				}
			}
		}

		#endregion
	}
}
