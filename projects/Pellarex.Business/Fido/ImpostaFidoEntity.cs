namespace Pellarex.Fido
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Common;

    /// <summary>
    /// Entità per effettuare l'aggiornamento del fido dei clienti per impostare i limiti di vendita con la relativa
    /// logica di controllo del superamento. Le regole di controllo possono differire in base alla categoria clienti
    /// selezionata. Vedi campo <see cref="Categoria"/> per tutte le informazioni associate.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Questa entità è di tipo <see cref="AbstractActionViewEntity"/>.
    /// </para>
    /// </remarks>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImpostaFidoEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Selezione della gestione da fare, al momento non viene impostato da nessuna parte.
        /// </summary>
        private int mSelezione;

        /// <summary>
        /// Chiave interna chiave del cliente o del potenziale cliente.
        /// </summary>
        private int mIdAnagrafica;

        /// <summary>
        /// Categoria per subdistinguere gli assoggettamenti dei clienti, alcune categorie possono avere regole standard
        /// differenti.
        /// </summary>
        private string mCategoria;

        /// <summary>
        /// Abilita gestione dei limiti con date di validità.
        /// </summary>
        private bool mAbilitaGestioneDateValidita;

        /// <summary>
        /// Importo massimo per il Fido.
        /// </summary>
        private decimal mFidoMassimo;

        /// <summary>
        /// Importo massimo per l'ordine.
        /// </summary>
        private decimal mImportoMassimoOrdine;

        /// <summary>
        /// Importo massimo per le fatture.
        /// </summary>
        private decimal mImportoMassimoFattura;

        /// <summary>
        /// La segnalazione di superamento del limite comporta il blocco delle fatture/DDT/Ordini 
        /// secondo definizione del percorso.
        /// </summary>
        private bool mBloccante;

        /// <summary>
        /// Flag di aggiornamento dei dati dello scoperto rate 
        /// </summary>       
        private bool mScopertoRate;

        /// <summary>
        /// Flag di aggiornamento dei dati degli effetti scaduti
        /// </summary>
        private bool mEffettiScaduti;

        /// <summary>
        /// Flag di aggiornamento degli effetti accettare
        /// </summary>
        private bool mEffettiAccettare;

        /// <summary>
        ///  Flag di aggiornamento degli effetti da emettere
        /// </summary>
        private bool mEffettiEmettere;

        /// <summary>
        /// Flag di aggiornamento fatture da registrare
        /// </summary>
        private bool mFatture;

        /// <summary>
        /// Flag di aggiornamento DDT da fatturare
        /// </summary>        
        private bool mDDT;

        /// <summary>
        /// Flag di aggiornamento DDT da fatturare
        /// </summary>        
        private bool mDDTSegueFattura;

        /// <summary>
        /// Flag di aggiornamento degli ordini di vendita
        /// </summary>        
        private bool mOrdini;

        /// <summary>
        /// Flag di aggiornamento degli ordini di vendita
        /// </summary>        
        private bool mOrdiniSegueFattura;

        /// <summary>
        /// Flag di aggiornamento degli effetti a rischio
        /// </summary>        
        private bool mEffettiRischio;

        /// <summary>
        /// Lista dei clienti su cui effettuare la gestione del fido
        /// </summary>        
        private AbstractPagedData mClientiFido;

        /// <summary>
        /// Gets or sets the Selezione value.
        /// Selezione della gestione da fare, al momento non viene impostato da nessuna parte.
        /// </summary>
        [DataMember]    
        [DataParameter(Group = "Refresh", Name = "Selezione")]  
        public int Selezione
        {
            // Bound as parameter "Selezione" in the Refresh group; the Refresh group carries
            // Selezione, IdAnagrafica and Categoria, while the limits and flags are in the Save
            // group.
            get
            {
                return mSelezione;
            }

            set
            {
                // Events fire only on a real change; assigning the value already held is silent,
                // so handlers never see no-op updates.
                if (this.mSelezione != value)
                {
                    // Changing is raised before the store so handlers can still read the old
                    // value, Changed after it with the new one. The string must match the property
                    // name exactly, because listeners identify the property by it.
                    this.RaiseNotifyPropertyChanging("Selezione");
                    this.mSelezione = value;
                    this.RaiseNotifyPropertyChanged("Selezione");
                }
            }
        }

        /// <summary>
        /// Gets or sets the IdAnagrafica value.
        /// Chiave interna chiave del cliente o del potenziale cliente.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "IdAnagrafica")]   
        public int IdAnagrafica
        {
            // Bound as parameter "IdAnagrafica" in the Refresh group.
            get
            {
                return mIdAnagrafica;
            }

            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Categoria value.
        /// Categoria per subdistinguere gli assoggettamenti dei clienti, alcune categorie possono avere regole standard
        /// differenti.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Categoria")]
        [StringLen(10)]
        public string Categoria
        {
            // StringLen(10) declares a maximum of 10 characters; the setter itself does not check
            // length and stores any value, null included.
            get
            {
                return mCategoria;
            }

            set
            {
                // String != compares content, so the same text in a different string instance
                // raises no event.
                if (this.mCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("Categoria");
                    this.mCategoria = value;
                    this.RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        /// <summary>
        /// Abilita gestione dei limiti con date di validità.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita
        {
            // No DataParameter attribute, so this value is in neither the Refresh nor the Save
            // parameter group; it only travels as a data member.
            get
            {
                return mAbilitaGestioneDateValidita;
            }

            set
            {
                if (this.mAbilitaGestioneDateValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    this.mAbilitaGestioneDateValidita = value;
                    this.RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }


        /// <summary>
        /// Gets or sets the FidoMassimo value.
        /// Importo massimo per il Fido.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "MaxFido")]
        public decimal FidoMassimo
        {
            // Exposed in the Save group as "MaxFido", the same name RigaFidoEntity uses as column
            // name; keep the two in step when renaming either.
            get
            {
                return mFidoMassimo;
            }

            set
            {
                // Decimal comparison ignores scale: 1000m and 1000.00m are equal, so such an
                // assignment raises no event and the field keeps its old scale.
                if (this.mFidoMassimo != value)
                {
                    this.RaiseNotifyPropertyChanging("FidoMassimo");
                    this.mFidoMassimo = value;
                    this.RaiseNotifyPropertyChanged("FidoMassimo");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ImportoMassimoOrdine value.
        /// Importo massimo per l'ordine.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "MaxImportoOrdine")]
        public decimal ImportoMassimoOrdine
        {
            // Save parameter "MaxImportoOrdine", matching the column of the same name in
            // RigaFidoEntity.
            get
            {
                return mImportoMassimoOrdine;
            }

            set
            {
                if (this.mImportoMassimoOrdine != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoMassimoOrdine");
                    this.mImportoMassimoOrdine = value;
                    this.RaiseNotifyPropertyChanged("ImportoMassimoOrdine");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ImportoMassimoFattura value.
        /// Importo massimo per le fatture.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "MaxImportoFattura")]
        public decimal ImportoMassimoFattura
        {
            // Save parameter "MaxImportoFattura", matching the column of the same name in
            // RigaFidoEntity.
            get
            {
                return mImportoMassimoFattura;
            }

            set
            {
                if (this.mImportoMassimoFattura != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoMassimoFattura");
                    this.mImportoMassimoFattura = value;
                    this.RaiseNotifyPropertyChanged("ImportoMassimoFattura");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Bloccante value.
        /// La segnalazione di superamento del limite comporta il blocco delle fatture/DDT/Ordini 
        /// secondo definizione del percorso. 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "FidoBloccante")]
        public bool Bloccante
        {
            // Save parameter "FidoBloccante". This entity only holds the flag; nothing here blocks
            // documents.
            get
            {
                return mBloccante;
            }

            set
            {
                if (this.mBloccante != value)
                {
                    this.RaiseNotifyPropertyChanging("Bloccante");
                    this.mBloccante = value;
                    this.RaiseNotifyPropertyChanged("Bloccante");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ScopertoRate value.
        /// Flag di aggiornamento dei dati dello scoperto rate 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "SiScopertoRate")]
        public bool ScopertoRate
        {
            // Save parameter "SiScopertoRate"; the inclusion flags below all follow the same
            // "Si..." naming.
            get
            {
                return mScopertoRate;
            }

            set
            {
                if (this.mScopertoRate != value)
                {
                    this.RaiseNotifyPropertyChanging("ScopertoRate");
                    this.mScopertoRate = value;
                    this.RaiseNotifyPropertyChanged("ScopertoRate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the EffettiScaduti value.
        /// Flag aggiornamento degli effetti scaduti
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "SiEffettiScaduti")]
        public bool EffettiScaduti
        {
            get
            {
                return mEffettiScaduti;
            }

            set
            {
                if (this.mEffettiScaduti != value)
                {
                    this.RaiseNotifyPropertyChanging("EffettiScaduti");
                    this.mEffettiScaduti = value;
                    this.RaiseNotifyPropertyChanged("EffettiScaduti");
                }
            }
        }

        /// <summary>
        /// Gets or sets the EffettiEmessi value.
        /// Flag di aggiornamento effetti emessi
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "SiEffettiEmessi")]
        public bool EffettiEmessi
        {
            // Backed by mEffettiAccettare, whose field comment speaks of effetti da accettare;
            // property, Save parameter "SiEffettiEmessi" and event all use the name EffettiEmessi.
            get
            {
                return mEffettiAccettare;
            }

            set
            {
                if (this.mEffettiAccettare != value)
                {
                    this.RaiseNotifyPropertyChanging("EffettiEmessi");
                    this.mEffettiAccettare = value;
                    this.RaiseNotifyPropertyChanged("EffettiEmessi");
                }
            }
        }

        /// <summary>
        /// Gets or sets the EffettiEmettere value.
        /// Flag aggiornamento degli effetti da emettere
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "SiEffettiDaEmettere")]
        public bool EffettiEmettere
        {
            get
            {
                return mEffettiEmettere;
            }

            set
            {
                if (this.mEffettiEmettere != value)
                {
                    this.RaiseNotifyPropertyChanging("EffettiEmettere");
                    this.mEffettiEmettere = value;
                    this.RaiseNotifyPropertyChanged("EffettiEmettere");
                }
            }
        }

        /// <summary>Gets or sets the FattureDaRegistrare value.
        /// Flag aggiornamento fatture da registrare
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "SiFattureDaRegistrare")]
        public bool FattureDaRegistrare
        {
            // Backed by mFatture; Save parameter "SiFattureDaRegistrare".
            get
            {
                return mFatture;
            }

            set
            {
                if (this.mFatture != value)
                {
                    this.RaiseNotifyPropertyChanging("FattureDaRegistrare");
                    this.mFatture = value;
                    this.RaiseNotifyPropertyChanged("FattureDaRegistrare");
                }
            }
        }

        /// <summary>Gets or sets the DDTDaFatturare value.
        /// Flag aggiornamento DDT da fatturare
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "SiDdtDaFatturare")]
        public bool DDTDaFatturare
        {
            // Backed by mDDT; Save parameter "SiDdtDaFatturare".
            get
            {
                return mDDT;
            }

            set
            {
                if (this.mDDT != value)
                {
                    this.RaiseNotifyPropertyChanging("DDTDaFatturare");
                    this.mDDT = value;
                    this.RaiseNotifyPropertyChanged("DDTDaFatturare");
                }
            }
        }

        /// <summary>Gets or sets the DDTSegueFattura value.
        /// Flag aggiornamento DDT da fatturare
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "SIDTTSoloSegueFattura")]
        public bool DDTSegueFattura
        {
            // The parameter name "SIDTTSoloSegueFattura" is used exactly as written, case
            // included, and matches the RigaFidoEntity column; a different spelling would bind to
            // another name.
            get
            {
                return mDDTSegueFattura;
            }

            set
            {
                if (this.mDDTSegueFattura != value)
                {
                    this.RaiseNotifyPropertyChanging("DDTSegueFattura");
                    this.mDDTSegueFattura = value;
                    this.RaiseNotifyPropertyChanged("DDTSegueFattura");
                }
            }
        }

        /// <summary>Gets or sets the OrdiniDaEvadere value.
        /// Flag aggiornamento degli ordini da evadere
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "SiOrdiniDaEvadere")]
        public bool OrdiniDaEvadere
        {
            // Backed by mOrdini; Save parameter "SiOrdiniDaEvadere".
            get
            {
                return mOrdini;
            }

            set
            {
                if (this.mOrdini != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdiniDaEvadere");
                    this.mOrdini = value;
                    this.RaiseNotifyPropertyChanged("OrdiniDaEvadere");
                }
            }
        }

        /// <summary>Gets or sets the OrdiniSegueFattura value.
        /// Flag aggiornamento degli ordini da evadere
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "SiOrdiniSoloSegueFattura")]
        public bool OrdiniSegueFattura
        {
            // Save parameter "SiOrdiniSoloSegueFattura". SetParametriAziendaFido does not assign
            // this flag, and RigaFidoEntity has no matching column.
            get
            {
                return mOrdiniSegueFattura;
            }

            set
            {
                if (this.mOrdiniSegueFattura != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdiniSegueFattura");
                    this.mOrdiniSegueFattura = value;
                    this.RaiseNotifyPropertyChanged("OrdiniSegueFattura");
                }
            }
        }

        /// <summary>Gets or sets the EffettiIncassatiARischio value.
        /// Flag aggiornamento degli effetti a rischio
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Save", Name = "SiEffettiIncassatiARischio")]
        public bool EffettiIncassatiARischio
        {
            // Backed by mEffettiRischio; Save parameter "SiEffettiIncassatiARischio".
            get
            {
                return mEffettiRischio;
            }

            set
            {
                if (this.mEffettiRischio != value)
                {
                    this.RaiseNotifyPropertyChanging("EffettiIncassatiARischio");
                    this.mEffettiRischio = value;
                    this.RaiseNotifyPropertyChanged("EffettiIncassatiARischio");
                }
            }
        }

        /// <summary>Gets or sets the ClientiFido value.
        /// Lista dei clienti su cui effettuare la gestione del fido
        /// </summary>
        [DataMember]
        public AbstractPagedData ClientiFido
        {
            // No DataParameter attribute; the customer list is serialized as a data member only.
            get
            {
                return mClientiFido;
            }

            set
            {
                // Unless AbstractPagedData overloads !=, this compares references: a new instance
                // raises events even with the same rows, and changes made inside the instance
                // already held raise none here.
                if (this.mClientiFido != value)
                {
                    this.RaiseNotifyPropertyChanging("ClientiFido");
                    this.mClientiFido = value;
                    this.RaiseNotifyPropertyChanged("ClientiFido");
                }
            }
        }

        /// <summary>Imposto delle variabili con i dati scelti dai parametri aziendali.
        /// </summary>
        /// <param name="parametriFido">Parametri Aziendali relativi al tipo percorso</param>
        public void SetParametriAziendaFido(ParametriAziendaFido parametriFido)
        {
            // A null parametriFido throws NullReferenceException at this first read, before any
            // property has changed. Each assignment goes through the property setter, so listeners
            // receive changing/changed events only for values that actually differ from the
            // current ones.
            this.FidoMassimo = parametriFido.ImportoMassimoFido;
            this.ImportoMassimoOrdine = parametriFido.ImportoMassimoOrdini;
            this.ImportoMassimoFattura = parametriFido.ImportoMassimoFatture;
            this.Bloccante = parametriFido.Bloccante;
            this.ScopertoRate = parametriFido.IncludiScopertoRate;
            this.EffettiScaduti = parametriFido.IncludiEffettiScaduti;
            // EffettiEmessi stores into the field mEffettiAccettare, so this company parameter
            // decides what that field holds.
            this.EffettiEmessi = parametriFido.IncludiEffettiEmessi;
            this.EffettiEmettere = parametriFido.IncludiEffettiDaEmettere;
            this.FattureDaRegistrare = parametriFido.IncludiFattureDaRegistrare;
            this.DDTDaFatturare = parametriFido.IncludiDDTDaFatturare;
            this.DDTSegueFattura = parametriFido.IncludiDDTSoloSegueFattura;
            this.OrdiniDaEvadere = parametriFido.IncludiOrdiniDaEvadere;
            this.EffettiIncassatiARischio = parametriFido.IncludiEffettiIncassatiARischio;
            // Selezione, IdAnagrafica, Categoria, ClientiFido and OrdiniSegueFattura are not
            // assigned here and keep whatever values they already had.
            this.AbilitaGestioneDateValidita = parametriFido.AbilitaGestioneDateValidita;
        }

        /// <summary>Costruisce la lista degli errori per la nuova entità.
        /// </summary>
        /// <param name="messageList">Lista messaggi contenente l'esito del controllo.</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base class fills messageList with its own checks; this override adds no rule on
            // the limits or on the flags, so any entity-specific check belongs after this call,
            // leaving the base messages first.
            base.OnIsValid(messageList);
        }
    }
}
