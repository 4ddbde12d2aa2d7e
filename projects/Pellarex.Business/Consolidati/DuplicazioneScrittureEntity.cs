/*
 * Holds the input parameters and working tables of a wizard entity whose states are Filtri,
 * Selezione, Simulazione, ListaControllo and Esito. Most settable properties follow one pattern:
 * they raise a changing notification, store the value and then raise a changed notification, but
 * only when the new value differs from the stored one. The four filter properties carry
 * DataParameter names in the Filtri group. Validation in the Filtri state requires
 * PeriodoDestinazione. The four properties ending in EDI have protected setters and are assigned
 * from outside only through their matching Set methods, which raise no notifications.
 */
namespace Pellarex.Consolidati
{
    using System.Collections.Generic;

    /// <summary>
    /// The KnownType entries let the data contract serializer accept instances of these two enum
    /// types where a member's declared type does not name them; removing them can make serializing
    /// such values fail.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    [System.Runtime.Serialization.KnownType(typeof(Pellarex.Enum.CaratteristicheConto))]
    [System.Runtime.Serialization.KnownType(typeof(Pellarex.Enum.NaturaConto))]
    public class DuplicazioneScrittureEntity : Pellarex.EstroAF.AbstractWizardEntity
    {
        /// <summary>
        /// Backing fields for the notifying properties; assigning a field directly skips the
        /// changing and changed notifications that the property setters raise.
        /// </summary>
        private string mPeriodo;
        private string mAzienda;
        private string mCausale;
        private string mConto;
        private string mPeriodoDestinazione;
        private bool mSostituisciConto;
        private string mAziendaDestinazione;
        private bool mWarningBloccanti;
        /// <summary>
        /// These table fields hold objects by reference, and no code here creates them, so they
        /// stay null until a caller assigns them.
        /// </summary>
        private Pellarex.EstroAF.TempTable1N mScrittureDaDuplicare;
        private Pellarex.EstroAF.TempTable1N mScrittureDaGenerare;
        private Pellarex.EstroAF.TempTable mEsitoPositivo;
        private Pellarex.EstroAF.TempTable1N mEsitoNegativo;

