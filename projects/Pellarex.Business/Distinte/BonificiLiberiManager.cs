/*
 * Drives the data-entry card for free bank transfer batches: it configures the lookup controls,
 * reacts to header and row edits, and keeps totals, numbering, currency and exchange data
 * consistent on the entity. OnInit must run first, because it creates the server command whose
 * AlbeTor handle every lookup (numbering, fiscal year, banks, exchange rates, suppliers) goes
 * through. OnDataLoaded sets read-only states and column visibility once data arrives.
 * OnDataChanged and OnDataSlaveChanged then route header and row edits to private helpers that
 * update the entity. The currency helpers chain: a currency change reloads the exchange rate, may
 * recalculate row equivalents, and then refreshes the fixing lock, column visibility and row
 * editability.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;

namespace Pellarex.Distinte
{
	public class BonificiLiberiManager : UIManagerBase
	{
		#region Variabili
		/// <summary>
		/// Server command created in OnInit; its AlbeTor member is passed to every lookup in the
		/// handlers, so none of them can run before OnInit.
		/// </summary>
		protected ActiveCardCommand mServerCommand;
		#endregion Variabili

		#region Costruttori
		public BonificiLiberiManager()
		{ }
		#endregion Costruttori

		#region Properties e metodi dati
		/// <summary>
		/// Typed view of the base entity; the `as` cast yields null if mEntity holds any other
		/// type.
		/// </summary>
		public new BonificiLiberiEntity Entity
		{
			get { return mEntity as BonificiLiberiEntity; }
		}

		public CodeControlDescriptor CodCausale { get; protected set; }
		public CodeControlDescriptor ClasseNumerazione { get; protected set; }
		public TextControlDescriptor Numero { get; protected set; }
		public GridControlDescriptor RigheDettaglio { get; protected set; }
		public CodeControlDescriptor BancaDitta { get; protected set; }
		public CodeControlDescriptor ProprietaPrimeNoteCont { get; protected set; }
		public ControlDescriptor Fixing { get; protected set; }
		public CodeControlDescriptor CodConto { get; protected set; }

		public CodeControlDescriptor RigheDettaglio_ContoAnalitico { get; protected set; }
		public CodeControlDescriptor RigheDettaglio_CDC { get; protected set; }
		public CodeControlDescriptor RigheDettaglio_SottoCDC { get; protected set; }
		public CodeControlDescriptor RigheDettaglio_RagioneSociale { get; protected set; }
		public CodeControlDescriptor RigheDettaglio_DescrizioneBanca { get; protected set; }
		public CodeControlDescriptor SezionaleContabile { get; protected set; }
		public CodeControlDescriptor TipologiaPagamento { get; protected set; }
		public CodeControlDescriptor ClasseAutorizzazione { get; protected set; }
		#endregion Properties e metodi dati

		#region Metodi Gestione
		/// <summary>
		/// Wires each descriptor to its lookup view, browser filter and start handler; only the
		/// settings are stored here, and the filters read the entity later, when the browser opens.
		/// </summary>
		public override void OnInit()
		{
			//ServerCommand
			mServerCommand = CreateCommand<ActiveCardCommand>();

			CodCausale.ViewName = "CausaliContabili";
			CodCausale.BrowserFilter = Causale_BrowserFilter;

			ClasseNumerazione.BrowserFilter = ClasseNumerazione_BrowserFilter;
			ClasseNumerazione.ViewName = "NumerazioneDistintePagamenti";

			BancaDitta.ViewName = "BancheDitta";
			BancaDitta.BrowserFilter = BancaDitta_BrowserFilter;
			RigheDettaglio.AfterDelete = RigheDettaglio_AfterDelete;
			ProprietaPrimeNoteCont.ViewName = "ProprietaPrimeNoteCont";
			ProprietaPrimeNoteCont.BrowserFilter = ProprietaPrimeNoteCont_BrowserFilter;

			CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
			CodConto.BrowserStart = UIUtility.BrowserStartPDC;
			CodConto.ViewName = "PianoDeiContiSoloSottoconti";

			SezionaleContabile.ViewName = "SezionaliContabili";
			SezionaleContabile.BrowserFilter = SezionaleContabile_BrowserFilter;

			TipologiaPagamento.ViewName = "TipologiePagamento";
			TipologiaPagamento.BrowserFilter = TipologiaPagamento_BrowserFilter;

			RigheDettaglio_CDC.ViewName = "CentriCosto";
			RigheDettaglio_SottoCDC.ViewName = "SottoCentriDiCosto";
			RigheDettaglio_SottoCDC.BrowserFilter = RigheDettaglio_SottoCDC_BrowserFilter;
			RigheDettaglio_ContoAnalitico.ViewName = "PianoContiAnaliticoSott";
			RigheDettaglio_ContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			RigheDettaglio_ContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;
			RigheDettaglio_ContoAnalitico.BrowserFilter = RigheDettaglio_ContoAnalitico_BrowserFilter;
			RigheDettaglio_RagioneSociale.ViewName = "AnagraficaFornitori";
			RigheDettaglio_RagioneSociale.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			RigheDettaglio_DescrizioneBanca.ViewName = "BancheFornitoriLinked";
			RigheDettaglio_DescrizioneBanca.BrowserStart = RigheDettaglio_DescrizioneBanca_BrowserStart;
			RigheDettaglio_DescrizioneBanca.BrowserFilter = RigheDettaglio_DescrizioneBanca_BrowserFilter;

			ClasseAutorizzazione.ViewName = "ClasseAutorizzazione";
			ClasseAutorizzazione.BrowserFilter = ClasseAutorizzazione_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Numbering class and document number lock each other out: with automatic numbering
			// the class is editable and the number is locked, and the reverse without it.
			ClasseNumerazione.IsReadOnly = !Entity.NumerazioneAutomatica;
			ClasseAutorizzazione.IsReadOnly = !Entity.AbilitaAutorizzazioneDistintaPagamenti;
			Numero.IsReadOnly = Entity.NumerazioneAutomatica;

			VisibilitaDivisaFixingTesta();
			ImpostaInfoValutaDocumento();

			ImpostaVisibilitaColonneAnalitiche();
			AbilitaRighe();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				// A non-blank class makes the number come from the document numbering for the
				// operative date; a blank class or an invalid numbering leaves an empty number.
				case nameof(BonificiLiberiEntity.ClasseNumerazionePagamenti):
					if (!string.IsNullOrEmpty(Entity.ClasseNumerazionePagamenti))
					{
						NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(
							mServerCommand.AlbeTor, TipologiaDocumento.DistintaPagamenti, Entity.DataOperativa, TipoFamigliaDocumento.Pagamenti,
							TipoRegistro.Acquisti, Entity.ClasseNumerazionePagamenti);
						if (numerazioneDocumento.IsValid)
						{
							Entity.NumeroDistinta = numerazioneDocumento.NumeroCompleto;
						}
						else
						{
							Entity.NumeroDistinta = string.Empty;
						}
					}
					else
					{
						Entity.NumeroDistinta = string.Empty;
					}
					break;
				case nameof(BonificiLiberiEntity.IdBancaDitta):
					// A valid company bank imposes its currency; the old value is captured first
					// because OnDataChanged_Divisa needs it to decide whether to offer a
					// recalculation.
					BancaDitta bancaDitta = AlbeTorCommon.GetBancheDitta(mServerCommand.AlbeTor, Entity.IdBancaDitta);
					if (bancaDitta.IsValid)
					{
						string oldDivisa = Entity.Divisa;
						Entity.Divisa = bancaDitta.Divisa;
						OnDataChanged_Divisa(oldDivisa);
					}
					break;
				// Only with a non-null date and automatic numbering does the fiscal year get
				// checked and the number renewed.
				case nameof(BonificiLiberiEntity.DataOperativa):
					if (!DBHelper.IsNullDate(Entity.DataOperativa))
					{
						if (Entity.NumerazioneAutomatica)
						{
							// Zero stands for "no previous year", so a missing or invalid year
							// always counts as changed once a valid year is loaded below.
							short oldEsercizio = 0;
							if (Entity.EsercizioEDI != null && Entity.EsercizioEDI.IsValid)
							{
								oldEsercizio = Entity.EsercizioEDI.CodiceEsercizio;
							}

							// The year is reloaded only when none is set or the date falls outside
							// its start–end range; a date inside the current year keeps it and
							// skips renumbering.
							if (Entity.EsercizioEDI == null || !Entity.EsercizioEDI.IsValid ||
								Entity.DataOperativa.CompareTo(Entity.EsercizioEDI.DataInizio) < 0 ||
								Entity.DataOperativa.CompareTo(Entity.EsercizioEDI.DataFine) > 0)
							{
								Entity.SetEsercizioData(AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataOperativa));
							}

							if (Entity.EsercizioEDI.CodiceEsercizio != oldEsercizio)
							{
								// Example: moving the date from one fiscal year into the next
								// changes CodiceEsercizio, so a new number is requested; a blank
								// class is sent as "0".
								NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor, TipologiaDocumento.DistintaPagamenti,
									Entity.DataOperativa, TipoFamigliaDocumento.Pagamenti, TipoRegistro.Acquisti,
									!string.IsNullOrWhiteSpace(Entity.ClasseNumerazionePagamenti)
									? Entity.ClasseNumerazionePagamenti : 0.ToString());
								if (!numerazioneDocumento.IsValid)
								{
									MessageList messages = new MessageList();
									messages.Add(new MessageItem("Non è presente la numerazione per l'esercizio della data operativa",
										-1, MessageType.Warning));

									ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messages);
								}
								// The number is assigned even when the numbering is invalid, after
								// the warning has been shown.
								Entity.NumeroDistinta = numerazioneDocumento.NumeroCompleto;
							}
						}
					}
					break;
				case nameof(BonificiLiberiEntity.Divisa):
					OnDataChanged_Divisa((string)e.OldValue);
					break;
				case nameof(BonificiLiberiEntity.Fixing):
					OnDataChanged_Fixing();
					break;
				case nameof(BonificiLiberiEntity.CodProprieta):
					OnDataSlaveChanged_CodProprieta();
					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			// The row that raised the change; it is passed on to the helpers for their lookups and
			// assignments.
			RigaBonificiLiberi currentRow = e.CurrentItem as RigaBonificiLiberi;

			switch (e.Property)
			{
				case nameof(RigaBonificiLiberi.Importo):
				case nameof(RigaBonificiLiberi.ImportoVB):
					OnDataSlaveChanged_Importo(e, currentRow);
					break;
				case nameof(RigaBonificiLiberi.CentroDiCosto):
					OnDataSlaveChanged_CentroDiCosto(currentRow);
					break;
				case nameof(RigaBonificiLiberi.IdAnagrafica):
					OnDataSlaveChanged_IdAnagrafica(currentRow);
					break;
			}
		}

		/// <summary>
		/// Duplicate is always refused, and Modify and Delete are refused once the batch is in the
		/// Cancellato state; the open actions need a generated entry id other than zero.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "RicalcolaFixing":
					return OnAllowAction_RicalcolaFixing();
				case "ApriPrimaNota":
					return Entity.IdPNGenerata != 0;
				case "ApriDistinta":
					return Entity.IdDistintaGenerata != 0;
				case "Modify":
				case "Delete":
					return Entity.Stato != StatoBonificiLiberi.Cancellato;
				case "Duplicate":
					return false;
			}
			return base.OnAllowAction(action);
		}

		protected override void OnAction(string action)
		{
			// The base action runs before the card-specific handling.
			base.OnAction(action);

			switch (action)
			{
				case "RicalcolaFixing":
					CalcolaFixing();
					break;
				case "ApriPrimaNota":
					ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PrimaNotaDefinitiva, TipoRegistro.Acquisti), Entity.IdPNGenerata);
					break;
				case "ApriDistinta":
					ClientCommand.ShowActiveCard(ItemName.GetItemName(TipologiaDocumento.DistintaPagamenti), Entity.IdDistintaGenerata);
					break;
			}
		}

		protected override MessageList OnBeforeAction(string action)
		{
			// Saving first asks the user through a modal how to save; the chosen flags are copied
			// onto the entity for the save itself.
			if (action == "Save")
			{
				OpzioniConfermaBonificiParamEntity paramEntity = new OpzioniConfermaBonificiParamEntity();
				paramEntity.StatoBonifici = Entity.Stato;

				ConfermaBonificiLiberiEntity confermaBonificiLiberi = ClientCommand.ShowModal<ConfermaBonificiLiberiEntity>(
					"ConfermaBonificiLiberi", null, null, paramEntity, false);

				// A null modal result returns a one-message list in place of the base result, and
				// the entity flags are left untouched.
				if (confermaBonificiLiberi == null)
				{
					MessageList messages = new MessageList();
					messages.Add(new MessageItem("Salvataggio Annullato", -1));
					return messages;
				}
				else
				{
					Entity.SalvaDocumento = confermaBonificiLiberi.SalvaDocumento;
					Entity.RegistraDefinitiva = confermaBonificiLiberi.RegistraDocumentoDefinitivo;
				}
			}
			return base.OnBeforeAction(action);
		}

		/// <summary>
		/// With validity dates enabled, analytic accounts are limited to those whose end date is on
		/// or after the application date, or who have none; the forced pattern ORs the two named
		/// parameters.
		/// </summary>
		private void RigheDettaglio_ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita == true)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita",
					"ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita",
					"ANAPianoConti", DataType.Date, Operator.Equal, null));
			}
		}

		private void ClasseAutorizzazione_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("ClasseAutorizzazione", "SoloGestioneDistintePagamenti",
				null, DataType.Boolean, Operator.Equal, true));
		}

		private void TipologiaPagamento_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(
				new DataParameter("Effetti", "Effetto",
				null, DataType.Boolean, Operator.Equal, false));
		}

		private void SezionaleContabile_BrowserFilter(BrowserFilterArg arg)
		{
			// Limits sections to the current fiscal year; this reads EsercizioEDI.CodiceEsercizio
			// directly.
			arg.Filters.Add(
				new DataParameter("CodEsercizio", nameof(SezionaliContabili.CodEsercizio),
				null, DataType.Int, Operator.Equal, Entity.EsercizioEDI.CodiceEsercizio));
		}

		/// <summary>
		/// Sub-centres are filtered by the row's cost centre only when one is set; otherwise all
		/// are listed.
		/// </summary>
		private void RigheDettaglio_SottoCDC_BrowserFilter(BrowserFilterArg arg)
		{
			var currentRow = RigheDettaglio.CurrentItem as RigaBonificiLiberi;
			if (!string.IsNullOrWhiteSpace(currentRow.CentroDiCosto))
			{
				arg.Filters.Add(new DataParameter("CodCdc", "CodCdc",
					"ANAMatriceCentriCosto", DataType.String, Operator.Equal, currentRow.CentroDiCosto));
			}
		}

		private void Causale_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.Equal, (int)Enum.TipoRegistro.Nessuno));
		}

		private void ProprietaPrimeNoteCont_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("DivisaSuRighe", nameof(ProprietaDocumentoContabile.DivisaSuRighe), null, DataType.Boolean, Operator.Equal, 0));
		}

		private void ClasseNumerazione_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null,
				DataType.Int, Operator.Equal, Entity.EsercizioEDI.CodiceEsercizio));
		}

		/// <summary>
		/// Takes the removed row's amounts off both totals. Example: Totale 500 and TotaleVB 500
		/// with a deleted row of 120 leaves 380 and 380.
		/// </summary>
		private void RigheDettaglio_AfterDelete(AfterDeleteArg arg)
		{
			RigaBonificiLiberi currentItem = arg.CurrentItem as RigaBonificiLiberi;
			Entity.Totale -= currentItem.Importo;
			Entity.TotaleVB -= currentItem.ImportoVB;
		}

		/// <summary>
		/// Company banks are limited to those in the base currency or with an empty or null
		/// currency code, ORed through the forced pattern.
		/// </summary>
		private void BancaDitta_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("DivisaBase", "CodDivisa",
				"STDBancheDitta", DataType.String, Operator.Equal, CurrentUserContext.DivisaBase(UserContext.Current)));
			arg.Filters.Add(new DataParameter("DivisaVuota", "CodDivisa",
				"STDBancheDitta", DataType.String, Operator.Equal, string.Empty));
			arg.Filters.Add(new DataParameter("CodDivisaNulla", "CodDivisa",
				"STDBancheDitta", DataType.Date, Operator.Equal, null));
			arg.Filters.ForceWherePattern = "(DivisaBase OR  DivisaVuota OR CodDivisaNulla)";

			if (Entity.AbilitaGestioneDateValidita == true)
			{
				// The validity clause is ANDed onto the currency clause; the reference date is the
				// operative date, or the application date when the operative date is the null
				// date.
				arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + " AND (FineValidita OR FineValiditaNulla)";
				if (Entity.DataOperativa != DBHelper.NullDateValue)
				{
					arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDBancheDitta",
						DataType.Date, Operator.GreatEqual, Entity.DataOperativa));
				}
				else
				{
					arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDBancheDitta",
						DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				}
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDBancheDitta",
					DataType.Date, Operator.Equal, null));
			}
		}

		private void RigheDettaglio_DescrizioneBanca_BrowserFilter(BrowserFilterArg arg)
		{
			// Supplier banks are filtered by the current row's supplier id.
			var currentRow = RigheDettaglio.CurrentItem as RigaBonificiLiberi;
			arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDBancheFornitoriDefault",
						DataType.Int, Operator.Equal, currentRow.IdAnagrafica));
		}


		/// <summary>
		/// Restores the view name each time the browser opens.
		/// </summary>
		private void RigheDettaglio_DescrizioneBanca_BrowserStart(BrowserStartArg obj)
		{
			RigheDettaglio_DescrizioneBanca.ViewName = "BancheFornitoriLinked";
		}

		/// <summary>
		/// Gestisce l'evento relativo alle modifiche degli importi
		/// </summary>
		/// <param name="e"></param>
		/// <param name="riga"></param>
		private void OnDataSlaveChanged_Importo(DataSlaveChangedEventArgs e, RigaBonificiLiberi riga)
		{
			// A direct edit of the base-currency amount only shifts TotaleVB by the difference and
			// skips the recalculation below.
			if (e.Property == nameof(RigaBonificiLiberi.ImportoVB))
			{
				Entity.TotaleVB += riga.ImportoVB - (decimal)e.OldValue;
				return;
			}
			// When the currency amount really changed, the row's base-currency amount is
			// rederived: converted through the document exchange for a foreign-currency document,
			// copied otherwise.
			if ((decimal)e.OldValue != riga.Importo)
			{
				if (Entity.DocumentoInDivisa)
				{
					riga.ImportoVB = Entity.CambioEDI.ControvaloreVB(riga.Importo);
				}
				else
				{
					riga.ImportoVB = riga.Importo;
				}
			}
			// Totale moves by the difference, then TotaleVB is rebuilt from the whole total rather
			// than by summing rows. Example: old 100, new 150, Totale 400 gives 450, and TotaleVB
			// 450 in base currency.
			Entity.Totale += riga.Importo - (decimal)e.OldValue;
			if (Entity.DocumentoInDivisa)
			{
				Entity.TotaleVB = Entity.CambioEDI.ControvaloreVB(Entity.Totale);
			}
			else
			{
				Entity.TotaleVB = Entity.Totale;
			}
		}

		/// <summary>
		/// Gestisce l'evento relativo alle modifiche del campo CentroDiCosto
		/// </summary>
		/// <param name="riga"></param>
		protected void OnDataSlaveChanged_CentroDiCosto(RigaBonificiLiberi riga)
		{
			// Fills in the centre's default sub-centre inside RunWithoutNotification.
			var centroDiCosto = Analitica.AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, riga.CentroDiCosto);
			RunWithoutNotification(() => { riga.SottocentroDiCosto = centroDiCosto.SottoCentroDefault; });
		}

		/// <summary>
		/// Gestisce l'evento relativo alle modifiche del campo IdAnagrafica
		/// </summary>
		/// <param name="riga"></param>
		private void OnDataSlaveChanged_IdAnagrafica(RigaBonificiLiberi riga)
		{
			// For a valid supplier the row takes the supplier's default bank and that bank's
			// description; for an invalid one the row is left unchanged.
			var anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(mServerCommand.AlbeTor, riga.IdAnagrafica);
			if (anagraficaFornitore.IsValid)
			{
				riga.IdBanca = anagraficaFornitore.IdBancaCliente;
				riga.Descrizione = AlbeTorCommon.GetAnagraficaBanche(mServerCommand.AlbeTor,
					TipoAnagrafica.Fornitore, riga.IdAnagrafica, riga.IdBanca).Descrizione;
			}
		}

		/// <summary>
		/// Richiama maschera di ricalcolo importi alla pressione del bottone RicalcolaFixing
		/// </summary>
		private void CalcolaFixing()
		{
			// Runs only for a non-base currency; a null modal result leaves the fixing untouched,
			// otherwise the new fixing is applied and the rows recalculated.
			if (Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current))
			{
				DatiFixingParamEntity paramEntity = new DatiFixingParamEntity();

				paramEntity.Divisa = Entity.Divisa;
				paramEntity.DataFixing = Entity.DataOperativa;
				paramEntity.FixingDocumento = Entity.Fixing;
				paramEntity.ControlloPropagazione = true;

				DatiFixingResultEntity result = ClientCommand.ShowModal<DatiFixingResultEntity>("RicalcolaFixing", null, null, paramEntity, false);
				if (result != null)
				{
					Entity.Fixing = result.NuovoFixing;
					OnDataChanged_Fixing();
				}
			}
		}

		private bool OnAllowAction_RicalcolaFixing()
		{
			// Recalculation needs a saved document (not in the Added state) with a non-blank
			// currency that counts as foreign.
			return Entity.EntityState != CardEntityState.Added && !string.IsNullOrWhiteSpace(Entity.Divisa) && Entity.DocumentoInDivisa;
		}

		/// <summary>
		/// Il fixing in testata è modificabile solo se il documento è in Valuta
		/// </summary>
		private void VisibilitaDivisaFixingTesta()
		{
			// Any currency other than the base one, an empty one included, leaves the header
			// fixing editable.
			if (Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current))
			{
				Fixing.IsReadOnly = true;
			}
			else
			{
				Fixing.IsReadOnly = false;
			}
		}

		/// <summary>
		/// Rende visibili o nascosti controvalori euro
		/// </summary>
		private void ImpostaVisibilitaColonneContabili()
		{
			// The ImportoVB column is shown only for foreign-currency documents.
			RigheDettaglio.HiddenColumns.Clear();
			if (Entity.DocumentoInDivisa)
				RigheDettaglio.HiddenColumns.Remove("ImportoVB");
			else
				RigheDettaglio.HiddenColumns.Add("ImportoVB");
		}

		/// <summary>
		/// Rende visibili o nascosti controlli connessi all' analitica
		/// </summary>
		private void ImpostaVisibilitaColonneAnalitiche()
		{
			// Analytic columns need both the analytics licence and cost-centre details on the
			// entity; the four columns are shown or hidden together.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && Entity.DettagliCdc)
			{
				RigheDettaglio.HiddenColumns.Remove("CentroDiCosto");
				RigheDettaglio.HiddenColumns.Remove("SottocentroDiCosto");
				RigheDettaglio.HiddenColumns.Remove("ContoAnalitico");
				RigheDettaglio.HiddenColumns.Remove("DescrizioneContoAnalitico");
			}
			else
			{
				RigheDettaglio.HiddenColumns.Add("CentroDiCosto");
				RigheDettaglio.HiddenColumns.Add("SottocentroDiCosto");
				RigheDettaglio.HiddenColumns.Add("ContoAnalitico");
				RigheDettaglio.HiddenColumns.Add("DescrizioneContoAnalitico");
			}
		}

		/// <summary>
		/// Propaga il sezionale alla modifica della proprietà documento contabile
		/// </summary>
		private void OnDataSlaveChanged_CodProprieta()
		{
			// A blank or invalid property leaves the current section in place.
			if (!string.IsNullOrWhiteSpace(Entity.CodProprieta))
			{
				var property = AlbeTorCommon.GetProprietaDocumentoContabile(mServerCommand.AlbeTor, Entity.CodProprieta);
				if (property.IsValid)
				{
					Entity.Sezionale = property.SezionaleContabileDefinitivo;
				}
			}
		}

		/// <summary>
		///Gestisce l'evento relativo alle modifiche del valore del Fixing in testata
		/// </summary>
		private void OnDataChanged_Fixing()
		{
			// The new fixing goes into the exchange data first, since the row recalculation reads
			// it.
			Entity.CambioEDI.SetFixing(Entity.Fixing);
			RunWithoutNotification(() => Entity.CalcolaCambiRigheDaCambioFixing());
		}

		/// <summary>
		/// Gestisce l'evento relativo alle modifiche del valore della divisa del documento
		/// </summary>
		private void OnDataChanged_Divisa(string oldDivisa)
		{
			// Order matters: ImpostaInfoDivisa reloads the exchange data that the following steps
			// rely on.
			ImpostaInfoDivisa(oldDivisa);
			VisibilitaDivisaFixingTesta();
			AbilitaRighe();
		}

		/// <summary>
		/// Imposta le informazioni relative alla divisa
		/// </summary>
		/// <param name="oldDivisa">La divisa precedente</param>
		private void ImpostaInfoDivisa(string oldDivisa)
		{
			// A blank currency skips the exchange reload, the recalculation prompt and the
			// visibility refresh.
			if (string.IsNullOrWhiteSpace(Entity.Divisa))
				return;
			ImpostaCambio();
			// The recalculation prompt appears only when the currency actually changed and rows
			// exist; answering No keeps the existing row equivalents.
			if (Entity.Divisa != oldDivisa && !Entity.RigheBonificiLiberi.IsEmpty)
			{
				if (ClientCommand.ShowUserMessage(new TextItem("La divisa del documento è stata modificata.\nSi desidera effettuare il ricalcolo dei controvalori?", -1),
					UserMessageButton.YesNo) == UserMessageResult.Yes)
				{
					RunWithoutNotification(() => Entity.CalcolaCambiRigheDaCambioFixing());
				}
			}
			ImpostaInfoValutaDocumento();
			ImpostaVisibilitaColonneAnalitiche();
		}

		/// <summary>
		/// Recupera il cambio in base alla divisa ed alla data e lo setta a livello di entity
		/// </summary>
		private void ImpostaCambio()
		{
			// The exchange rate is looked up by currency and operative date, so it depends on both
			// being set.
			Cambio cambio = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, Entity.Divisa, Entity.DataOperativa);
			Entity.SetCambio(cambio);
		}

		/// <summary>
		/// Disabilita l'inserimento delle righe se non è stata selezionata la banca o la divisa dell'anagrafica fornitore
		/// </summary>
		private void AbilitaRighe()
		{
			// The grid is locked only when there is neither a company bank (id 0) nor a currency.
			RigheDettaglio.IsReadOnly = (Entity.IdBancaDitta == 0) && string.IsNullOrWhiteSpace(Entity.Divisa);
		}

		private void ImpostaInfoValutaDocumento()
		{
			// Valuta formatting and ImportoVB visibility are refreshed only when exchange data
			// with a valid document currency exists; otherwise both keep their previous state.
			if (Entity.CambioEDI != null && Entity.CambioEDI.ValutaDocumento.IsValid)
			{
				FormatInfoList["Valuta"] = Entity.CambioEDI.ValutaDocumento.FormatInfoValuta;
				ImpostaVisibilitaColonneContabili();
			}
		}
		#endregion Metodi Gestione
	}
}
