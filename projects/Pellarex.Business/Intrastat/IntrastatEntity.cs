/*
 * Gathers what an Intrastat generation works on: the goods rows and services rows, a header, two
 * flags for statistical values on sales and purchases, a second header, a ValutaEDI currency, a
 * message list and generation parameters. The first five properties keep private fields and raise
 * a changing notice before and a changed notice after storing a new value. They skip both notices
 * when the value is unchanged. The last four are auto-properties and raise no notices when set.
 * All nine are DataMember, so every one travels when the entity is serialized.
 */
namespace Pellarex.Intrastat
{
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class IntrastatEntity : AbstractModalEntity
    {
        /// <summary>
        /// Both row lists start as null, because nothing in this class creates them, so readers
        /// must handle a null list until one is assigned.
        /// </summary>
        private ObservableList<RigaIntrastatBeni> mRigheIntrastatBeni;

        private ObservableList<RigaIntrastatServizi> mRigheIntrastatServizi;

        private TestaIntrastat mTestaIntrastat;

        private bool mValoriStatisticiCessioni;

        private bool mValoriStatisticiAcquisti;

        [DataMember]
        public ObservableList<RigaIntrastatBeni> RigheIntrastatBeni
        {
            get
            {
                return this.mRigheIntrastatBeni;
            }

            set
            {
                // Adding or removing rows in the current list does not pass through this setter
                // and raises none of these notices; only assigning a different list does.
                if (this.mRigheIntrastatBeni != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheIntrastatBeni");
                    this.mRigheIntrastatBeni = value;
                    this.RaiseNotifyPropertyChanged("RigheIntrastatBeni");
                }
            }
        }

        [DataMember]
        public ObservableList<RigaIntrastatServizi> RigheIntrastatServizi
        {
            get
            {
                return this.mRigheIntrastatServizi;
            }

            set
            {
                if (this.mRigheIntrastatServizi != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheIntrastatServizi");
                    this.mRigheIntrastatServizi = value;
                    this.RaiseNotifyPropertyChanged("RigheIntrastatServizi");
                }
            }
        }

        [DataMember]
        public TestaIntrastat TestaIntrastat
        {
            get
            {
                return this.mTestaIntrastat;
            }

            set
            {
                // The same guard applies to the header: reassigning the header already held raises
                // nothing.
                if (this.mTestaIntrastat != value)
                {
                    this.RaiseNotifyPropertyChanging("TestaIntrastat");
                    this.mTestaIntrastat = value;
                    this.RaiseNotifyPropertyChanged("TestaIntrastat");
                }
            }
        }

        [DataMember]
        public bool ValoriStatisticiCessioni
        {
            get
            {
                return this.mValoriStatisticiCessioni;
            }

            set
            {
                // Both flags start false, so assigning false first raises nothing; the first
                // notice fires when a flag actually changes.
                if (this.mValoriStatisticiCessioni != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoriStatisticiCessioni");
                    this.mValoriStatisticiCessioni = value;
                    this.RaiseNotifyPropertyChanged("ValoriStatisticiCessioni");
                }
            }
        }

        [DataMember]
        public bool ValoriStatisticiAcquisti
        {
            get
            {
                return this.mValoriStatisticiAcquisti;
            }

            set
            {
                if (this.mValoriStatisticiAcquisti != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoriStatisticiAcquisti");
                    this.mValoriStatisticiAcquisti = value;
                    this.RaiseNotifyPropertyChanged("ValoriStatisticiAcquisti");
                }
            }
        }

        /// <summary>
        /// Testa intrastat
        /// </summary>
        [DataMember]
        public TestaIntrastat TestaIntrastatEngine
        {
            // Unlike TestaIntrastat above, this header is a plain auto-property: setting it raises
            // no changing or changed notice through this class.
            get;
            set;
        }

        [DataMember]
        public Valuta ValutaEDI
        {
            get;
            set;
        }

        [DataMember]
        public MessageList MessageList
        {
            // Starts null because nothing here creates it, so a list has to be assigned before
            // messages can be added to it.
            get;
            set;
        }

        [DataMember]
        public ParametriGenerazioneIntrastat ParametriIntrastat
        {
            get;
            set;
        }
    }
}
