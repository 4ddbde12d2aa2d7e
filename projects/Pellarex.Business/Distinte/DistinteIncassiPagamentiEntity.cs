/*
 * An abstract distinta entity for incassi and pagamenti. It adds exchange-rate fixing, a
 * cash-account alternative to the bank, totals in document and base currency, authorization state
 * and prima nota data to the base distinta entity. Each column-mapped property raises changing and
 * changed notifications only when the new value differs from the stored one. OnIsValid adds the
 * header checks that apply while the entity is being added or modified. SetCambio stores the rate
 * that the two-argument RicalcolaValoriPercipienti overload uses, so it must run before that
 * overload, which dereferences the stored rate.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
	/// <summary>
	/// Declares the nested ImpostazioniContabili type to the data contract serializer, so it can be
	/// resolved when it appears where the base type is expected.
	/// </summary>
	[KnownType(typeof(DistinteIncassiPagamentiEffettiEntity.ImpostazioniContabili))]
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public abstract class DistinteIncassiPagamentiEntity : DistinteIncassiPagamentiEffettiEntity
	{
		bool mConsideraProvvisorie;
		decimal mFixing;
		bool mUsaContoCassa;
		string mContoCassa;
		bool mFixingManuale;
		System.DateTime mDataFixing;
		Enum.TipoStatoDistinteIncassiPagamenti mStatoDistinta;
		decimal mRate;
		decimal mRateVB;
		decimal mTotale;
		decimal mTotaleVB;
		decimal mArrotondamentoValutaBase;
		decimal mDifferenzaCambioValutaBase;
		string mClasseAutorizzazione;
		Enum.StatoAutorizzazioneScadenze mStatoAutorizzazione;
		bool mPrimaNotaProvvisoria;
		MessageList mMessaggioNumerazioneNonDefinita;
		AbstractPagedData mRighePrimeNoteContabilizzate;

		#region Constructor

		public DistinteIncassiPagamentiEntity()
		{
		}

		#endregion

		#region Properties

		[DataMember]
		[Column(Name = "ConsideraProvvisorie")]
		public bool ConsideraProvvisorie
		{
			get => mConsideraProvvisorie;
			set
			{
				// The equality guard means assigning the current value again raises no
				// notification, so listeners see only real changes.
				if (mConsideraProvvisorie != value)
				{
					RaiseNotifyPropertyChanging("ConsideraProvvisorie");
					mConsideraProvvisorie = value;
					RaiseNotifyPropertyChanged("ConsideraProvvisorie");
				}
			}
		}

		[DataMember]
		[Column(Name = "Fixing")]
		public decimal Fixing
		{
			get => mFixing;
			set
			{
				if (mFixing != value)
				{
					RaiseNotifyPropertyChanging("Fixing");
					mFixing = value;
					RaiseNotifyPropertyChanged("Fixing");
				}
			}
		}

		[DataMember]
		[Column(Name = "UsaContoCassa")]
		public bool UsaContoCassa
		{
			get => mUsaContoCassa;
			set
			{
				if (mUsaContoCassa != value)
				{
					RaiseNotifyPropertyChanging("UsaContoCassa");
					mUsaContoCassa = value;
					RaiseNotifyPropertyChanged("UsaContoCassa");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodContoCassa")]
		public string ContoCassa
		{
			get => mContoCassa;
			set
			{
				// String inequality compares by value, so assigning an equal string held in a
				// different instance raises nothing.
				if (mContoCassa != value)
				{
					RaiseNotifyPropertyChanging("ContoCassa");
					mContoCassa = value;
					RaiseNotifyPropertyChanged("ContoCassa");
				}
			}
		}

		[DataMember]
		[Column(Name = "FixingManuale")]
		public bool FixingManuale
		{
			get => mFixingManuale;
			set
			{
				if (mFixingManuale != value)
				{
					RaiseNotifyPropertyChanging("FixingManuale");
					mFixingManuale = value;
					RaiseNotifyPropertyChanged("FixingManuale");
				}
			}
		}

		[DataMember]
		[Column(Name = "DataFixing")]
		public System.DateTime DataFixing
		{
			get => mDataFixing;
			set
			{
				if (mDataFixing != value)
				{
					RaiseNotifyPropertyChanging("DataFixing");
					mDataFixing = value;
					RaiseNotifyPropertyChanged("DataFixing");
				}
			}
		}

		[DataMember]
		[Column(Name = "StatoDistinta")]
		public Enum.TipoStatoDistinteIncassiPagamenti StatoDistinta
		{
			get => mStatoDistinta;
			set
			{
				if (mStatoDistinta != value)
				{
					RaiseNotifyPropertyChanging("StatoDistinta");
					mStatoDistinta = value;
					RaiseNotifyPropertyChanged("StatoDistinta");
				}
			}
		}

		[DataMember]
		[Column(Name = "Rate")]
		public decimal Rate
		{
			get => mRate;
			set
			{
				if (mRate != value)
				{
					RaiseNotifyPropertyChanging("Rate");
					mRate = value;
					RaiseNotifyPropertyChanged("Rate");
				}
			}
		}

		[DataMember]
		[Column(Name = "RateVB")]
		public decimal RateVB
		{
			get => mRateVB;
			set
			{
				if (mRateVB != value)
				{
					RaiseNotifyPropertyChanging("RateVB");
					mRateVB = value;
					RaiseNotifyPropertyChanged("RateVB");
				}
			}
		}

		[DataMember]
		[Column(Name = "Totale")]
		public decimal Totale
		{
			get => mTotale;
			set
			{
				if (mTotale != value)
				{
					RaiseNotifyPropertyChanging("Totale");
					mTotale = value;
					RaiseNotifyPropertyChanged("Totale");
				}
			}
		}

		[DataMember]
		[Column(Name = "TotaleVB")]
		public decimal TotaleVB
		{
			get => mTotaleVB;
			set
			{
				if (mTotaleVB != value)
				{
					RaiseNotifyPropertyChanging("TotaleVB");
					mTotaleVB = value;
					RaiseNotifyPropertyChanged("TotaleVB");
				}
			}
		}

		[DataMember]
		[Column(Name = "ArrotondamentoVB")]
		public decimal ArrotondamentoValutaBase
		{
			get => mArrotondamentoValutaBase;
			set
			{
				if (mArrotondamentoValutaBase != value)
				{
					RaiseNotifyPropertyChanging("ArrotondamentoValutaBase");
					mArrotondamentoValutaBase = value;
					RaiseNotifyPropertyChanged("ArrotondamentoValutaBase");
				}
			}
		}

		[DataMember]
		[Column(Name = "DifferenzaCambioVB")]
		public decimal DifferenzaCambioValutaBase
		{
			get => mDifferenzaCambioValutaBase;
			set
			{
				if (mDifferenzaCambioValutaBase != value)
				{
					RaiseNotifyPropertyChanging("DifferenzaCambioValutaBase");
					mDifferenzaCambioValutaBase = value;
					RaiseNotifyPropertyChanged("DifferenzaCambioValutaBase");
				}
			}
		}

		[DataMember]
		[Column(Name = "ClasseAutorizzazione")]
		public string ClasseAutorizzazione
		{
			get => mClasseAutorizzazione;
			set
			{
				if (mClasseAutorizzazione != value)
				{
					RaiseNotifyPropertyChanging("ClasseAutorizzazione");
					mClasseAutorizzazione = value;
					RaiseNotifyPropertyChanged("ClasseAutorizzazione");
				}
			}
		}

		[DataMember]
		[Column(Name = "StatoAutorizzazione")]
		public Enum.StatoAutorizzazioneScadenze StatoAutorizzazione
		{
			get => mStatoAutorizzazione;
			set
			{
				if (mStatoAutorizzazione != value)
				{
					RaiseNotifyPropertyChanging("StatoAutorizzazione");
					mStatoAutorizzazione = value;
					RaiseNotifyPropertyChanged("StatoAutorizzazione");
				}
			}
		}

		/// <summary>
		/// These auto-properties hold flags about the distinta's currency, but they raise no
		/// notifications. Bindings will not see changes made to them after loading.
		/// </summary>
		[DataMember]
		public bool DivisaSuRighe { get; set; }

		[DataMember]
		public bool DistintaInDivisa { get; set; }

		[DataMember]
		public bool DistintaDiviseDiverse { get; set; }

		/// <summary>
		/// The getter always returns Dettagliata, and the setter discards what it receives. The
		/// empty setter lets DataContractSerializer write the member during deserialization without
		/// changing the result.
		/// </summary>
		[DataMember]
		public Enum.TipoStampaSinteticaDettagliata TipoStampa
		{
			get => Enum.TipoStampaSinteticaDettagliata.Dettagliata;
			protected set { }
		}

		/// <summary>
		/// This can be assigned only from this class or a subclass. In the code here that happens
		/// in SetCambio. RicalcolaValoriPercipienti without an explicit rate reads it.
		/// </summary>
		[DataMember]
		public Cambio CambioDistintaEDI { get; protected set; }

		[DataMember]
		public bool AbilitaAutorizzazioneDistintaPagamenti { get; set; }

		#endregion

		#region PrimaNotaDeclarations

		[DataMember]
		[Column(Name = "Provvisoria")]
		public bool PrimaNotaProvvisoria
		{
			get => mPrimaNotaProvvisoria;
			set
			{
				if (mPrimaNotaProvvisoria != value)
				{
					// The notifications use the column name "Provvisoria", not the property name,
					// so listeners must subscribe to that name.
					RaiseNotifyPropertyChanging("Provvisoria");
					mPrimaNotaProvvisoria = value;
					RaiseNotifyPropertyChanged("Provvisoria");
				}
			}
		}

		/// <summary>
		/// This is a plain pass-through with no change notification.
		/// </summary>
		[DataMember]
		public MessageList MessaggioNumerazioneNonDefinita
		{
			get => mMessaggioNumerazioneNonDefinita;
			set => mMessaggioNumerazioneNonDefinita = value;
		}

		[DataMember]
		public AbstractPagedData RighePrimeNoteContabilizzate
		{
			get => mRighePrimeNoteContabilizzate;
			set
			{
				// The casts to object force a reference comparison. A different list instance with
				// identical content still counts as a change and raises both notifications.
				if ((object)mRighePrimeNoteContabilizzate != (object)value)
				{
					RaiseNotifyPropertyChanging("RighePrimeNoteContabilizzate");
					mRighePrimeNoteContabilizzate = value;
					RaiseNotifyPropertyChanged("RighePrimeNoteContabilizzate");
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Base validation runs first, so its messages come before these. The header checks below
		/// apply only to added or modified entities; unchanged or deleted ones get the base
		/// messages only.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);

			if (EntityState == CardEntityState.Added || EntityState == CardEntityState.Modified)
			{
				if (DBHelper.IsNullDate(DataDistinta))
				{
					messageList.Add(new MessageItem("Indicare la data distinta", -1, "DataDistinta", MessageType.Error));
				}

				// A bank code of 0 is an error only when the cash account is not used. For
				// example, with UsaContoCassa true and ContoCassa "  ", only the conto cassa error
				// below is added, not the bank error.
				if (BancaDitta == 0 && !UsaContoCassa)
				{
					messageList.Add(new MessageItem("Indicare la banca", -1, "BancaDitta", MessageType.Error));
				}

				if (UsaContoCassa && string.IsNullOrWhiteSpace(ContoCassa))
				{
					messageList.Add(new MessageItem("Indicare il conto cassa", -1, "ContoCassa", MessageType.Error));
				}

				// An empty field name is passed because the currency is not edited in a single
				// field; the message points to the toolbar action instead.
				if (string.IsNullOrWhiteSpace(Divisa))
				{
					messageList.Add(new MessageItem("Indicare la divisa usando il pulsante 'Imposta dati divisa' nella toolbar della maschera", -1, "", MessageType.Error));
				}

				// This rejects a distinta whose master collection of maturity lines holds no rows.
				if (RigheScadenzeMS.Master.IsEmpty)
				{
					messageList.Add(new MessageItem("Non è possibile confermare una distinta vuota. Utilizzare il pulsante 'Importa scadenze in distinta' nella toolbar della maschera per aggiungere nuove scadenze", -1, "", MessageType.Error));
				}
			}
		}

		/// <summary>
		/// The rate object is stored before Fixing is copied from it. The Fixing setter then raises
		/// notifications only if the rate's Fixing differs from the current value.
		/// </summary>
		public void SetCambio(Cambio cambio)
		{
			CambioDistintaEDI = cambio;
			Fixing = cambio.Fixing;
		}

		/// <summary>
		/// This uses the rate stored by SetCambio, which must have been set first.
		/// </summary>
		public void RicalcolaValoriPercipienti(RigaScadenzaDistinteDettagliata riga, decimal oldImportoChiusura)
		{
			RicalcolaValoriPercipienti(riga, oldImportoChiusura, CambioDistintaEDI);
		}

		/// <summary>
		/// Every withholding and contribution amount on the line is rescaled by the ratio between
		/// the line's current ImportoChiusura and the old one. The caller must therefore update
		/// ImportoChiusura before calling and pass the previous value.
		/// </summary>
		public void RicalcolaValoriPercipienti(RigaScadenzaDistinteDettagliata riga, decimal oldImportoChiusura, Cambio cambio)
		{
			// Example: old 1000 and new 250 give coeff 0.25, so an ImportoIrpef of 200 becomes 50.
			// When the old value is 0, coeff is 0 to avoid a division by zero, and every amount
			// below is set to zero.
			decimal coeff = oldImportoChiusura == 0 ? 0 : riga.ImportoChiusura / oldImportoChiusura;

			// Document-currency amounts are rounded with the document currency and the VB amounts
			// with the base currency, so each pair may round differently.
			riga.ImportoIrpef = cambio.ValutaDocumento.Arrotonda(riga.ImportoIrpef * coeff);
			riga.ImportoIrpefVB = cambio.ValutaBase.Arrotonda(riga.ImportoIrpefVB * coeff);

			riga.ImportoEnasarco = cambio.ValutaDocumento.Arrotonda(riga.ImportoEnasarco * coeff);
			riga.ImportoEnasarcoVB = cambio.ValutaBase.Arrotonda(riga.ImportoEnasarcoVB * coeff);

			riga.EnasarcoPercipienti = cambio.ValutaDocumento.Arrotonda(riga.EnasarcoPercipienti * coeff);
			riga.EnasarcoPercipientiVB = cambio.ValutaBase.Arrotonda(riga.EnasarcoPercipientiVB * coeff);

			riga.EnasarcoAzienda = cambio.ValutaDocumento.Arrotonda(riga.EnasarcoAzienda * coeff);
			riga.EnasarcoAziendaVB = cambio.ValutaBase.Arrotonda(riga.EnasarcoAziendaVB * coeff);

			riga.ImportoInps = cambio.ValutaDocumento.Arrotonda(riga.ImportoInps * coeff);
			riga.ImportoInpsVB = cambio.ValutaBase.Arrotonda(riga.ImportoInpsVB * coeff);

			riga.ImportoInail = cambio.ValutaDocumento.Arrotonda(riga.ImportoInail * coeff);
			riga.ImportoInailVB = cambio.ValutaBase.Arrotonda(riga.ImportoInailVB * coeff);

			riga.ImportoInailAzienda = cambio.ValutaDocumento.Arrotonda(riga.ImportoInailAzienda * coeff);
			riga.ImportoInailAziendaVB = cambio.ValutaBase.Arrotonda(riga.ImportoInailAziendaVB * coeff);

			// The Perc amounts are scaled only in base currency; no document-currency counterpart
			// is recalculated here.
			riga.ImportoInailPercVB = cambio.ValutaBase.Arrotonda(riga.ImportoInailPercVB * coeff);

			riga.ImportoInpsAzienda = cambio.ValutaDocumento.Arrotonda(riga.ImportoInpsAzienda * coeff);
			riga.ImportoInpsAziendaVB = cambio.ValutaBase.Arrotonda(riga.ImportoInpsAziendaVB * coeff);

			riga.ImportoInpsPercVB = cambio.ValutaBase.Arrotonda(riga.ImportoInpsPercVB * coeff);
		}

		#endregion
	}
}
