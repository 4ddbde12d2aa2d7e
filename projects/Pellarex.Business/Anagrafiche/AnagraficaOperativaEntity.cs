/*
 * Defines the shared base for operational master records: change-notifying scalar fields,
 * collections of child rows (banks, addresses, notes, references, price lists, history, profiling)
 * and the extra-data objects. OnIsValid runs after the base validation and adds every rule
 * violation it finds to one message list. ImportAnagrafica fills this record from another master
 * record, choosing what to copy from the source's TipoAnagrafica and marking the copied objects
 * and rows with a persistence state. The remaining public methods are helpers for bank rows and
 * for taking a history snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{

	/// <summary>
	/// Entità operativa di base, implementata da Cliente, Fornitore, Agente, Vettore... 
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(AltriDati))]
	[KnownType(typeof(ImpostazioniOperative))]
	public abstract class AnagraficaOperativaEntity : AnagraficaEntity
	{

		#region Fields

		/// <summary>
		/// Backing fields for the notifying properties below; setters write them only after
		/// comparing against the stored value.
		/// </summary>
		int mGiorniRitardoDF;
		string mRatingDF;
		string mId;
		bool mStoricizzazioneDati;
		
		#endregion

		#region Constructors

		/// <summary>
		/// Only Impostazioni and DatiDaStoricizzare are created here; OnIsValid and
		/// ImportAnagrafica dereference AltriDati and the row collections without null checks, so
		/// those must be assigned before either runs.
		/// </summary>
		public AnagraficaOperativaEntity()
		{
			this.Impostazioni = new ImpostazioniOperative();
			this.DatiDaStoricizzare = new DatiDaStoricizzare();
		}

        #endregion

        /// <summary>
        /// Oggetto contenente dati relativi al Banner System 1 
        /// </summary>
        [DataMember]
        public AltriDati AltriDati { get; set; }

        /// <summary>
        /// Righe con la lista delle Banche
        /// </summary>
        [DataMember]
		public ObservableSlave1N<RigaBanche> RigheBanche { get; set; }
		
        /// <summary>
        /// Righe con la lista degli indirizzi
        /// </summary>
        [DataMember]
		public ObservableSlave1N<RigaIndirizzi> RigheIndirizzi { get; set; }
		
        /// <summary>
        /// Righe con la lista delle note
        /// </summary>
        [DataMember]
		public ObservableSlave1N<RigaNote> RigheNote { get; set; }
		
        /// <summary>
        /// Righe con la lista dei riferimenti
        /// </summary>
        [DataMember]
		public ObservableSlave1N<RigaRiferimenti> RigheRiferimenti { get; set; }

        /// <summary>
        /// Giorni di ritardo medio dell'anagrafica
        /// </summary>
        [DataMember]
		[Column(Name = "GiorniRitardoDF")]
		public int GiorniRitardoDF
		{
			get
			{
				return mGiorniRitardoDF;
			}
			set
			{
				// Both notifications fire only on a real change, with Changing before the write
				// and Changed after; assigning the current value raises nothing.
				if (mGiorniRitardoDF != value)
				{
					RaiseNotifyPropertyChanging("GiorniRitardoDF");
					mGiorniRitardoDF = value;
					RaiseNotifyPropertyChanged("GiorniRitardoDF");
				}
			}
		}

        /// <summary>
        /// Rating memorizzatao in fase di calcolo ritardo medio dell'anagrafica
        /// </summary>
        [DataMember]
		[Column(Name = "RatingDF")]
		public string RatingDF
		{
			get
			{
				return mRatingDF;
			}
			set
			{
				// String inequality compares contents, so null to "" counts as a change and raises
				// both events, while setting an equal string does not.
				if (mRatingDF != value)
				{
					RaiseNotifyPropertyChanging("RatingDF");
					mRatingDF = value;
					RaiseNotifyPropertyChanged("RatingDF");
				}
			}
		}

        /// <summary>
        /// Identificativo
        /// </summary>
        [DataMember]
		[Column(Name = "Id")]
		public string Id
		{
			get
			{
				return mId;
			}
			set
			{
				if (mId != value)
				{
					RaiseNotifyPropertyChanging("Id");
					mId = value;
					RaiseNotifyPropertyChanged("Id");
				}
			}
		}

        /// <summary>
        /// Righe con la lista dei listini
        /// </summary>
        [DataMember]
		public ObservableSlave1N<RigaListinoAnagrafica> RigheListini { get; set; }
		

        /// <summary>
        /// Impostazioni operative, il banner Controllo impostazioni presente nell'ultima sezione dell'anagrafica
        /// </summary>
        public ImpostazioniOperative Impostazioni
		{
			get
			{
				// The storage field is inherited and untyped here; the as-cast yields null if it
				// holds anything other than ImpostazioniOperative.
				return mImpostazioni as ImpostazioniOperative;
			}
			// Private, so outside code cannot replace the settings object; within this class only
			// the constructor assigns it.
			private set
			{
				mImpostazioni = value;
			}
		}

        /// <summary>
        /// Imposta se la modifica apportata all'anagrafica deve essere storicizzata. La proprietà imposta fa riferimento alla
        /// propetà pubblica presente nei Parametri Azienda
        /// </summary>
        [DataMember]
		public bool StoricizzazioneDati
		{
			get
			{
				return mStoricizzazioneDati;
			}
			set
			{
				if (mStoricizzazioneDati != value)
				{
					RaiseNotifyPropertyChanging("StoricizzazioneDati");
					mStoricizzazioneDati = value;
					RaiseNotifyPropertyChanged("StoricizzazioneDati");
				}
			}
		}

        /// <summary>
        /// Righe con la lista delle modifiche effettuate sull'anagrafica storicizzate durante il salvataggio
        /// </summary>
        [DataMember]
		public ObservableSlave1N<RigaStoricizzazioneAnagrafica> RigheStoricizzazioneAnagrafica { get; set; }
		
        /// <summary>
        /// Riga contenente in formato testo i conti relativi alle righe di primanota da cancellare
        /// </summary>
        [DataMember]
		public String AltriDatiConto { get; set; }

        /// <summary>
        /// Se a true cancella il conto contabile, se a false blocca il conto contabile
        /// </summary>
        [DataMember]
		public bool CancellaConto { get; set; }

        /// <summary>
        /// Oggetto contenente informazioni relative all'anagrafica modificata da storicizzare
        /// </summary>
        [DataMember]
		public DatiDaStoricizzare DatiDaStoricizzare { get; set; }

        /// <summary>
        /// Righe con la lista dei contatti
        /// </summary>
        [DataMember]
		public ObservableSlave1N<RigaProfilazione> RigheProfilazione { get; set; }
		

        /// <summary>
        /// Id di categoria vettore associato al vettore
        /// </summary>
        [DataMember]
		public int IdCategoriaVettore { get; set; }
		

		#region Methods

		/// <summary>
		/// Runs the base checks first, then keeps appending, never returning early, so the user
		/// sees every problem at once.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);

			if (!UtilityGestionale.CheckEmail(this.E_mailPec))
			{
				messageList.Add(new MessageItem("Indirizzo mail Pec non valido", -1, "E_mailPec"));
			}

			if (String.IsNullOrWhiteSpace(this.Divisa))
			{
				messageList.Add(new MessageItem("Manca il codice della divisa", -1, "Divisa"));
			}

			// The account-length rule applies only to new records, with the automatic account
			// creation setting on and an account already typed.
			if (this.Impostazioni.CreaContoAnagrafiche && this.EntityState == CardEntityState.Added && !String.IsNullOrWhiteSpace(this.AltriDati.Conto))
			{
				// LastIndexOf gives the index of the last dot, which equals the length of the
				// mask's prefix before its final segment; for a mask such as "99.99.999" it is 5,
				// so the account must be 5 characters long. A mask with no dot gives -1 and every
				// account fails.
				int maschera = CurrentUserContext.MaskConto(UserContext.Current).LastIndexOf(".");
				if (this.AltriDati.Conto.Length != maschera)
				{
					messageList.Add(new MessageItem("Il conto contabile selezionato non corrisponde ad un gruppo utilizzabile", -1, "AltriDati.Conto"));
				}
			}

			var rvRighebanche = new RowValidations();
			rvRighebanche.Add(new RowValidation<RigaBanche>()
			{
				Predicate = (a) => String.IsNullOrWhiteSpace(a.Descrizione),
				Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la descrizione della banca", -1, MessageType.Error, pos)
			});
			// Only IBANs starting with "IT" are length-checked, and they must be exactly 27
			// characters; foreign IBANs and strings shorter than 2 characters pass this rule.
			rvRighebanche.Add(new RowValidation<RigaBanche>()
			{
				Predicate = (a) => !String.IsNullOrWhiteSpace(a.Iban) && a.Iban.Length >= 2 && a.Iban.Substring(0, 2) == "IT" && a.Iban.Length != 27,
				Message = (row, pos) => new MessageItem("Riga: {0} - La lunghezza del codice IBAN è diversa da 27", -1, MessageType.Error, pos)
			});

			this.RigheBanche.CheckValidationRules(rvRighebanche, messageList);

			// Rejects several default banks; SistemaBancaDefaultDuplicata is the helper that
			// clears the extra flags interactively.
			if (this.RigheBanche.Where(s => s.BancaDefault).Count() > 1)
			{
				messageList.Add(new MessageItem("E' possibile selezionare solo una Banca di Default"));
			}

			// The Riba limit counts every Riba address, default or not, whereas the two limits
			// below count only addresses flagged as default.
			if (this.RigheIndirizzi.Where(a => a.TipoIndirizzo == TipoIndirizzo.Riba).Count() > 1)
			{
				messageList.Add(new MessageItem("Impostare al massimo un indirizzo di Tipo Riba"));
			}

			if (this.RigheIndirizzi.Where(a => a.TipoIndirizzo == TipoIndirizzo.SedeAmministrativa && a.IndirizzoDefault).Count() > 1)
			{
				messageList.Add(new MessageItem("Impostare al massimo un indirizzo di Tipo Sede Amministrativa di default"));
			}

			if (this.RigheIndirizzi.Where(a => a.TipoIndirizzo == TipoIndirizzo.SpedizioneMerce && a.IndirizzoDefault).Count() > 1)
			{
				messageList.Add(new MessageItem("Impostare al massimo un indirizzo di Tipo Spedizione Merce di default"));
			}

			// At most one history row per DataAnagrafica value is allowed, so two snapshots in one
			// day are refused.
			this.RigheStoricizzazioneAnagrafica.CheckDuplicatedValueRule("DataAnagrafica", new MessageItem("Non si possono effettuare più storicizzazioni nello stesso giorno."), messageList);

			
			var rvRigaCatalogo = new RowValidations();
			rvRigaCatalogo.Add(new RowValidation<RigaListinoAnagrafica>()
			{
				Predicate = (a) => String.IsNullOrWhiteSpace(a.DescrizioneListino),
				Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la descrizione del listino", -1, MessageType.Error, pos)
			});

			this.RigheListini.CheckValidationRules(rvRigaCatalogo, messageList);
			// Each price list may be linked once; a repeated IdListino adds one message.
			this.RigheListini.CheckDuplicatedValueRule("IdListino", new MessageItem("Non si possono assegnare più listini uguali alla stessa anagrafica."), messageList);

			// Month 0 means the bound is unset and is skipped; otherwise the day is checked
			// against the month length in the application date's year, so month 2 with day 29
			// fails in a non-leap year. DateTime.DaysInMonth throws for months outside 1–12.
			if (this.AltriDati.MeseDAEsclusione1 != 0)
			{
				if (DateTime.DaysInMonth(UserContext.Current.DataApplicazione.Year, Convert.ToInt32(this.AltriDati.MeseDAEsclusione1)) < this.AltriDati.GiornoDAEsclusioneDa1)
				{
					messageList.Add(new MessageItem("Impostare correttamente il giorno della partenza del I periodo di esclusione", -1, "AltriDati.GiornoDAEsclusioneDa1"));
				}
			}

			if (this.AltriDati.MeseAEsclusione1 != 0)
			{
				if (DateTime.DaysInMonth(UserContext.Current.DataApplicazione.Year, Convert.ToInt32(this.AltriDati.MeseAEsclusione1)) < this.AltriDati.GiornoAEsclusioneDa1)
				{
					messageList.Add(new MessageItem("Impostare correttamente il giorno della fine del I periodo di esclusione", -1, "AltriDati.GiornoAEsclusioneDa1"));
				}
			}

			if (this.AltriDati.MeseDAEsclusione2 != 0)
			{
				if (DateTime.DaysInMonth(UserContext.Current.DataApplicazione.Year, Convert.ToInt32(this.AltriDati.MeseDAEsclusione2)) < this.AltriDati.GiornoDAEsclusioneDa2)
				{
					messageList.Add(new MessageItem("Impostare correttamente il giorno della partenza del II periodo di esclusione", -1, "AltriDati.GiornoDAEsclusioneDa2"));
				}
			}

			if (this.AltriDati.MeseAEsclusione2 != 0)
			{
				if (DateTime.DaysInMonth(UserContext.Current.DataApplicazione.Year, Convert.ToInt32(this.AltriDati.MeseAEsclusione2)) < this.AltriDati.GiornoAEsclusioneDa2)
				{
					messageList.Add(new MessageItem("Impostare correttamente il giorno della fine del II periodo di esclusione", -1, "AltriDati.GiornoAEsclusioneDa2"));
				}
			}

			// The company setting caps how many discounts may be non-zero; values other than 1, 2
			// or 3 match no case, so no discount check is made.
			switch (this.Impostazioni.NumeroSconti)
			{
				case 1:
					if (this.AltriDati.Sconto2 != 0m || this.AltriDati.Sconto3 != 0m || this.AltriDati.Sconto4 != 0m)
					{
						messageList.Add(new MessageItem("Impossibile specificare più di uno sconto, controllare i Parametri Azienda"));
					}
					break;
				case 2:
					if (this.AltriDati.Sconto3 != 0m || this.AltriDati.Sconto4 != 0m)
					{
						messageList.Add(new MessageItem("Impossibile specificare più di due sconti, controllare i Parametri Azienda"));
					}
					break;
				case 3:
					if (this.AltriDati.Sconto4 != 0m)
					{
						messageList.Add(new MessageItem("Impossibile specificare più di tre sconti, controllare i Parametri Azienda"));
					}
					break;
			}

			var rvrighe = new RowValidations();

			rvrighe.Add(new RowValidation<RigaRiferimenti>()
			{
				Predicate = (a) => !UtilityGestionale.CheckEmail(a.Mail),
				Message = (row, pos) => new MessageItem("Riga: {0} - Indirizzo mail non valido", -1, MessageType.Error, pos)
			});
			// Each reference row's e-mail goes through the same CheckEmail used for the PEC
			// address above.
			this.RigheRiferimenti.CheckValidationRules(rvrighe, messageList);

			var rvrigheindirizzi = new RowValidations();

			rvrigheindirizzi.Add(new RowValidation<RigaIndirizzi>()
			{
				Predicate = (a) => !UtilityGestionale.CheckEmail(a.E_mail),
				Message = (row, pos) => new MessageItem("Riga: {0} - Indirizzo mail non valido", -1, MessageType.Error, pos)
			});
			this.RigheIndirizzi.CheckValidationRules(rvrigheindirizzi, messageList);

		}

		/// <summary>
		/// Extends the base list of property names that EntityMapper.Copy skips when
		/// ImportAnagrafica copies AltriDati and DatiAnticipay from a customer or supplier, so
		/// accounting and pricing fields of the target are kept.
		/// </summary>
		protected override List<String> ProprietaDaIgnorare()
		{
			List<String> proprietaIgnorate = base.ProprietaDaIgnorare();
			proprietaIgnorate.Add("Conto");
			proprietaIgnorate.Add("Listino");
			proprietaIgnorate.Add("CategoriaListino");
			proprietaIgnorate.Add("Categoria");
			proprietaIgnorate.Add("SezionaleIVA");
			proprietaIgnorate.Add("IvaDefault");
			proprietaIgnorate.Add("AliquotaServiziBlackList");
			proprietaIgnorate.Add("AliquotaBeniBlackList");
			proprietaIgnorate.Add("Contropartita");
			proprietaIgnorate.Add("CondizionePagamento");
			proprietaIgnorate.Add("FineValidita");
			proprietaIgnorate.Add("Sconto1");
			proprietaIgnorate.Add("Sconto2");
			proprietaIgnorate.Add("Sconto3");
			proprietaIgnorate.Add("Sconto4");

			return proprietaIgnorate;
		}

		/// <summary>
		/// Empty hook that ImportAnagrafica calls while converting a lead, after the extra data is
		/// copied and before its state is set; derived types override it to adjust the converted
		/// record.
		/// </summary>
		protected virtual void ImpostaConversioneInCliente()
		{
		}

		/// <summary>
		/// The base import runs first; then the branch is chosen by the source's TipoAnagrafica,
		/// and types not listed get only the base import. In every branch a failed cast makes the
		/// branch do nothing.
		/// </summary>
		public override void ImportAnagrafica(AnagraficaEntity anagraficaSelezionata, bool FromVerifica)
		{
			base.ImportAnagrafica(anagraficaSelezionata, FromVerifica);
			
			switch (anagraficaSelezionata.TipoAnagrafica)
			{
				case TipoAnagrafica.Cliente:
				case TipoAnagrafica.Fornitore:
					AnagraficaOperativaEntity aViewSource = anagraficaSelezionata as AnagraficaOperativaEntity;

					if (aViewSource != null)
					{
						// Both copies use the ignore list from ProprietaDaIgnorare, so fields such
						// as Conto, Listino and Sconto1-4 keep the target's values.
						EstroAF.EntityMapper.Copy(aViewSource.AltriDati, this.AltriDati, ProprietaDaIgnorare());
						EstroAF.EntityMapper.Copy(aViewSource.DatiAnticipay, this.DatiAnticipay, ProprietaDaIgnorare());

						this.AltriDati.State = EstroAF.EntityState.Modified;

						// Copied rows are appended to the existing collections; bank rows are
						// marked Modified while notes, addresses, references and profiling rows
						// are marked Added. Price list and history rows are not copied from this
						// source type.
						foreach (var r in aViewSource.RigheBanche)
						{
							var r2 = this.RigheBanche.CreateRow();
							this.RigheBanche.Add(r2);
							EstroAF.EntityMapper.Copy(r, r2);
							r2.State = EstroAF.EntityState.Modified;
						}

						foreach (var r in aViewSource.RigheNote)
						{
							var r2 = this.RigheNote.CreateRow();
							this.RigheNote.Add(r2);
							EstroAF.EntityMapper.Copy(r, r2);
							r2.State = EstroAF.EntityState.Added;
						}

						foreach (var r in aViewSource.RigheIndirizzi)
						{
							var r2 = this.RigheIndirizzi.CreateRow();
							this.RigheIndirizzi.Add(r2);
							EstroAF.EntityMapper.Copy(r, r2);
							r2.State = EstroAF.EntityState.Added;
						}

						foreach (var r in aViewSource.RigheRiferimenti)
						{
							var r2 = this.RigheRiferimenti.CreateRow();
							this.RigheRiferimenti.Add(r2);
							EstroAF.EntityMapper.Copy(r, r2);
							r2.State = EstroAF.EntityState.Added;
						}

						foreach (var r in aViewSource.RigheProfilazione)
						{
							var r2 = this.RigheProfilazione.CreateRow();
							this.RigheProfilazione.Add(r2);
							EstroAF.EntityMapper.Copy(r, r2);
							r2.State = EstroAF.EntityState.Added;
						}

					}

					break;
				case TipoAnagrafica.Lead:

					AnagraficaLeadsEntity aLeadSource = anagraficaSelezionata as AnagraficaLeadsEntity;

					if (aLeadSource != null)
					{
						// For leads the record key and negotiation state are never copied, so the
						// target keeps its own IdAnagrafica.
						List<String> proprietaIgnorate = new List<string>();
						proprietaIgnorate.Add("IdAnagrafica");
						proprietaIgnorate.Add("StatoTrattativa");

						// A blank lead account is skipped so it cannot overwrite an account
						// already on the target; a filled one is copied.
						if (String.IsNullOrWhiteSpace(aLeadSource.AltriDati.Conto))
						{
							proprietaIgnorate.Add("Conto");
						}
						EstroAF.EntityMapper.Copy(aLeadSource.AltriDati, this.AltriDati, proprietaIgnorate);
						EstroAF.EntityMapper.Copy(aLeadSource.DatiAnticipay, this.DatiAnticipay, proprietaIgnorate);

						// After the copy the extra-data objects are re-keyed to this record's
						// IdAnagrafica.
						this.AltriDati.IdAnagrafica = this.IdAnagrafica;
						this.DatiAnticipay.IdAnagrafica = this.IdAnagrafica;

						ImpostaConversioneInCliente();

						this.AltriDati.State = EstroAF.EntityState.Modified;
						this.DatiAnticipay.State = EstroAF.EntityState.Modified;
						
						// From here only IdAnagrafica, plus Conto when it was added above, is
						// skipped for rows, so StatoTrattativa values on rows are copied.
						proprietaIgnorate.Remove("StatoTrattativa");

						foreach (var r in aLeadSource.RigheRiferimenti)
						{
							var r2 = this.RigheRiferimenti.CreateRow();
							this.RigheRiferimenti.Add(r2);
							EstroAF.EntityMapper.Copy(r, r2, proprietaIgnorate);
							// Each copied row is re-keyed to this record and marked Modified,
							// unlike the Added state used for customer and supplier rows.
							r2.IdAnagrafica = this.IdAnagrafica;
							r2.State = EstroAF.EntityState.Modified;
						}

						foreach (var r in aLeadSource.RigheProfilazione)
						{
							var r2 = this.RigheProfilazione.CreateRow();
							this.RigheProfilazione.Add(r2);
							EstroAF.EntityMapper.Copy(r, r2, proprietaIgnorate);
							r2.IdAnagrafica = this.IdAnagrafica;
							r2.State = EstroAF.EntityState.Modified;
						}

						foreach (var r in aLeadSource.RigheListini)
						{
							var r2 = this.RigheListini.CreateRow();
							this.RigheListini.Add(r2);
							EstroAF.EntityMapper.Copy(r, r2, proprietaIgnorate);
							r2.IdAnagrafica = this.IdAnagrafica;
							// Price list rows are re-tagged as customer rows, as the lead becomes
							// a customer.
							r2.TipoAnagrafica = TipoAnagrafica.Cliente;
							r2.State = EstroAF.EntityState.Modified;
						}

						// Assigns the lead's collection object itself, so both records share the
						// same mail rows instead of copies.
						this.RigheInvioMail = aLeadSource.RigheInvioMail;
					}

					break;
				case TipoAnagrafica.Agente:
					AnagraficaAgentiEntity aAgentiSource = anagraficaSelezionata as AnagraficaAgentiEntity;

					if (aAgentiSource != null)
					{
						// Agents and carriers copy only AltriDati, with no ignore list, so every
						// matching property is overwritten.
						EstroAF.EntityMapper.Copy(aAgentiSource.AltriDati, this.AltriDati);
						this.AltriDati.State = EstroAF.EntityState.Modified;
					}

					break;

				case TipoAnagrafica.Vettore:
					AnagraficaVettoriEntity aVettoreSource = anagraficaSelezionata as AnagraficaVettoriEntity;

					if (aVettoreSource != null)
					{
						EstroAF.EntityMapper.Copy(aVettoreSource.AltriDati, this.AltriDati);
						this.AltriDati.State = EstroAF.EntityState.Modified;
					}

					break;
			}
		}

		/// <summary>
		/// Builds the IBAN from the row's country code, check digits, CIN, ABI, CAB and account
		/// number via UtilityGestionale.
		/// </summary>
		public string CreaCodiceIban(RigaBanche riga)
		{
			return UtilityGestionale.CreaCodiceIban(riga.CheckDigitIBAN, riga.CodiceCIN, riga.Abi, riga.Cab, riga.NumeroCc, riga.CodicePaeseIBAN);
		}

		/// <summary>
		/// When more than one bank is flagged default, clears the flag on every row whose IdBanca
		/// differs from the current row's; rows sharing that IdBanca keep theirs. With at most one
		/// default nothing changes.
		/// </summary>
		public void SistemaBancaDefaultDuplicata(RigaBanche rigaCorrente)
		{
			if (this.RigheBanche.Where(a => a.BancaDefault).Count() > 1)
			{
				this.RigheBanche.Where(a => a.IdBanca != rigaCorrente.IdBanca).ToList().ForEach(a => a.BancaDefault = false);
			}
		}

		/// <summary>
		/// Replaces the pending snapshot with the record's current name, address and tax data,
		/// stamped with the application date and the given row id, for the history rows written on
		/// save.
		/// </summary>
		public void ImpostaDatiDaStoricizzare(Int32 idRiga)
		{
			this.DatiDaStoricizzare = new DatiDaStoricizzare(this.IdAnagrafica, idRiga, UserContext.Current.DataApplicazione, this.RagioneSociale, this.RagioneSociale2, this.Indirizzo, this.Citta, this.Cap, this.Provincia, this.Nazione, this.PartitaIva, this.CodiceFiscale);
		}

		#endregion
	}
}
