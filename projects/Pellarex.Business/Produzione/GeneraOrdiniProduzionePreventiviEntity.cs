using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Collections.Generic;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Rappresenta l'entità per la generazione degli ordini di produzione da preventivi nel contesto produzione, ereditando da AbstractWizardEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GeneraOrdiniProduzionePreventiviEntity : Pellarex.EstroAF.AbstractWizardEntity
    {
        #region Constructor
        /// <summary>
        /// Inizializza una nuova istanza della classe GeneraOrdiniProduzionePreventiviEntity.
        /// </summary>
        public GeneraOrdiniProduzionePreventiviEntity() { }
        #endregion

        #region Proprietà
        /// <summary>
        /// Ottiene o imposta se abilitare la gestione delle date di validità
        /// </summary>
        /// <value>True se abilitata, altrimenti falso</value>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// Ottiene o imposta il nome della tabella delle selezioni
        /// </summary>
        /// <value>Stringa con il nome della tabella</value>
        [DataMember]
        public string TabellaSelezioni { get; set; }

        /// <summary>
        /// Ottiene o imposta i dati per la creazione del documento GeneraOrdiniProduzione
        /// </summary>
        /// <value>Stringa XML</value>
        [DataMember]
        public string DatiCreazioneDocumentoGeneraOrdiniProduzione { get; set; }

        /// <summary>
        /// Ottiene o imposta la lista delle informazioni di formattazione documenti
        /// </summary>
        /// <value>Lista di formatInfoDocumenti</value>
        [DataMember]
        public List<Pellarex.Common.FormatInfoDocumenti> ListaFormatInfo { get; set; }

        /// <summary>
        /// Ottiene o imposta l'Elenco Id dei Documenti generati
        /// </summary>
        /// <value>Stringa con l'elenco degli id</value>
        [DataMember]
        public string ElencoIdDocGenerati { get; set; }

        /// <summary>
        /// Ottiene o imposta l'elenco delle DescrizioniDetailView e Id dei documenti da stampare
        /// </summary>
        /// <value>Lista dei documenti da stampare</value>
        [DataMember]
        public List<Pellarex.Common.ElencoDocumentiDaStampare> ElencoIdDocDaStampare { get; set; }

        /// <summary>
        /// Each backing field below is written only through its setter, which keeps every change
        /// paired with a Changing and a Changed notification. Assigning a field directly bypasses
        /// both.
        /// </summary>
        private string mArticoloDa;

        /// <summary>
        /// Ottiene o imposta il codice articolo da
        /// </summary>
        /// <value>Stringa con il codice</value>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get
            {
                return mArticoloDa;
            }
            set
            {
                // Strings compare by value here, so assigning an equal string raises nothing.
                // Switching between null and an empty string counts as a change and raises both
                // notifications.
                if (mArticoloDa != value)
                {
                    // Changing is raised while the field still holds the old value, and Changed is
                    // raised only after the assignment. Swapping these lines would let listeners
                    // of either event see the wrong value. Every setter in this class keeps this
                    // order.
                    RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }
        private string mArticoloA;

        /// <summary>
        /// Ottiene o imposta il codice articolo a
        /// </summary>
        /// <value>Stringa con il codice</value>
        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get
            {
                return mArticoloA;
            }
            set
            {
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }
        private string mDescrizione;

        /// <summary>
        /// Ottiene o imposta la descrizione
        /// Questo campo dovrà contenere la descrizione del preventivo nelle righe del documento ordine di produzione generato.
        /// | **Filtrabile:** | No | **Popolabile:** | Si |
        /// </summary>
        /// <value>Stringa con la descrizione</value>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        [StringLen(1024)]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        private string mNumeroPreventivoDa;

        /// <summary>
        /// Ottiene o imposta il numero preventivo da
        /// </summary>
        /// <value>Stringa con il numero preventivo</value>
        [DataMember]
        public string NumeroPreventivoDa
        {
            get
            {
                return mNumeroPreventivoDa;
            }
            set
            {
                if (mNumeroPreventivoDa != value)
                {
                    RaiseNotifyPropertyChanging("NumeroPreventivoDa");
                    mNumeroPreventivoDa = value;
                    RaiseNotifyPropertyChanged("NumeroPreventivoDa");
                }
            }
        }
        private string mNumeroPreventivoA;

        /// <summary>
        /// Ottiene o imposta il numero preventivo a
        /// </summary>
        /// <value>Stringa con il numero preventivo</value>
        [DataMember]
        public string NumeroPreventivoA
        {
            get
            {
                return mNumeroPreventivoA;
            }
            set
            {
                if (mNumeroPreventivoA != value)
                {
                    RaiseNotifyPropertyChanging("NumeroPreventivoA");
                    mNumeroPreventivoA = value;
                    RaiseNotifyPropertyChanged("NumeroPreventivoA");
                }
            }
        }
        /// <summary>
        /// The constructor is empty, so a new instance holds DateTime.MinValue in this field until
        /// something assigns it. The DynamicDate default on the property is not applied by this
        /// class itself.
        /// </summary>
        private System.DateTime mDataRegistrazioneDa;

        /// <summary>
        /// Ottiene o imposta la data di registrazione da
        /// L’elenco parte da questa data di registrazione.
        /// Tutti i preventivi con data di registrazione uguale a questa, saranno selezionati nell’elenco.
        /// | **Filtrabile:** | Si | **Popolabile:** | Si |
        /// </summary>
        /// <value>DateTime con la data di registrazione</value>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfLastMonth)]
        public System.DateTime DataRegistrazioneDa
        {
            get
            {
                return mDataRegistrazioneDa;
            }
            set
            {
                // DateTime equality compares only the tick count and ignores Kind. Assigning a Utc
                // value over a Local one with the same ticks therefore raises no notification and
                // keeps the old Kind in the field. The same holds for every DateTime property in
                // this class.
                if (mDataRegistrazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }
        private System.DateTime mDataRegistrazioneA;

        /// <summary>
        /// Ottiene o imposta la data di registrazione a
        /// L’elenco termina a questa data di registrazione.
        /// I preventivi che saranno selezionati nell’elenco dovranno avere data di registrazione uguale o minore a questa.
        /// | **Filtrabile:** | Si | **Popolabile:** | Si |
        /// </summary>
        /// <value>DateTime con la data di registrazione</value>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.StartDateOfNextMonth)]
        public System.DateTime DataRegistrazioneA
        {
            get
            {
                return mDataRegistrazioneA;
            }
            set
            {
                if (mDataRegistrazioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    mDataRegistrazioneA = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }
        private System.DateTime mDataPrevistaConsegnaDa;

        /// <summary>
        /// Ottiene o imposta la data prevista di consegna da
        /// La data prevista di consegna viene impostata a livello di testata documento
        /// | **Filtrabile:** | Si | **Popolabile:** | No |
        /// </summary>
        /// <value>DateTime con la data prevista di consegna</value>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public System.DateTime DataPrevistaConsegnaDa
        {
            get
            {
                return mDataPrevistaConsegnaDa;
            }
            set
            {
                if (mDataPrevistaConsegnaDa != value)
                {
                    RaiseNotifyPropertyChanging("DataPrevistaConsegnaDa");
                    mDataPrevistaConsegnaDa = value;
                    RaiseNotifyPropertyChanged("DataPrevistaConsegnaDa");
                }
            }
        }
        private System.DateTime mDataPrevistaConsegnaA;

        /// <summary>
        /// Ottiene o imposta la data prevista di consegna a
        /// La data prevista di consegna viene impostata a livello di testata documento
        /// | **Filtrabile:** | Si | **Popolabile:** | No |
        /// </summary>
        /// <value>DateTime con la data prevista di consegna</value>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public System.DateTime DataPrevistaConsegnaA
        {
            get
            {
                return mDataPrevistaConsegnaA;
            }
            set
            {
                if (mDataPrevistaConsegnaA != value)
                {
                    RaiseNotifyPropertyChanging("DataPrevistaConsegnaA");
                    mDataPrevistaConsegnaA = value;
                    RaiseNotifyPropertyChanged("DataPrevistaConsegnaA");
                }
            }
        }
        private string mClassePreventivo;

        /// <summary>
        /// Ottiene o imposta la classe preventivo
        /// | **Filtrabile:** | Si | **Popolabile:** | No |
        /// </summary>
        /// <value>Stringa con la classe preventivo</value>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        [StringLen(10)]
        public string ClassePreventivo
        {
            get
            {
                return mClassePreventivo;
            }
            set
            {
                if (mClassePreventivo != value)
                {
                    RaiseNotifyPropertyChanging("ClassePreventivo");
                    mClassePreventivo = value;
                    RaiseNotifyPropertyChanged("ClassePreventivo");
                }
            }
        }
        /// <summary>
        /// A new instance holds 0 here, and assigning 0 to it raises no notification, so this class
        /// cannot tell an unset customer from an explicit 0.
        /// </summary>
        private int mIdAnagrafica;

        /// <summary>
        /// Ottiene o imposta il codice del cliente
        /// | **Filtrabile:** | Si | **Popolabile:** | No |
        /// </summary>
        /// <value>Intero con il codice del cliente</value>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        private string mCategoriaCliente;

        /// <summary>
        /// Ottiene o imposta la categoria cliente
        /// | **Filtrabile:** | Si | **Popolabile:** | Si |
        /// </summary>
        /// <value>Stringa con la categoria del cliente</value>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public string CategoriaCliente
        {
            get
            {
                return mCategoriaCliente;
            }
            set
            {
                if (mCategoriaCliente != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaCliente");
                    mCategoriaCliente = value;
                    RaiseNotifyPropertyChanged("CategoriaCliente");
                }
            }
        }
        private string mCausaleAnalitica;

        /// <summary>
        /// Ottiene o imposta la causale analitica
        /// Questo campo riporterà la causale analitica di default per i consuntivi da generare.
        /// | **Filtrabile:** | No | **Popolabile:** | No |
        /// </summary>
        /// <value>Stringa con la causale analitica</value>
        [DataMember]
        public string CausaleAnalitica
        {
            get
            {
                return mCausaleAnalitica;
            }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }
        private string mCommessa;

        /// <summary>
        /// Ottiene o imposta la commessa
        /// | **Filtrabile:** | Si | **Popolabile:** | Si |
        /// </summary>
        /// <value>Stringa con la commessa</value>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
        private string mSottocommessa;

        /// <summary>
        /// Ottiene o imposta la sottocommessa
        /// | **Filtrabile:** | Si | **Popolabile:** | Si |
        /// </summary>
        /// <value>Stringa con la sottocommessa</value>
        [DataMember]
        public string Sottocommessa
        {
            get
            {
                return mSottocommessa;
            }
            set
            {
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }
        /// <summary>
        /// As with the range dates, a new instance starts at DateTime.MinValue here; the
        /// CurrentDate default on the attribute is not set by anything in this class.
        /// </summary>
        private System.DateTime mDataRegistrazione;

        /// <summary>
        /// Ottiene o imposta la data di registrazione
        /// </summary>
        /// <value>DateTime con la data di registrazione</value>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public System.DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        private bool mPrelievoWIP;

        /// <summary>
        /// Ottiene o imposta se effettuare il prelievo WIP
        /// Questo campo se valorizzato a true prevederà il prelievo di WIP su tutte le fasi impegnate delle distinte base degli articoli contenuti nel preventivo
        /// | **Filtrabile:** | No | **Popolabile:** | No |
        /// </summary>
        /// <value>True se il prelievo WIP è da effettuare, altrimenti falso</value>
        [DataMember]
        public bool PrelievoWIP
        {
            get
            {
                return mPrelievoWIP;
            }
            set
            {
                if (mPrelievoWIP != value)
                {
                    RaiseNotifyPropertyChanging("PrelievoWIP");
                    mPrelievoWIP = value;
                    RaiseNotifyPropertyChanged("PrelievoWIP");
                }
            }
        }
        private bool mValorizzaConsuntivoMP;

        /// <summary>
        /// Ottiene o imposta se valorizzare il consuntivo delle materie prime
        /// Questo campo se valorizzato a true prevederà la creazione di consuntivi per tutti i materiali delle distinte base dei materiali dei preventivi presenti in elenco e per i quali non sia già presente il consuntivo
        /// | **Filtrabile:** | No | **Popolabile:** | No |
        /// </summary>
        /// <value>True se il consuntivo delle materie prime deve essere valorizzato, altrimenti falso</value>
        [DataMember]
        public bool ValorizzaConsuntivoMP
        {
            get
            {
                return mValorizzaConsuntivoMP;
            }
            set
            {
                if (mValorizzaConsuntivoMP != value)
                {
                    RaiseNotifyPropertyChanging("ValorizzaConsuntivoMP");
                    mValorizzaConsuntivoMP = value;
                    RaiseNotifyPropertyChanged("ValorizzaConsuntivoMP");
                }
            }
        }
        private bool mValorizzaConsuntivoFasi;

        /// <summary>
        /// Ottiene o imposta se valorizzare il consuntivo delle fasi
        /// Questo campo se valorizzato a true prevederà la creazione di consuntivi per tutte le fasi delle distinte base dei materiali dei preventivi presenti in elenco e per i quali non sia già presente il consuntivo
        /// | **Filtrabile:** | No | **Popolabile:** | No |
        /// </summary>
        /// <value>True se il consuntivo delle fasi deve essere valorizzato, altrimenti falso</value>
        [DataMember]
        public bool ValorizzaConsuntivoFasi
        {
            get
            {
                return mValorizzaConsuntivoFasi;
            }
            set
            {
                if (mValorizzaConsuntivoFasi != value)
                {
                    RaiseNotifyPropertyChanging("ValorizzaConsuntivoFasi");
                    mValorizzaConsuntivoFasi = value;
                    RaiseNotifyPropertyChanged("ValorizzaConsuntivoFasi");
                }
            }
        }
        /// <summary>
        /// SetOperazioniDocumenti writes this flag together with NumeraDocumento, and always after
        /// it.
        /// </summary>
        private bool mRegistraDocumento;

        /// <summary>
        /// Ottiene o imposta se registrare i documenti
        /// | **Filtrabile:** | No | **Popolabile:** | No |
        /// </summary>
        /// <value>True se i documenti vengono registrati, altrimenti falso</value>
        [DataMember]
        public bool RegistraDocumento
        {
            get
            {
                return mRegistraDocumento;
            }
            set
            {
                if (mRegistraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("RegistraDocumento");
                    mRegistraDocumento = value;
                    RaiseNotifyPropertyChanged("RegistraDocumento");
                }
            }
        }
        /// <summary>
        /// SetOperazioniDocumenti writes this flag first, before RegistraDocumento.
        /// </summary>
        private bool mNumeraDocumento;

        /// <summary>
        /// Ottiene o imposta se numerare i documenti
        /// | **Filtrabile:** | No | **Popolabile:** | No |
        /// </summary>
        /// <value>True se i documenti vengono numerati, altrimenti falso</value>
        [DataMember]
        public bool NumeraDocumento
        {
            get
            {
                return mNumeraDocumento;
            }
            set
            {
                if (mNumeraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeraDocumento");
                    mNumeraDocumento = value;
                    RaiseNotifyPropertyChanged("NumeraDocumento");
                }
            }
        }
        private bool mWarningBloccanti;

        /// <summary>
        /// Ottiene o imposta se i warning sono bloccanti
        /// </summary>
        /// <value>True se i warning sono bloccanti, altrimenti falso</value>
        [DataMember]
        [DataParameter]
        public bool WarningBloccanti
        {
            get
            {
                return mWarningBloccanti;
            }
            set
            {
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        private Pellarex.EstroAF.TempTable1N mSelezione;

        /// <summary>
        /// Ottiene o imposta la selezione delle righe
        /// </summary>
        /// <value>TempTable1N con la selezione</value>
        [DataMember]
        public Pellarex.EstroAF.TempTable1N Selezione
        {
            get
            {
                return mSelezione;
            }
            set
            {
                // The guard uses the != operator of TempTable1N. When that reports equality, the
                // assignment is skipped, so the previous instance stays in the field and no
                // notification fires.
                if (mSelezione != value)
                {
                    RaiseNotifyPropertyChanging("Selezione");
                    mSelezione = value;
                    RaiseNotifyPropertyChanged("Selezione");
                }
            }
        }
        private bool mListaControllo;

        /// <summary>
        /// Ottiene o imposta se generare la lista di controllo
        /// True se lo step è superato
        /// </summary>
        /// <value>True se viene generata la lista di controllo, altrimenti falso</value>
        [DataMember]
        public bool ListaControllo
        {
            get
            {
                return mListaControllo;
            }
            set
            {
                if (mListaControllo != value)
                {
                    RaiseNotifyPropertyChanging("ListaControllo");
                    mListaControllo = value;
                    RaiseNotifyPropertyChanged("ListaControllo");
                }
            }
        }
        private Pellarex.EstroAF.TempTable mEsitoPositivo;

        /// <summary>
        /// Ottiene o imposta l'esito degli step di conferma
        /// </summary>
        /// <value>TempTable con l'esito positivo</value>
        [DataMember]
        public Pellarex.EstroAF.TempTable EsitoPositivo
        {
            get
            {
                return mEsitoPositivo;
            }
            set
            {
                if (mEsitoPositivo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        /// <summary>
        /// This property has a DataMember attribute, so under the class's DataContract it is
        /// serialized; a deserialized instance holds here what the sender had set.
        /// </summary>
        private Pellarex.EstroAF.TempTable1N mEsitoNegativo;

        /// <summary>
        /// Ottiene o imposta l'esito negativo
        /// </summary>
        /// <value>TempTable1N con l'esito negativo</value>
        [DataMember]
        public Pellarex.EstroAF.TempTable1N EsitoNegativo
        {
            get
            {
                return mEsitoNegativo;
            }
            set
            {
                if (mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Ottiene gli stati dell'entità
        /// </summary>
        /// <returns>Lista di stati dell'entità</returns>
        protected override List<string> GetEntityStates()
        {
            // A new list is built on every call, so a caller may modify the result without
            // affecting later calls. The state names are plain strings, so a misspelling is not
            // caught at compile time.
            return new List<string>() { "Filtri", "Impostazioni", "Selezione", "ListaControllo", "Esito" };
        }

        /// <summary>
        /// Metodo che viene chiamato prima di eseguire la validazione dell'entità
        /// </summary>
        /// <param name="messageList">Lista dei messaggi di errore da popolare</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // This adds no checks of its own, so messageList receives only what the base
            // validation puts there.
            base.OnIsValid(messageList);
        }
        #endregion

        /// <summary>
        /// Setta le operazioni da eseguire sul documento (registrazione e numerazione) 
        /// </summary>
        /// <param name="operazioniDocumento">Classe contenete i campi RegistraDocumento e NumeraDocumento</param>
        public void SetOperazioniDocumenti(Pellarex.Common.OperazioniDocumenti operazioniDocumento)
        {
            // A null operazioniDocumento throws here before either flag is set. Otherwise
            // NumeraDocumento is assigned, and notified if it changed, before RegistraDocumento.
            NumeraDocumento = operazioniDocumento.NumeraDocumento;
            // Each setter raises notifications only when its value actually changes, so copying
            // flags equal to the current ones raises nothing.
            RegistraDocumento = operazioniDocumento.RegistraDocumento;
        }
    }
}
