/*
 * Stores the values exposed through IParamertriEsplosioneDistintaBase in an updatable,
 * serializable entity that raises change notifications. Its state is nineteen private fields: a
 * property code, a TipoFamigliaDocumento, an Int16 level and sixteen Boolean switches. Every
 * setter follows one pattern: it acts only when the value differs, raising the changing
 * notification, then assigning, then raising the changed notification. Every property carries
 * NoTemplate, a ColumnAttribute name and a DataMember with a short explicit name such as E1 or
 * E21, so the serialized names do not depend on the property names. The class has no constructor
 * logic and no validation override.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriEsplosioneDistintaBaseCausaliMagazzinoEntity : AbstractUpdatableEntity, IParamertriEsplosioneDistintaBase
    {
        #region Private Variables

        /// <summary>
        /// The backing fields start at CLR defaults: null for mProprieta, the zero value for
        /// mFamiglia, 0 for mLivello and false for each flag.
        /// </summary>
        private String mProprieta;
        private TipoFamigliaDocumento mFamiglia;
        private Boolean mValorizzaProdottoFinito;
        private Boolean mConsideraPerScarto;
        private Boolean mConsideraProvenienza;
        private Boolean mConsideraDateValidita;
        private Boolean mConsideraSL;
        private Boolean mConsideraMP;
        private Boolean mConsideraCosti;
        private Boolean mConsideraFasi;
        private Boolean mConsideraNote;
        private Boolean mConsideraStop;
        private Boolean mConsideraLivelli;
        private Int16 mLivello;
        private Boolean mTrasformaPFServizio;
        private Boolean mTrasformaPFNota;
        private Boolean mEsplodiSLNota;
        private Boolean mEsplodiMPNota;
        private Boolean mPredefinito;
        #endregion Private Variables

        #region Public Propierts

        /// <summary>
        /// A text code stored under the column name CodProprieta and serialized as E1. Renaming the
        /// property keeps the wire name, but editing the Name argument changes what serialized data
        /// must contain.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E1")]
        [ColumnAttribute(Name = "CodProprieta")]
        public String Proprieta
        {
            get
            {
                return mProprieta;
            }
            set
            {
                // String != compares content, so the same code arriving as a new string instance
                // raises no notification.
                if (mProprieta != value)
                {
                    RaiseNotifyPropertyChanging("Proprieta");
                    mProprieta = value;
                    RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        /// <summary>
        /// Serialized as E21. Without an Order argument, DataContractSerializer sorts members by
        /// serialized name in ordinal order, so E10 follows E1 and E21 follows E20, whatever the
        /// order in the source.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E21")]
        [ColumnAttribute(Name = "Famiglia")]
        public TipoFamigliaDocumento Famiglia
        {
            get
            {
                return mFamiglia;
            }
            set
            {
                // Enum values compare by their underlying number, so casting the same number back
                // in raises nothing.
                if (mFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("Famiglia");
                    mFamiglia = value;
                    RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }

        /// <summary>
        /// The column name ValorizzaPF differs from the property name ValorizzaProdottoFinito. The
        /// wire name is E2.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E2")]
        [ColumnAttribute(Name = "ValorizzaPF")]
        public Boolean ValorizzaProdottoFinito
        {
            get
            {
                return mValorizzaProdottoFinito;
            }
            set
            {
                if (mValorizzaProdottoFinito != value)
                {
                    RaiseNotifyPropertyChanging("ValorizzaProdottoFinito");
                    mValorizzaProdottoFinito = value;
                    RaiseNotifyPropertyChanged("ValorizzaProdottoFinito");
                }
            }
        }

        /// <summary>
        /// Each Boolean switch starts false, so a new instance has every switch off until it is
        /// set.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E5")]
        [ColumnAttribute(Name = "ConsideraPerScarto")]
        public Boolean ConsideraPerScarto
        {
            get
            {
                return mConsideraPerScarto;
            }
            set
            {
                // Assigning the value already held is a no-op: neither notification fires, so
                // re-sending an unchanged state produces no change events.
                if (mConsideraPerScarto != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraPerScarto");
                    mConsideraPerScarto = value;
                    RaiseNotifyPropertyChanged("ConsideraPerScarto");
                }
            }
        }

        [NoTemplate]
        [DataMember(Name = "E6")]
        [ColumnAttribute(Name = "ConsideraProvenienza")]
        public Boolean ConsideraProvenienza
        {
            get
            {
                return mConsideraProvenienza;
            }
            set
            {
                if (mConsideraProvenienza != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraProvenienza");
                    mConsideraProvenienza = value;
                    RaiseNotifyPropertyChanged("ConsideraProvenienza");
                }
            }
        }

        /// <summary>
        /// Serialized as E7 under the column name ConsideraDateValidita. The setter does not read
        /// any other switch.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E7")]
        [ColumnAttribute(Name = "ConsideraDateValidita")]
        public Boolean ConsideraDateValidita
        {
            get
            {
                return mConsideraDateValidita;
            }
            set
            {
                if (mConsideraDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraDateValidita");
                    mConsideraDateValidita = value;
                    RaiseNotifyPropertyChanged("ConsideraDateValidita");
                }
            }
        }

        /// <summary>
        /// ConsideraSL and ConsideraMP are stored independently, so any combination of the two can
        /// be set.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E8")]
        [ColumnAttribute(Name = "ConsideraSL")]
        public Boolean ConsideraSL
        {
            get
            {
                return mConsideraSL;
            }
            set
            {
                if (mConsideraSL != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraSL");
                    mConsideraSL = value;
                    RaiseNotifyPropertyChanged("ConsideraSL");
                }
            }
        }

        [NoTemplate]
        [DataMember(Name = "E9")]
        [ColumnAttribute(Name = "ConsideraMP")]
        public Boolean ConsideraMP
        {
            get
            {
                return mConsideraMP;
            }
            set
            {
                if (mConsideraMP != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraMP");
                    mConsideraMP = value;
                    RaiseNotifyPropertyChanged("ConsideraMP");
                }
            }
        }

        /// <summary>
        /// Serialized as E10. Under ordinal sorting it comes right after E1, ahead of E2.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E10")]
        [ColumnAttribute(Name = "ConsideraCosti")]
        public Boolean ConsideraCosti
        {
            get
            {
                return mConsideraCosti;
            }
            set
            {
                if (mConsideraCosti != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraCosti");
                    mConsideraCosti = value;
                    RaiseNotifyPropertyChanged("ConsideraCosti");
                }
            }
        }

        [NoTemplate]
        [DataMember(Name = "E11")]
        [ColumnAttribute(Name = "ConsideraFasi")]
        public Boolean ConsideraFasi
        {
            get
            {
                return mConsideraFasi;
            }
            set
            {
                if (mConsideraFasi != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraFasi");
                    mConsideraFasi = value;
                    RaiseNotifyPropertyChanged("ConsideraFasi");
                }
            }
        }

        [NoTemplate]
        [DataMember(Name = "E12")]
        [ColumnAttribute(Name = "ConsideraNote")]
        public Boolean ConsideraNote
        {
            get
            {
                return mConsideraNote;
            }
            set
            {
                if (mConsideraNote != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraNote");
                    mConsideraNote = value;
                    RaiseNotifyPropertyChanged("ConsideraNote");
                }
            }
        }

        /// <summary>
        /// Serialized as E13 under the column name ConsideraStop. Like every switch here, it has no
        /// dependency on the others.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E13")]
        [ColumnAttribute(Name = "ConsideraStop")]
        public Boolean ConsideraStop
        {
            get
            {
                return mConsideraStop;
            }
            set
            {
                if (mConsideraStop != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraStop");
                    mConsideraStop = value;
                    RaiseNotifyPropertyChanged("ConsideraStop");
                }
            }
        }

        /// <summary>
        /// Setting this switch does not touch Livello. The two values are stored and notified
        /// separately.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E14")]
        [ColumnAttribute(Name = "ConsideraLivelli")]
        public Boolean ConsideraLivelli
        {
            get
            {
                return mConsideraLivelli;
            }
            set
            {
                if (mConsideraLivelli != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraLivelli");
                    mConsideraLivelli = value;
                    RaiseNotifyPropertyChanged("ConsideraLivelli");
                }
            }
        }

        /// <summary>
        /// An Int16 level with no range check in the setter. Its value is stored whether or not
        /// ConsideraLivelli is on.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E15")]
        [ColumnAttribute(Name = "Livello")]
        public Int16 Livello
        {
            get
            {
                return mLivello;
            }
            set
            {
                // Compares numerically, so writing 0 to a new instance matches the initial value
                // and raises nothing.
                if (mLivello != value)
                {
                    RaiseNotifyPropertyChanging("Livello");
                    mLivello = value;
                    RaiseNotifyPropertyChanged("Livello");
                }
            }
        }

        /// <summary>
        /// TrasformaPFServizio and TrasformaPFNota are separate flags, and nothing here stops both
        /// from being true at once.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E16")]
        [ColumnAttribute(Name = "TrasformaPFServizio")]
        public Boolean TrasformaPFServizio
        {
            get
            {
                return mTrasformaPFServizio;
            }
            set
            {
                if (mTrasformaPFServizio != value)
                {
                    RaiseNotifyPropertyChanging("TrasformaPFServizio");
                    mTrasformaPFServizio = value;
                    RaiseNotifyPropertyChanged("TrasformaPFServizio");
                }
            }
        }

        [NoTemplate]
        [DataMember(Name = "E17")]
        [ColumnAttribute(Name = "TrasformaPFNota")]
        public Boolean TrasformaPFNota
        {
            get
            {
                return mTrasformaPFNota;
            }
            set
            {
                if (mTrasformaPFNota != value)
                {
                    RaiseNotifyPropertyChanging("TrasformaPFNota");
                    mTrasformaPFNota = value;
                    RaiseNotifyPropertyChanged("TrasformaPFNota");
                }
            }
        }

        /// <summary>
        /// EsplodiSLNota is stored apart from ConsideraSL, so it can be true while ConsideraSL is
        /// false.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E18")]
        [ColumnAttribute(Name = "EsplodiSLNota")]
        public Boolean EsplodiSLNota
        {
            get
            {
                return mEsplodiSLNota;
            }
            set
            {
                if (mEsplodiSLNota != value)
                {
                    RaiseNotifyPropertyChanging("EsplodiSLNota");
                    mEsplodiSLNota = value;
                    RaiseNotifyPropertyChanged("EsplodiSLNota");
                }
            }
        }

        /// <summary>
        /// EsplodiMPNota is stored apart from ConsideraMP, so the two flags can hold any
        /// combination.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E19")]
        [ColumnAttribute(Name = "EsplodiMPNota")]
        public Boolean EsplodiMPNota
        {
            get
            {
                return mEsplodiMPNota;
            }
            set
            {
                if (mEsplodiMPNota != value)
                {
                    RaiseNotifyPropertyChanging("EsplodiMPNota");
                    mEsplodiMPNota = value;
                    RaiseNotifyPropertyChanged("EsplodiMPNota");
                }
            }
        }

        /// <summary>
        /// Applies to this instance only. Nothing here clears Predefinito on other parameter sets
        /// when this one is set to true.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "E20")]
        [ColumnAttribute(Name = "Predefinito")]
        public Boolean Predefinito
        {
            get
            {
                return mPredefinito;
            }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging("Predefinito");
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }
        #endregion Public Propierts
    }
}
