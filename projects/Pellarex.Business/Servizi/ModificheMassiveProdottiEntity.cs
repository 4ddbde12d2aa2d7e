/*
 * Carries the settings for one bulk change to a set of products as a serializable data contract.
 * TipoProdotto, UnitaMisura and AliquotaIva are grouped as "Refresh" parameters,
 * ProdottidaModificare holds the rows to change, and the name/value pairs say which property or
 * link data value to set. The four properties with backing fields send change notifications, while
 * the auto-properties send none.
 */
namespace Pellarex.Servizi
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    
    /// <summary>
    /// The contract namespace is part of the serialized XML, so changing it breaks compatibility
    /// with existing clients and stored data; only members marked DataMember are serialized.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ModificheMassiveProdottiEntity: AbstractActionViewEntity
    {
        private Pellarex.Enum.TipoArticolo mTipoProdotto;
        private string mUnitaMisura;
        private string mAliquotaIva;
        private TempTable mProdottidaModificare;
        public ModificheMassiveProdottiEntity()
        {
        }

        /// <summary>
        /// TipoProdotto, UnitaMisura and AliquotaIva are the only properties tagged with the
        /// "Refresh" parameter group.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public Pellarex.Enum.TipoArticolo TipoProdotto
        {
            get
            {
                return this.mTipoProdotto;
            }
            set
            {
                if (this.mTipoProdotto != value)
                {
                    // Changing is raised before the write so handlers still read the old value;
                    // Changed follows once the new value is stored.
                    this.RaiseNotifyPropertyChanging("TipoProdotto");
                    this.mTipoProdotto = value;
                    this.RaiseNotifyPropertyChanged("TipoProdotto");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public string UnitaMisura
        {
            get
            {
                return this.mUnitaMisura;
            }
            set
            {
                // String inequality compares content, so setting identical text raises nothing,
                // but going from null to an empty string does.
                if (this.mUnitaMisura != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisura");
                    this.mUnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public string AliquotaIva
        {
            get
            {
                return this.mAliquotaIva;
            }
            set
            {
                if (this.mAliquotaIva != value)
                {
                    this.RaiseNotifyPropertyChanging("AliquotaIva");
                    this.mAliquotaIva = value;
                    this.RaiseNotifyPropertyChanged("AliquotaIva");
                }
            }
        }

        [DataMember]
        public TempTable ProdottidaModificare
        {
            get
            {
                return this.mProdottidaModificare;
            }
            set
            {
                if (this.mProdottidaModificare != value)
                {
                    this.RaiseNotifyPropertyChanging("ProdottidaModificare");
                    this.mProdottidaModificare = value;
                    this.RaiseNotifyPropertyChanged("ProdottidaModificare");
                }
            }
        }

        /// <summary>
        /// Auto-properties assign directly, so changes here reach no change-notification listeners.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        [DataMember]
        public int NumeroSconti { get; set; }

        /// <summary>
        /// Pairs with ValoreProprietaDaModificare as the name and the value to apply.
        /// </summary>
        [DataMember]
        public string NomeProprietaDaModificare { get; set; }

        [DataMember]
        public string NomeLinkDataValueDaModificare { get; set; }

        [DataMember]
        public object ValoreProprietaDaModificare { get; set; }

        [DataMember]
        public object ValoreLinkDataValueDaModificare { get; set; }
    }
}
