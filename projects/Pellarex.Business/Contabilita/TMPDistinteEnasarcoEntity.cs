/*
 * Header entity for one slip, with child collections for its rows and its quota rows. Each scalar
 * field maps to a column through ColumnAttribute and is serialized as a data member. Setters
 * notify only when the value differs. AggiornaDettagli appends quota rows. It marks each row Added
 * and stamps it with the header's IdDoc as it is at call time, so IdDoc must already hold its
 * final value before the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class TMPDistinteEnasarcoEntity : AbstractCardEntity
    {
        /// <summary>
        /// Only the quota list is created here. TMPEnasarcoRighe is left null until a caller
        /// assigns it. DataContractSerializer does not run constructors, so after deserialization
        /// both collections hold whatever the serialized data carried.
        /// </summary>
        public TMPDistinteEnasarcoEntity()
        {
            this.TMPEnasarcoRigheQuote = new List<TMPDistinteEnasarcoRigaQuota>();
        }

        #region Proprietà

        /// <summary>
        /// AggiornaDettagli copies this value onto each quota row it adds. Changing IdDoc
        /// afterwards does not update rows that were already appended.
        /// </summary>
        private System.Int32 mIdDoc;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return this.mIdDoc;
            }
            set
            {
                if ((this.mIdDoc != value))
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        private System.Int32 mAnno;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "Anno")]
        public int Anno
        {
            get
            {
                return this.mAnno;
            }
            set
            {
                if ((this.mAnno != value))
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Enum. resolves to the Pellarex.Enum namespace, not System.Enum, because the enclosing
        /// Pellarex namespace is searched before the file's using directives. An unset value is the
        /// enum's zero value.
        /// </summary>
        private Enum.TipoDecodificaPeriodo mTrimestre;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "Trimestre")]
        public Enum.TipoDecodificaPeriodo Trimestre
        {
            get
            {
                return this.mTrimestre;
            }
            set
            {
                if ((this.mTrimestre != value))
                {
                    this.RaiseNotifyPropertyChanging("Trimestre");
                    this.mTrimestre = value;
                    this.RaiseNotifyPropertyChanged("Trimestre");
                }
            }
        }

        private System.Boolean mDefinitivo;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "Definitivo")]
        public bool Definitivo
        {
            get
            {
                return this.mDefinitivo;
            }
            set
            {
                if ((this.mDefinitivo != value))
                {
                    this.RaiseNotifyPropertyChanging("Definitivo");
                    this.mDefinitivo = value;
                    this.RaiseNotifyPropertyChanged("Definitivo");
                }
            }
        }

        /// <summary>
        /// DateTime fields hold DateTime.MinValue until assigned.
        /// </summary>
        private System.DateTime mDataDistinta;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "DataDistinta")]
        public System.DateTime DataDistinta
        {
            get
            {
                return this.mDataDistinta;
            }
            set
            {
                if ((this.mDataDistinta != value))
                {
                    this.RaiseNotifyPropertyChanging("DataDistinta");
                    this.mDataDistinta = value;
                    this.RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }

        /// <summary>
        /// Nothing in this class checks that DataCompetenzaDal is not later than DataCompetenzaAl,
        /// because OnIsValid adds no messages.
        /// </summary>
        private System.DateTime mDataCompetenzaDal;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "DataCompetenzaDal")]
        public System.DateTime DataCompetenzaDal
        {
            get
            {
                return this.mDataCompetenzaDal;
            }
            set
            {
                if ((this.mDataCompetenzaDal != value))
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaDal");
                    this.mDataCompetenzaDal = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaDal");
                }
            }
        }

        private System.DateTime mDataCompetenzaAl;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "DataCompetenzaAl")]
        public System.DateTime DataCompetenzaAl
        {
            get
            {
                return this.mDataCompetenzaAl;
            }
            set
            {
                if ((this.mDataCompetenzaAl != value))
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaAl");
                    this.mDataCompetenzaAl = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaAl");
                }
            }
        }

        private Enum.TipoPeriodicitaBlackList mPeriodicita;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "Periodicita")]
        public Enum.TipoPeriodicitaBlackList Periodicita
        {
            get
            {
                return this.mPeriodicita;
            }
            set
            {
                if ((this.mPeriodicita != value))
                {
                    this.RaiseNotifyPropertyChanging("Periodicita");
                    this.mPeriodicita = value;
                    this.RaiseNotifyPropertyChanged("Periodicita");
                }
            }
        }

        /// <summary>
        /// No ColumnAttribute, so this collection is not mapped to a column of the header.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ObservableSlave1N<TMPDistinteEnasarcoRiga> TMPEnasarcoRighe { get; set; }

        /// <summary>
        /// A plain List raises no change notification when items are added, so adding quota rows
        /// does not show up through this entity's property-changed events.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<TMPDistinteEnasarcoRigaQuota> TMPEnasarcoRigheQuote { get; set; }

        #endregion

        /// <summary>
        /// Adds nothing to messageList, so this entity contributes no validation messages of its
        /// own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// A null argument makes Select throw ArgumentNullException, and an empty list changes
        /// nothing. Rows are appended, not merged, so calling twice with the same input adds them
        /// twice.
        /// </summary>
        public void AggiornaDettagli(List< TMPDistinteEnasarcoRigaQuota> dettagliNuovi)
        {
            // Clone returns an object. If it is not a TMPDistinteEnasarcoRigaQuota, the as cast
            // yields null and the next line throws NullReferenceException.
            var nuovi = dettagliNuovi.Select(a => a.Clone() as TMPDistinteEnasarcoRigaQuota).ToList();
            // Marking each copy Added makes it count as a new row. It also takes the header's
            // current IdDoc, so with IdDoc 42 every appended row gets IdDoc 42.
            nuovi.ForEach(a => { a.State = Pellarex.EstroAF.EntityState.Added; a.IdDoc = this.IdDoc; });
            this.TMPEnasarcoRigheQuote.AddRange(nuovi);
        }
    }
}
