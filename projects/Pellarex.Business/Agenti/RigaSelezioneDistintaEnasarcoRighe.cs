/*
 * Holds one row of a temporary table as a set of typed properties. Each property is tagged with
 * DataMember, so the data contract serializes it, and with a Column attribute whose Name matches
 * the property name. Every getter returns its private backing field. Every setter compares the
 * incoming value with that field, and only when they differ calls RaiseNotifyPropertyChanging,
 * assigns the field, then calls RaiseNotifyPropertyChanged, passing the property name as a literal
 * string. No setter validates, converts or derives anything, so each value is stored exactly as
 * given.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    /// <summary>
    /// Only members marked DataMember take part in the data contract, so the private fields below
    /// travel under the public property names, not under their own.
    /// </summary>
    [DataContract]
    public class RigaSelezioneDistintaEnasarcoRighe : Pellarex.EstroAF.AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields start at their type defaults: 0 for the int ids, so calling a setter with
        /// 0 on a fresh instance raises no notification.
        /// </summary>
        private int mIdDoc;
        private int mIdRiga;
        private int mNrRiga;
        private int mIdAnagrafica;
        /// <summary>
        /// Starts as null; assigning null to a fresh instance compares equal and raises nothing,
        /// while assigning an empty string does raise both notifications.
        /// </summary>
        private string mRagioneSociale;
        /// <summary>
        /// Decimal fields start at 0m, and decimal equality ignores scale, which matters for the
        /// setter checks below.
        /// </summary>
        private decimal mProvvigione;
        private decimal mAltreCompetenze;
        private decimal mBaseDiCalcolo;
        private decimal mContributo;
        private decimal mContributoMandante;
        private decimal mContributoAgente;
        /// <summary>
        /// Starts false, so the first assignment of true is the first write that triggers
        /// notifications for this flag.
        /// </summary>
        private bool mMassimaleRaggiunto;
        private decimal mContributoIntegrazione;
        private decimal mContributoIntegrazioneUtilizzato;
        /// <summary>
        /// Enum fields start at the zero value of their enum type, whether or not that type names a
        /// member for 0.
        /// </summary>
        private Pellarex.Enum.TipologiaMandatoAgente mTipoMandato;
        private Pellarex.Enum.TipologiaAgente mTipoAgente;

        //Aggiungo le 3 sottostanti colonne
        private string mCodiceFiscale;
        /// <summary>
        /// Like the other string fields, these start null and are stored without trimming or any
        /// format check.
        /// </summary>
        private string mPartitaIva;
        private string mMatricola;


        #region DataColumn
        /// <summary>
        /// Every property below repeats this shape; renaming one means changing the Column Name and
        /// both notification literals together, since none of them is derived from the property
        /// itself.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            set
            {
                // Comparing before assigning keeps repeated writes silent: setting IdDoc to 7
                // twice calls the two notification helpers on the first write only.
                if (mIdDoc != value)
                {
                    // Called while mIdDoc still holds the old value, with
                    // RaiseNotifyPropertyChanged after the assignment; swapping them would make
                    // the getter already return the new value during the changing call.
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRiga")]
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

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NrRiga")]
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

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdAnagrafica")]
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

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                // String != compares contents ordinally and case-sensitively: changing "abc" to
                // "ABC" raises both notifications, while assigning an equal string raises none and
                // keeps the existing instance.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Provvigione")]
        public decimal Provvigione
        {
            get
            {
                return mProvvigione;
            }
            set
            {
                // Decimal comparison ignores trailing zeros: if the field holds 1.0m, setting
                // 1.00m compares equal, so no notifications fire and the stored value keeps scale
                // 1.
                if (mProvvigione != value)
                {
                    RaiseNotifyPropertyChanging("Provvigione");
                    mProvvigione = value;
                    RaiseNotifyPropertyChanged("Provvigione");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "AltreCompetenze")]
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
        /// Stored on its own; the class never computes it from Provvigione, AltreCompetenze or any
        /// other property.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "BaseDiCalcolo")]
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
        /// Contributo, ContributoMandante and ContributoAgente are three independent fields; no
        /// setter relates the two parts to Contributo.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Contributo")]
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

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoMandante")]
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

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoAgente")]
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
        /// Holds whatever was last assigned; no code here sets it from the contribution amounts.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "MassimaleRaggiunto")]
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

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoIntegrazione")]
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

        /// <summary>
        /// The setter does not bound this by ContributoIntegrazione; a larger value is stored
        /// unchanged.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoIntegrazioneUtilizzato")]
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


        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoMandato")]
        public Pellarex.Enum.TipologiaMandatoAgente TipoMandato
        {
            get
            {
                return mTipoMandato;
            }
            set
            {
                // Enum values are compared by underlying value, so a cast integer naming no
                // defined member is still stored and still raises notifications when it differs.
                if (mTipoMandato != value)
                {
                    RaiseNotifyPropertyChanging("TipoMandato");
                    mTipoMandato = value;
                    RaiseNotifyPropertyChanged("TipoMandato");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoAgente")]
        public Pellarex.Enum.TipologiaAgente TipoAgente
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

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodiceFiscale")]
        public string CodiceFiscale
        {
            get
            {
                return mCodiceFiscale;
            }
            set
            {
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscale");
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "PartitaIva")]
        public string PartitaIva
        {
            get
            {
                return mPartitaIva;
            }
            set
            {
                if (mPartitaIva != value)
                {
                    RaiseNotifyPropertyChanging("PartitaIva");
                    mPartitaIva = value;
                    RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Matricola")]
        public string Matricola
        {
            get
            {
                return mMatricola;
            }
            set
            {
                // Last column of the row; a new column needs its own backing field plus a property
                // repeating the DataMember, Column and guarded notification pattern.
                if (mMatricola != value)
                {
                    RaiseNotifyPropertyChanging("Matricola");
                    mMatricola = value;
                    RaiseNotifyPropertyChanged("Matricola");
                }
            }
        }

        #endregion



    }
}
