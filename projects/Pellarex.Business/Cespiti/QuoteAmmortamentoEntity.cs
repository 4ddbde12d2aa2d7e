/*
 * Holds one fiscal year's amortization quotas for an asset in three sets (fiscal, financial and
 * civil) together with the definitive and suspended flags. Parametri must be assigned before the
 * Imposta methods or CalcolaQuotaPersa run, because each reads it without a null check. Storing
 * fiscal quotas replaces the financial set with a new empty instance, and storing financial quotas
 * does the reverse. The civil set is left alone by both. CalcolaQuotaPersa reads QuoteFiscali and
 * QuoteCivilistiche together, so it belongs after both sets have been stored.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Cespiti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class QuoteAmmortamentoEntity : AbstractModalEntity
    {
        private QuoteAmmortamentoFiscali mQuoteFiscali;
        private QuoteAmmortamentoFinanziarie mQuoteFinanziarie;
        private QuoteAmmortamentoCivilistiche mQuoteCivilistiche;
        private bool mAmmortamentoDefinitivo;
        private short mEsercizioFineVitaUtile;
        private short mEsercizio;

        private bool mAmmortamentoSospeso;


        /// <summary>
        /// A plain auto-property with no notification. DaDeterminazioneQuote,
        /// AmmortamentoDefinitivo and AbilitaFiscale are read from it by the Imposta methods and
        /// CalcolaQuotaPersa.
        /// </summary>
        [DataMember]
        public ParametriQuoteAmmortamento Parametri
        {
            get; set;
        }

        [DataMember]
        public QuoteAmmortamentoFiscali QuoteFiscali
        {
            get => mQuoteFiscali;
            set
            {
                if (mQuoteFiscali != value)
                {
                    RaiseNotifyPropertyChanging("QuoteFiscali");
                    mQuoteFiscali = value;
                    RaiseNotifyPropertyChanged("QuoteFiscali");
                }
            }
        }

        [DataMember]
        public QuoteAmmortamentoFinanziarie QuoteFinanziarie
        {
            get => mQuoteFinanziarie;
            set
            {
                if (mQuoteFinanziarie != value)
                {
                    RaiseNotifyPropertyChanging("QuoteFinanziarie");
                    mQuoteFinanziarie = value;
                    RaiseNotifyPropertyChanged("QuoteFinanziarie");
                }
            }
        }
        [DataMember]
        public QuoteAmmortamentoCivilistiche QuoteCivilistiche
        {
            get => mQuoteCivilistiche;
            set
            {
                if (mQuoteCivilistiche != value)
                {
                    RaiseNotifyPropertyChanging("QuoteCivilistiche");
                    mQuoteCivilistiche = value;
                    RaiseNotifyPropertyChanged("QuoteCivilistiche");
                }
            }
        }

        [DataMember]
        public bool AmmortamentoDefinitivo
        {
            get => mAmmortamentoDefinitivo;
            set
            {
                if (mAmmortamentoDefinitivo != value)
                {
                    RaiseNotifyPropertyChanging("AmmortamentoDefinitivo");
                    mAmmortamentoDefinitivo = value;
                    RaiseNotifyPropertyChanged("AmmortamentoDefinitivo");
                }
            }
        }

        [DataMember]
        public short EsercizioFineVitaUtile
        {
            get => mEsercizioFineVitaUtile;
            set
            {
                if (mEsercizioFineVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioFineVitaUtile");
                    mEsercizioFineVitaUtile = value;
                    RaiseNotifyPropertyChanged("EsercizioFineVitaUtile");
                }
            }
        }
        [DataMember]
        [Column(Name = "Esercizio")]
        public short Esercizio
        {
            get => mEsercizio;
            set
            {
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Esercizio));
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged(nameof(Esercizio));
                }
            }
        }

        [DataMember]
        [Column(Name = "AmmortamentoSospeso")]
        public bool AmmortamentoSospeso
        {
            get => mAmmortamentoSospeso;
            set
            {
                if (mAmmortamentoSospeso != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AmmortamentoSospeso));
                    mAmmortamentoSospeso = value;
                    RaiseNotifyPropertyChanged(nameof(AmmortamentoSospeso));
                }
            }
        }

        /// <summary>
        /// Replaces the fiscal set and resets the financial set to a new empty instance. For
        /// example, SetQuoteEsercizioFinanziarie(f, true) followed by SetQuoteEsercizioFiscali(x,
        /// false) leaves QuoteFinanziarie empty, QuoteFiscali as x and AmmortamentoDefinitivo
        /// false.
        /// </summary>
        public void SetQuoteEsercizioFiscali(QuoteAmmortamentoFiscali quoteAmmortamentoCorrenti, bool definitivo)
        {
            QuoteFiscali = quoteAmmortamentoCorrenti;
            QuoteFinanziarie = new QuoteAmmortamentoFinanziarie();
            AmmortamentoDefinitivo = definitivo;
        }

        /// <summary>
        /// The mirror of SetQuoteEsercizioFiscali: it stores the financial set and replaces
        /// QuoteFiscali with a new empty instance.
        /// </summary>
        public void SetQuoteEsercizioFinanziarie (QuoteAmmortamentoFinanziarie quoteAmmortamentoCorrenti, bool definitivo)
        {
            QuoteFinanziarie = quoteAmmortamentoCorrenti;
            QuoteFiscali = new QuoteAmmortamentoFiscali();
            AmmortamentoDefinitivo = definitivo;
        }

        /// <summary>
        /// Unlike the two methods above, this leaves QuoteFiscali and QuoteFinanziarie untouched.
        /// Only the civil set and the definitive flag change.
        /// </summary>
        public void SetQuoteEsercizioCivilistiche (QuoteAmmortamentoCivilistiche quoteAmmortamentoCorrenti, bool definitivo)
        {
            QuoteCivilistiche = quoteAmmortamentoCorrenti;
            AmmortamentoDefinitivo = definitivo;
        }

        /// <summary>
        /// Acts only when Parametri.AbilitaFiscale is true. It then stores on QuoteFiscali the
        /// value UtilityCespiti computes from the ordinary fiscal quota and the civil quota. When
        /// the flag is false, QuotaPersa keeps whatever value it already had. Both quota sets must
        /// be non-null when the flag is true.
        /// </summary>
        public void CalcolaQuotaPersa()
        {
            if(Parametri.AbilitaFiscale)
            {
                QuoteFiscali.QuotaPersa = UtilityCespiti.CalcolaQuotaPersa(QuoteFiscali.QuotaAmmortamentoOrdinario, QuoteCivilistiche.QuotaAmmortamentoCivilistica);
            }
        }

        /// <summary>
        /// With DaDeterminazioneQuote true, incoming quotas marked DatiRicalcolati are skipped, and
        /// the current set and AmmortamentoDefinitivo stay as they are. In every other case the
        /// argument is stored. The argument is dereferenced only in the first branch, so a null
        /// passes through the else branch and is stored.
        /// </summary>
        public void ImpostaQuoteAmmortamentoFiscali(QuoteAmmortamentoFiscali quoteFiscali, bool ammortamentoDefinitivo)
        {
            if (Parametri.DaDeterminazioneQuote)
            {
                if (!quoteFiscali.DatiRicalcolati)
                {
                    this.SetQuoteEsercizioFiscali(quoteFiscali, ammortamentoDefinitivo);
                }
            }
            else
            {
                SetQuoteEsercizioFiscali(quoteFiscali, ammortamentoDefinitivo);
            }

            // Reached when nothing has been stored yet and the incoming set was skipped, or when
            // null was stored. The empty set takes Parametri.AmmortamentoDefinitivo, not the
            // ammortamentoDefinitivo argument.
            if (QuoteFiscali == null)
            {
                this.SetQuoteEsercizioFiscali(new QuoteAmmortamentoFiscali(), Parametri.AmmortamentoDefinitivo);
            }

            // Copies the suspended flag from whichever fiscal set is now current, incoming or
            // kept. If several Imposta methods run, the last fiscal or financial call decides
            // AmmortamentoSospeso.
            this.AmmortamentoSospeso = this.QuoteFiscali.AmmortamentoSospeso;
        }

        /// <summary>
        /// Same decision as the fiscal variant. Because storing financial quotas empties
        /// QuoteFiscali, running this after ImpostaQuoteAmmortamentoFiscali discards the fiscal set
        /// just stored, unless the skip branch is taken.
        /// </summary>
        public void ImpostaQuoteAmmortamentoFinanziarie(QuoteAmmortamentoFinanziarie quoteFinanziarie, bool ammortamentoDefinitivo)
        {
            if (Parametri.DaDeterminazioneQuote)
            {
                if (!quoteFinanziarie.DatiRicalcolati)
                {
                    this.SetQuoteEsercizioFinanziarie(quoteFinanziarie, ammortamentoDefinitivo);
                }
            }
            else
            {
                SetQuoteEsercizioFinanziarie(quoteFinanziarie, ammortamentoDefinitivo);
            }

            // The fallback empty set also uses Parametri.AmmortamentoDefinitivo instead of the
            // argument.
            if (QuoteFinanziarie == null)
            {
                this.SetQuoteEsercizioFinanziarie(new QuoteAmmortamentoFinanziarie(), Parametri.AmmortamentoDefinitivo);
            }

            this.AmmortamentoSospeso = this.QuoteFinanziarie.AmmortamentoSospeso;
        }

        /// <summary>
        /// Same skip rule for recalculated civil quotas. Unlike the other two variants, it does not
        /// update AmmortamentoSospeso and does not reset any other set.
        /// </summary>
        public void ImpostaQuoteAmmortamentoCivilistiche(QuoteAmmortamentoCivilistiche quoteCivilistiche, bool ammortamentoDefinitivo)
        {
            if (Parametri.DaDeterminazioneQuote)
            {
                if (!quoteCivilistiche.DatiRicalcolati)
                {
                    this.SetQuoteEsercizioCivilistiche(quoteCivilistiche, ammortamentoDefinitivo);
                }
            }
            else
            {
                SetQuoteEsercizioCivilistiche(quoteCivilistiche, ammortamentoDefinitivo);
            }

            // This guarantees a non-null civil set, which CalcolaQuotaPersa reads when
            // AbilitaFiscale is true.
            if (QuoteCivilistiche == null)
            {
                this.SetQuoteEsercizioCivilistiche(new QuoteAmmortamentoCivilistiche(), Parametri.AmmortamentoDefinitivo);
            }
        }
    }
}
