/*
 * Stores one share row in eight properties, four integer keys and four decimal amounts. Every
 * setter compares the new value with its field and, only on a difference, calls
 * RaiseNotifyPropertyChanging, writes the field and calls RaiseNotifyPropertyChanged, in that
 * order. Nothing derives one property from another, so callers must set each amount themselves.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    /// <summary>
    /// One share row, using the same compare, notify and store steps for every property. Its IdRiga
    /// and IdValidita use the same column names as in RigaTempEnasarco.
    /// </summary>
    [DataContract]
    public class RigaTempEnasarcoQuote : AbstractTempTableItem
    {
        /// <summary>
        /// With no constructor every field starts at 0 or 0m, so assigning those defaults to a
        /// fresh row calls neither notify method.
        /// </summary>
        private Int32 mIdRiga;
        private Int32 mIdValidita;
        /// <summary>
        /// IdRigaQuota is a separate integer, and nothing here checks it against IdRiga or requires
        /// it to be unique.
        /// </summary>
        private Int32 mIdRigaQuota;
        private Int32 mIdAnagrafica;
        /// <summary>
        /// A percentage with no range enforced. Changing it does not recompute any of the
        /// contribution amounts below.
        /// </summary>
        private Decimal mPercQuota;
        private Decimal mContributo;
        private Decimal mContributoMandante;
        private Decimal mContributoAgente;

        /// <summary>
        /// DataMember is on the property, so deserialization fills the row through this setter and
        /// announces every incoming value that differs from the default.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga
        {
            get { return mIdRiga; }
            set
            {
                // Skipping equal values means reassigning the current IdRiga raises no events.
                if (mIdRiga != value)
                {
                    // Changing runs while the field still holds the old value. Moving the store
                    // above it would let handlers see the new value early.
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdValidita")]
        public Int32 IdValidita
        {
            get { return mIdValidita; }
            set
            {
                if (mIdValidita != value)
                {
                    // The name is a string literal, so renaming the property without editing it
                    // leaves listeners keyed on the name unmatched.
                    RaiseNotifyPropertyChanging("IdValidita");
                    mIdValidita = value;
                    RaiseNotifyPropertyChanged("IdValidita");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRigaQuota")]
        public Int32 IdRigaQuota
        {
            get { return mIdRigaQuota; }
            set
            {
                if (mIdRigaQuota != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaQuota");
                    mIdRigaQuota = value;
                    RaiseNotifyPropertyChanged("IdRigaQuota");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica
        {
            get { return mIdAnagrafica; }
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
        [Column(Name = "PercQuota")]
        public Decimal PercQuota
        {
            get { return mPercQuota; }
            set
            {
                // Decimal equality ignores scale. With 12.5m stored, assigning 12.50m counts as
                // equal, nothing fires and the stored value keeps scale 1.
                if (mPercQuota != value)
                {
                    RaiseNotifyPropertyChanging("PercQuota");
                    mPercQuota = value;
                    RaiseNotifyPropertyChanged("PercQuota");
                }
            }
        }

        /// <summary>
        /// Contributo, ContributoMandante and ContributoAgente are stored independently. No setter
        /// keeps the total equal to the two parts.
        /// </summary>
        [DataMember]
        [Column(Name = "Contributo")]
        public Decimal Contributo
        {
            get { return mContributo; }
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
        [Column(Name = "ContributoMandante")]
        public Decimal ContributoMandante
        {
            get { return mContributoMandante; }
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
        [Column(Name = "ContributoAgente")]
        public Decimal ContributoAgente
        {
            get { return mContributoAgente; }
            set
            {
                // There is no sign or range check, so a negative amount is stored and announced
                // like any other change.
                if (mContributoAgente != value)
                {
                    RaiseNotifyPropertyChanging("ContributoAgente");
                    mContributoAgente = value;
                    RaiseNotifyPropertyChanged("ContributoAgente");
                }
            }
        }
    }
}
