/*
 * Carries CreditoAnnoPrecedente, CreditoAnnoPrecedenteUsato and Residuo, twelve PeriodoN amounts
 * and their total TotaleCreditoAnnoPrecedenteUsato as decimal DataMembers with change-notifying
 * setters. AggiornaCampi is the one method that fills values from data. It writes an array of
 * per-period amounts into the Fields store under the keys Periodo1, Periodo2 and so on, then sets
 * the total to their sum. Periodo and CreditiAnnoPrecedenteUsatiPerMese are auto-properties, so
 * assigning them raises no change notification, unlike the other properties here.
 */
namespace Pellarex.Contabilita {
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Entity for managing CreditoIvaUtilizzato
    /// </summary>
    [DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
    public class CreditoIvaUtilizzatoDettaglioEntity : AbstractModalEntity {
        /// <summary>
        /// Backing fields start at 0m. No setter checks sign or range, so negative amounts are
        /// stored as given.
        /// </summary>
        private decimal mCreditoAnnoPrecedente;
        
        /// <summary>
        /// CreditoAnnoPrecedenteUsato is a single stored value with its own setter. AggiornaCampi
        /// neither reads nor writes it, so this class does not keep it equal to
        /// TotaleCreditoAnnoPrecedenteUsato.
        /// </summary>
        private decimal mCreditoAnnoPrecedenteUsato;
        
        /// <summary>
        /// Residuo is also only stored. No member here derives it from CreditoAnnoPrecedente or the
        /// used amounts, so it changes only when assigned.
        /// </summary>
        private decimal mResiduo;
        
        /// <summary>
        /// mPeriodo1 to mPeriodo12 back properties whose names match the keys AggiornaCampi builds:
        /// "Periodo" followed by a 1-based index.
        /// </summary>
        private decimal mPeriodo1;
        
        private decimal mPeriodo2;
        
        private decimal mPeriodo3;
        
        private decimal mPeriodo4;
        
        private decimal mPeriodo5;
        
        private decimal mPeriodo6;
        
        private decimal mPeriodo7;
        
        private decimal mPeriodo8;
        
        private decimal mPeriodo9;
        
        private decimal mPeriodo10;
        
        private decimal mPeriodo11;
        
        private decimal mPeriodo12;
        
        /// <summary>
        /// Each AggiornaCampi call replaces this value rather than adding to it; after that call it
        /// is the sum of the array passed in.
        /// </summary>
        private decimal mTotaleCreditoAnnoPrecedenteUsato;
        
        /// <summary>
        /// CreditoAnnoPrecedente property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal CreditoAnnoPrecedente {
            get {
                return this.mCreditoAnnoPrecedente;
            }
            set {
                // Decimal equality ignores trailing zeros, so setting 1.00m over a stored 1.0m
                // counts as unchanged: the stored value keeps its 1.0m scale and no events fire.
                // The same holds for every decimal setter here.
                if ((this.mCreditoAnnoPrecedente != value)) {
                    // Changing is raised before the field is written and Changed after, so a
                    // Changing handler still reads the old value through the getter.
                    this.RaiseNotifyPropertyChanging("CreditoAnnoPrecedente");
                    this.mCreditoAnnoPrecedente = value;
                    this.RaiseNotifyPropertyChanged("CreditoAnnoPrecedente");
                }
            }
        }
        
        /// <summary>
        /// CreditoAnnoPrecedenteUsato property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal CreditoAnnoPrecedenteUsato {
            get {
                return this.mCreditoAnnoPrecedenteUsato;
            }
            set {
                if ((this.mCreditoAnnoPrecedenteUsato != value)) {
                    this.RaiseNotifyPropertyChanging("CreditoAnnoPrecedenteUsato");
                    this.mCreditoAnnoPrecedenteUsato = value;
                    this.RaiseNotifyPropertyChanged("CreditoAnnoPrecedenteUsato");
                }
            }
        }
        
