/*
 * Holds one row of the head's ATTEnasarcoRighe collection as a flat record of identifiers, party
 * data, type codes, amounts and flags. Every property maps to a column of the same name and is
 * serialized as a data member. Each setter follows the same sequence: compare with the stored
 * value, then raise changing, write the field and raise changed. The class does no calculation, so
 * its amounts and flags are stored exactly as callers set them. It shares the IdDoc and IdRiga
 * fields with DistinteEnasarcoRigaQuota.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;


namespace Pellarex.Agenti
{
    /// <summary>
    /// With no Namespace given, the contract name and namespace come from the CLR type. Renaming or
    /// moving the class changes what is exchanged on the wire.
    /// </summary>
    [DataContract]
    public class DistinteEnasarcoRiga : AbstractUpdatableEntity
    {
        /// <summary>
        /// Defaults to 0. AggiornaDettagli on the head stamps IdDoc only on quotas, so rows must
        /// receive this value some other way.
        /// </summary>
        private int mIdDoc;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            // Setting the value already held raises no events. The names passed to the
            // notifications must match the property name exactly for listeners bound by name.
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
        /// <summary>
        /// IdRiga and NrRiga are independent integers. Setting one never updates the other, and
        /// neither is checked for uniqueness here.
        /// </summary>
        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return mNrRiga;
            }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        /// <summary>
        /// Plain integer with no lookup or range check. A row built without it carries 0.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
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
        private string mRagioneSociale;
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                // String inequality compares contents ordinally. Changing null to an empty string
                // counts as a change and raises both notifications, while assigning an equal
                // string raises none.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        /// <summary>
        /// "Enum" resolves through the enclosing Pellarex namespace to Pellarex.Enum, ahead of
        /// System.Enum brought in by using System.
        /// </summary>
        private Enum.TipologiaMandatoAgente mTipoMandato;
        /// <summary>
        /// The enum is compared by its underlying value. A number outside the defined members is
        /// accepted and stored as it is.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoMandato")]
        public Enum.TipologiaMandatoAgente TipoMandato
        {
            get
            {
                return mTipoMandato;
            }
            set
            {
                if (mTipoMandato != value)
                {
                    RaiseNotifyPropertyChanging("TipoMandato");
                    mTipoMandato = value;
                    RaiseNotifyPropertyChanged("TipoMandato");
                }
            }
        }
        /// <summary>
        /// No rule links this type to TipoMandato, so any combination of the two can be stored.
        /// </summary>
        private Enum.TipologiaAgente mTipoAgente;
        [DataMember]
        [Column(Name = "TipoAgente")]
        public Enum.TipologiaAgente TipoAgente
        {
            get
            {
                return mTipoAgente;
            }
            set
            {
                if (mTipoAgente != value)
                {
                    RaiseNotifyPropertyChanging("TipoAgente");
                    mTipoAgente = value;
                    RaiseNotifyPropertyChanged("TipoAgente");
                }
            }
        }
        /// <summary>
        /// This field, IdDocumentoGenerato and the DocumentoGenerato flag are stored separately.
        /// Nothing here keeps them consistent, for example a false flag with a nonzero id.
        /// </summary>
        private TipologiaDocumento mTipoDocumentoGenerato;
        [DataMember]
        [Column(Name = "TipoDocumentoGenerato")]
        public TipologiaDocumento TipoDocumentoGenerato
        {
            get
            {
                return mTipoDocumentoGenerato;
            }
            set
            {
                if (mTipoDocumentoGenerato != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoGenerato");
                    mTipoDocumentoGenerato = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoGenerato");
                }
            }
        }
        private int mIdDocumentoGenerato;
        [DataMember]
        [Column(Name = "IdDocumentoGenerato")]
        public int IdDocumentoGenerato
        {
            get
            {
                return mIdDocumentoGenerato;
            }
            set
            {
                if (mIdDocumentoGenerato != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoGenerato");
                    mIdDocumentoGenerato = value;
                    RaiseNotifyPropertyChanged("IdDocumentoGenerato");
                }
            }
        }
        /// <summary>
        /// Decimal inequality compares numeric value, not scale. Assigning 1.00m over 1.0m raises
        /// nothing and keeps the stored 1.0m with its single decimal place.
        /// </summary>
        private decimal mProvvigione;
        [DataMember]
        [Column(Name = "Provvigione")]
        public decimal Provvigione
        {
            get
            {
                return mProvvigione;
            }
            set
            {
                if (mProvvigione != value)
                {
                    RaiseNotifyPropertyChanging("Provvigione");
                    mProvvigione = value;
                    RaiseNotifyPropertyChanged("Provvigione");
                }
            }
        }
        /// <summary>
        /// Kept apart from Provvigione. This class never adds the two together.
        /// </summary>
        private decimal mAltreCompetenze;
        [DataMember]
        [Column(Name = "AltreCompetenze")]
        public decimal AltreCompetenze
        {
            get
            {
                return mAltreCompetenze;
            }
            set
            {
                if (mAltreCompetenze != value)
                {
                    RaiseNotifyPropertyChanging("AltreCompetenze");
                    mAltreCompetenze = value;
                    RaiseNotifyPropertyChanged("AltreCompetenze");
                }
            }
        }
        /// <summary>
        /// Stored as given, not computed from Provvigione or AltreCompetenze. A caller changing
        /// those amounts must set this field too.
        /// </summary>
        private decimal mBaseDiCalcolo;
        [DataMember]
        [Column(Name = "BaseDiCalcolo")]
        public decimal BaseDiCalcolo
        {
            get
            {
                return mBaseDiCalcolo;
            }
            set
            {
                if (mBaseDiCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("BaseDiCalcolo");
                    mBaseDiCalcolo = value;
                    RaiseNotifyPropertyChanged("BaseDiCalcolo");
                }
            }
        }
        /// <summary>
        /// The total and its mandante and agente parts are three independent fields. The class does
        /// not check that Contributo equals their sum, so whoever fills the row must keep them
        /// aligned.
        /// </summary>
        private decimal mContributo;
        [DataMember]
        [Column(Name = "Contributo")]
        public decimal Contributo
        {
            get
            {
                return mContributo;
            }
            set
            {
                if (mContributo != value)
                {
                    RaiseNotifyPropertyChanging("Contributo");
                    mContributo = value;
                    RaiseNotifyPropertyChanged("Contributo");
                }
            }
        }
        private decimal mContributoMandante;
        [DataMember]
        [Column(Name = "ContributoMandante")]
        public decimal ContributoMandante
        {
            get
            {
                return mContributoMandante;
            }
            set
            {
                if (mContributoMandante != value)
                {
                    RaiseNotifyPropertyChanging("ContributoMandante");
                    mContributoMandante = value;
                    RaiseNotifyPropertyChanged("ContributoMandante");
                }
            }
        }
        private decimal mContributoAgente;
        [DataMember]
        [Column(Name = "ContributoAgente")]
        public decimal ContributoAgente
        {
            get
            {
                return mContributoAgente;
            }
            set
            {
                if (mContributoAgente != value)
                {
                    RaiseNotifyPropertyChanging("ContributoAgente");
                    mContributoAgente = value;
                    RaiseNotifyPropertyChanged("ContributoAgente");
                }
            }
        }
        /// <summary>
        /// This amount and ContributoIntegrazioneUtilizzato are not tied: the used part may be set
        /// above the total without any error.
        /// </summary>
        private decimal mContributoIntegrazione;
        [DataMember]
        [Column(Name = "ContributoIntegrazione")]
        public decimal ContributoIntegrazione
        {
            get
            {
                return mContributoIntegrazione;
            }
            set
            {
                if (mContributoIntegrazione != value)
                {
                    RaiseNotifyPropertyChanging("ContributoIntegrazione");
                    mContributoIntegrazione = value;
                    RaiseNotifyPropertyChanged("ContributoIntegrazione");
                }
            }
        }
        private decimal mContributoIntegrazioneUtilizzato;
        [DataMember]
        [Column(Name = "ContributoIntegrazioneUtilizzato")]
        public decimal ContributoIntegrazioneUtilizzato
        {
            get
            {
                return mContributoIntegrazioneUtilizzato;
            }
            set
            {
                if (mContributoIntegrazioneUtilizzato != value)
                {
                    RaiseNotifyPropertyChanging("ContributoIntegrazioneUtilizzato");
                    mContributoIntegrazioneUtilizzato = value;
                    RaiseNotifyPropertyChanged("ContributoIntegrazioneUtilizzato");
                }
            }
        }
        /// <summary>
        /// Any decimal is accepted, with no range check and no fixed scale, so the caller decides
        /// whether a rate is a fraction or a percentage figure.
        /// </summary>
        private decimal mAliquotaAgente;
        [DataMember]
        [Column(Name = "AliquotaAgente")]
        public decimal AliquotaAgente
        {
            get
            {
                return mAliquotaAgente;
            }
            set
            {
                if (mAliquotaAgente != value)
                {
                    RaiseNotifyPropertyChanging("AliquotaAgente");
                    mAliquotaAgente = value;
                    RaiseNotifyPropertyChanged("AliquotaAgente");
                }
            }
        }
        /// <summary>
        /// A flag only: setting it changes no amount on the row.
        /// </summary>
        private bool mMassimaleRaggiunto;
        [DataMember]
        [Column(Name = "MassimaleRaggiunto")]
        public bool MassimaleRaggiunto
        {
            get
            {
                return mMassimaleRaggiunto;
            }
            set
            {
                if (mMassimaleRaggiunto != value)
                {
                    RaiseNotifyPropertyChanging("MassimaleRaggiunto");
                    mMassimaleRaggiunto = value;
                    RaiseNotifyPropertyChanged("MassimaleRaggiunto");
                }
            }
        }
        /// <summary>
        /// Defaults to false. Raising it does not fill TipoDocumentoGenerato or
        /// IdDocumentoGenerato.
        /// </summary>
        private bool mDocumentoGenerato;
        [DataMember]
        [Column(Name = "DocumentoGenerato")]
        public bool DocumentoGenerato
        {
            get
            {
                return mDocumentoGenerato;
            }
            set
            {
                if (mDocumentoGenerato != value)
                {
                    RaiseNotifyPropertyChanging("DocumentoGenerato");
                    mDocumentoGenerato = value;
                    RaiseNotifyPropertyChanged("DocumentoGenerato");
                }
            }
        }
    }
}
