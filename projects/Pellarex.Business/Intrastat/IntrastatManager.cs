using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
namespace Pellarex.Intrastat
{
	/// <summary>
	/// Intrastat
	/// </summary>
	public class IntrastatManager : UIManagerBase
	{
		#region Metodi pubblici

		/// <summary>
		/// Costruttore
		/// </summary>
		public IntrastatManager()
		{
		}

		/// <summary>
		/// Accesso controlli
		/// </summary>
		public IntrastatEntity Entity { get { return mEntity as IntrastatEntity; } }

		/// <summary>
		/// Onyl browsing flag
		/// </summary>
		public ControlDescriptor OnlyBrowsing { get; protected set; }

		/// <summary>
		/// NumeroDataDocumento
		/// </summary>
		public ControlDescriptor NumeroDataDocumento { get; protected set; }

		/// <summary>
		/// Spese di consegna
		/// </summary>
		public ControlDescriptor SpeseConsegna { get; protected set; }

		/// <summary>
		/// ReadOnly
		/// </summary>
		public ControlDescriptor ReadOnly { get; protected set; }

		/// <summary>
		/// Mese
		/// </summary>
		public ControlDescriptor Mese { get; protected set; }

		/// <summary>
		/// Trimestre
		/// </summary>
		public ControlDescriptor Trimestre { get; protected set; }

		/// <summary>
		/// CodiceIva
		/// </summary>
		public AutoCompleteControlDescriptor CodiceIva { get; protected set; }

		/// <summary>
		/// Stato
		/// </summary>
		public CodeControlDescriptor Stato { get; protected set; }

		/// <summary>
		/// Divisa
		/// </summary>
		public CodeControlDescriptor Divisa { get; protected set; }

		/// <summary>
		/// Righe beni intrastat
		/// </summary>
		public GridControlDescriptor RigheBeniIntrastat { get; protected set; }

		/// <summary>
		/// Nazione Righe beni intrastat
		/// </summary>
		public CodeControlDescriptor RigheBeniIntrastat_Nazione { get; protected set; }

		/// <summary>
		/// Natura Righe beni intrastat
		/// </summary>
		public CodeControlDescriptor RigheBeniIntrastat_NaturaA { get; protected set; }

		/// <summary>
		/// Righe servizi intrastat
		/// </summary>
		public GridControlDescriptor RigheServiziIntrastat { get; protected set; }

		/// <summary>
		/// Nazione Righe servizi intrastat
		/// </summary>
		public CodeControlDescriptor RigheServiziIntrastat_Nazione { get; protected set; }

		/// <summary>
		///  Da rettificare
		/// </summary>
		public ControlDescriptor Rettifica { get; protected set; }

		/// <summary>
		/// Inizializza oggetto
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			// Formato controvalore
			FormatInfo fFormat = (FormatInfo)UserContext.Current.FormatInfoList["Numerico"].Clone();
			FormatInfoList.Add("ControvaloreIntrastat", fFormat);

			RigheBeniIntrastat_Nazione.ViewName = "NazioniISO";
			RigheBeniIntrastat_Nazione.BrowserFilter = RigheBeniIntrastat_Nazione_BrowserFilter;
			RigheBeniIntrastat.BeforeDataEdit = RigheBeniIntrastat_BeforeDataEdit;
			RigheBeniIntrastat.AfterDelete = RigheBeniIntrastat_AfterDelete;
			RigheBeniIntrastat_NaturaA.ViewName = "NaturaTransazioniIntra";
			RigheBeniIntrastat_NaturaA.BrowserFilter = RigheBeniIntrastat_NaturaA_BrowserFilter;
			RigheServiziIntrastat_Nazione.ViewName = "NazioniISO";
			RigheServiziIntrastat_Nazione.BrowserFilter = RigheServiziIntrastat_Nazione_BrowserFilter;
			RigheServiziIntrastat.BeforeDataEdit = RigheServiziIntrastat_BeforeDataEdit;
			RigheServiziIntrastat.AfterDelete = RigheServiziIntrastat_AfterDelete;
			Stato.ViewName = "NazioniISO";
			Divisa.ViewName = "Divise";
			CodiceIva.QueryName = "PartitaIva";
			// Imposta parametri per server command
			mServerCommand = CreateCommand<ModalCommand>();
		}

		/// <summary>
		/// Data Loaded
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// recupero da entity i parametri che mi sono arrivati dall'intrastat
			mIntrastatParams = Entity.ParametriIntrastat;

			// Any message from loading forces browse-only mode, which disables editing actions and
			// controls.
			if (Entity.MessageList != null)
			{
				// envio di messagio con gli errori riscontrati
				ClientCommand.ShowUserMessage(new TextItem("Intrastat:"), Entity.MessageList);
				// disabilitazione modifica maschera
				mIntrastatParams.OnlyBrowsing = true;
			}
			if (Entity.ParametriIntrastat.Manuale == false)
			{
				mIntrastatManuale = false;
				// Only a generated declaration hides a grid, and it does so when the parameters
				// exclude that section.
				if (mIntrastatParams.NoIntraBis)
				{
					DynamicContainers.HiddenContainers.Add(nameof(RigheBeniIntrastat));
				}
				if (mIntrastatParams.NoIntraQuater)
				{
					DynamicContainers.HiddenContainers.Add(nameof(RigheServiziIntrastat));
				}

			}
			else
			{
				mIntrastatManuale = true;
			}

