/*
 * Holds a year's IVA parameters as a serializable card entity and computes plafond and credit
 * figures from two external objects. The caller first hands in a Common.ParametriIvaPlafond
 * through SetParametriIvaEDI and a Common.LiquidazioneIva through SetLiquidazioneIvaEDI.
 * CalcolaPlafond then reads the first object to set PlafondDisponibile, records any warning in
 * MessaggiPlafond and derives PlafondResiduo, while the two credit methods copy figures from the
 * second. Every stored property uses the same compare, notify-changing, write, notify-changed
 * setter, so the calculations raise notifications only for values that actually differ. OnIsValid
 * rejects a zero year.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriIvaEntity : AbstractCardEntity
    {
        #region Variabili

        #region Variabili di Proprietà

        /// <summary>
        /// Leaves every field at its default: Anno is 0, which OnIsValid rejects, all amounts are
        /// 0, flags are false, and there is no MessaggiPlafond list until CalcolaPlafond runs.
        /// </summary>
        public ParametriIvaEntity()
        {
        }
        
        private short mAnno;

        private string mContoFiscale;

        private decimal mCreditoAnnoPrecedente;

        private bool mIVATrimestrale;

        private decimal mPercentualeProrata;

        private bool mPlafondDaProvvisorie;

        /// <summary>
        /// PlafondDisponibile is overwritten by CalcolaPlafond and PlafondResiduo by
        /// RicalcolaPlafondResiduo. PlafondUtilizzato is only read by that subtraction, and nothing
        /// here reads PlafondResiduo1 or PlafondResiduo2.
        /// </summary>
        private decimal mPlafondDisponibile;

        private decimal mPlafondResiduo1;

        private decimal mPlafondResiduo2;

        private decimal mPlafondUtilizzato;

        private decimal mPlafondResiduo;

        private RegimeIvaMargine mRegimeIvaMargine;

        private decimal mCreditoMargineBeniUsati;

        private bool mGestioneAttivitaSeparate;

        /// <summary>
        /// Has no setter. CalcolaPlafond replaces it with a fresh list on each call, so messages
        /// never accumulate across runs.
        /// </summary>
        private MessageList mMessaggiPlafond;

        #endregion Variabili di Proprietà

        #endregion Variabili

        /// <summary>
        /// Applies in every entity state, with no Added or Modified filter. Anno equal to 0 yields
        /// an error, and any other value, even a negative one, passes.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (Anno == 0)
            {
                messageList.Add(new MessageItem("Impostare un valore per l'Anno diverso da zero.", -1, "Anno", MessageType.Error));
            }
        }

        #region Proprietà di Entity

        [DataMember]
        [Required(Title = "Anno")]
        [Column(Name = "Anno")]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");

                    mAnno = value;

                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        [DataMember]
        [Column(Name = "ContoFiscale")]
        public string ContoFiscale
        {
            get { return mContoFiscale; }
            set
            {
                if (mContoFiscale != value)
                {
                    RaiseNotifyPropertyChanging("ContoFiscale");

                    mContoFiscale = value;

                    RaiseNotifyPropertyChanged("ContoFiscale");
                }
            }
        }

        [DataMember]
        [Column(Name = "CreditoAnnoPrec")]
        public decimal CreditoAnnoPrecedente
        {
            get { return mCreditoAnnoPrecedente; }
            set
            {
                // Equal values are ignored, so copying the same figure in twice raises events only
                // the first time.
                if (mCreditoAnnoPrecedente != value)
                {
                    RaiseNotifyPropertyChanging("CreditoAnnoPrecedente");

                    mCreditoAnnoPrecedente = value;

                    RaiseNotifyPropertyChanged("CreditoAnnoPrecedente");
                }
            }
        }

        [DataMember]
        [Column(Name = "IVATrimestrale")]
        public bool IVATrimestrale
        {
            get { return mIVATrimestrale; }
            set
            {
                if (mIVATrimestrale != value)
                {
                    RaiseNotifyPropertyChanging("IVATrimestrale");

                    mIVATrimestrale = value;

                    RaiseNotifyPropertyChanged("IVATrimestrale");
                }
            }
        }

        [DataMember]
        [Column(Name = "PercProrata")]
        public decimal PercentualeProrata
        {
            get { return mPercentualeProrata; }
            set
            {
                if (mPercentualeProrata != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeProrata");

                    mPercentualeProrata = value;

                    RaiseNotifyPropertyChanged("PercentualeProrata");
                }
            }
        }

        [DataMember]
        [Column(Name = "PlafondDaProvvisorie")]
        public bool PlafondDaProvvisorie
        {
            get { return mPlafondDaProvvisorie; }
            set
            {
                if (mPlafondDaProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("PlafondDaProvvisorie");

                    mPlafondDaProvvisorie = value;

                    RaiseNotifyPropertyChanged("PlafondDaProvvisorie");
                }
            }
        }

        [DataMember]
        [Column(Name = "PlafondDisponibile")]
        public decimal PlafondDisponibile
        {
            get { return mPlafondDisponibile; }
            set
            {
                if (mPlafondDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("PlafondDisponibile");

                    mPlafondDisponibile = value;

                    RaiseNotifyPropertyChanged("PlafondDisponibile");
                }
            }
        }

        [DataMember]
        [Column(Name = "PlafondResiduo1")]
        public decimal PlafondResiduo1
        {
            get { return mPlafondResiduo1; }
            set
            {
                if (mPlafondResiduo1 != value)
                {
                    RaiseNotifyPropertyChanging("PlafondResiduo1");

                    mPlafondResiduo1 = value;

                    RaiseNotifyPropertyChanged("PlafondResiduo1");
                }
            }
        }

        [DataMember]
        [Column(Name = "PlafondResiduo2")]
        public decimal PlafondResiduo2
        {
            get { return mPlafondResiduo2; }
            set
            {
                if (mPlafondResiduo2 != value)
                {
                    RaiseNotifyPropertyChanging("PlafondResiduo2");

                    mPlafondResiduo2 = value;

                    RaiseNotifyPropertyChanged("PlafondResiduo2");
                }
            }
        }

        [DataMember]
        [Column(Name = "PlafondUtilizzato")]
        public decimal PlafondUtilizzato
        {
            get { return mPlafondUtilizzato; }
            set
            {
                if (mPlafondUtilizzato != value)
                {
                    RaiseNotifyPropertyChanging("PlafondUtilizzato");

                    mPlafondUtilizzato = value;

                    RaiseNotifyPropertyChanged("PlafondUtilizzato");
                }
            }
        }

        [DataMember]
        [Column(Name = "PlafondResiduo")]
        public decimal PlafondResiduo
        {
            // Also writable directly, but the next RicalcolaPlafondResiduo, including the one
            // inside CalcolaPlafond, overwrites whatever was set here.
            get { return mPlafondResiduo; }
            set
            {
                if (mPlafondResiduo != value)
                {
                    RaiseNotifyPropertyChanging("PlafondResiduo");

                    mPlafondResiduo = value;

                    RaiseNotifyPropertyChanged("PlafondResiduo");
                }
            }
        }

        #region Margine

        [DataMember]
        [Column(Name = "TipoRegimeIVAMargine")]
        public RegimeIvaMargine RegimeIvaMargine
        {
            get { return mRegimeIvaMargine; }
            set
            {
                if (mRegimeIvaMargine != value)
                {
                    RaiseNotifyPropertyChanging("RegimeIvaMargine");

                    mRegimeIvaMargine = value;

                    RaiseNotifyPropertyChanged("RegimeIvaMargine");
                }
            }
        }

        [DataMember]
        [Column(Name = "CreditoMargineBeniUsati")]
        public decimal CreditoMargineBeniUsati
        {
            get { return mCreditoMargineBeniUsati; }
            set
            {
                if (mCreditoMargineBeniUsati != value)
                {
                    RaiseNotifyPropertyChanging("CreditoMargineBeniUsati");

                    mCreditoMargineBeniUsati = value;

                    RaiseNotifyPropertyChanged("CreditoMargineBeniUsati");
                }
            }
        }

        #endregion Margine

        /// <summary>
        /// The only stored property here without a Column attribute, so it is serialized but not
        /// mapped to a column like the others.
        /// </summary>
        [DataMember]
        public bool GestioneAttivitaSeparate
        {
            get { return mGestioneAttivitaSeparate; }
            set
            {
                if (mGestioneAttivitaSeparate != value)
                {
                    RaiseNotifyPropertyChanging("GestioneAttivitaSeparate");
                    mGestioneAttivitaSeparate = value;
                    RaiseNotifyPropertyChanged("GestioneAttivitaSeparate");
                }
            }
        }

        #endregion Proprietà di Entity

        #region Proprietà calcolate

        public MessageList MessaggiPlafond
        {
            get
            {
                // Returns null until CalcolaPlafond has run once.
                return mMessaggiPlafond;
            }
        }

        //Utilizzata nelle routine per la liquidazione iva 
        [DataMember]
        public bool EseguiCancellazioneLiquidazioni { get; set; }

        /// <summary>
        /// Protected setter: outside this class and its subclasses, the value can be supplied only
        /// through SetParametriIvaEDI. It is still serialized, so it travels with the entity.
        /// </summary>
        [DataMember]
        public Pellarex.Common.ParametriIvaPlafond ParametriIvaEDI { get; protected set; }

        [DataMember]
        public Common.LiquidazioneIva LiquidazioneIvaEDI { get; protected set; }
        
        /// <summary>
        /// Proprietà utilizzata in fase di aggiornamento dei parametri, per aggiornare la tabella attivita
        /// </summary>
        [DataMember]
        public RegimeIvaMargine OldRegimeIvaMargine { get; set; }
        #endregion Proprietà calcolate

        #region Metodi

        /// <summary>
        /// Must be called before CalcolaPlafond, which reads PlafondSuVolAffari and
        /// PlafondSuPlafondAcquisti from this object without checking it.
        /// </summary>
        public void SetParametriIvaEDI(Pellarex.Common.ParametriIvaPlafond parametriIvaPlafondEDI)
        {
            ParametriIvaEDI = parametriIvaPlafondEDI;
        }

        /// <summary>
        /// Must be called before either credit method, since they read
        /// RiportoAnnoPrecedenteRicalcolato or CreditoMargine from this object.
        /// </summary>
        public void SetLiquidazioneIvaEDI(Pellarex.Common.LiquidazioneIva liquidazioneIvaEDI)
        {
            LiquidazioneIvaEDI = liquidazioneIvaEDI;
        }

        public void CalcolaPlafond()
        {
            // A new list is made on every call, discarding warnings from an earlier calculation.
            mMessaggiPlafond = new MessageList();
            
            // With a zero volume, PlafondDisponibile becomes 0 and the ratio is skipped, which
            // keeps the division in the other branch from ever dividing by zero.
            if (ParametriIvaEDI.PlafondSuVolAffari == 0)
            {
                PlafondDisponibile = ParametriIvaEDI.PlafondSuVolAffari;
            }
            else
            {
                PlafondDisponibile = ParametriIvaEDI.PlafondSuPlafondAcquisti;

                // Warns when the purchase-based plafond is below 10% of PlafondSuVolAffari. The
                // message is only recorded, and PlafondDisponibile keeps the computed amount.
                // Example: 15000 against 200000 is under 10%, so the warning is added; 100000
                // against 100000 gives 100 and adds nothing.
                if (ParametriIvaEDI.PlafondSuPlafondAcquisti / ParametriIvaEDI.PlafondSuVolAffari * 100 < 10)
                {
                    mMessaggiPlafond.Add(new MessageItem("L'importo del plafond calcolato è < 10% del volume d'affari. Non sono più presenti i presupposti per operare in sospensione di imposta", -1));
                }
            }

            // Runs last so PlafondResiduo reflects the PlafondDisponibile just set, together with
            // whatever PlafondUtilizzato already holds.
            RicalcolaPlafondResiduo();
        }

        public void RicalcolaPlafondResiduo()
        {
            // The result has no floor at zero: with 50000 available and 12000 used it is 38000,
            // but 50000 available and 60000 used gives -10000.
            PlafondResiduo = PlafondDisponibile - PlafondUtilizzato;
        }

        public void CalcolaCreditoAnnoPrecedente()
        {
            // The comparison skips the write when the value already matches; the setter would also
            // skip it.
            if (CreditoAnnoPrecedente != LiquidazioneIvaEDI.RiportoAnnoPrecedenteRicalcolato)
            {
                CreditoAnnoPrecedente = LiquidazioneIvaEDI.RiportoAnnoPrecedenteRicalcolato;
            }
        }

        public void CalcolaCreditoMargineAnnoPrecedente()
        {
            // Copies unconditionally; the setter's own equality check still keeps an unchanged
            // value from raising notifications.
            CreditoMargineBeniUsati = LiquidazioneIvaEDI.CreditoMargine;
        }

        #endregion Metodi
    }
}
