namespace Pellarex.Fido
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    /// <summary>
    /// L'entità <see cref="RigaFidoEntity"/> rappresenta una riga contenuta nella tabella temporanea dei limiti,
    /// implementa le proprietà relative al fido del cliente per la verifica delle varie regole
    /// </summary>
    public class RigaFidoEntity : AbstractTempTableItem
    {
        /// <summary>
        /// Descrizione ragione sociale del cliente associato alla riga.
        /// </summary>
        private string mRagioneSociale;

        /// <summary>
        /// Attribuzione flag valore fido compilato.
        /// </summary>
        private bool mFidoGestito;

        /// <summary>
        /// Data di ultimo aggiornamento dei valori fido iscritti per questo cliente.
        /// </summary>
        private DateTime mDataUltimoAggiornamento;

        /// <summary>Chiave interna della anagrafica di relazione verticale.
        /// </summary>
        private int mIdAnagrafica;

        /// <summary>
        /// Importo massimo per il Fido.
        /// </summary>
        private Decimal mFidoMassimo;

        /// <summary>
        /// Importo sommatoria valore scoperto in importo.
        /// </summary>
        private Decimal mTotaleImportoScoperto;

        /// <summary>
        /// Importo massimo per l'ordine.
        /// </summary>
        private Decimal mImportoMassimoOrdine;

        /// <summary>
        /// Importo massimo per le fatture.
        /// </summary>
        private Decimal mImportoMassimoFattura;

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
        /// Flag di aggiornamento degli effetti da emettere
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
        /// Flag di aggiornamento degli effetti a rischio
        /// </summary>
        private bool mEffettiRischio;

        /// <summary>
        /// Variabile di stato del fido per la riga da segnalare se tale cliente ha superato il limite fido
        /// </summary>
        private bool mFidoSuperato;

        /// <summary>
        /// Variabile di stato del fido per la riga da segnalare se tale cliente è bloccato
        /// </summary>
        private bool mClienteBloccato;

        /// <summary>
        /// Gets or sets the RagioneSociale value.
        /// Descrizione ragione sociale del cliente associato alla riga.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            // Each Column name maps the property to a column of the temporary limits table; the
            // limit and flag columns use the same names as the DataParameter names in
            // ImpostaFidoEntity.
            get
            {
                return mRagioneSociale;
            }

            set
            {
                // String != compares content, so reassigning equal text raises no event; null and
                // empty are different values and do raise one.
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        /// <summary>
        /// Gets or sets the FidoGestito value.
        /// Attribuzione flag valore fido compilato.
        /// </summary>
        [DataMember]
        [Column(Name = "FidoGestito")]
        public bool FidoGestito
        {
            // Column "FidoGestito"; false by default until a value is assigned.
            get
            {
                return mFidoGestito;
            }

            set
            {
                if (this.mFidoGestito != value)
                {
                    this.RaiseNotifyPropertyChanging("FidoGestito");
                    this.mFidoGestito = value;
                    this.RaiseNotifyPropertyChanged("FidoGestito");
                }
            }
        }

        /// <summary>
        /// Gets or sets the DataUltimoAggiornamento value.
        /// Data di ultimo aggiornamento dei valori fido iscritti per questo cliente.
        /// </summary>
        [DataMember]
        [Column(Name = "DataUltAgg")]
        public DateTime DataUltimoAggiornamento
        {
            // Column "DataUltAgg", a different name from the property. Until assigned, the value
            // is DateTime.MinValue.
            get
            {
                return mDataUltimoAggiornamento;
            }

            set
            {
                // DateTime != compares ticks only and ignores Kind, so assigning the same instant
                // with a different Kind raises no event and keeps the old Kind.
                if (this.mDataUltimoAggiornamento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataUltimoAggiornamento");
                    this.mDataUltimoAggiornamento = value;
                    this.RaiseNotifyPropertyChanged("DataUltimoAggiornamento");
                }
            }
        }

        /// <summary>
        /// Gets or sets the IdAnagrafica value.
        /// Chiave interna della anagrafica di relazione verticale.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            // Column "IdAnagrafica"; 0 by default until assigned.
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
        /// Gets or sets the FidoMassimo value.
        /// Importo massimo per il Fido.
        /// </summary>
        [DataMember]
        [Column(Name = "MaxFido")]
        public Decimal FidoMassimo
        {
            // Column "MaxFido". This row stores the limit; no comparison with
            // TotaleImportoScoperto is made in this class.
            get
            {
                return mFidoMassimo;
            }

            set
            {
                if (this.mFidoMassimo != value)
                {
                    this.RaiseNotifyPropertyChanging("FidoMassimo");
                    this.mFidoMassimo = value;
                    this.RaiseNotifyPropertyChanged("FidoMassimo");
                }
            }
        }

        /// <summary>
        /// Gets or sets the TotaleImportoScoperto value.
        /// Importo sommatoria valore scoperto in importo.
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleImportoScoperto")]
        public Decimal TotaleImportoScoperto
        {
            // Stores the uncovered total as given; nothing here sums the included exposures or
            // reacts when the flags change.
            get
            {
                return mTotaleImportoScoperto;
            }

            set
            {
                // Decimal equality ignores scale: 250.5m and 250.50m count as the same value, so
                // no event is raised.
                if (this.mTotaleImportoScoperto != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleImportoScoperto");
                    this.mTotaleImportoScoperto = value;
                    this.RaiseNotifyPropertyChanged("TotaleImportoScoperto");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ImportoMassimoOrdine value.
        /// Importo massimo per l'ordine.
        /// </summary>
        [DataMember]
        [Column(Name="MaxImportoOrdine")]
        public Decimal ImportoMassimoOrdine
        {
            // Column "MaxImportoOrdine".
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
        [Column(Name = "MaxImportoFattura")]
        public Decimal ImportoMassimoFattura
        {
            // Column "MaxImportoFattura".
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
        [Column(Name="FidoBloccante")]
        public bool Bloccante
        {
            // Column "FidoBloccante". Setting it does not change ClienteBloccato; the two are
            // stored independently.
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
        [Column(Name = "SiScopertoRate")]
        public bool ScopertoRate
        {
            // Column "SiScopertoRate"; the flags below mirror those of ImpostaFidoEntity column by
            // column.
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
        [Column(Name = "SiEffettiScaduti")]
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
        [Column(Name = "SiEffettiEmessi")]
        public bool EffettiEmessi
        {
            // Backed by mEffettiAccettare, while the property, the column "SiEffettiEmessi" and
            // the event use EffettiEmessi.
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
        [Column(Name = "SiEffettiDaEmettere")]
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
        [Column(Name = "SiFattureDaRegistrare")]
        public bool FattureDaRegistrare
        {
            // Backed by mFatture; column "SiFattureDaRegistrare".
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
        [Column(Name = "SiDdtDaFatturare")]
        public bool DDTDaFatturare
        {
            // Backed by mDDT; column "SiDdtDaFatturare".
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
        [Column(Name = "SIDTTSoloSegueFattura")]
        public bool DDTSegueFattura
        {
            // Column name "SIDTTSoloSegueFattura" is used exactly as written and must match the
            // table column and the parameter name in ImpostaFidoEntity.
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
        [Column(Name = "SiOrdiniDaEvadere")]
        public bool OrdiniDaEvadere
        {
            // Backed by mOrdini; column "SiOrdiniDaEvadere". This row has no OrdiniSegueFattura
            // column.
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

        /// <summary>Gets or sets the EffettiIncassatiARischio value.
        /// Flag aggiornamento degli effetti a rischio
        /// </summary>
        [DataMember]
        [Column(Name = "SiEffettiIncassatiARischio")]
        public bool EffettiIncassatiARischio
        {
            // Backed by mEffettiRischio; column "SiEffettiIncassatiARischio".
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

        /// <summary>Gets or sets the FidoSuperato value.
        /// Variabile di stato del fido per la riga da segnalare 
        /// se tale cliente ha superato il limite fido
        /// </summary>
        [DataMember]
        [Column(Name = "FidoSuperato")] 
        public bool FidoSuperato
        {
            // Stored state, not derived: this class never sets it from TotaleImportoScoperto and
            // FidoMassimo, so it holds only what the table or the caller writes.
            get
            {
                return mFidoSuperato;
            }
            set
            {
                // Same change guard as the other setters; a row already flagged raises nothing
                // when flagged again.
                if (this.mFidoSuperato != value)
                {
                    this.RaiseNotifyPropertyChanging("FidoSuperato");
                    this.mFidoSuperato = value;
                    this.RaiseNotifyPropertyChanged("FidoSuperato");
                }
            }
        }

        /// <summary>Gets or sets the ClienteBloccato value.
        /// Variabile di stato del fido per la riga da segnalare 
        /// se tale cliente è bloccato
        /// </summary>
        [DataMember]
        [Column(Name = "ClienteBloccato")] 
        public bool ClienteBloccato
        {
            // Stored state independent of Bloccante and FidoSuperato; a customer can appear
            // blocked here whatever the other two hold.
            get
            {
                return mClienteBloccato;
            }

            set
            {
                if (this.mClienteBloccato != value)
                {
                    this.RaiseNotifyPropertyChanging("ClienteBloccato");
                    this.mClienteBloccato = value;
                    this.RaiseNotifyPropertyChanged("ClienteBloccato");
                }
            }
        }

    }
}
