/*
 * Defines two data-only row types, SaldiPeriodo with eight properties and TSezioneBilancio with
 * seven. Both derive from AbstractTempTableItem, and each property is exposed under its own name
 * to the data contract serializer and to the Column attribute. Neither type computes anything:
 * every property passes straight through to a private field. Every setter runs the same sequence:
 * it compares the incoming value with the field and, only when they differ, raises the inherited
 * changing notification, stores the value, then raises the inherited changed notification. The two
 * classes share no state and can be filled in any order.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// The DataContract namespace is part of the serialized contract, so both ends of a
    /// DataContractSerializer exchange must use the same string. Changing it stops the other side
    /// from recognising serialized instances of this type.
    /// </summary>
    [DataContract(Namespace = "http://www.software.example/entity")]
    public class SaldiPeriodo : AbstractTempTableItem
    {
        #region Private member

        /// <summary>
        /// Backing fields start at their type defaults: 0 for the integers and decimals, null for
        /// CodConto. Assigning that same default to a new instance therefore raises no
        /// notification.
        /// </summary>
        private Int16 mTipoCliFor;
        private Int16 mTipoConto;
        private Int32 mIdCliFor;
        private Int32 mNroControllo;
        private decimal mDare;
        private decimal mAvere;
        private decimal mSaldo;
        private string mCodConto;

        #endregion

        #region Public property

        /// <summary>
        /// DataMember without a Name takes the property name, while Column takes the fixed string
        /// given here. Renaming the property changes the serialized member name but not the column
        /// name.
        /// </summary>
        [DataMember, Column(Name = "TipoCliFor")]
        public Int16 TipoCliFor
        {
            get { return mTipoCliFor; }
            set
            {
                // The inequality guard makes reassigning the current value silent. Setting
                // TipoCliFor to 3 twice raises one pair of notifications, not two.
                if (mTipoCliFor != value)
                {
                    // Changing is raised before the field is written, so listeners still read the
                    // old value; Changed follows the assignment, so they read the new one.
                    // Swapping the order would hand both the same value.
                    this.RaiseNotifyPropertyChanging("TipoCliFor");
                    mTipoCliFor = value;
                    RaiseNotifyPropertyChanged("TipoCliFor");
                }
            }
        }

        [DataMember, Column(Name = "TipoConto")]
        public Int16 TipoConto
        {
            get { return mTipoConto; }
            set
            {
                // Any Int16 from -32768 to 32767 is accepted; no value is rejected here.
                if (mTipoConto != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoConto");
                    mTipoConto = value;
                    RaiseNotifyPropertyChanged("TipoConto");
                }
            }
        }

        [DataMember, Column(Name = "IdCliFor")]
        public Int32 IdCliFor
        {
            get { return mIdCliFor; }
            set
            {
                if (mIdCliFor != value)
                {
                    this.RaiseNotifyPropertyChanging("IdCliFor");
                    mIdCliFor = value;
                    RaiseNotifyPropertyChanged("IdCliFor");
                }
            }
        }

        [DataMember, Column(Name = "NroControllo")]
        public Int32 NroControllo
        {
            get { return mNroControllo; }
            set
            {
                if (mNroControllo != value)
                {
                    this.RaiseNotifyPropertyChanging("NroControllo");
                    mNroControllo = value;
                    RaiseNotifyPropertyChanged("NroControllo");
                }
            }
        }

        [DataMember, Column(Name = "Dare")]
        public decimal Dare
        {
            get { return mDare; }
            set
            {
                // decimal inequality compares numeric value and ignores scale. Assigning 10.00m
                // while Dare holds 10m counts as no change: nothing is raised, and the field keeps
                // the scale-0 value.
                if (mDare != value)
                {
                    this.RaiseNotifyPropertyChanging("Dare");
                    mDare = value;
                    RaiseNotifyPropertyChanged("Dare");
                }
            }
        }

        [DataMember, Column(Name = "Avere")]
        public decimal Avere
        {
            get { return mAvere; }
            set
            {
                if (mAvere != value)
                {
                    this.RaiseNotifyPropertyChanging("Avere");
                    mAvere = value;
                    RaiseNotifyPropertyChanged("Avere");
                }
            }
        }

        [DataMember, Column(Name = "Saldo")]
        public decimal Saldo
        {
            get { return mSaldo; }
            set
            {
                // Saldo is stored exactly as given and is not derived from Dare and Avere. Keeping
                // the three consistent depends on whoever sets them.
                if (mSaldo != value)
                {
                    this.RaiseNotifyPropertyChanging("Saldo");
                    mSaldo = value;
                    RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }

        [DataMember, Column(Name = "CodConto")]
        public string CodConto
        {
            get { return mCodConto; }
            set
            {
                // String inequality compares contents, so an equal string from another source
                // raises nothing. null and the empty string differ, so switching CodConto between
                // them does raise both notifications.
                if (mCodConto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodConto");
                    mCodConto = value;
                    RaiseNotifyPropertyChanged("CodConto");
                }
            }
        }

        #endregion
    }

    [DataContract(Namespace = "http://www.software.example/entity")]
    public class TSezioneBilancio : AbstractTempTableItem
    {
        #region Private member

        private Int16 mTipoConto;
        /// <summary>
        /// The Calcolato fields are independent of TipoConto and SezioneBilancio. Setting either
        /// plain value never updates its Calcolato partner, and neither is computed in this class.
        /// </summary>
        private Int16 mTipoContoCalcolato;
        private Int16 mSezioneBilancio;
        private Int16 mSezioneBilancioCalcolato;
        private Int16 mTipoCliFor;
        private string mCodConto;
        private string mDescrizione;

        #endregion

        #region Public property

        [DataMember, Column(Name = "TipoConto")]
        public Int16 TipoConto
        {
            get { return mTipoConto; }
            set
            {
                if (mTipoConto != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoConto");
                    mTipoConto = value;
                    RaiseNotifyPropertyChanged("TipoConto");
                }
            }
        }

        [DataMember, Column(Name = "TipoContoCalcolato")]
        public Int16 TipoContoCalcolato
        {
            get { return mTipoContoCalcolato; }
            set
            {
                if (mTipoContoCalcolato != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoContoCalcolato");
                    mTipoContoCalcolato = value;
                    RaiseNotifyPropertyChanged("TipoContoCalcolato");
                }
            }
        }

        [DataMember, Column(Name = "SezioneBilancio")]
        public Int16 SezioneBilancio
        {
            get { return mSezioneBilancio; }
            set
            {
                if (mSezioneBilancio != value)
                {
                    this.RaiseNotifyPropertyChanging("SezioneBilancio");
                    mSezioneBilancio = value;
                    RaiseNotifyPropertyChanged("SezioneBilancio");
                }
            }
        }

        [DataMember, Column(Name = "SezioneBilancioCalcolato")]
        public Int16 SezioneBilancioCalcolato
        {
            get { return mSezioneBilancioCalcolato; }
            set
            {
                if (mSezioneBilancioCalcolato != value)
                {
                    this.RaiseNotifyPropertyChanging("SezioneBilancioCalcolato");
                    mSezioneBilancioCalcolato = value;
                    RaiseNotifyPropertyChanged("SezioneBilancioCalcolato");
                }
            }
        }

        [DataMember, Column(Name = "TipoCliFor")]
        public Int16 TipoCliFor
        {
            get { return mTipoCliFor; }
            set
            {
                if (mTipoCliFor != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoCliFor");
                    mTipoCliFor = value;
                    RaiseNotifyPropertyChanged("TipoCliFor");
                }
            }
        }

        [DataMember, Column(Name = "CodConto")]
        public string CodConto
        {
            get { return mCodConto; }
            set
            {
                if (mCodConto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodConto");
                    mCodConto = value;
                    RaiseNotifyPropertyChanged("CodConto");
                }
            }
        }

        [DataMember, Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // A change to Descrizione raises the pair of notifications only when the text
                // actually differs, including a change of letter case.
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        #endregion
    }
}
