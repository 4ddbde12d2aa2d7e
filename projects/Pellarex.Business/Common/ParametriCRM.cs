using System;
using System.Runtime.Serialization;

using Pellarex.Entity;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// CRM settings, grouped by region: general search options, opportunity labels and identifiers,
    /// activity handling per area, tickets, call distribution, pipelines and calendar
    /// synchronisation. No member sets an explicit Name, so property names are the wire names,
    /// while Column gives the database name. The two often differ: GestioneAttivitaDocumentiVendita
    /// is stored in GestioneAttivitaVen, and ProprietaCalendario in IdProprietaCalendario. Renaming
    /// a property therefore changes the serialized contract but not the column. The card item name
    /// ParametriCalendario is a literal, independent of the class name. Setters are public, unlike
    /// in ParametriAgenti, so any caller holding an instance can change it. Without an explicit
    /// Order, members are written alphabetically by name, not in region order. The pipeline ids are
    /// int and the state ids are short. Changing either type changes the serialized type, and a
    /// short id must stay within -32768 to 32767.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [EDICachable(CardItemNames = new string[] { "ParametriCalendario" })]
    public class ParametriCRM : EntityDataInfoBase
    {
        #region Constructors


        /// <summary>
        /// Constructor.
        /// </summary>
        public ParametriCRM()
        {

        }
        #endregion

        #region Generici

        /// <summary>
        /// Precisione utilizzata nella ricerca FullText
        /// </summary>
        [DataMember]
        [Column(Name = "PrecisioneFullText")]
        public int PrecisioneFullText { get; set; }


        /// <summary>
        /// Calendario di riferimento
        /// </summary>
        [DataMember]
        [Column(Name = "IdProprietaCalendario")]
        public int ProprietaCalendario { get; set; }


        /// <summary>
        /// Modalità di ricerca anagrafiche
        /// </summary>
        [DataMember]
        [Column(Name = "ModalitaRicercaAnagrafica")]
        public PrecisioneRicercaAnagrafica ModalitaRicercaAnagrafica { get; set; }


        /// <summary>
        /// Indica se usare o no storicizzazioni dei filtri nelle attività.
        /// </summary>
        [DataMember]
        [Column(Name = "GestioneFiltriAttivita")]
        public bool GestioneFiltriAttivita { get; set; }


        /// <summary>
        /// Indica se controllare che, scegliendo una città esistente, i campi Provincia, CAP e Nazione
        /// vengano impostarti automaticamente con i parametri della città scelta.
        /// </summary>
        [DataMember]
        [Column(Name = "VerificaParitaCitta")]
        public bool VerificaParitaCitta { get; set; }
        #endregion

        #region Opportunita
        /// <summary>
        /// Se true al cliccare su di una attività di vendita derivata da un opportunità l'etichetta viene forzata a legato ad opportunità.
        /// </summary>
        [DataMember]
        [Column(Name = "ImpostaEtichetteDaOperatore")]
        public bool ImpostaEtichetteDaOperatore { get; set; }


        /// <summary>
        /// Identifica se l'etichetta impostata su di una nuova attività deve essere impostata anche per quelle già esistenti su altre opportunità
        /// </summary>
        [DataMember]
        [Column(Name = "ImpEtichettaDefaultSoloNuovo")]
        public bool ImpostaEtichettaDefaultSoloNuovo { get; set; }


        /// <summary>
        /// Etichetta di default
        /// </summary>
        [DataMember]
        [Column(Name = "codEtichetta")]
        public string Etichetta { get; set; }


        /// <summary>
        /// Identificativo 1 di default
        /// </summary>
        [DataMember]
        [Column(Name = "Identificativo1")]
        public TipoIdentificativoAnagrafica Identificativo1 { get; set; }


        /// <summary>
        /// Identificativo 2 di default
        /// </summary>
        [DataMember]
        [Column(Name = "Identificativo2")]
        public TipoIdentificativoAnagrafica Identificativo2 { get; set; }


        /// <summary>
        /// Identificativo 3 di default
        /// </summary>
        [DataMember]
        [Column(Name = "Identificativo3")]
        public TipoIdentificativoAnagrafica Identificativo3 { get; set; }
        #endregion

        #region Attivita
        /// <summary>
        /// Se true consente di gestire le attività sui documenti di vendita
        /// </summary>
        [DataMember]
        [Column(Name = "GestioneAttivitaVen")]
        public bool GestioneAttivitaDocumentiVendita { get; set; }


        /// <summary>
        /// Identifica l'etichetta da assegnare automaticamente a tutte le attività create nella gestione delle vendite
        /// </summary>
        [DataMember]
        [Column(Name = "CodEtichettaVen")]
        public string EtichettaDocumentiVendita { get; set; }


        /// <summary>
        /// Se true consente di gestire le attività sui documenti di acquisto
        /// </summary>
        [DataMember]
        [Column(Name = "GestioneAttivitaAcq")]
        public bool GestioneAttivitaDocumentiAcquisto { get; set; }


        /// <summary>
        /// Identifica l'etichetta da assegnare automaticamente a tutte le attività create nella gestione degli acquisti
        /// </summary>
        [DataMember]
        [Column(Name = "CodEtichettaAcq")]
        public string EtichettaDocumentiAcquisto { get; set; }


        /// <summary>
        /// Se true consente di gestire le attività sulla contabilità
        /// </summary>
        [DataMember]
        [Column(Name = "GestioneAttivitaCont")]
        public bool GestioneAttivitaContabilita { get; set; }


        /// <summary>
        /// Identifica l'etichetta da assegnare automaticamente a tutte le attività create nella contabilità
        /// </summary>
        [DataMember]
        [Column(Name = "CodEtichettaCont")]
        public string EtichettaContabilita { get; set; }


        /// <summary>
        /// Calendario preimpostato
        /// </summary>
        [DataMember]
        [Column(Name = "IdCalendario")]
        public int IdCalendario { get; set; }
        #endregion

        #region Ticket

        /// <summary>
        /// Consente di gestire le attività dei ticket
        /// </summary>
        [DataMember]
        [Column(Name = "GestisciAttivitaTicket")]
        public bool GestisciAttivitaTicket { get; set; }


        /// <summary>
        /// Precompilazione di default da utilizzare su tipo attività ticket
        /// </summary>
        [DataMember]
        [Column(Name = "CodPrecompilazioneDefault")]
        public string PrecompilazioneDefault { get; set; }


        /// <summary>
        /// Tipologia prodotto di default da utilizzare su tipo attività ticket
        /// </summary>
        [DataMember]
        [Column(Name = "CodTipologiaProdottoDefault")]
        public string TipologiaProdottoDefault { get; set; }


        /// <summary>
        /// Famiglia prodotto di default da utilizzare su tipo attività ticket
        /// </summary>
        [DataMember]
        [Column(Name = "CodFamigliaDefault")]
        public string FamigliaDefault { get; set; }


        /// <summary>
        /// Classe prodotto di default da utilizzare su tipo attività ticket
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseDefault")]
        public string ClasseArticoloDefault { get; set; }


        /// <summary>
        /// Consente di non calcolare le statistiche sui ticket aperti e chiusi da dashboard
        /// </summary>
        [DataMember]
        [Column(Name = "GestioneFiltriTicket")]
        public bool GestioneFiltriTicket { get; set; }


        /// <summary>
        /// Servizio relativo alla registrazione diritto fuori zona
        /// </summary>
        [DataMember]
        [Column(Name = "CodArtDirittoChiamata")]
        public string ServizioDirittoChiamata { get; set; }


        /// <summary>
        /// Servizio relativo alla registrazione viaggio al cliente
        /// </summary>
        [DataMember]
        [Column(Name = "CodArtViaggio")]
        public string ServizioViaggio { get; set; }


        /// <summary>
        /// Servizio relativo alla registrazione intervento tecnico (chiamata)
        /// </summary>
        [DataMember]
        [Column(Name = "CodArtIntervento")]
        public string ServizioIntervento { get; set; }


        /// <summary>
        /// Servizio relativo alla registrazione piano di manutenzione
        /// </summary>
        [DataMember]
        [Column(Name = "CodArtManutenzione")]
        public string ServizioManutenzione { get; set; }


        /// <summary>
        /// Indica se gestire la distribuzione attività per centro di costo del manutentore specificato sull'attività
        /// </summary>
        [DataMember]
        [Column(Name = "GestioneAnaliticaInterventi")]
        public bool GestioneAnaliticaInterventi { get; set; }


        /// <summary>
        /// Se true ogni intervento effettuato sul cliente genera un pseudo documento
        /// </summary>
        [DataMember]
        [Column(Name = "RegistraMagazzinoInterventi")]
        public bool RegistraMagazzinoInterventi { get; set; }
        #endregion

        #region Distribuzione Chiamate

        /// <summary>
        /// Se true addebita anche il costo orario del manutentore nella distribuzione chiamate una per una
        /// </summary>
        [DataMember]
        [Column(Name = "AddebitaCostoOrarioServizioIntervento")]
        public bool AddebitaCostoOrarioServizioIntervento { get; set; }
        #endregion

        #region Gestione Pipeline

        /// <summary>
        /// Id pipeline previsto da settings
        /// </summary>
        [DataMember]
        [Column(Name = "IdPipeline")]
        public int IdPipeline { get; set; }


        /// <summary>
        /// Id stato opportunità previsto da settings per le opportunità vaccate
        /// </summary>
        [DataMember]
        [Column(Name = "IdStatoOpportunita")]
        public short IdStatoOpportunita { get; set; }


        /// <summary>
        /// Id stato attività (in caso di pipeline settata)
        /// </summary>
        [DataMember]
        [Column(Name = "IdStatoAttivitaDefault")]
        public short IdStatoAttivitaDefault { get; set; }


        /// <summary>
        /// Id pipeline su cui impostare una data opportunità a fine attività
        /// </summary>
        [DataMember]
        [Column(Name = "IdPipelineDefault")]
        public int IdPipelineDefault { get; set; }


        /// <summary>
        /// Id stato opportunità su cui impostare una data opportunità a fine attività
        /// </summary>
        [DataMember]
        [Column(Name = "IdStatoOpportunitaDefault")]
        public short IdStatoOpportunitaDefault { get; set; }


        /// <summary>
        /// Settata nel caso si voglia gestire attività legate ad opportunità (pipeline e stato opportunità da settings)
        /// </summary>
        [DataMember]
        [Column(Name = "GestioneAttivitaOpp")]
        public bool GestioneAttivitaOpportunita { get; set; }


        /// <summary>
        /// Etichetta pagina attività mostrata nel caso di attività legata ad opportunità
        /// </summary>
        [DataMember]
        [Column(Name = "CodEtichettaOpp")]
        public string EtichettaOpportunita { get; set; }
        #endregion

        #region Syncronizzazione Settings

        // Calendar synchronisation settings. Members missing from an incoming payload keep their
        // defaults: false for flags, null for strings. DataUltimaSincronizzazione is a
        // non-nullable DateTime, so when it is absent it stays DateTime.MinValue rather than null.
        // That value compares earlier than any real synchronisation time, so code that needs to
        // detect "never synchronised" has to test for DateTime.MinValue, not for null.
        [DataMember]
        [Column(Name = "GiornataInteraDaCalendarioOperatore")]
        public bool GiornataInteraDaCalendarioOperatore { get; set; }


        /// <summary>
        /// E-Mail a cui inviare gli errori durante la sincronizzazione
        /// </summary>
        [DataMember]
        [Column(Name = "IndirizzoEmailRiferimento")]
        public string IndirizzoEmailRiferimento { get; set; }


        /// <summary>
        /// Data ultima sincronizzazione
        /// </summary>
        [DataMember]
        [Column(Name = "DataUltimaSincronizzazione")]
        public DateTime DataUltimaSincronizzazione { get; set; }


        /// <summary>
        /// ClientId necessario per la sincronizzazione
        /// </summary>
        [DataMember]
        [Column(Name = "ClientId")]
        public string ClientId { get; set; }


        /// <summary>
        /// TenantId necessario per la sincronizzazione
        /// </summary>
        [DataMember]
        [Column(Name = "TenantId")]
        public string TenantId { get; set; }


        /// <summary>
        /// ClientSecret necessario per la sincronizzazione
        /// </summary>
        [DataMember]
        [Column(Name = "ClientSecret")]
        public string ClientSecret { get; set; }
        #endregion
    }
}
