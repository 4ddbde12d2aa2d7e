/*
 * Holds one goods row of an Intrastat declaration as a change-notifying entity. Each property
 * keeps a private field, and its setter raises a changing notice, stores the value and raises a
 * changed notice, but only when the new value differs from the stored one. Most properties carry
 * both a short DataContract name, from Z3 to Z27, and a Column name, so neither the wire names nor
 * the storage names match the property names. ImportoDocumento and ImportoStatisticoDocumento
 * carry a DataContract name but no Column attribute. Clone creates a fresh instance and fills it
 * through EntityMapper.Copy.
 */
namespace Pellarex.Intrastat
{
    using Pellarex.EstroAF;
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaIntrastatBeni : AbstractUpdatableEntity, ICloneable
    {
        /// <summary>
        /// Within this class each backing field is written only by its own property setter, so
        /// every change made here passes through the notification pair.
        /// </summary>
        private int mIdIntrastat;

        private short mNumeroRiga;

        private decimal mImporto;

        private decimal mImportoValuta;

        private string mNatura;

        private string mNomenclatura;

        private int mMassaNetta;

        private int mUnitaSupplementare;

        private decimal mImportoStatistico;

        private int mCondizioneConsegna;

        private string mModalitaTrasporto;

        private string mPaeseProvenienza;

        private string mPaeseOrigine;

        private string mPaeseDestinazione;

        private string mProvinciaDestinazione;

        private string mProvinciaOrigine;

        private bool mRigaManuale;

        private short mRigaDocumentoCollegata;

        private short mAnnoRiferimento;

        private short mTrimestreRiferimento;

        private short mMeseRiferimento;

        private decimal mSpeseRipartite;

        private string mNaturaB;

        private decimal mImportoDocumento;

        private decimal mImportoStatisticoDocumento;

        /// <summary>
        /// Leaves every field at its default of zero, false or null. Clone uses this constructor to
        /// create the empty target before copying into it.
        /// </summary>
        public RigaIntrastatBeni()
        {
        }

        /// <summary>
        /// Z3 is the serialized name and IdIntra is the column. Changing either one breaks the
        /// match with data already serialized or stored under the old name.
        /// </summary>
        [DataMember(Name = "Z3")]
        [Column(Name = "IdIntra")]
        public int IdIntrastat
        {
            get
            {
                return this.mIdIntrastat;
            }

            set
            {
                // Comparing before notifying makes assigning the current value a no-op: the field
                // is left untouched and neither notice is raised.
                if (this.mIdIntrastat != value)
                {
                    this.RaiseNotifyPropertyChanging("IdIntrastat");
                    this.mIdIntrastat = value;
                    this.RaiseNotifyPropertyChanged("IdIntrastat");
                }
            }
        }

        /// <summary>
        /// Stored as short, so row numbers are limited to the range -32768 to 32767.
        /// </summary>
        [DataMember(Name = "Z4")]
        [Column(Name = "NrRiga")]
        public short NumeroRiga
        {
            get
            {
                return this.mNumeroRiga;
            }

            set
            {
                if (this.mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    this.mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// The property Importo maps to the column named ImportoLire, so anything working against
        /// storage must use the column name rather than the property name.
        /// </summary>
        [DataMember(Name = "Z5")]
        [Column(Name = "ImportoLire")]
        public decimal Importo
        {
            get
            {
                return this.mImporto;
            }

            set
            {
                // Decimal comparison ignores scale. With 5.0m stored, assigning 5.00m compares
                // equal, so no notice is raised and the stored value keeps its one-decimal scale.
                if (this.mImporto != value)
                {
                    this.RaiseNotifyPropertyChanging("Importo");
                    this.mImporto = value;
                    this.RaiseNotifyPropertyChanged("Importo");
                }
            }
        }

        [DataMember(Name = "Z6")]
        [Column(Name = "ImportoValuta")]
        public decimal ImportoValuta
        {
            get
            {
                return this.mImportoValuta;
            }

            set
            {
                if (this.mImportoValuta != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoValuta");
                    this.mImportoValuta = value;
                    this.RaiseNotifyPropertyChanged("ImportoValuta");
                }
            }
        }

        /// <summary>
        /// StringLen caps Natura at 10 characters, but the setter does not check the length and
        /// stores whatever it is given.
        /// </summary>
        [DataMember(Name = "Z7")]
        [Column(Name = "CodNatura")]
        [StringLen(10)]
        public string Natura
        {
            get
            {
                return this.mNatura;
            }

            set
            {
                // For strings, != compares the text. Assigning an equal string held in another
                // instance raises nothing, while going from null to an empty string does raise
                // both notices.
                if (this.mNatura != value)
                {
                    this.RaiseNotifyPropertyChanging("Natura");
                    this.mNatura = value;
                    this.RaiseNotifyPropertyChanged("Natura");
                }
            }
        }

        [DataMember(Name = "Z8")]
        [Column(Name = "CodNomenclatura")]
        [StringLen(10)]
        public string Nomenclatura
        {
            get
            {
                return this.mNomenclatura;
            }

            set
            {
                if (this.mNomenclatura != value)
                {
                    this.RaiseNotifyPropertyChanging("Nomenclatura");
                    this.mNomenclatura = value;
                    this.RaiseNotifyPropertyChanged("Nomenclatura");
                }
            }
        }

        /// <summary>
        /// Held as int, so the net mass is kept in whole units only.
        /// </summary>
        [DataMember(Name = "Z9")]
        [Column(Name = "MassaNetta")]
        public int MassaNetta
        {
            get
            {
                return this.mMassaNetta;
            }

            set
            {
                if (this.mMassaNetta != value)
                {
                    this.RaiseNotifyPropertyChanging("MassaNetta");
                    this.mMassaNetta = value;
                    this.RaiseNotifyPropertyChanged("MassaNetta");
                }
            }
        }

        [DataMember(Name = "Z10")]
        [Column(Name = "UnSuppl")]
        public int UnitaSupplementare
        {
            get
            {
                return this.mUnitaSupplementare;
            }

            set
            {
                if (this.mUnitaSupplementare != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaSupplementare");
                    this.mUnitaSupplementare = value;
                    this.RaiseNotifyPropertyChanged("UnitaSupplementare");
                }
            }
        }

        [DataMember(Name = "Z11")]
        [Column(Name = "ImportoStatistico")]
        public decimal ImportoStatistico
        {
            get
            {
                return this.mImportoStatistico;
            }

            set
            {
                if (this.mImportoStatistico != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoStatistico");
                    this.mImportoStatistico = value;
                    this.RaiseNotifyPropertyChanged("ImportoStatistico");
                }
            }
        }

        /// <summary>
        /// Unlike ModalitaTrasporto, which holds a code string, this stores an integer mapped to
        /// the IdCondConsegna column.
        /// </summary>
        [DataMember(Name = "Z12")]
        [Column(Name = "IdCondConsegna")]
        public int CondizioneConsegna
        {
            get
            {
                return this.mCondizioneConsegna;
            }

            set
            {
                if (this.mCondizioneConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("CondizioneConsegna");
                    this.mCondizioneConsegna = value;
                    this.RaiseNotifyPropertyChanged("CondizioneConsegna");
                }
            }
        }

        [DataMember(Name = "Z13")]
        [Column(Name = "CodModoTrasporto")]
        [StringLen(10)]
        public string ModalitaTrasporto
        {
            get
            {
                return this.mModalitaTrasporto;
            }

            set
            {
                if (this.mModalitaTrasporto != value)
                {
                    this.RaiseNotifyPropertyChanging("ModalitaTrasporto");
                    this.mModalitaTrasporto = value;
                    this.RaiseNotifyPropertyChanged("ModalitaTrasporto");
                }
            }
        }

        [DataMember(Name = "Z14")]
        [Column(Name = "CodPaeseProven")]
        public string PaeseProvenienza
        {
            get
            {
                return this.mPaeseProvenienza;
            }

            set
            {
                if (this.mPaeseProvenienza != value)
                {
                    this.RaiseNotifyPropertyChanging("PaeseProvenienza");
                    this.mPaeseProvenienza = value;
                    this.RaiseNotifyPropertyChanged("PaeseProvenienza");
                }
            }
        }

        [DataMember(Name = "Z15")]
        [Column(Name = "CodPaeseOrigine")]
        [StringLen(10)]
        public string PaeseOrigine
        {
            get
            {
                return this.mPaeseOrigine;
            }

            set
            {
                if (this.mPaeseOrigine != value)
                {
                    this.RaiseNotifyPropertyChanging("PaeseOrigine");
                    this.mPaeseOrigine = value;
                    this.RaiseNotifyPropertyChanged("PaeseOrigine");
                }
            }
        }

        [DataMember(Name = "Z16")]
        [Column(Name = "CodPaeseDestinazione")]
        [StringLen(10)]
        public string PaeseDestinazione
        {
            get
            {
                return this.mPaeseDestinazione;
            }

            set
            {
                if (this.mPaeseDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("PaeseDestinazione");
                    this.mPaeseDestinazione = value;
                    this.RaiseNotifyPropertyChanged("PaeseDestinazione");
                }
            }
        }

        /// <summary>
        /// Both province fields allow at most 3 characters, against 10 for the country and code
        /// fields.
        /// </summary>
        [DataMember(Name = "Z17")]
        [Column(Name = "ProvDestinazione")]
        [StringLen(3)]
        public string ProvinciaDestinazione
        {
            get
            {
                return this.mProvinciaDestinazione;
            }

            set
            {
                if (this.mProvinciaDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("ProvinciaDestinazione");
                    this.mProvinciaDestinazione = value;
                    this.RaiseNotifyPropertyChanged("ProvinciaDestinazione");
                }
            }
        }

        [DataMember(Name = "Z18")]
        [Column(Name = "ProvOrigine")]
        [StringLen(3)]
        public string ProvinciaOrigine
        {
            get
            {
                return this.mProvinciaOrigine;
            }

            set
            {
                if (this.mProvinciaOrigine != value)
                {
                    this.RaiseNotifyPropertyChanging("ProvinciaOrigine");
                    this.mProvinciaOrigine = value;
                    this.RaiseNotifyPropertyChanged("ProvinciaOrigine");
                }
            }
        }

        [DataMember(Name = "Z19")]
        [Column(Name = "RigaIntraManuale")]
        public bool RigaManuale
        {
            get
            {
                return this.mRigaManuale;
            }

            set
            {
                if (this.mRigaManuale != value)
                {
                    this.RaiseNotifyPropertyChanging("RigaManuale");
                    this.mRigaManuale = value;
                    this.RaiseNotifyPropertyChanged("RigaManuale");
                }
            }
        }

        /// <summary>
        /// A short mapped to the LinkIdRiga column; like NumeroRiga, it is limited to the short
        /// range.
        /// </summary>
        [DataMember(Name = "Z20")]
        [Column(Name = "LinkIdRiga")]
        public short RigaDocumentoCollegata
        {
            get
            {
                return this.mRigaDocumentoCollegata;
            }

            set
            {
                if (this.mRigaDocumentoCollegata != value)
                {
                    this.RaiseNotifyPropertyChanging("RigaDocumentoCollegata");
                    this.mRigaDocumentoCollegata = value;
                    this.RaiseNotifyPropertyChanged("RigaDocumentoCollegata");
                }
            }
        }

        /// <summary>
        /// Year, quarter and month of reference are stored separately, and this class does not
        /// check that they agree with one another, so month 5 together with quarter 1 is accepted
        /// here.
        /// </summary>
        [DataMember(Name = "Z21")]
        [Column(Name = "AnnoRif")]
        public short AnnoRiferimento
        {
            get
            {
                return this.mAnnoRiferimento;
            }

            set
            {
                if (this.mAnnoRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging("AnnoRiferimento");
                    this.mAnnoRiferimento = value;
                    this.RaiseNotifyPropertyChanged("AnnoRiferimento");
                }
            }
        }

        [DataMember(Name = "Z22")]
        [Column(Name = "TrimestreRif")]
        public short TrimestreRiferimento
        {
            get
            {
                return this.mTrimestreRiferimento;
            }

            set
            {
                if (this.mTrimestreRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging("TrimestreRiferimento");
                    this.mTrimestreRiferimento = value;
                    this.RaiseNotifyPropertyChanged("TrimestreRiferimento");
                }
            }
        }

        [DataMember(Name = "Z23")]
        [Column(Name = "MeseRif")]
        public short MeseRiferimento
        {
            get
            {
                return this.mMeseRiferimento;
            }

            set
            {
                if (this.mMeseRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging("MeseRiferimento");
                    this.mMeseRiferimento = value;
                    this.RaiseNotifyPropertyChanged("MeseRiferimento");
                }
            }
        }

        [DataMember(Name = "Z24")]
        [Column(Name = "SpeseRipartite")]
        public decimal SpeseRipartite
        {
            get
            {
                return this.mSpeseRipartite;
            }

            set
            {
                if (this.mSpeseRipartite != value)
                {
                    this.RaiseNotifyPropertyChanging("SpeseRipartite");
                    this.mSpeseRipartite = value;
                    this.RaiseNotifyPropertyChanged("SpeseRipartite");
                }
            }
        }

        /// <summary>
        /// Natura della transazione
        /// </summary>
        [DataMember(Name = "Z27")]
        [Column(Name = "CodNaturaB")]
        [StringLen(1)]
        public string NaturaB
        {
            get
            {
                return this.mNaturaB;
            }

            set
            {
                // NaturaB allows a single character and is serialized as Z27, although it is
                // declared before Z25 and Z26. With no Order set, DataContractSerializer orders
                // members by name rather than by declaration, so Z10 comes before Z3 on the wire.
                if (this.mNaturaB != value)
                {
                    this.RaiseNotifyPropertyChanging("NaturaB");
                    this.mNaturaB = value;
                    this.RaiseNotifyPropertyChanged("NaturaB");
                }
            }
        }

        /// <summary>
        /// Valore parziale
        /// </summary>
        [DataMember(Name = "Z25")]
        public decimal ImportoDocumento
        {
            get
            {
                return this.mImportoDocumento;
            }

            set
            {
                // Unlike the properties above, ImportoDocumento has no Column attribute. It
                // travels as data member Z25 but is not mapped to a column by this class.
                if (this.mImportoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDocumento");
                    this.mImportoDocumento = value;
                    this.RaiseNotifyPropertyChanged("ImportoDocumento");
                }
            }
        }

        /// <summary>
        /// Importo statistico parziale
        /// </summary>
        [DataMember(Name = "Z26")]
        public decimal ImportoStatisticoDocumento
        {
            get
            {
                return this.mImportoStatisticoDocumento;
            }

            set
            {
                // Like ImportoDocumento, this value has only a data member name, Z26, and no
                // Column mapping.
                if (this.mImportoStatisticoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoStatisticoDocumento");
                    this.mImportoStatisticoDocumento = value;
                    this.RaiseNotifyPropertyChanged("ImportoStatisticoDocumento");
                }
            }
        }

        /// <summary>
        /// Returns object to satisfy ICloneable, so callers cast the result back to
        /// RigaIntrastatBeni.
        /// </summary>
        public object Clone()
        {
            RigaIntrastatBeni entity = new RigaIntrastatBeni();
            // The current row is the source and the new empty entity is the target, so the
            // returned object is a separate instance filled from this one.
            EntityMapper.Copy(this, entity);
            return entity;
        }
    }
}
