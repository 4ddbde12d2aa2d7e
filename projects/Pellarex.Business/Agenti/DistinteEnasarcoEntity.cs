/*
 * Holds a head record with its own scalar columns, a one-to-many collection of
 * DistinteEnasarcoRiga rows and a plain list of DistinteEnasarcoRigaQuota items. Each scalar
 * property maps to a column of the same name. Its setter raises changing and changed notifications
 * only when the assigned value differs. AggiornaDettagli holds the only logic: it appends clones
 * of the given quotas, marks them Added and stamps them with this head's IdDoc. IdDoc must
 * therefore be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
// To use runtime serialization attributes, you must add a reference to the System.Runtime.Serialization assembly.
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;


namespace Pellarex.Agenti
{
    /// <summary>
    /// The contract namespace is set explicitly, so it stays fixed if the CLR namespace changes.
    /// The row classes set none and take theirs from Pellarex.Agenti, so both ends must agree on
    /// these names.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class DistinteEnasarcoEntity : AbstractCardEntity
    {
        /// <summary>
        /// Empty override: this entity writes nothing into messageList, so it adds no validation
        /// messages of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        public DistinteEnasarcoEntity()
        {
            // Only the quota list is created here, and ATTEnasarcoRighe stays null until it is
            // assigned. DataContractSerializer does not run constructors, so after deserialization
            // this list is whatever the payload carried.
            ATTEnasarcoRigheQuote = new List<DistinteEnasarcoRigaQuota>();
        }


        private TipoPeriodicitaBlackList mPeriodicita;
        [DataMember]
        [Column(Name = "Periodicita")]
        public TipoPeriodicitaBlackList Periodicita
        {
            get
            {
                return mPeriodicita;
            }
            // Changing is raised before the field is written and Changed after it. Both fire only
            // on a real difference, so assigning the current value is a no-op that raises no
            // events.
            set
            {
                if (mPeriodicita != value)
                {
                    RaiseNotifyPropertyChanging("Periodicita");
                    mPeriodicita = value;
                    RaiseNotifyPropertyChanged("Periodicita");
                }
            }
        }
        private int mIdDoc;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }
        private int mAnno;
        [DataMember]
        [Column(Name = "Anno")]
        public int Anno
        {
            get
            {
                return mAnno;
            }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }
        private TipoDecodificaPeriodo mTrimestre;
        [DataMember]
        [Column(Name = "Trimestre")]
        public TipoDecodificaPeriodo Trimestre
        {
            get
            {
                return mTrimestre;
            }
            set
            {
                if (mTrimestre != value)
                {
                    RaiseNotifyPropertyChanging("Trimestre");
                    mTrimestre = value;
                    RaiseNotifyPropertyChanged("Trimestre");
                }
            }
        }
        private DateTime mDataDistinta;
        [DataMember]
        [Column(Name = "DataDistinta")]
        public DateTime DataDistinta
        {
            get
            {
                return mDataDistinta;
            }
            set
            {
                // DateTime inequality compares ticks only. Assigning the same instant with a
                // different Kind therefore raises nothing and keeps the Kind already stored.
                if (mDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("DataDistinta");
                    mDataDistinta = value;
                    RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }
        /// <summary>
        /// No check ties this date to DataCompetenzaAl, and either can be set without the other. A
        /// date never assigned reads as DateTime.MinValue.
        /// </summary>
        private DateTime mDataCompetenzaDal;
        [DataMember]
        [Column(Name = "DataCompetenzaDal")]
        public DateTime DataCompetenzaDal
        {
            get
            {
                return mDataCompetenzaDal;
            }
            set
            {
                if (mDataCompetenzaDal != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaDal");
                    mDataCompetenzaDal = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaDal");
                }
            }
        }
        private DateTime mDataCompetenzaAl;
        [DataMember]
        [Column(Name = "DataCompetenzaAl")]
        public DateTime DataCompetenzaAl
        {
            get
            {
                return mDataCompetenzaAl;
            }
            set
            {
                if (mDataCompetenzaAl != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaAl");
                    mDataCompetenzaAl = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaAl");
                }
            }
        }
        /// <summary>
        /// Defaults to false. The setter accepts a change in either direction with no further
        /// check.
        /// </summary>
        private bool mDefinitivo;
        [DataMember]
        [Column(Name = "Definitivo")]
        public bool Definitivo
        {
            get
            {
                return mDefinitivo;
            }
            set
            {
                if (mDefinitivo != value)
                {
                    RaiseNotifyPropertyChanging("Definitivo");
                    mDefinitivo = value;
                    RaiseNotifyPropertyChanged("Definitivo");
                }
            }
        }

        /// <summary>
        /// The constructor does not create this collection, so it is null until a caller or the
        /// deserializer assigns it.
        /// </summary>
        [DataMember()]
        public ObservableSlave1N<DistinteEnasarcoRiga> ATTEnasarcoRighe { get; set; }

        /// <summary>
        /// A plain List raises no collection notifications. Quotas appended by AggiornaDettagli are
        /// seen only by code that reads the list again.
        /// </summary>
        [DataMember()]
        public List<DistinteEnasarcoRigaQuota> ATTEnasarcoRigheQuote { get; set; }


        /// <summary>
        /// Appends and never replaces: existing quotas remain, and an item passed twice is added
        /// twice. A null dettagliNuovi throws from Select, and an empty list adds nothing.
        /// </summary>
        public void AggiornaDettagli(List<DistinteEnasarcoRigaQuota> dettagliNuovi)
        {
            // Clone must return a DistinteEnasarcoRigaQuota. Because of the 'as' cast, any other
            // type becomes null and the ForEach below throws on a.State. State and IdDoc are then
            // set on the objects Clone returns, not on the items passed in.
            var daAggiungere = dettagliNuovi
                                     .Select(a => a.Clone() as DistinteEnasarcoRigaQuota)
                                     .ToList();

            // imposto il newEntityState e il documentId per gli elementi nuovi
            daAggiungere.ForEach(a =>
            {
                // Every appended item is flagged Added, even one cloned from a quota that already
                // carried another State.
                a.State = Pellarex.EstroAF.EntityState.Added;
                // The value is read at call time. With IdDoc 42 each clone gets 42, and a later
                // change to the head's IdDoc does not reach quotas already appended.
                a.IdDoc = this.IdDoc;
            });
            ATTEnasarcoRigheQuote.AddRange(daAggiungere);
        }
    }
}
