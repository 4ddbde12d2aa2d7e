/*
 * Holds the figures of one slip row for one anagrafica. IdDoc links the row to the header, and
 * IdRiga and NrRiga identify it. Three enums classify the mandate, the agent and the generated
 * document. The rest are amounts, a rate and two flags. The class is pure data: no method
 * computes, validates or relates any of the amounts. Whatever consistency exists between
 * Provvigione, AltreCompetenze, BaseDiCalcolo and the contribution fields comes from the code that
 * fills the row.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System.Data.SqlClient;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// One agent row of the contribution slip. Unlike the header, the contract sets no explicit
    /// namespace, so it takes the default derived from the CLR namespace Pellarex.Contabilita.
    /// Adding or changing one alters the serialized contract. Every setter skips equal values.
    /// Otherwise it raises changing, stores, then raises changed, using the property name as the
    /// notification key.
    /// </summary>
    [DataContractAttribute]
    public class TMPDistinteEnasarcoRiga : AbstractUpdatableEntity
    {
        #region Proprietà

        /// <summary>
        /// Matches the header's IdDoc column. Nothing here keeps it in step with the header, so it
        /// must be set explicitly, as AggiornaDettagli does for quota rows.
        /// </summary>
        private System.Int32 mIdDoc;

        /// <summary>
        /// The notification keys are string literals and the DataMember has no Name. Renaming a
        /// property therefore changes its serialized member name and needs the literals updated, or
        /// listeners keep receiving the old name. The ColumnAttribute name is explicit, so the
        /// column mapping is unaffected.
        /// </summary>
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

        /// <summary>
        /// IdRiga and NrRiga are two separate integers. No code here derives one from the other or
        /// checks uniqueness, and both stay zero until assigned.
        /// </summary>
        private System.Int32 mIdRiga;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                if ((this.mIdRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private System.Int32 mNrRiga;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return this.mNrRiga;
            }
            set
            {
                if ((this.mNrRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Zero until assigned. No check here ties it to RagioneSociale, so the two can disagree if
        /// only one is updated.
        /// </summary>
        private System.Int32 mIdAnagrafica;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                if ((this.mIdAnagrafica != value))
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// String != compares text by value, so assigning a different instance with the same
        /// characters raises no notification. Null and an empty string count as different and do
        /// notify.
        /// </summary>
        private System.String mRagioneSociale;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return this.mRagioneSociale;
            }
            set
            {
                if ((this.mRagioneSociale != value))
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Enum. resolves to the Pellarex.Enum namespace because the enclosing Pellarex namespace
        /// is searched before the using directives. Until set, each enum field holds the value
        /// zero, whether or not that is a named member.
        /// </summary>
        private Enum.TipologiaMandatoAgente mTipoMandato;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoMandato")]
        public Enum.TipologiaMandatoAgente TipoMandato
        {
            get
            {
                return this.mTipoMandato;
            }
            set
            {
                if ((this.mTipoMandato != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoMandato");
                    this.mTipoMandato = value;
                    this.RaiseNotifyPropertyChanged("TipoMandato");
                }
            }
        }

        private Enum.TipologiaAgente mTipoAgente;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoAgente")]
        public Enum.TipologiaAgente TipoAgente
        {
            get
            {
                return this.mTipoAgente;
            }
            set
            {
                if ((this.mTipoAgente != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoAgente");
                    this.mTipoAgente = value;
                    this.RaiseNotifyPropertyChanged("TipoAgente");
                }
            }
        }

        /// <summary>
        /// TipoDocumentoGenerato, IdDocumentoGenerato and the DocumentoGenerato flag are
        /// independent fields. No setter touches the others, so setting DocumentoGenerato to true
        /// leaves the type and id as they were.
        /// </summary>
        private Enum.TipologiaDocumento mTipoDocumentoGenerato;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoDocumentoGenerato")]
        public Enum.TipologiaDocumento TipoDocumentoGenerato
        {
            get
            {
                return this.mTipoDocumentoGenerato;
            }
            set
            {
                if ((this.mTipoDocumentoGenerato != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumentoGenerato");
                    this.mTipoDocumentoGenerato = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumentoGenerato");
                }
            }
        }

        /// <summary>
        /// Zero until assigned. Nothing here requires it to be non-zero when DocumentoGenerato is
        /// true.
        /// </summary>
        private System.Int32 mIdDocumentoGenerato;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "IdDocumentoGenerato")]
        public int IdDocumentoGenerato
        {
            get
            {
                return this.mIdDocumentoGenerato;
            }
            set
            {
                if ((this.mIdDocumentoGenerato != value))
                {
                    this.RaiseNotifyPropertyChanging("IdDocumentoGenerato");
                    this.mIdDocumentoGenerato = value;
                    this.RaiseNotifyPropertyChanged("IdDocumentoGenerato");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale: 10.5m and 10.50m compare equal. Assigning 10.50m over a
        /// stored 10.5m raises no notification and keeps 10.5m, so a formatted output shows one
        /// decimal digit.
        /// </summary>
        private System.Decimal mProvvigione;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "Provvigione")]
        public decimal Provvigione
        {
            get
            {
                return this.mProvvigione;
            }
            set
            {
                if ((this.mProvvigione != value))
                {
                    this.RaiseNotifyPropertyChanging("Provvigione");
                    this.mProvvigione = value;
                    this.RaiseNotifyPropertyChanged("Provvigione");
                }
            }
        }

        /// <summary>
        /// Like every decimal here, zero until assigned, and any value including a negative one is
        /// accepted.
        /// </summary>
        private System.Decimal mAltreCompetenze;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "AltreCompetenze")]
        public decimal AltreCompetenze
        {
            get
            {
                return this.mAltreCompetenze;
            }
            set
            {
                if ((this.mAltreCompetenze != value))
                {
                    this.RaiseNotifyPropertyChanging("AltreCompetenze");
                    this.mAltreCompetenze = value;
                    this.RaiseNotifyPropertyChanged("AltreCompetenze");
                }
            }
        }

        /// <summary>
        /// Stored, not derived. No code here sums Provvigione and AltreCompetenze into it, so
        /// changing either leaves this value as it was until the caller sets it again.
        /// </summary>
        private System.Decimal mBaseDiCalcolo;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "BaseDiCalcolo")]
        public decimal BaseDiCalcolo
        {
            get
            {
                return this.mBaseDiCalcolo;
            }
            set
            {
                if ((this.mBaseDiCalcolo != value))
                {
                    this.RaiseNotifyPropertyChanging("BaseDiCalcolo");
                    this.mBaseDiCalcolo = value;
                    this.RaiseNotifyPropertyChanged("BaseDiCalcolo");
                }
            }
        }

        /// <summary>
        /// Kept apart from ContributoMandante and ContributoAgente. No code here checks their sum
        /// against it: a Contributo of 100 with parts of 60 and 30 is stored exactly as given.
        /// </summary>
        private System.Decimal mContributo;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "Contributo")]
        public decimal Contributo
        {
            get
            {
                return this.mContributo;
            }
            set
            {
                if ((this.mContributo != value))
                {
                    this.RaiseNotifyPropertyChanging("Contributo");
                    this.mContributo = value;
                    this.RaiseNotifyPropertyChanged("Contributo");
                }
            }
        }

        private System.Decimal mContributoMandante;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ContributoMandante")]
        public decimal ContributoMandante
        {
            get
            {
                return this.mContributoMandante;
            }
            set
            {
                if ((this.mContributoMandante != value))
                {
                    this.RaiseNotifyPropertyChanging("ContributoMandante");
                    this.mContributoMandante = value;
                    this.RaiseNotifyPropertyChanged("ContributoMandante");
                }
            }
        }

        private System.Decimal mContributoAgente;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ContributoAgente")]
        public decimal ContributoAgente
        {
            get
            {
                return this.mContributoAgente;
            }
            set
            {
                if ((this.mContributoAgente != value))
                {
                    this.RaiseNotifyPropertyChanging("ContributoAgente");
                    this.mContributoAgente = value;
                    this.RaiseNotifyPropertyChanged("ContributoAgente");
                }
            }
        }

        /// <summary>
        /// ContributoIntegrazione and ContributoIntegrazioneUtilizzato are two independent
        /// decimals, and nothing here compares one with the other.
        /// </summary>
        private System.Decimal mContributoIntegrazione;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ContributoIntegrazione")]
        public decimal ContributoIntegrazione
        {
            get
            {
                return this.mContributoIntegrazione;
            }
            set
            {
                if ((this.mContributoIntegrazione != value))
                {
                    this.RaiseNotifyPropertyChanging("ContributoIntegrazione");
                    this.mContributoIntegrazione = value;
                    this.RaiseNotifyPropertyChanged("ContributoIntegrazione");
                }
            }
        }

        private System.Decimal mContributoIntegrazioneUtilizzato;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ContributoIntegrazioneUtilizzato")]
        public decimal ContributoIntegrazioneUtilizzato
        {
            get
            {
                return this.mContributoIntegrazioneUtilizzato;
            }
            set
            {
                if ((this.mContributoIntegrazioneUtilizzato != value))
                {
                    this.RaiseNotifyPropertyChanging("ContributoIntegrazioneUtilizzato");
                    this.mContributoIntegrazioneUtilizzato = value;
                    this.RaiseNotifyPropertyChanged("ContributoIntegrazioneUtilizzato");
                }
            }
        }

        /// <summary>
        /// No code here applies this rate to BaseDiCalcolo or any other amount, and no range is
        /// enforced on it.
        /// </summary>
        private System.Decimal mAliquotaAgente;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "AliquotaAgente")]
        public decimal AliquotaAgente
        {
            get
            {
                return this.mAliquotaAgente;
            }
            set
            {
                if ((this.mAliquotaAgente != value))
                {
                    this.RaiseNotifyPropertyChanging("AliquotaAgente");
                    this.mAliquotaAgente = value;
                    this.RaiseNotifyPropertyChanged("AliquotaAgente");
                }
            }
        }

        /// <summary>
        /// False until assigned. It is not derived from any amount in this row, so it changes only
        /// when a caller sets it.
        /// </summary>
        private System.Boolean mMassimaleRaggiunto;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "MassimaleRaggiunto")]
        public bool MassimaleRaggiunto
        {
            get
            {
                return this.mMassimaleRaggiunto;
            }
            set
            {
                if ((this.mMassimaleRaggiunto != value))
                {
                    this.RaiseNotifyPropertyChanging("MassimaleRaggiunto");
                    this.mMassimaleRaggiunto = value;
                    this.RaiseNotifyPropertyChanged("MassimaleRaggiunto");
                }
            }
        }

        /// <summary>
        /// False until assigned. Set on its own, it does not fill TipoDocumentoGenerato or
        /// IdDocumentoGenerato.
        /// </summary>
        private System.Boolean mDocumentoGenerato;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "DocumentoGenerato")]
        public bool DocumentoGenerato
        {
            get
            {
                return this.mDocumentoGenerato;
            }
            set
            {
                if ((this.mDocumentoGenerato != value))
                {
                    this.RaiseNotifyPropertyChanging("DocumentoGenerato");
                    this.mDocumentoGenerato = value;
                    this.RaiseNotifyPropertyChanged("DocumentoGenerato");
                }
            }
        }

        #endregion
    }
}
