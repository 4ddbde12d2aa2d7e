/*
 * Collects the options for a bill-of-materials valuation report: a range of codes, a revision, a
 * base quantity, a calculation date, a valuation method for each of finished products,
 * semi-finished goods, raw materials and services, and several layout switches. Most properties
 * keep a private field and raise changing and changed notifications only on a real change, and
 * many carry DataParameter attributes that place them in the LocationParameters and Formulas
 * groups. OnIsValid adds revision checks after the base checks. FetchReportSource picks the report
 * layout from TipoStampa together with TipoDistinta, and SetEsercizio copies one flag from an
 * Esercizio.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Entity per la valorizzazione della distinta base
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ValorizzazioneDistintaBaseEntity : InvioMailBaseReportEntity
    {
        #region VARIABILI

        /// <summary>
        /// Backing fields for the notifying properties below; GestioneRevisioni, TipoDistinta and
        /// MagazzinoDaAggiornare have no field here and are auto-properties instead.
        /// </summary>
        private string mDistintaDa;
        private string mDistintaA;
        private bool mConsideraRevisioni;
        private int mIdRevisione;
        private decimal mQuantitaBase;
        private DateTime mDataCalcolo;
        /// <summary>
        /// Field defaults apply until a setter runs: false for the flags, 0 for the numbers,
        /// DateTime.MinValue for the date and the zero value for each enum.
        /// </summary>
        private bool mConsideraDateValidita;
        private TipoStampaSinteticaDettagliata mTipoStampa;
        private bool mVisualizzaFasi;
        private bool mUsaTipoValorizzazioneDistintaBase;
        private TipoValorizzazioneProdottoFinitoSemilavoratiReport mTipoValorizzazioneProdottoFinito;
        private TipoValorizzazioneProdottoFinitoSemilavoratiReport mTipoValorizzazioneSemilavorati;
        private TipoValorizzazioneMateriePrimeReport mTipoValorizzazioneMateriePrime;
        private TipoValorizzazioneServiziReport mTipoValorizzazioneServizi;
        private bool mConsideraPercentualiDiScarto;
        private bool mConsideraStopEsplosione;
        private bool mConsideraLivelli;
        private int mLivelloEsplosione;
        private bool mVisualizzaNote;

        #endregion VARIABILI

        protected override void OnIsValid(MessageList messageList)
        {
            // Base validation runs first, so its messages come before the two revision messages in
            // the list.
            base.OnIsValid(messageList);

            // Both checks apply only when ConsideraRevisioni is true; when it is false, an empty
            // DistintaDa and an IdRevisione of 0 both pass. IsNullOrWhiteSpace treats null, empty
            // and blank codes alike, so a code of three spaces fails.
            if (this.ConsideraRevisioni && String.IsNullOrWhiteSpace(this.DistintaDa))
            {
                // The third argument names the property the message refers to, here DistintaDa.
                messageList.Add(new MessageItem(@"Impostare una Distinta Base", -1, @"DistintaDa"));
            }

            // Zero is treated as no revision chosen. With ConsideraRevisioni true, a blank
            // DistintaDa and an IdRevisione of 0 together add two messages, one for DistintaDa and
            // one for IdRevisione.
            if (this.ConsideraRevisioni && this.IdRevisione == 0)
            {
                messageList.Add(new MessageItem(@"Impostare una Revisione", -1, @"IdRevisione"));
            }
        }

        #region PROPERTIES

        /// <summary>
        /// Proprietà relativa codice distinta da cui partire.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        [MapInputProperty(SourcePropertyName = "CodiceDistinta")]
        public string DistintaDa
        {
            // DistintaDa and DistintaA both declare CodiceDistinta as their MapInputProperty
            // source name.
            get
            {
                return this.mDistintaDa;
            }
            set
            {
                // Of the two range ends, only DistintaDa is checked in OnIsValid, and only when
                // ConsideraRevisioni is set.
                if (this.mDistintaDa != value)
                {
                    base.RaiseNotifyPropertyChanging("DistintaDa");
                    this.mDistintaDa = value;
                    base.RaiseNotifyPropertyChanged("DistintaDa");

                }
            }
        }

        /// <summary>
        /// Proprietà relativa codice distinta da cui finire.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        [MapInputProperty(SourcePropertyName = "CodiceDistinta")]
        public string DistintaA
        {
            get
            {
                return this.mDistintaA;
            }
            // DistintaA has no check of its own here; nothing compares it with DistintaDa or
            // requires it to be filled.
            set
            {
                if (this.mDistintaA != value)
                {
                    base.RaiseNotifyPropertyChanging("DistintaA");
                    this.mDistintaA = value;
                    base.RaiseNotifyPropertyChanged("DistintaA");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa alla gestione revisioni.
        /// </summary>
        [DataMember]
        public bool ConsideraRevisioni
        {
            // This flag turns on both checks in OnIsValid; it carries no DataParameter.
            get
            {
                return this.mConsideraRevisioni;
            }
            set
            {
                if (this.mConsideraRevisioni != value)
                {
                    base.RaiseNotifyPropertyChanging("ConsideraRevisioni");
                    this.mConsideraRevisioni = value;
                    base.RaiseNotifyPropertyChanged("ConsideraRevisioni");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa all'id revisione.
        /// </summary>
        [DataMember]
        public int IdRevisione
        {
            // IdRevisione has no DataParameter; in this class it is read only by the non-zero
            // check in OnIsValid.
            get
            {
                return this.mIdRevisione;
            }
            set
            {
                if (this.mIdRevisione != value)
                {
                    base.RaiseNotifyPropertyChanging("IdRevisione");
                    this.mIdRevisione = value;
                    base.RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa alla quantità base di esplosione.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "QtaDistinta")]
        [DataParameter(Group = "Formulas", Name = "QtaDistinta")]
        public decimal QuantitaBase
        {
            // QuantitaBase is published twice under the name QtaDistinta, once in
            // LocationParameters and once in Formulas, so one value feeds both groups. No range is
            // enforced, so 0 or a negative quantity is accepted.
            get
            {
                return this.mQuantitaBase;
            }
            set
            {
                if (this.mQuantitaBase != value)
                {
                    base.RaiseNotifyPropertyChanging("QuantitaBase");
                    this.mQuantitaBase = value;
                    base.RaiseNotifyPropertyChanged("QuantitaBase");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa alla data di calcolo.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public DateTime DataCalcolo
        {
            // DataCalcolo stays DateTime.MinValue until it is set, and OnIsValid does not check
            // it.
            get
            {
                return this.mDataCalcolo;
            }
            set
            {
                if (this.mDataCalcolo != value)
                {
                    base.RaiseNotifyPropertyChanging("DataCalcolo");
                    this.mDataCalcolo = value;
                    base.RaiseNotifyPropertyChanged("DataCalcolo");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa al considera date di validità.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool ConsideraDateValidita
        {
            // ConsideraDateValidita is only a flag passed in LocationParameters; it does not
            // change how DataCalcolo is validated here.
            get
            {
                return this.mConsideraDateValidita;
            }
            set
            {
                if (this.mConsideraDateValidita != value)
                {
                    base.RaiseNotifyPropertyChanging("ConsideraDateValidita");
                    this.mConsideraDateValidita = value;
                    base.RaiseNotifyPropertyChanged("ConsideraDateValidita");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa al tipo di stampa
        /// </summary>
        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            // TipoStampa has no DataParameter. It drives report selection in FetchReportSource
            // when that method is called with the name "TipoStampa".
            get
            {
                return this.mTipoStampa;
            }
            set
            {
                if (this.mTipoStampa != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoStampa");
                    this.mTipoStampa = value;
                    base.RaiseNotifyPropertyChanged("TipoStampa");

                }
            }
        }

        /// <summary>
        /// Proprietà relativa a il considera fasi di lavorazione.
        /// </summary>
        [DataMember]
        public bool VisualizzaFasi
        {
            // Unlike the options around it, VisualizzaFasi carries no DataParameter.
            get
            {
                return this.mVisualizzaFasi;
            }
            set
            {
                if (this.mVisualizzaFasi != value)
                {
                    base.RaiseNotifyPropertyChanging("VisualizzaFasi");
                    this.mVisualizzaFasi = value;
                    base.RaiseNotifyPropertyChanged("VisualizzaFasi");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa all'uso delle impostazioni della distinta base.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "Formulas", Name = "UsaImpostazioniDB")]
        public bool UsaTipoValorizzazioneDistintaBase
        {
            // UsaTipoValorizzazioneDistintaBase is exposed to formulas as UsaImpostazioniDB. The
            // four valuation-type properties that follow are exposed as TipoValCostoPF,
            // TipoValCostoSL, TipoValCostoMP and TipoValCostoServizi.
            get
            {
                return this.mUsaTipoValorizzazioneDistintaBase;
            }
            set
            {
                if (this.mUsaTipoValorizzazioneDistintaBase != value)
                {
                    base.RaiseNotifyPropertyChanging("UsaTipoValorizzazioneDistintaBase");
                    this.mUsaTipoValorizzazioneDistintaBase = value;
                    base.RaiseNotifyPropertyChanged("UsaTipoValorizzazioneDistintaBase");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa alla valorizzazione del prodotto finito.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "Formulas", Name = "TipoValCostoPF")]
        public TipoValorizzazioneProdottoFinitoSemilavoratiReport TipoValorizzazioneProdottoFinito
        {
            // Finished products and semi-finished goods share the enum
            // TipoValorizzazioneProdottoFinitoSemilavoratiReport, so the same set of choices
            // applies to both.
            get
            {
                return this.mTipoValorizzazioneProdottoFinito;
            }
            set
            {
                if (this.mTipoValorizzazioneProdottoFinito != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoValorizzazioneProdottoFinito");
                    this.mTipoValorizzazioneProdottoFinito = value;
                    base.RaiseNotifyPropertyChanged("TipoValorizzazioneProdottoFinito");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa alla valorizzazione del semilavorato.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "Formulas", Name = "TipoValCostoSL")]
        public TipoValorizzazioneProdottoFinitoSemilavoratiReport TipoValorizzazioneSemilavorati
        {
            get
            {
                return this.mTipoValorizzazioneSemilavorati;
            }
            set
            {
                if (this.mTipoValorizzazioneSemilavorati != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoValorizzazioneSemilavorati");
                    this.mTipoValorizzazioneSemilavorati = value;
                    base.RaiseNotifyPropertyChanged("TipoValorizzazioneSemilavorati");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa alla valorizzazione delle materie prime.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "Formulas", Name = "TipoValCostoMP")]
        public TipoValorizzazioneMateriePrimeReport TipoValorizzazioneMateriePrime
        {
            // Raw materials use their own report enum, separate from the one shared by finished
            // and semi-finished goods.
            get
            {
                return this.mTipoValorizzazioneMateriePrime;
            }
            set
            {
                if (this.mTipoValorizzazioneMateriePrime != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoValorizzazioneMateriePrime");
                    this.mTipoValorizzazioneMateriePrime = value;
                    base.RaiseNotifyPropertyChanged("TipoValorizzazioneMateriePrime");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa alla valorizzazione dei servizi.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "Formulas", Name = "TipoValCostoServizi")]
        public TipoValorizzazioneServiziReport TipoValorizzazioneServizi
        {
            // Services also have a separate enum, so the four valuation choices are independent
            // and may differ from each other.
            get
            {
                return this.mTipoValorizzazioneServizi;
            }
            set
            {
                if (this.mTipoValorizzazioneServizi != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoValorizzazioneServizi");
                    this.mTipoValorizzazioneServizi = value;
                    base.RaiseNotifyPropertyChanged("TipoValorizzazioneServizi");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa alla considera percentuali di scarto.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "ConsideraPercentualiDiScarto")]
        public bool ConsideraPercentualiDiScarto
        {
            // The explicit parameter name here is the same as the property name.
            get
            {
                return this.mConsideraPercentualiDiScarto;
            }
            set
            {
                if (this.mConsideraPercentualiDiScarto != value)
                {
                    base.RaiseNotifyPropertyChanging("ConsideraPercentualiDiScarto");
                    this.mConsideraPercentualiDiScarto = value;
                    base.RaiseNotifyPropertyChanged("ConsideraPercentualiDiScarto");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa alla considera stop esplosione.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool ConsideraStopEsplosione
        {
            // ConsideraStopEsplosione goes only to LocationParameters and is not published to
            // Formulas.
            get
            {
                return this.mConsideraStopEsplosione;
            }
            set
            {
                if (this.mConsideraStopEsplosione != value)
                {
                    base.RaiseNotifyPropertyChanging("ConsideraStopEsplosione");
                    this.mConsideraStopEsplosione = value;
                    base.RaiseNotifyPropertyChanged("ConsideraStopEsplosione");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa alla considera livelli.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool ConsideraLivelli
        {
            // ConsideraLivelli and LivelloEsplosione are independent; nothing here ties the level
            // to the flag or requires it to be positive.
            get
            {
                return this.mConsideraLivelli;
            }
            set
            {
                if (this.mConsideraLivelli != value)
                {
                    base.RaiseNotifyPropertyChanging("ConsideraLivelli");
                    this.mConsideraLivelli = value;
                    base.RaiseNotifyPropertyChanged("ConsideraLivelli");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa al livello di esplosione.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public int LivelloEsplosione
        {
            // With the default of 0, LivelloEsplosione is still passed as a location parameter
            // whatever the value of ConsideraLivelli.
            get
            {
                return this.mLivelloEsplosione;
            }
            set
            {
                if (this.mLivelloEsplosione != value)
                {
                    base.RaiseNotifyPropertyChanging("LivelloEsplosione");
                    this.mLivelloEsplosione = value;
                    base.RaiseNotifyPropertyChanged("LivelloEsplosione");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa alla visualizza note.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool VisualizzaNote
        {
            get
            {
                return this.mVisualizzaNote;
            }
            set
            {
                if (this.mVisualizzaNote != value)
                {
                    base.RaiseNotifyPropertyChanging("VisualizzaNote");
                    this.mVisualizzaNote = value;
                    base.RaiseNotifyPropertyChanged("VisualizzaNote");
                }
            }
        }

        /// <summary>
        /// Plain auto-property: setting it raises no notification, unlike the properties above.
        /// </summary>
        [DataMember]
        public bool GestioneRevisioni { get; set; }

        /// <summary>
        /// FetchReportSource reads TipoDistinta at the moment it runs. Changing TipoDistinta raises
        /// no notification of its own.
        /// </summary>
        [DataMember]
        public TipoDistintaBase TipoDistinta { get; set; }

        /// <summary>
        /// SetEsercizio fills this from the Esercizio passed in; it raises no notification.
        /// </summary>
        [DataMember]
        public bool MagazzinoDaAggiornare { get; set; }
        #endregion PROPERTIES

        #region REPORTSOURCES
        /// <summary>
        /// Only the name "TipoStampa" is handled here; every other property name goes to the base
        /// implementation.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (propertyName == @"TipoStampa")
            {
                // Sintetica selects the summary reports; any other TipoStampa value selects the
                // detailed reports, whose names end in Dett.
                if (this.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
                {
                    // For example, Sintetica with DistintaBaseKit selects
                    // RptValorizzazioneDistintaKit. A TipoDistinta other than the three listed
                    // matches no case and leaves SelectedItem unchanged.
                    switch (this.TipoDistinta)
                    {
                        case TipoDistintaBase.MonoLivello:
                            base.ReportSources.SelectedItem = base.ReportSources["RptValorizzazioneDistinta"];
                            break;
                        case TipoDistintaBase.DistintaBaseKit:
                            base.ReportSources.SelectedItem = base.ReportSources["RptValorizzazioneDistintaKit"];
                            break;
                        case TipoDistintaBase.DistintaBaseBundle:
                            base.ReportSources.SelectedItem = base.ReportSources["RptValorizzazioneDistintaBundle"];
                            break;
                    }
                }
                else
                {
                    // For example, a detailed print of a DistintaBaseBundle selects
                    // RptValorizzazioneDistintaBundleDett.
                    switch (this.TipoDistinta)
                    {
                        case TipoDistintaBase.MonoLivello:
                            base.ReportSources.SelectedItem = base.ReportSources["RptValorizzazioneDistintaDett"];
                            break;
                        case TipoDistintaBase.DistintaBaseKit:
                            base.ReportSources.SelectedItem = base.ReportSources["RptValorizzazioneDistintaKitDett"];
                            break;
                        case TipoDistintaBase.DistintaBaseBundle:
                            base.ReportSources.SelectedItem = base.ReportSources["RptValorizzazioneDistintaBundleDett"];
                            break;
                    }
                }
            }
            else
            {
                // The base method is called only in this branch, so it does not run at all for
                // TipoStampa.
                base.FetchReportSource(propertyName);
            }

        }

        /// <summary>
        /// A null esercizio throws NullReferenceException when its property is read;
        /// MagazzinoDaAggiornare is the only value copied.
        /// </summary>
        public void SetEsercizio(Esercizio esercizio)
        {
            this.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
        }
        #endregion

    }
}