			// A manual declaration reads the stored header, a generated one the header built by
			// the engine.
			if (mIntrastatManuale)
			{
				// recupero le informazioni dell'intrastat dalla base dati
				mTestaIntrastat = Entity.TestaIntrastat;
			}
			else
			{
				mTestaIntrastat = Entity.TestaIntrastatEngine;
			}
			// The data must be assigned before controls are enabled, because enabling reads the
			// entity header and the row counts.
			AssegnaDatiIntrastat();
			AbilitaControlliMaschera();
		}
		/// <inheritdoc/>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			if (e.Property == nameof(TestaIntrastat.Rettifica))
			{
				if (Entity.TestaIntrastat.Rettifica)
				{
					// NaturaB is hidden for adjustments and shown again otherwise. A later column
					// rebuild can override this.
					RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.NaturaB));
				}
				else
				{
					RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.NaturaB));
				}
			}
		}
        /// <inheritdoc/>
		protected override bool OnAllowAction(string action)
        {
			switch (action)
			{
                case "CancellaTutto":
				case "CancellaRighe":
				case "RigeneraTutto":
				case "RigeneraRighe":
                    // Regeneration and clearing are never offered for a manual declaration.
                    // Otherwise they are offered only when the dialog is not browse-only.
                    return mIntrastatManuale ? false : !mIntrastatParams.OnlyBrowsing;
				case "Ok":
                    // Ok is always allowed for a manual declaration. Otherwise it is refused in
                    // browse-only mode.
                    return mIntrastatManuale ? true : !mIntrastatParams.OnlyBrowsing;
				case "RipartisciSpeseConsegna":
					// Spreading needs at least one goods row and is refused for manual or
					// browse-only declarations.
					return mIntrastatManuale || mIntrastatParams.OnlyBrowsing ? false : Entity.RigheIntrastatBeni.Count() > 0;
				default:
					return base.OnAllowAction(action);
			}
        }
		/// <inheritdoc/>
		protected override void OnAction(string action)
		{
			switch (action)
			{
				// button ok su maschera
				case "Ok":
					TestaIntrastat intrastat = new TestaIntrastat();
					intrastat = Entity.TestaIntrastat;
					// The header's own lists are rebuilt from the grids, so Result carries the
					// rows as edited, including rows added or deleted there.
					intrastat.Beni.Clear();
					intrastat.Servizi.Clear();
					foreach (RigaIntrastatBeni rigaBeni in Entity.RigheIntrastatBeni)
					{
						intrastat.Beni.Add(rigaBeni);
					}
					foreach (RigaIntrastatServizi rigaServizi in Entity.RigheIntrastatServizi)
					{
						intrastat.Servizi.Add(rigaServizi);
					}
					
					Entity.Result = intrastat;
					break;
				case "CancellaTutto":
					// cancellazione Intrastat
					CancellaDatiIntrastat();
					AbilitaControlliMaschera_Rettifica();
					break;
				case "CancellaRighe":
					// cancellazione righe
					CancellaRigheIntrastat();
					AbilitaControlliMaschera_Rettifica();
					break;
				case "RigeneraTutto":
					// generazione Intrastat
					LeggiDatiIntrastat(true);
					AssegnaDatiIntrastat();
					AbilitaControlliMaschera();
					break;
				case "RigeneraRighe":
					// generazione righe
					AssegnaRigheIntrastat();
					break;
				case "RipartisciSpeseConsegna":
					// riparto spese di consegna
					RipartisciSpeseConsegna();
					break;
				default:
					break;
			}
		}


        /// <summary>
        /// Gestione operazioni su maschera per intestazione
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			// qualcosa della testata  cambiato
			switch (e.DataSlave)
			{
				case nameof(TestaIntrastat):
					// forza invio modificato a control
					Entity.TestaIntrastat.Manuale = true;
					switch (e.Property)
					{
                        // se modificato uno di questi campi, la chiave intrastat cambia e devo ricalcolare i dati  intrastat
                        case nameof(TestaIntrastat.Anno):
						case nameof(TestaIntrastat.Mese):
						case nameof(TestaIntrastat.Trimestre):
                            Entity.TestaIntrastat.PeriodoModificato = true;
							break;
						case nameof(TestaIntrastat.PercentualeSpese):
                            // calcolo la spesa di consegna ripartita
                            Entity.TestaIntrastat.SpeseConsegnaRipartite = CalcolaSpeseConsegna();
                            break;
						case nameof(TestaIntrastat.Rettifica):
							AbilitaControlliMaschera();
							ImpostaVisibilitaColonne();
							break;
						case nameof(TestaIntrastat.SpeseConsegnaRipartite):
                            // in caso di modifica porto a zero la percentuale
                            Entity.TestaIntrastat.PercentualeSpese = decimal.Zero;
                            break;
						case nameof(TestaIntrastat.Stato):
							// se la nazione stato è nazionale devo forzare la valorizzazione della proprieta monetaEuro
							if (!string.IsNullOrWhiteSpace(Entity.TestaIntrastat.Stato))
							{
								Nazioni nazione = AlbeTorCommon.GetNazione(mServerCommand.AlbeTor, Entity.TestaIntrastat.Stato);
								// MonetaEuro changes only for a valid nation and otherwise keeps
								// its previous value. The re-enable that follows uses it to decide
								// whether the currency amount columns show on purchases.
								if (nazione.IsValid)
								{
									Entity.TestaIntrastat.MonetaEuro = nazione.MonetaEuro;
								}
							}
							AbilitaControlliMaschera();
							break;
						default:
							break;
					}
					break;
				case nameof(IntrastatEntity.RigheIntrastatBeni):

					// gestione da rettifica
					if (Rettifica.IsReadOnly == false)
					{
						AbilitaControlliMaschera_Rettifica();
					}
					// in caso di   aggornamento riga secondo controllo per maschera intrastat che ho trovato su maschera
					RigaIntrastatBeni intrastatBeni = (RigaIntrastatBeni)e.CurrentItem;
					intrastatBeni.RigaManuale = true;
					switch (e.Property)
					{
						// aggiorna controvalore in caso di modifica importo valuta
						case nameof(RigaIntrastatBeni.Importo):
							AggiornaNumeroRigaBeni(intrastatBeni);
							CalcolaTotali();
							break;
						case nameof(RigaIntrastatBeni.ImportoValuta):
							CalcolaTotali();
							break;
						// aggiorna importo in caso di accettazione massa netta e 
						// modalità di ripartizione delle spese pari ad importi  2
						case nameof(RigaIntrastatBeni.MassaNetta):
							// Net mass drives the spread only when charges are spread by amounts.
							// With other spread types a mass change leaves the amounts unchanged.
							if (Entity.TestaIntrastat.TipoRipartizioneSpese == TipoRipartizioneSpeseIntrastat.ImportoRighe)
							{
								RipartisciSpeseConsegna();
							}
							break;
						case nameof(RigaIntrastatBeni.Nomenclatura):
							AggiornaNumeroRigaBeni(intrastatBeni);
							break;
						default:
							break;
					}
					break;
				case nameof(IntrastatEntity.RigheIntrastatServizi):
					// gestione da rettifica readonly
					if (Rettifica.IsReadOnly == false)
					{
						AbilitaControlliMaschera_Rettifica();
					}
					// in caso di   aggornamento riga secondo
					// controllo per maschera intrastat che ho trovato su maschera
					RigaIntrastatServizi intrastatServizi = (RigaIntrastatServizi)e.CurrentItem;
					intrastatServizi.RigaManuale = true;
					switch (e.Property)
					{
						// aggiorna controvalore in caso di modifica importo valuta
						case nameof(RigaIntrastatServizi.Importo):
							AggiornaNumeroRigaServizi(intrastatServizi);
							CalcolaTotali();
							break;
						case nameof(RigaIntrastatServizi.ImportoValuta):
							CalcolaTotali();
							break;
						case nameof(RigaIntrastatServizi.ServizioCPA):
							AggiornaNumeroRigaServizi(intrastatServizi);
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
		}

		#endregion

		#region Metodi di utility privati

		/// <summary>
		/// beni intrastat, gestione before data edit
		/// </summary>
		/// <param name="args">
		/// BeforeDataEditArg
		/// </param>
		void RigheBeniIntrastat_BeforeDataEdit(BeforeDataEditArg args)
		{
			RigaIntrastatBeni rigaBeni = args.CurrentItem as RigaIntrastatBeni;
			TextItem message = new TextItem("Campo non editabile");
			// impedisci la modifica di importo, nomenclatura e massa netta
			// della riga speciale degli oneri di trasporto e 
			// impedisci la modifica della tipologia di rettifica e dell'anno della rettifica
			if (rigaBeni.NumeroRiga == 0 && args.Property != nameof(RigaIntrastatBeni.Importo) && args.Property != nameof(RigaIntrastatBeni.Nomenclatura) && !PropertyChangeEnabled(Entity.TestaIntrastat.Rettifica, args.Property))
			{
				args.CancelMessage = message;
				return;
			}
			CheckValorizzazioneMeseTrimestreRiferimento(args, rigaBeni);
		}

		/// <summary>
		/// CheckValorizzazioneMeseTrimestreRiferimento
		/// </summary>
		/// <param name="args">BeforeDataEditArg</param>
		/// <param name="riga">RigaIntrastatBeni</param>
		private static void CheckValorizzazioneMeseTrimestreRiferimento(BeforeDataEditArg args, RigaIntrastatBeni riga)
		{
			TextItem message = new TextItem("Non è possibile valorizzare sia il mese che il trimestre di riferimento");
			// Month and quarter of reference are mutually exclusive, and 0 means unset. The edit
			// is refused when the other one already holds a value.
			if (args.Property == nameof(RigaIntrastatBeni.MeseRiferimento) && riga.TrimestreRiferimento != 0)
			{
				args.CancelMessage = message;
			}

			if (args.Property == nameof(RigaIntrastatBeni.TrimestreRiferimento) && riga.MeseRiferimento != 0)
			{
				args.CancelMessage = message;
			}
		}

		/// <summary>
		/// servizi intrastat, gestione before  data edit
		/// </summary>
		/// <param name="args">
		/// BeforeDataEditArg
		/// </param>
		void RigheServiziIntrastat_BeforeDataEdit(BeforeDataEditArg args)
		{
			RigaIntrastatServizi rigaServizi = args.CurrentItem as RigaIntrastatServizi;
			TextItem message = new TextItem("Campo non editabile");
			// impedisci la modifica di importo e servizio
			// della riga speciale degli oneri di trasporto	e 
			// impedisci la modifica dell'anno della rettifica
			if (rigaServizi.NumeroRiga == 0 && args.Property != nameof(RigaIntrastatServizi.Importo) && args.Property != nameof(RigaIntrastatServizi.ServizioCPA) && !PropertyChangeEnabled(Entity.TestaIntrastat.Rettifica, args.Property))
			{
				args.CancelMessage = message;
				return;
			}
		}

		/// <summary>
		/// Metodo che restituisce se è possibile editare la proprietà specificata
		/// </summary>
		/// <param name="isRettifica">Flag rettifica</param>
		/// <param name="propertyName">Nome della proprietà</param>
		/// <returns>true se posso editare propertyName</returns>
		bool PropertyChangeEnabled(bool isRettifica, string propertyName)
		{
			if (isRettifica)
			{
				// nameof yields only the member name, so these checks also match the service rows'
				// AnnoRiferimento. An adjustment may edit only these reference fields on an
				// unnumbered row, and a non-adjustment may edit none of them.
				if (propertyName == nameof(RigaIntrastatBeni.AnnoRiferimento) ||
					propertyName == nameof(RigaIntrastatBeni.MeseRiferimento) ||
					propertyName == nameof(RigaIntrastatBeni.TrimestreRiferimento))
				{
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// beni intrastat, gestione nazione
		/// </summary>
		/// <param name="arg">
		/// BrowserFilterArg
		/// </param>
		void RigheBeniIntrastat_Nazione_BrowserFilter(BrowserFilterArg arg)
		{
			// Nations without an ISO code are excluded from the goods rows.
			arg.Filters.Add(new DataParameter("CodiceISO", "CodISO", null, DataType.String, Operator.NotEqual, string.Empty));
		}

		/// <summary>
		/// servizi intrastat, gestione nazione
		/// </summary>
		/// <param name="arg">
		/// BrowserFilterArg
		/// </param>
		void RigheServiziIntrastat_Nazione_BrowserFilter(BrowserFilterArg arg)
		{
			// Service rows cannot pick a national country.
			arg.Filters.Add(new DataParameter("TipoNazione", "TipoNazione", null, DataType.Int, Operator.NotEqual, TipoNazione.Italia));
		}

		/// <summary>
		/// beni intrastat, gestione after delete
		/// </summary>
		/// <param name="arg">
		/// AfterDeleteArg
		/// </param>
		void RigheBeniIntrastat_AfterDelete(AfterDeleteArg arg)
		{
			CalcolaTotali();
			// This is the reverse of the edit case: when the flag is locked, a delete re-evaluates
			// it, so removing the last row of both grids unlocks it again.
			if (Rettifica.IsReadOnly)
			{
				AbilitaControlliMaschera_Rettifica();
			}
		}

		/// <summary>
		/// servizi intrastat, gestione after delete
		/// </summary>
		/// <param name="arg">
		/// AfterDeleteArg
		/// </param>
		void RigheServiziIntrastat_AfterDelete(AfterDeleteArg arg)
		{
			CalcolaTotali();
			if (Rettifica.IsReadOnly)
			{
				AbilitaControlliMaschera_Rettifica();
			}
		}

		/// <summary>
		/// Metodo privato che applica un filtro sulla natura in base alla rettifica o alla testata
		/// </summary>
		/// <param name="obj">BrowserFilterArg</param>
		void RigheBeniIntrastat_NaturaA_BrowserFilter(BrowserFilterArg obj)
		{
			RigaIntrastatBeni rigaCorrente = RigheBeniIntrastat.CurrentItem as RigaIntrastatBeni;
			// No current row means no filter is added.
			if (rigaCorrente == null)
			{
				return;
			}

			// For adjustments the year comes from the row's reference year, otherwise from the
			// header year. From 2022 on, nature code 6 is left out of the browser.
			if ((Entity.TestaIntrastat.Rettifica && rigaCorrente.AnnoRiferimento >= 2022) || (!Entity.TestaIntrastat.Rettifica && Entity.TestaIntrastat.Anno >= 2022))
			{
				obj.Filters.Add(new DataParameter("CodNatura", "CodNatura", null, DataType.String, Operator.NotEqual, 6));
			}
		}

		/// <summary>
		/// assegna numero di riga per numero riga intrastat
		/// </summary>
		/// <param name="rigaBeni">
		/// RigaIntrastatBeni
		/// </param>
		void AggiornaNumeroRigaBeni(RigaIntrastatBeni rigaBeni)
		{
			if (rigaBeni.NumeroRiga == 0)
			{
				// The number follows the highest row number in the goods grid. With rows 1 and 3 in
				// the list the row gets 4. Rows that already have a number keep it.
				rigaBeni.NumeroRiga = (short)(Entity.RigheIntrastatBeni.Max(a => (int)a.NumeroRiga) + 1);
			}
		}

		/// <summary>
		/// assegna numero di riga per numero riga intrastat
		/// </summary>
		/// <param name="rigaServizi">
		/// RigaIntrastatServizi
		/// </param>
		void AggiornaNumeroRigaServizi(RigaIntrastatServizi rigaServizi)
		{
			if (rigaServizi.NumeroRiga == 0)
			{
				rigaServizi.NumeroRiga = (short)(Entity.RigheIntrastatServizi.Max(a => (int)a.NumeroRiga) + 1);
			}
		}
		/// <summary>
		/// operazione di riparto spese
		/// </summary>
		void RipartisciSpeseConsegna()
		{
			bool importoValuta = false;
			// The spread works on statistic values only when the setting for the declaration's
			// list, purchases or sales, is on.
			if ((Entity.TestaIntrastat.Elenco == TipoElencoIntrastat.Acquisti && Entity.ValoriStatisticiAcquisti) ||
				(Entity.TestaIntrastat.Elenco == TipoElencoIntrastat.Cessioni && Entity.ValoriStatisticiCessioni))
			{
				importoValuta = true;
			}
			// caricamento parametri intrastat, definisce anche causale iva
			List<RigaIntrastatBeni> righeAggiornate = new List<RigaIntrastatBeni>();
			foreach (RigaIntrastatBeni rigaBeni in Entity.RigheIntrastatBeni)
			{
				righeAggiornate.Add(rigaBeni);
			}
			CausaliIntrastat causaleIntrastat = AlbeTorIntrastat.GetCausaliIntrastat(mServerCommand.AlbeTor, mIntrastatParams.CausaleIntrastat);
			// se la moneta della testata intrastat è diversa da quella dell'azienda recupero il
			// cambio tra le due per effettuare il controvalore delle righe beni.
			Cambio cambio = null;
			// An exchange rate is fetched only when a counter-value currency is set and differs
			// from the base one; otherwise null is passed.
			if (Entity.TestaIntrastat.DivisaControvalore != CurrentUserContext.DivisaBase(UserContext.Current) &&
				!string.IsNullOrWhiteSpace(Entity.TestaIntrastat.DivisaControvalore))
			{
				// cambio tra la moneta di conto e quella base al tempo della registrazione
				cambio = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, Entity.TestaIntrastat.DivisaControvalore, mIntrastatParams.DataRegistrazione);
			}
			//effettuo ripartizione delle spese di consegna			
			Entity.TestaIntrastat.Beni = Entity.TestaIntrastat.RipartisciSpeseConsegna(Entity.TestaIntrastat.TipoRipartizioneSpese, Entity.TestaIntrastat.SpeseConsegnaRipartite, righeAggiornate, mIntrastatParams.RigheDocumento, mIntrastatParams.CambioDocumento, importoValuta, causaleIntrastat.RipartisciSpeseConsegnaSuRigheIntra, cambio);

			// recupero importi ripartiti
			foreach (RigaIntrastatBeni rigaBeni in Entity.TestaIntrastat.Beni)
			{
				// Single throws unless exactly one grid row has this row number. The rows returned
				// by the spread are matched back to the grid by NumeroRiga alone, so row numbers
				// in the goods grid must be unique.
				var rigaIntrastat = Entity.RigheIntrastatBeni.Single(a => a.NumeroRiga == rigaBeni.NumeroRiga);
				rigaIntrastat.Importo = rigaBeni.Importo;
				rigaIntrastat.ImportoStatistico = rigaBeni.ImportoStatistico;
				rigaIntrastat.RigaManuale = true;
			}
			CalcolaTotali();
		}

		/// <summary>
		/// Spese di consegna
		/// </summary>
		/// <returns>
		/// decimal
		/// </returns>
		decimal CalcolaSpeseConsegna()
		{
			ParametriAzienda para = AlbeTorCommon.GetParametriAzienda(mServerCommand.AlbeTor);
			// Example: a PercentualeSpese of 12.5 on a SpeseConsegna of 99.99 gives 12.49875,
			// which the base currency rounding then adjusts, to 12.50 with two decimals. Zero for
			// either value gives 0.
			return para.ValutaBase.Arrotonda(Entity.TestaIntrastat.PercentualeSpese * Entity.TestaIntrastat.SpeseConsegna / 100);
		}
		/// <summary>
		/// Calcolo campi totali importi
		/// </summary>
		void CalcolaTotali()
		{
			// Totals add goods and services. Empty grids give 0.
			Entity.TestaIntrastat.ImportoTotale = Entity.RigheIntrastatBeni.Sum(a => a.Importo) + Entity.RigheIntrastatServizi.Sum(a => a.Importo);
			Entity.TestaIntrastat.ImportoTotaleValuta = Entity.RigheIntrastatBeni.Sum(a => a.ImportoValuta) + Entity.RigheIntrastatServizi.Sum(a => a.ImportoValuta);
			// The header's Totale follows the computed amount only for untyped documents; for
			// other types it is left as is.
			if (Entity.TestaIntrastat.TipoDocumento == TipologiaDocumento.Nessuno)
			{
				Entity.TestaIntrastat.Totale = Entity.TestaIntrastat.ImportoTotale;
			}
		}

		/// <summary>
		/// ImpostaVisibilitaColonne
		/// </summary>
		void ImpostaVisibilitaColonne()
		{

			bool ok = Entity.TestaIntrastat.Periodicita == TipoPeriodicitaIntrastat.Trimestrale;

			switch (ok)
			{
				case (true):
					RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.MassaNetta));
					RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.UnitaSupplementare));
					RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.ImportoStatistico));
					RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.CondizioneConsegna));
					RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.ModalitaTrasporto));
					RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.PaeseDestinazione));
					RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.ProvinciaOrigine));
					RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.PaeseOrigine));
					break;
				case (false):
					break;

			}

			if (Entity.TestaIntrastat.Elenco == TipoElencoIntrastat.Cessioni)
			{

				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.PaeseProvenienza));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.ProvinciaDestinazione));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.ImportoValuta));
				RigheServiziIntrastat.HiddenColumns.Add(nameof(RigaIntrastatServizi.ImportoValuta));

				// NaturaB shows for sales only with statistic values on, a period other than
				// quarterly, and no adjustment.
				switch (Entity.ValoriStatisticiCessioni && ok == false && Entity.TestaIntrastat.Rettifica == false)
				{
					case (true):
						{
							RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.NaturaB));

							break;
						}
					case (false):
						{
							RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.NaturaB));

							break;
						}
				}

			}
			else
			{
				switch (Entity.ValoriStatisticiAcquisti && ok == false && Entity.TestaIntrastat.Rettifica == false)
				{
					case (true):
					{
							RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.NaturaB));

							break;
					}
					case (false):
					{
						RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.NaturaB));

							break;
					}
					}
				
				
				
				// controvalore
				if (Entity.TestaIntrastat.DivisaControvalore != CurrentUserContext.DivisaBase(UserContext.Current) &&
						!string.IsNullOrWhiteSpace(Entity.TestaIntrastat.DivisaControvalore))
				{
					// formato valuta testata intrastat
					FormatInfoList["ControvaloreIntrastat"] = Entity.ValutaEDI.FormatInfoValuta;
				}
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.ProvinciaOrigine));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.PaeseDestinazione));
				if (Entity.TestaIntrastat.MonetaEuro)
				{
					RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.ImportoValuta));
					RigheServiziIntrastat.HiddenColumns.Add(nameof(RigaIntrastatServizi.ImportoValuta));
				}

			}
		}

		/// <summary>
		/// abilita e disabilita controlli maschera
		/// </summary>
		void AbilitaControlliMaschera()
		{
			// readonly tipo documento
			ReadOnly.IsReadOnly = true;
			Divisa.IsReadOnly = true;

			AbilitaControlliMaschera_Rettifica();

			// There are three modes. Generated and browse-only locks everything. Manual opens
			// document data, nation and VAT code but locks the period. Standard opens the period
			// field that matches the periodicity.
			if (!mIntrastatManuale && mIntrastatParams.OnlyBrowsing)
			{
				// abilitazione dei controlli 
				// per sola visualizzazione dati
				if (Entity.TestaIntrastat.Rettifica)
				{
					// rettifica
					NascondiColonnePresentazione(true);
					NascondiColonneRettifiche(false);
				}
				else
				{
					// chiusura
					NascondiColonneRettifiche(true);
					NascondiColonnePresentazione(false);
				}
				OnlyBrowsing.IsReadOnly = true;
				NumeroDataDocumento.IsReadOnly = true;
				SpeseConsegna.IsReadOnly = true;
				CodiceIva.IsReadOnly = true;
				Stato.IsReadOnly = true;
				Mese.IsReadOnly = true;
				Trimestre.IsReadOnly = true;
				RigheBeniIntrastat.IsReadOnly = true;
				RigheServiziIntrastat.IsReadOnly = true;
			}
			else if (mIntrastatManuale)
			{
				// abilitazione dei controlli 
				// per dichiarazione intrastat manuale
				OnlyBrowsing.IsReadOnly = true;
				NumeroDataDocumento.IsReadOnly = false;
				SpeseConsegna.IsReadOnly = true;
				Mese.IsReadOnly = true;
				Trimestre.IsReadOnly = true;
				Stato.IsReadOnly = false;
				CodiceIva.IsReadOnly = false;
				if (Entity.TestaIntrastat.Rettifica)
				{
					// rettifica
					NascondiColonneRettifiche(false);
					NascondiColonnePresentazione(true);
				}
				else
				{
					// chiusura
					NascondiColonneRettifiche(true);
					NascondiColonnePresentazione(false);
				}
			}
			else
			{
				// controlli per uso standard
				OnlyBrowsing.IsReadOnly = false;
				NumeroDataDocumento.IsReadOnly = false;
				// Delivery costs are editable in standard mode unless the caller is an invoice.
				if (mIntrastatParams.TipoDocumentoChiamante == TipologiaDocumento.Fattura)
				{
					SpeseConsegna.IsReadOnly = true;
				}
				else
				{
					SpeseConsegna.IsReadOnly = false;
				}
				CodiceIva.IsReadOnly = true;
				Stato.IsReadOnly = true;
				if (Entity.TestaIntrastat.Rettifica)
				{
					// rettifica
					NascondiColonneRettifiche(false);
					NascondiColonnePresentazione(true);
				}
				else
				{
					// chiusura
					NascondiColonneRettifiche(true);
					NascondiColonnePresentazione(false);
				}

                // The periodicity comes from the loaded header, not the edited one. Any other
                // value leaves month and quarter as they were.
                switch (mTestaIntrastat.Periodicita)
                {
                    case (TipoPeriodicitaIntrastat.Mensile):
                        Mese.IsReadOnly = false;
                        Trimestre.IsReadOnly = true;
                        break;
                    case (TipoPeriodicitaIntrastat.Trimestrale):
                        Mese.IsReadOnly = true;
                        Trimestre.IsReadOnly = false;
                        break;                       
                }
            }
			ImpostaVisibilitaColonne();
		}
		/// <summary>
		/// Nascondi colonne pagina modifica
		/// </summary>
		/// <param name="nascondi">
		/// bool
		/// </param>
		void NascondiColonnePresentazione(bool nascondi)
		{
			if (nascondi)
			{
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.CondizioneConsegna));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.MassaNetta));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.UnitaSupplementare));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.ModalitaTrasporto));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.PaeseDestinazione));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.PaeseOrigine));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.PaeseProvenienza));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.ProvinciaDestinazione));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.ProvinciaOrigine));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.ProvinciaDestinazione));
			}
			else
			{
				RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.CondizioneConsegna));
				RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.MassaNetta));
				RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.UnitaSupplementare));
				RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.ModalitaTrasporto));
				RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.PaeseDestinazione));
				RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.PaeseOrigine));
				RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.PaeseProvenienza));
				RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.ProvinciaDestinazione));
				RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.ProvinciaOrigine));
				RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.ProvinciaDestinazione));
			}
		}
		/// <summary>
		/// Nascondi anno e tipologia rettifica
		/// </summary>
		/// <param name="nascondi">
		/// false quando si visualizza la rettifica (mostra terminale) e true quando si visualizza la chiusura (nasconde terminale)
		/// </param>
		void NascondiColonneRettifiche(bool nascondi)
		{
			// Clearing both lists also drops every column hidden before this call. Any column that
			// must stay hidden has to be added afterwards, which is why ImpostaVisibilitaColonne
			// runs last in AbilitaControlliMaschera.
			RigheBeniIntrastat.HiddenColumns.Clear();
			RigheServiziIntrastat.HiddenColumns.Clear();
			if (nascondi)
			{
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.AnnoRiferimento));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.MeseRiferimento));
				RigheBeniIntrastat.HiddenColumns.Add(nameof(RigaIntrastatBeni.TrimestreRiferimento));
				RigheServiziIntrastat.HiddenColumns.Add(nameof(RigaIntrastatServizi.AnnoRiferimento));
				RigheServiziIntrastat.HiddenColumns.Add(nameof(RigaIntrastatServizi.SezioneDoganale));
				RigheServiziIntrastat.HiddenColumns.Add(nameof(RigaIntrastatServizi.ProtocolloDichiarazione));
				RigheServiziIntrastat.HiddenColumns.Add(nameof(RigaIntrastatServizi.ProgressivoSezione));
			}
			else
			{
				RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.AnnoRiferimento));
				RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.MeseRiferimento));
				RigheBeniIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatBeni.TrimestreRiferimento));
				RigheServiziIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatServizi.AnnoRiferimento));
				RigheServiziIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatServizi.SezioneDoganale));
				RigheServiziIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatServizi.ProtocolloDichiarazione));
				RigheServiziIntrastat.HiddenColumns.Remove(nameof(RigaIntrastatServizi.ProgressivoSezione));
			}
		}
		/// <summary>
		/// Carica dati Intrastat
		/// </summary>
		/// <param name="rigenera">
		/// bool
		/// </param>
		void LeggiDatiIntrastat(bool rigenera)
		{
			// leggi dati Intrastat
			if (mTestaIntrastat == null || rigenera)
			{
				DatiIntrastat intra = new DatiIntrastat();
				intra = AlbeTorIntrastat.GetIntrastat(mServerCommand.AlbeTor, mIntrastatParams, rigenera);
				mTestaIntrastat = intra.Testa;
				// A missing header becomes an empty one, so later code always has an object.
				if (mTestaIntrastat == null)
				{
					mTestaIntrastat = new TestaIntrastat();
				};
			}
			else
			{
				mTestaIntrastat = mIntrastatParams.TestaIntrastat;
			}
		}
		/// <summary>
		/// Aggiorna dati righe Intrastat
		/// </summary>
		void AssegnaRigheIntrastat()
		{
			Entity.RigheIntrastatBeni = new ObservableList<RigaIntrastatBeni>(mTestaIntrastat.Beni);
			Entity.RigheIntrastatServizi = new ObservableList<RigaIntrastatServizi>(mTestaIntrastat.Servizi);
		}
		/// <summary>
		/// Aggiorna dati Intrastat
		/// </summary>
		void AssegnaDatiIntrastat()
		{
			// Without a loaded header the entity keeps its current data.
			if (mTestaIntrastat != null)
			{
				// The entity gets a clone of the header, while the grids are built from the loaded
				// header's row lists.
				Entity.TestaIntrastat = (TestaIntrastat)mTestaIntrastat.Clone();
				Entity.RigheIntrastatBeni = new ObservableList<RigaIntrastatBeni>(mTestaIntrastat.Beni);
				Entity.RigheIntrastatServizi = new ObservableList<RigaIntrastatServizi>(mTestaIntrastat.Servizi);
			}
		}
		/// <summary>
		/// Cancella dati Intrastat
		/// </summary>
		void CancellaDatiIntrastat()
		{
			// pulizia testata intrastat mantenendo quelle che non verranno mai ricaricate
			Entity.TestaIntrastat.Anno = 0;
			Entity.TestaIntrastat.CodiceIva = string.Empty;
			Entity.TestaIntrastat.DataDocumento = DBHelper.NullDateValue;
			Entity.TestaIntrastat.Divisa = string.Empty;
			Entity.TestaIntrastat.IdDocumento = 0;
			Entity.TestaIntrastat.IdIntrastat = 0;
			Entity.TestaIntrastat.Manuale = false;
			Entity.TestaIntrastat.NumeroDocumento = string.Empty;
			Entity.TestaIntrastat.PercentualeSpese = 0;
			Entity.TestaIntrastat.PeriodoModificato = false;
			Entity.TestaIntrastat.SpeseConsegnaRipartite = 0;
			Entity.TestaIntrastat.TipoRipartizioneSpese = 0;
			Entity.TestaIntrastat.Trimestre = 0;
			Entity.TestaIntrastat.Totale = 0;
			// A quarterly declaration keeps its month.
			if (mTestaIntrastat.Periodicita != TipoPeriodicitaIntrastat.Trimestrale)
			{
				Entity.TestaIntrastat.Mese = 0;
			}
			// cancellazione righe intrastat
			CancellaRigheIntrastat();
		}

		/// <summary>
		/// Cancella righe Intrastat
		/// </summary>
		void CancellaRigheIntrastat()
		{
			// cancellazione righe
			Entity.RigheIntrastatBeni.Clear();
			Entity.RigheIntrastatServizi.Clear();
			// calcola totali intrastat
			CalcolaTotali();
		}

		/// <summary>
		/// abilita e disabilita controlli maschera in caso di rettifica
		/// </summary>
		private void AbilitaControlliMaschera_Rettifica()
		{
			// readonly tipo documento rettifica
			Rettifica.IsReadOnly = true;
			// The adjustment flag opens only when the generating document is an invoice or untyped
			// and neither grid has any row. Otherwise it stays read-only.
			if (mIntrastatParams.TipoDocumentoGenerante == TipologiaDocumento.Fattura || mIntrastatParams.TipoDocumentoGenerante == TipologiaDocumento.Nessuno)
			{
				if (Entity.RigheIntrastatBeni.Count() == 0 && Entity.RigheIntrastatServizi.Count() == 0)
				{
					Rettifica.IsReadOnly = false;
				}
			}
		}

		#endregion




		#region Proprietà e Variabili

		/// <summary>
		/// Executable command
		/// </summary>
		protected ModalCommand mServerCommand;
		/// <summary>
		/// _IntrastatParams
		/// </summary>
		ParametriGenerazioneIntrastat mIntrastatParams;
		/// <summary>
		/// Testata intrastat
		/// </summary>
		TestaIntrastat mTestaIntrastat;
		/// <summary>
		/// Intrastat manuale
		/// </summary>
		bool mIntrastatManuale;

		#endregion
	}
}