        /// <summary>
        /// Reports an error only when CurrentState is exactly "Filtri"; the == comparison is
        /// ordinal and case-sensitive, so "filtri" or any other state adds nothing here.
        /// </summary>
        protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
        {
            if ((this.CurrentState == "Filtri"))
            {
                // Null, empty and whitespace-only values all fail; for example "  " is rejected
                // even though it is not null.
                if ((string.IsNullOrWhiteSpace(this.PeriodoDestinazione) == true))
                {
                    // The value that failed is passed as the only element of the argument array,
                    // so that element is always null, empty or whitespace here.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Periodo Destinazione è un campo richiesto", -1, Pellarex.EstroAF.MessageType.Error, new[] {
                                        this.PeriodoDestinazione}));
                }
            }
        }

        /// <summary>
        /// Builds a fresh list on every call, so a caller that modifies the returned list does not
        /// affect later calls; OnIsValid relies on the exact spelling of "Filtri".
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new[] {
                    "Filtri",
                    "Selezione",
                    "Simulazione",
                    "ListaControllo",
                    "Esito"});
        }

        /// <summary>
        /// Periodo is marked Required and exposed as the Filtri-group parameter CodPeriodo, but
        /// OnIsValid checks only PeriodoDestinazione, not Periodo.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.DataParameter(Group = "Filtri", Name = "CodPeriodo")]
        [Pellarex.EstroAF.Required]
        public string Periodo
        {
            get
            {
                return this.mPeriodo;
            }
            set
            {
                // String != compares contents, so assigning an equal string raises no events; null
                // and "" differ, so replacing null with "" does raise both.
                if ((this.mPeriodo != value))
                {
                    // Changing is raised before the field is written and Changed after it, so
                    // handlers of the first see the old value and handlers of the second see the
                    // new one.
                    this.RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        /// <summary>
        /// Azienda, Causale and Conto are filter parameters mapped to CodAzienda, CodCausale and
        /// CodConto; unlike Periodo, they carry no Required attribute.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.DataParameter(Group = "Filtri", Name = "CodAzienda")]
        public string Azienda
        {
            get
            {
                return this.mAzienda;
            }
            set
            {
                if ((this.mAzienda != value))
                {
                    this.RaiseNotifyPropertyChanging("Azienda");
                    this.mAzienda = value;
                    this.RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.DataParameter(Group = "Filtri", Name = "CodCausale")]
        public string Causale
        {
            get
            {
                return this.mCausale;
            }
            set
            {
                if ((this.mCausale != value))
                {
                    this.RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    this.RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.DataParameter(Group = "Filtri", Name = "CodConto")]
        public string Conto
        {
            get
            {
                return this.mConto;
            }
            set
            {
                if ((this.mConto != value))
                {
                    this.RaiseNotifyPropertyChanging("Conto");
                    this.mConto = value;
                    this.RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

        /// <summary>
        /// Required but without a DataParameter, so it is not in the Filtri parameter group, even
        /// though OnIsValid checks it in that state.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Required]
        public string PeriodoDestinazione
        {
            get
            {
                return this.mPeriodoDestinazione;
            }
            set
            {
                if ((this.mPeriodoDestinazione != value))
                {
                    this.RaiseNotifyPropertyChanging("PeriodoDestinazione");
                    this.mPeriodoDestinazione = value;
                    this.RaiseNotifyPropertyChanged("PeriodoDestinazione");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool SostituisciConto
        {
            get
            {
                return this.mSostituisciConto;
            }
            set
            {
                if ((this.mSostituisciConto != value))
                {
                    this.RaiseNotifyPropertyChanging("SostituisciConto");
                    this.mSostituisciConto = value;
                    this.RaiseNotifyPropertyChanged("SostituisciConto");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public string AziendaDestinazione
        {
            get
            {
                return this.mAziendaDestinazione;
            }
            set
            {
                if ((this.mAziendaDestinazione != value))
                {
                    this.RaiseNotifyPropertyChanging("AziendaDestinazione");
                    this.mAziendaDestinazione = value;
                    this.RaiseNotifyPropertyChanged("AziendaDestinazione");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool WarningBloccanti
        {
            get
            {
                return this.mWarningBloccanti;
            }
            set
            {
                if ((this.mWarningBloccanti != value))
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// Auto-property: unlike its neighbours, it raises no property-change notifications, so
        /// listeners are not told when it changes.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string DescrizioneAziendaDestinazione
        {
            get; set;
        }


        // TT
        [System.Runtime.Serialization.DataMember]
        public Pellarex.EstroAF.TempTable1N ScrittureDaDuplicare
        {
            get
            {
                return this.mScrittureDaDuplicare;
            }
            set
            {
                if ((this.mScrittureDaDuplicare != value))
                {
                    this.RaiseNotifyPropertyChanging("ScrittureDaDuplicare");
                    this.mScrittureDaDuplicare = value;
                    this.RaiseNotifyPropertyChanged("ScrittureDaDuplicare");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public Pellarex.EstroAF.TempTable1N ScrittureDaGenerare
        {
            get
            {
                return this.mScrittureDaGenerare;
            }
            set
            {
                if ((this.mScrittureDaGenerare != value))
                {
                    this.RaiseNotifyPropertyChanging("ScrittureDaGenerare");
                    this.mScrittureDaGenerare = value;
                    this.RaiseNotifyPropertyChanged("ScrittureDaGenerare");
                }
            }
        }
        /// <summary>
        /// Unlike the other three tables, this one is typed TempTable rather than TempTable1N.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Pellarex.EstroAF.TempTable EsitoPositivo
        {
            get
            {
                return this.mEsitoPositivo;
            }
            set
            {
                // Reassigning the same table instance raises no events, and changes made inside a
                // table that is already assigned do not pass through this setter.
                if ((this.mEsitoPositivo != value))
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public Pellarex.EstroAF.TempTable1N EsitoNegativo
        {
            get
            {
                return this.mEsitoNegativo;
            }
            set
            {
                if ((this.mEsitoNegativo != value))
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        /// <summary>
        /// Outside code assigns these four properties only through the Set methods below, and those
        /// assignments raise no change notifications.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Pellarex.Common.ParametriAziendaConsolidati ParametriAziendaConsolidatiEDI
        {
            get;
            protected set;
        }

        [System.Runtime.Serialization.DataMember]
        public CambioConsolidati CambioConsolidatiEDI
        {
            get;
            protected set;
        }

        [System.Runtime.Serialization.DataMember]
        public PianoDeiContiAggregato ContoUtilePerditaEsercizioPrecedenteEDI
        {
            get;
            protected set;
        }

        [System.Runtime.Serialization.DataMember]
        public PianoDeiContiAggregato ContoSquadraturaEDI
        {
            get;
            protected set;
        }

        /// <summary>
        /// Stores the reference as passed, null included, with no check and no notification;
        /// calling it again overwrites the previous value.
        /// </summary>
        public void SetParametriConsolidati(Pellarex.Common.ParametriAziendaConsolidati parametriAziendaConsolidati)
        {
            this.ParametriAziendaConsolidatiEDI = parametriAziendaConsolidati;
        }

        public void SetCambioConsolidati(CambioConsolidati cambioConsolidati)
        {
            this.CambioConsolidatiEDI = cambioConsolidati;
        }

        public void SetContoUtilePerditaEsercizioPrecedente(PianoDeiContiAggregato pianoDeiContiAggregato)
        {
            this.ContoUtilePerditaEsercizioPrecedenteEDI = pianoDeiContiAggregato;
        }

        /// <summary>
        /// Both account setters take the same PianoDeiContiAggregato type, so passing the object
        /// meant for the other one still compiles.
        /// </summary>
        public void SetContoSquadratura(PianoDeiContiAggregato pianoDeiContiAggregato)
        {
            this.ContoSquadraturaEDI = pianoDeiContiAggregato;
        }
    }
}