        /// <summary>
        /// Residuo property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal Residuo {
            get {
                return this.mResiduo;
            }
            set {
                if ((this.mResiduo != value)) {
                    this.RaiseNotifyPropertyChanging("Residuo");
                    this.mResiduo = value;
                    this.RaiseNotifyPropertyChanged("Residuo");
                }
            }
        }
        
        /// <summary>
        /// Periodo1 property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal Periodo1 {
            get {
                return this.mPeriodo1;
            }
            set {
                if ((this.mPeriodo1 != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo1");
                    this.mPeriodo1 = value;
                    this.RaiseNotifyPropertyChanged("Periodo1");
                }
            }
        }
        
        /// <summary>
        /// Periodo2 property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal Periodo2 {
            get {
                return this.mPeriodo2;
            }
            set {
                if ((this.mPeriodo2 != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo2");
                    this.mPeriodo2 = value;
                    this.RaiseNotifyPropertyChanged("Periodo2");
                }
            }
        }
        
        /// <summary>
        /// Periodo3 property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal Periodo3 {
            get {
                return this.mPeriodo3;
            }
            set {
                if ((this.mPeriodo3 != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo3");
                    this.mPeriodo3 = value;
                    this.RaiseNotifyPropertyChanged("Periodo3");
                }
            }
        }
        
        /// <summary>
        /// Periodo4 property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal Periodo4 {
            get {
                return this.mPeriodo4;
            }
            set {
                if ((this.mPeriodo4 != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo4");
                    this.mPeriodo4 = value;
                    this.RaiseNotifyPropertyChanged("Periodo4");
                }
            }
        }
        
        /// <summary>
        /// Periodo5 property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal Periodo5 {
            get {
                return this.mPeriodo5;
            }
            set {
                if ((this.mPeriodo5 != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo5");
                    this.mPeriodo5 = value;
                    this.RaiseNotifyPropertyChanged("Periodo5");
                }
            }
        }
        
        /// <summary>
        /// Periodo6 property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal Periodo6 {
            get {
                return this.mPeriodo6;
            }
            set {
                if ((this.mPeriodo6 != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo6");
                    this.mPeriodo6 = value;
                    this.RaiseNotifyPropertyChanged("Periodo6");
                }
            }
        }
        
        /// <summary>
        /// Periodo7 property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal Periodo7 {
            get {
                return this.mPeriodo7;
            }
            set {
                if ((this.mPeriodo7 != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo7");
                    this.mPeriodo7 = value;
                    this.RaiseNotifyPropertyChanged("Periodo7");
                }
            }
        }
        
        /// <summary>
        /// Periodo8 property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal Periodo8 {
            get {
                return this.mPeriodo8;
            }
            set {
                if ((this.mPeriodo8 != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo8");
                    this.mPeriodo8 = value;
                    this.RaiseNotifyPropertyChanged("Periodo8");
                }
            }
        }
        
        /// <summary>
        /// Periodo9 property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal Periodo9 {
            get {
                return this.mPeriodo9;
            }
            set {
                if ((this.mPeriodo9 != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo9");
                    this.mPeriodo9 = value;
                    this.RaiseNotifyPropertyChanged("Periodo9");
                }
            }
        }
        
        /// <summary>
        /// Periodo10 property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal Periodo10 {
            get {
                return this.mPeriodo10;
            }
            set {
                if ((this.mPeriodo10 != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo10");
                    this.mPeriodo10 = value;
                    this.RaiseNotifyPropertyChanged("Periodo10");
                }
            }
        }
        
        /// <summary>
        /// Periodo11 property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal Periodo11 {
            get {
                return this.mPeriodo11;
            }
            set {
                if ((this.mPeriodo11 != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo11");
                    this.mPeriodo11 = value;
                    this.RaiseNotifyPropertyChanged("Periodo11");
                }
            }
        }
        
        /// <summary>
        /// Periodo12 property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal Periodo12 {
            get {
                return this.mPeriodo12;
            }
            set {
                if ((this.mPeriodo12 != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo12");
                    this.mPeriodo12 = value;
                    this.RaiseNotifyPropertyChanged("Periodo12");
                }
            }
        }
        
        /// <summary>
        /// TotaleCreditoAnnoPrecedenteUsato property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal TotaleCreditoAnnoPrecedenteUsato {
            get {
                return this.mTotaleCreditoAnnoPrecedenteUsato;
            }
            set {
                if ((this.mTotaleCreditoAnnoPrecedenteUsato != value)) {
                    this.RaiseNotifyPropertyChanging("TotaleCreditoAnnoPrecedenteUsato");
                    this.mTotaleCreditoAnnoPrecedenteUsato = value;
                    this.RaiseNotifyPropertyChanged("TotaleCreditoAnnoPrecedenteUsato");
                }
            }
        }
        
        /// <summary>
        /// Periodo property.
        /// </summary>
        [DataMemberAttribute()]
        public short Periodo { get; set; }

        /// <summary>
        /// CreditiAnnoPrecedenteUsatiPerMese property.
        /// </summary>
        [DataMemberAttribute()]
        public decimal[] CreditiAnnoPrecedenteUsatiPerMese { get; set; }

        /// <summary>
        /// Spreads per-period amounts over the PeriodoN keys and recomputes the total in one pass.
        /// Element idx goes to key "Periodo" + (idx + 1), so index 0 feeds Periodo1 and index 11
        /// feeds Periodo12. A null array throws NullReferenceException at Length. An empty array
        /// writes no period and sets the total to 0. A shorter array leaves later periods as they
        /// were, while the total counts only the given elements.
        /// </summary>
        public void AggiornaCampi(decimal[] creditiAnnoPrecedenteUsatiPerMese)
        {
            // Starts at zero on each call, so the result never includes amounts from an earlier
            // call.
            decimal totale = 0;
            // Trace: for [100, 50, 25] the loop writes 100 to Periodo1, 50 to Periodo2 and 25 to
            // Periodo3, and ends with totale = 175.
            for (int idx = 0; idx < creditiAnnoPrecedenteUsatiPerMese.Length; idx++)
            {
                // Writes through the base Fields indexer by name, not through the typed Periodo
                // setters. The key string is built at run time, so the compiler will not flag a
                // mismatch if the PeriodoN property names change.
                this.Fields["Periodo" + (idx + 1).ToString()] = creditiAnnoPrecedenteUsatiPerMese[idx];
                // Decimal addition throws OverflowException if the running sum leaves decimal's
                // range; it does not wrap.
                totale +=  creditiAnnoPrecedenteUsatiPerMese[idx];
            }

            // Assigned through the property, so listeners are notified only when the new sum
            // differs from the stored one.
            this.TotaleCreditoAnnoPrecedenteUsato = totale;
        }
    }
}
