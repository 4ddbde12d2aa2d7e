/*
 * Holds the filter values and result rows of a due-date dashboard view as a serializable data
 * contract built on AbstractDataViewEntity. Each property is backed by a private field. Its setter
 * raises a changing notification, stores the value and then raises a changed notification, in that
 * order, and only when the new value differs from the stored one. Most filters are tagged as
 * parameters of the "Refresh" group, under external names that do not always match the property
 * names. The four date filters also carry a dynamic date default. Validation adds nothing beyond
 * the base class.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Entity;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// The contract namespace is part of the serialized form, so changing it breaks exchange with
    /// peers that expect the current namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoScadenzeEntity : AbstractDataViewEntity
    {
        /// <summary>
        /// The constructor assigns nothing, so fields keep C# defaults until set: dates are
        /// DateTime.MinValue, the id is 0, strings are null and flags are false.
        /// </summary>
        private TempTable1N mRigheScadenze;
        private DateTime mDataScadenzaDal;
        private DateTime mDataScadenzaAl;
        private DateTime mDataDocumentoDal;
        private DateTime mDataDocumentoAl;
        private TipoAnagraficaCruscotto mTipoAnagrafica;
        private int mIdAnagrafica;
        private string mPartita;
        private Boolean mSoloScadenzeAperte;
        private Boolean mConsideraProvvisorie;
        private string mCodConto;
        private string mNumeroDocumento;
        private Boolean mConsideraDateValidita;
        private Boolean mProvvisorie;

        public CruscottoScadenzeEntity()
            : base()
        {
        }

        /// <summary>
        /// Carries the result rows. Unlike the filters it has no DataParameter, so it is serialized
        /// but not part of the Refresh group.
        /// </summary>
        [DataMember()]
        public TempTable1N RigheScadenze
        {
            get { return mRigheScadenze; }
            set
            {
                // The guard skips both notifications when the same value is assigned again. Each
                // raise takes the property name as a literal string, so renaming a property means
                // updating these strings too.
                if (mRigheScadenze != value)
                {
                    // Changing fires before the field is written, so its listeners still read the
                    // old value; changed fires after, when the new one is stored.
                    this.RaiseNotifyPropertyChanging("RigheScadenze");
                    mRigheScadenze = value;
                    this.RaiseNotifyPropertyChanged("RigheScadenze");
                }
            }
        }

        /// <summary>
        /// Exposed under the parameter name DataScadenzaDa, which drops the final letter of the
        /// property name. The other three date bounds follow the same pattern, for example
        /// DataDocumentoAl becomes DataDocumentoA.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "DataScadenzaDa")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DataScadenzaDal
        {
            get { return mDataScadenzaDal; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs solely in Kind
                // counts as unchanged and raises no notification.
                if (mDataScadenzaDal != value)
                {
                    this.RaiseNotifyPropertyChanging("DataScadenzaDal");
                    mDataScadenzaDal = value;
                    this.RaiseNotifyPropertyChanged("DataScadenzaDal");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "DataScadenzaA")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime DataScadenzaAl
        {
            get { return mDataScadenzaAl; }
            set
            {
                if (mDataScadenzaAl != value)
                {
                    this.RaiseNotifyPropertyChanging("DataScadenzaAl");
                    mDataScadenzaAl = value;
                    this.RaiseNotifyPropertyChanged("DataScadenzaAl");
                }
            }
        }

        /// <summary>
        /// The document-date bounds have no dynamic default (None). The due-date bounds instead
        /// default to the first and last day of the month.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "DataDocumentoDa")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataDocumentoDal
        {
            get { return mDataDocumentoDal; }
            set
            {
                if (mDataDocumentoDal != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoDal");
                    mDataDocumentoDal = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoDal");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "DataDocumentoA")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataDocumentoAl
        {
            get { return mDataDocumentoAl; }
            set
            {
                if (mDataDocumentoAl != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoAl");
                    mDataDocumentoAl = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoAl");
                }
            }
        }

        /// <summary>
        /// Exposed as TipoCliFor. TipoAnagrafica and IdAnagrafica are separate parameters, and
        /// nothing in this class keeps them consistent with each other.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "TipoCliFor")]
        public TipoAnagraficaCruscotto TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// The parameter name idAnagrafica starts with a lowercase letter, unlike every other
        /// parameter name here. Until it is set the value is 0.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "idAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "Partita")]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                // String != compares contents, so assigning an equal but distinct string instance
                // raises no notification. A change from null to an empty string does count as a
                // change.
                if (mPartita != value)
                {
                    this.RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    this.RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "SoloScadenzeAperte")]
        public Boolean SoloScadenzeAperte
        {
            get { return mSoloScadenzeAperte; }
            set
            {
                if (mSoloScadenzeAperte != value)
                {
                    this.RaiseNotifyPropertyChanging("SoloScadenzeAperte");
                    mSoloScadenzeAperte = value;
                    this.RaiseNotifyPropertyChanged("SoloScadenzeAperte");
                }
            }
        }

        /// <summary>
        /// This is a Refresh parameter, while Provvisorie below is a separate flag with no
        /// parameter attribute. Setting one never touches the other.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "ConsideraProvvisorie")]
        public Boolean ConsideraProvvisorie
        {
            get { return mConsideraProvvisorie; }
            set
            {
                if (mConsideraProvvisorie != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraProvvisorie");
                    mConsideraProvvisorie = value;
                    this.RaiseNotifyPropertyChanged("ConsideraProvvisorie");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "CodConto")]
        public string CodConto
        {
            get { return mCodConto; }
            set
            {
                if (mCodConto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodConto");
                    mCodConto = value;
                    this.RaiseNotifyPropertyChanged("CodConto");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Serialized but not a Refresh parameter, the same as Provvisorie.
        /// </summary>
        [DataMember()]
        public Boolean ConsideraDateValidita
        {
            get { return mConsideraDateValidita; }
            set
            {
                if (mConsideraDateValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraDateValidita");
                    mConsideraDateValidita = value;
                    this.RaiseNotifyPropertyChanged("ConsideraDateValidita");
                }
            }
        }

        [DataMember()]
        public Boolean Provvisorie
        {
            get { return mProvvisorie; }
            set
            {
                if (mProvvisorie != value)
                {
                    this.RaiseNotifyPropertyChanging("Provvisorie");
                    mProvvisorie = value;
                    this.RaiseNotifyPropertyChanged("Provvisorie");
                }
            }
        }

        /// <summary>
        /// Only calls the base validation. No check here requires a Dal date to precede its Al date
        /// or the id to be positive, so such values reach the message list unchecked by this class.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
