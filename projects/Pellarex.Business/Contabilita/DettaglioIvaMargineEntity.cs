/*
 * Groups a DettaglioIvaMargineGlobale row list with four decimal totals for an
 * AbstractModalEntity. Each member is a DataMember whose setter stores and notifies only on
 * change. No member here computes the totals from the list, so they change only when assigned. Its
 * DataContract names no Namespace, unlike the other entities in this namespace, so the serializer
 * uses the default contract namespace built from the CLR namespace.
 */
namespace Pellarex.Contabilita {
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Entity for managing DettaglioIvaMargine
    /// </summary>
    [DataContractAttribute()]
    public class DettaglioIvaMargineEntity : AbstractModalEntity {
        /// <summary>
        /// The list starts null and nothing in this class creates it, so readers must allow for
        /// null until a list is assigned.
        /// </summary>
        private ObservableList<DettaglioIvaMargineGlobale> mDettaglioIvaMargineGlobale;

        private decimal mTotaleAcquisti;

        private decimal mTotaleCoeffRiparto;

        private decimal mTotaleImponibile;

        private decimal mTotaleIvaVendite;

        /// <summary>
        /// Overrides validation with an empty body, so this entity adds no messages of its own to
        /// messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// DettaglioIvaMargineGlobale property.
        /// </summary>
        [DataMemberAttribute()]
        public ObservableList<DettaglioIvaMargineGlobale> DettaglioIvaMargineGlobale {
            get {
                return this.mDettaglioIvaMargineGlobale;
            }
            set {
                // Replacing the list notifies for this property only. Rows added to or removed
                // from the same list instance do not pass through this setter.
                if ((this.mDettaglioIvaMargineGlobale != value)) {
                    this.RaiseNotifyPropertyChanging(@"DettaglioIvaMargineGlobale");
                    this.mDettaglioIvaMargineGlobale = value;
                    this.RaiseNotifyPropertyChanged(@"DettaglioIvaMargineGlobale");
                }
            }
        }

        /// <summary>
        /// TotaleAcquisti property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal TotaleAcquisti
        {
            get
            {
                return this.mTotaleAcquisti;
            }
            set
            {
                // The totals accept any decimal, including negatives, and use the same change
                // check as the list setter.
                if ((this.mTotaleAcquisti != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleAcquisti");
                    this.mTotaleAcquisti = value;
                    this.RaiseNotifyPropertyChanged("TotaleAcquisti");
                }
            }
        }

        /// <summary>
        /// TotaleCoeffRiparto property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal TotaleCoeffRiparto
        {
            get
            {
                return this.mTotaleCoeffRiparto;
            }
            set
            {
                if ((this.mTotaleCoeffRiparto != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleCoeffRiparto");
                    this.mTotaleCoeffRiparto = value;
                    this.RaiseNotifyPropertyChanged("TotaleCoeffRiparto");
                }
            }
        }

        /// <summary>
        /// TotaleImponibile property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal TotaleImponibile
        {
            get
            {
                return this.mTotaleImponibile;
            }
            set
            {
                if ((this.mTotaleImponibile != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleImponibile");
                    this.mTotaleImponibile = value;
                    this.RaiseNotifyPropertyChanged("TotaleImponibile");
                }
            }
        }

        /// <summary>
        /// TotaleIvaVendite property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal TotaleIvaVendite
        {
            get
            {
                return this.mTotaleIvaVendite;
            }
            set
            {
                if ((this.mTotaleIvaVendite != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleIvaVendite");
                    this.mTotaleIvaVendite = value;
                    this.RaiseNotifyPropertyChanged("TotaleIvaVendite");
                }
            }
        }
    }
}
