/*
 * Holds ten values as a serializable entity derived from DE.AbstractModalEntity: five decimals,
 * three flags, a short day count and a TipoAmmortamentoFiscaleFinanziario value. It has no
 * behaviour beyond storing these values and reporting changes to them. Each property setter
 * compares the new value with its backing field. Only when they differ does it raise
 * RaiseNotifyPropertyChanging, assign the field and raise RaiseNotifyPropertyChanged, passing the
 * property name as a string literal. The validation hook is overridden with an empty body.
 */
using System;
using System.Runtime.Serialization;

using DE = Pellarex.EstroAF;

using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// DataContractSerializer writes only the members marked DataMember, under this XML namespace.
    /// The namespace is part of the contract, so both ends of a serialized exchange must use the
    /// same value.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiAmmortamentoCespitiEntity : DE.AbstractModalEntity
    {
        #region COSTANTI

        private const int LUNGHEZZA_CAMPO = 10;

        #endregion //COSTANTI

        #region ATTRIBUTI

        /// <summary>
        /// Backing fields start at their type defaults (0, false, the enum's zero value) until
        /// assigned. The setters below are the only code in this class that writes them.
        /// </summary>
        private decimal mCSNonAmmortizzabile;
        private decimal mQuotaPersa,
                        mVariazioneFondo,
                        mVariazioneFondoBil;
        private bool mAVitaUtile,
                     mAbilitaAmmtoCivilistico;
        /// <summary>
        /// Held as short, so the day count cannot exceed 32767; NrGGEsercizio exposes it with the
        /// same type.
        /// </summary>
        private short mNrGGEsercizio;
        private bool mEsisteAmmortamentoDefinitivo;
        private TipoAmmortamentoFiscaleFinanziario mTipoAmmortamento;
        private Decimal mQuotaAmmortamentoFinanziario;

        #endregion //ATTRIBUTI

        #region OVERRIDE

        /// <summary>
        /// Left empty, so validating this entity adds nothing to messageList and reports no problem
        /// for any combination of these values.
        /// </summary>
        protected override void OnIsValid(DE.MessageList messageList)
        {
        }

        #endregion //OVERRIDE

        #region PROPRIETA'

        [DataMember]
        public decimal CSNonAmmortizzabile
        {
            get { return mCSNonAmmortizzabile; }
            set
            {
                // Equality guard: assigning the value already held raises neither notification, so
                // listeners hear only about real changes.
                if (mCSNonAmmortizzabile != value)
                {
                    // Changing is raised before the field is written, so handlers still read the
                    // old value; Changed follows the assignment, so they read the new one. Every
                    // setter in the class keeps this order.
                    RaiseNotifyPropertyChanging("CSNonAmmortizzabile");
                    mCSNonAmmortizzabile = value;
                    RaiseNotifyPropertyChanged("CSNonAmmortizzabile");
                }
            }
        }

        [DataMember]
        public decimal QuotaPersa
        {
            get { return mQuotaPersa; }
            set
            {
                if (mQuotaPersa != value)
                {
                    RaiseNotifyPropertyChanging("QuotaPersa");
                    mQuotaPersa = value;
                    RaiseNotifyPropertyChanged("QuotaPersa");
                }
            }
        }

        [DataMember]
        public decimal VariazioneFondo
        {
            get { return mVariazioneFondo; }
            set
            {
                if (mVariazioneFondo != value)
                {
                    RaiseNotifyPropertyChanging("VariazioneFondo");
                    mVariazioneFondo = value;
                    RaiseNotifyPropertyChanged("VariazioneFondo");
                }
            }
        }

        [DataMember]
        public decimal VariazioneFondoBil
        {
            get { return mVariazioneFondoBil; }
            set
            {
                if (mVariazioneFondoBil != value)
                {
                    RaiseNotifyPropertyChanging("VariazioneFondoBil");
                    mVariazioneFondoBil = value;
                    RaiseNotifyPropertyChanged("VariazioneFondoBil");
                }
            }
        }

        [DataMember]
        public bool AVitaUtile
        {
            get { return mAVitaUtile; }
            set
            {
                // Flags use the same guard, so toggling from false to true and back raises two
                // separate notification pairs.
                if (mAVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("AVitaUtile");
                    mAVitaUtile = value;
                    RaiseNotifyPropertyChanged("AVitaUtile");
                }
            }
        }

        [DataMember]
        public bool AbilitaAmmtoCivilistico
        {
            get { return mAbilitaAmmtoCivilistico; }
            set
            {
                if (mAbilitaAmmtoCivilistico != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaAmmtoCivilistico");
                    mAbilitaAmmtoCivilistico = value;
                    RaiseNotifyPropertyChanged("AbilitaAmmtoCivilistico");
                }
            }
        }

        [DataMember]
        public short NrGGEsercizio
        {
            get { return mNrGGEsercizio; }
            set
            {
                if (mNrGGEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("NrGGEsercizio");
                    mNrGGEsercizio = value;
                    RaiseNotifyPropertyChanged("NrGGEsercizio");
                }
            }
        }

        [DataMember]
        public bool EsisteAmmortamentoDefinitivo
        {
            get { return mEsisteAmmortamentoDefinitivo; }
            set
            {
                if (mEsisteAmmortamentoDefinitivo != value)
                {
                    RaiseNotifyPropertyChanging("EsisteAmmortamentoDefinitivo");
                    mEsisteAmmortamentoDefinitivo = value;
                    RaiseNotifyPropertyChanged("EsisteAmmortamentoDefinitivo");
                }
            }
        }

        [DataMember]
        public TipoAmmortamentoFiscaleFinanziario TipoAmmortamento
        {
            get { return mTipoAmmortamento; }
            set
            {
                if (mTipoAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("TipoAmmortamento");
                    mTipoAmmortamento = value;
                    RaiseNotifyPropertyChanged("TipoAmmortamento");
                }
            }
        }

        [DataMember]
        public decimal QuotaAmmortamentoFinanziario
        {
            get { return mQuotaAmmortamentoFinanziario; }
            set
            {
                // The string passed to the notifications must match the property name exactly,
                // because it is the only link handlers get between the event and this member.
                // Renaming the property without updating the literal leaves handlers listening for
                // the old name.
                if (mQuotaAmmortamentoFinanziario != value)
                {
                    RaiseNotifyPropertyChanging("QuotaAmmortamentoFinanziario");
                    mQuotaAmmortamentoFinanziario = value;
                    RaiseNotifyPropertyChanged("QuotaAmmortamentoFinanziario");
                }
            }
        }

        #endregion //PROPRIETA'
    }
}
