/*
 * Carries one product configuration between client and server as a data-contract card entity.
 * Every scalar property stores into a private field and raises changing and changed notifications
 * only when the new value differs, so bound views see each edit once. Identifiers, the
 * registration date, the two article codes and IdAnagrafica carry Column attributes; the three
 * prices and the usage flag are DataMember only. The option rows sit in the
 * RigheConfigurazioniProdotto slave, a plain auto-property that raises no notifications of its
 * own.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Card of a product configuration (MAGConfigurazioniProdottoTeste) with its option rows
    /// (MAGConfigurazioniProdottoRighe). The configurator fills it and ConfigurazioneProdottoEngine
    /// saves it; every setter notifies only when the value changes.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ConfigurazioneProdottoEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing fields. Writing them directly skips both notifications, so code inside the class
        /// has to go through the properties whenever listeners must hear of a change.
        /// </summary>
        private int mIdConfigurazione;
        private string mDescrizione;
        private DateTime mDataRegistrazione;
        private string mArticolo;
        private string mArticoloBaseVariante;
        private int mIdAnagrafica;
        private decimal mPrezzoVendita;
        private decimal mPrezzoMaggiorazioneTotale;
        private decimal mPrezzoVenditaTotale;
        private bool mConfigurazioneMovimentata;

        /// <summary>
        /// Option rows of the configuration, a 1:N slave filled by the card engine.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaConfigurazioneProdotto> RigheConfigurazioniProdotto { get; set; }

        /// <summary>
        /// DataMember puts the property in the serialised contract, while Column names the column
        /// it maps to; here both names are IdConfigurazione.
        /// </summary>
        [DataMember]
        [Column(Name = "IdConfigurazione")]
        public int IdConfigurazione
        {
            get { return mIdConfigurazione; }
            set
            {
                // The comparison keeps repeated assignments quiet: setting IdConfigurazione to 7
                // when it already holds 7 raises neither event.
                if (mIdConfigurazione != value)
                {
                    // Changing is raised before the field is written, so a handler can still read
                    // the old value, and Changed follows once the new value is in place. The name
                    // string has to match the property exactly for bindings to react.
                    RaiseNotifyPropertyChanging("IdConfigurazione");
                    mIdConfigurazione = value;
                    RaiseNotifyPropertyChanged("IdConfigurazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // String != compares contents ordinally, so "abc" to "ABC" notifies, and null and
                // the empty string count as different values.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different DateTimeKind raises no notification and keeps the old Kind.
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// The column is CodArt, as in ConfigurazioneProdotto.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodArtBaseVariante")]
        public string ArticoloBaseVariante
        {
            get { return mArticoloBaseVariante; }
            set
            {
                if (mArticoloBaseVariante != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloBaseVariante");
                    mArticoloBaseVariante = value;
                    RaiseNotifyPropertyChanged("ArticoloBaseVariante");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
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

        /// <summary>
        /// Prices come from the configurator result (ConfigurazioneProdottoManager); they map to no
        /// column.
        /// </summary>
        [DataMember]
        public decimal PrezzoVendita
        {
            get { return mPrezzoVendita; }
            set
            {
                // Decimal equality is numeric: assigning 10.50m over 10.5m raises nothing and the
                // field keeps the old scale.
                if (mPrezzoVendita != value)
                {
                    RaiseNotifyPropertyChanging("PrezzoVendita");
                    mPrezzoVendita = value;
                    RaiseNotifyPropertyChanged("PrezzoVendita");
                }
            }
        }

        [DataMember]
        public decimal PrezzoMaggiorazioneTotale
        {
            get { return mPrezzoMaggiorazioneTotale; }
            set
            {
                // The base price, the total surcharge and the total sale price are set
                // independently. Nothing in this class derives one from the others, so whoever
                // fills them has to keep them consistent.
                if (mPrezzoMaggiorazioneTotale != value)
                {
                    RaiseNotifyPropertyChanging("PrezzoMaggiorazioneTotale");
                    mPrezzoMaggiorazioneTotale = value;
                    RaiseNotifyPropertyChanged("PrezzoMaggiorazioneTotale");
                }
            }
        }

        [DataMember]
        public decimal PrezzoVenditaTotale
        {
            get { return mPrezzoVenditaTotale; }
            set
            {
                if (mPrezzoVenditaTotale != value)
                {
                    RaiseNotifyPropertyChanging("PrezzoVenditaTotale");
                    mPrezzoVenditaTotale = value;
                    RaiseNotifyPropertyChanged("PrezzoVenditaTotale");
                }
            }
        }

        /// <summary>
        /// True once a document or MPS row uses the configuration (ConfigurazioneProdottoEngine reads
        /// it); the card then no longer opens the configurator.
        /// </summary>
        [DataMember]
        public bool ConfigurazioneMovimentata
        {
            get { return mConfigurazioneMovimentata; }
            set
            {
                if (mConfigurazioneMovimentata != value)
                {
                    RaiseNotifyPropertyChanging("ConfigurazioneMovimentata");
                    mConfigurazioneMovimentata = value;
                    RaiseNotifyPropertyChanged("ConfigurazioneMovimentata");
                }
            }
        }

        /// <summary>
        /// The configuration adds no checks of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
