/*
 * Holds one payment-terms record and its instalment rows, checks that they agree, and can rebuild
 * the rows from a few parameters. Each mapped property's setter calls RaiseNotifyPropertyChanging
 * and RaiseNotifyPropertyChanged around the assignment, and only when the new value differs.
 * OnIsValid reads NumeroRate, RateCostanti and the RighePagamento rows together. They must agree:
 * one row per rate, and the row percentages must either all be zero (constant rates) or add up to
 * 100. RicalcolaRate and AzzeraPercentualeRata produce rows that meet these instalment checks, so
 * call one of them after changing NumeroRate or RateCostanti.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Serialized through the data contract, so only members marked DataMember travel; each Column
    /// attribute names the column a property pairs with, such as CodPagamento for Pagamento and
    /// NrRate for NumeroRate.
    /// </summary>
    [DataContract(Namespace = "http://www.entity-vendor.example/entity")]
    public class CondizioniPagamentoEntity : AbstractCardEntity
    {
        #region Member Fields
        /// <summary>
        /// Every read and write of these backing fields in this class goes through the properties
        /// below, so each change passes through the notification pair in the setters.
        /// </summary>
        private bool mAnnoCommerciale;
        private bool mChiusuraAutomaticaScadenze;
        private string mContoIncassi;
        private string mPagamento;
        private string mDescrizione;
        /// <summary>
        /// Declared as short, so NumeroRate tops out at 32767; RicalcolaRate builds one row for
        /// each unit of it.
        /// </summary>
        private short mNumeroRate;
        private decimal mPercentualeMaggiorazione;
        private decimal mPercentualeSconto;
        private bool mRateCostanti;
        /// <summary>
        /// OnIsValid ties SpeseIncasso to DivisaSpeseIncasso: a nonzero amount needs a currency
        /// code.
        /// </summary>
        private decimal mSpeseIncasso;
        private TipoGestioneIva mTipoGestioneIva;
        private string mTipoPagamentoPA;
        private Boolean mPagamentoAnticipato;
        private string mDivisaSpeseIncasso;
        /// <summary>
        /// OnIsValid ties Contrassegno to IdServizio: when the flag is set, the service id must be
        /// nonzero.
        /// </summary>
        private Boolean mContrassegno;
        private int mIdServizio;


        #endregion Member Fields
        /// <summary>
        /// The field is still at its default of zero here, so a new instance starts with one rate
        /// marked constant, the only single-rate setup OnIsValid accepts; setting them through the
        /// properties also raises their change notifications.
        /// </summary>
        public CondizioniPagamentoEntity()
        {
            if (NumeroRate == 0)
            {
                NumeroRate = 1;
                RateCostanti = true;
            }
        }

        #region Member Properties

        /// <summary>
        /// Rappresenta un flag per l'Anno <B>Commerciale/Civile</B> 
        /// </summary>
        [DataMember]
        [Column(Name = "AnnoCommerciale")]
        public bool AnnoCommerciale
        {
            get
            {
                return mAnnoCommerciale;
            }
            set
            {
                // The comparison skips both notifications when the value is unchanged, so setting
                // true on a flag that is already true raises nothing; every setter in this class
                // follows the same pattern.
                if (mAnnoCommerciale != value)
                {
                    RaiseNotifyPropertyChanging("AnnoCommerciale");
                    mAnnoCommerciale = value;
                    RaiseNotifyPropertyChanged("AnnoCommerciale");
                }
            }

        }

        [DataMember]
        [Column(Name = "ChiusuraAutomaticaScadenze")]
        public bool ChiusuraAutomaticaScadenze
        {
            get
            {
                return mChiusuraAutomaticaScadenze;
            }
            set
            {
                if (mChiusuraAutomaticaScadenze != value)
                {
                    RaiseNotifyPropertyChanging("ChiusuraAutomaticaScadenze");
                    mChiusuraAutomaticaScadenze = value;
                    RaiseNotifyPropertyChanged("ChiusuraAutomaticaScadenze");
                }
            }

        }

        /// <summary>
        /// Rappresenta il <B>&lt;Tab&gt;Conto Incassi</B> relativo 
        /// al &lt;Pagamento&gt;Conto Incassi Associato</b> 
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoIncassi")]
        public string ContoIncassi
        {
            get
            {
                return mContoIncassi;
            }
            set
            {
                // String != compares contents, so assigning an equal string raises nothing, while
                // null and empty count as different values; OnIsValid treats a whitespace-only
                // account as missing.
                if (mContoIncassi != value)
                {
                    RaiseNotifyPropertyChanging("ContoIncassi");
                    mContoIncassi = value;
                    RaiseNotifyPropertyChanged("ContoIncassi");
                }
            }

        }

        /// <summary>
        /// Rappresenta il &lt;Campo&gt;Pagamento</B> relativo 
        /// alla &lt;Tabella&gt;Condizioni di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "CodPagamento")]
        public string Pagamento
        {
            get
            {
                return mPagamento;
            }
            set
            {
                // RicalcolaRate copies this code into each row when it creates the rows; nothing
                // in this class copies a later change into rows that already exist.
                if (mPagamento != value)
                {
                    RaiseNotifyPropertyChanging("Pagamento");
                    mPagamento = value;
                    RaiseNotifyPropertyChanged("Pagamento");
                }
            }

        }

        /// <summary>
        /// Rappresenta il &lt;Campo&gt;Descrizione</B> relativo 
        /// alla &lt;Tabella&gt;Condizioni di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }

        }

        /// <summary>
        /// Rappresenta il &lt;Tab&gt;Numero delle rate</B> relativo 
        /// alla &lt;Tabella&gt;Condizioni di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "NrRate")]
        [Required(Title = "Numero Rate")]
        public short NumeroRate
        {
            get
            {
                return mNumeroRate;
            }
            set
            {
                // Changing NumeroRate leaves RighePagamento untouched, so the row count disagrees
                // with it until RicalcolaRate runs, and OnIsValid reports the mismatch.
                if (mNumeroRate != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRate");
                    mNumeroRate = value;
                    RaiseNotifyPropertyChanged("NumeroRate");
                }
            }

        }

        /// <summary>
        /// Rappresenta il <B>&lt;Tab&gt;Percentuale Maggiorazione</b> relativo 
        /// al &lt;Campo&gt;Condizione di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "PercMaggiorazione")]
        public decimal PercentualeMaggiorazione
        {
            get
            {
                return mPercentualeMaggiorazione;
            }
            set
            {
                // Decimal equality is numeric, so 5.0 and 5.00 compare equal and switching between
                // them raises nothing.
                if (mPercentualeMaggiorazione != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeMaggiorazione");
                    mPercentualeMaggiorazione = value;
                    RaiseNotifyPropertyChanged("PercentualeMaggiorazione");
                }
            }

        }

        /// <summary>
        /// Rappresenta il <B>&lt;Tab&gt;Percentuale Sconto</b> relativo 
        /// al &lt;Campo&gt;Condizione di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "PercSconto")]
        public decimal PercentualeSconto
        {
            get
            {
                return mPercentualeSconto;
            }
            set
            {
                if (mPercentualeSconto != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeSconto");
                    mPercentualeSconto = value;
                    RaiseNotifyPropertyChanged("PercentualeSconto");
                }
            }

        }

        /// <summary>
        /// Rappresenta il <B>&lt;Tab&gt;Rate Costanti</b> relativo 
        /// al &lt;Campo&gt;Condizione di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "RateCostanti")]
        public bool RateCostanti
        {
            get
            {
                return mRateCostanti;
            }
            set
            {
                // Toggling RateCostanti does not rewrite the row percentages; after turning it on,
                // call AzzeraPercentualeRata or RicalcolaRate before OnIsValid will accept the
                // rows.
                if (mRateCostanti != value)
                {
                    RaiseNotifyPropertyChanging("RateCostanti");
                    mRateCostanti = value;
                    RaiseNotifyPropertyChanged("RateCostanti");
                }
            }

        }

        /// <summary>
        /// Rappresenta il <B>&lt;Tab&gt;Spese/Incasso</b> relativo 
        /// al &lt;Campo&gt;Condizione di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "SpeseIncasso")]
        public decimal SpeseIncasso
        {
            get
            {
                return mSpeseIncasso;
            }
            set
            {
                if (mSpeseIncasso != value)
                {
                    RaiseNotifyPropertyChanging("SpeseIncasso");
                    mSpeseIncasso = value;
                    RaiseNotifyPropertyChanged("SpeseIncasso");
                }
            }

        }

        /// <summary>
        /// Rappresenta il <B>&lt;Tab&gt;Tipo Gestione Iva</b> relativo 
        /// al &lt;Campo&gt;Condizione di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "TipoGestioneIva")]
        public TipoGestioneIva TipoGestioneIva
        {
            get
            {
                return mTipoGestioneIva;
            }
            set
            {
                if (mTipoGestioneIva != value)
                {
                    RaiseNotifyPropertyChanging("TipoGestioneIva");
                    mTipoGestioneIva = value;
                    RaiseNotifyPropertyChanged("TipoGestioneIva");
                }
            }

        }

        /// <summary>
        /// Rappresenta il &lt;Tab&gt;Tipo Pagamento(XML P.A.)</b> relativo 
        /// al &lt;Campo&gt;Condizione di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "TipoPagamentoPA")]
        public string TipoPagamentoPA
        {
            get
            {
                return mTipoPagamentoPA;
            }
            set
            {
                if (mTipoPagamentoPA != value)
                {
                    RaiseNotifyPropertyChanging("TipoPagamentoPA");
                    mTipoPagamentoPA = value;
                    RaiseNotifyPropertyChanged("TipoPagamentoPA");
                }
            }

        }

        /// <summary>
        /// Rappresenta il &lt;Tab&gt;Pag. anticipato</b> relativo al &lt;Campo&gt;Condizione di Pagamento
        /// </summary>
        [DataMember]
        [Column(Name = "PagamentoAnticipato")]
        public Boolean PagamentoAnticipato
        {
            get
            {
                return mPagamentoAnticipato;
            }
            set
            {
                if (mPagamentoAnticipato != value)
                {
                    RaiseNotifyPropertyChanging("PagamentoAnticipato");
                    mPagamentoAnticipato = value;
                    RaiseNotifyPropertyChanged("PagamentoAnticipato");
                }
            }

        }

        [DataMember]
        [Column(Name = "CodDivisaSpeseIncasso")]
        public string DivisaSpeseIncasso
        {
            get
            {
                return mDivisaSpeseIncasso;
            }
            set
            {
                if (mDivisaSpeseIncasso != value)
                {
                    RaiseNotifyPropertyChanging("DivisaSpeseIncasso");
                    mDivisaSpeseIncasso = value;
                    RaiseNotifyPropertyChanged("DivisaSpeseIncasso");
                }
            }

        }

        [DataMember]
        [Column(Name = "Contrassegno")]
        public Boolean Contrassegno
        {
            get
            {
                return mContrassegno;
            }
            set
            {
                if (mContrassegno != value)
                {
                    RaiseNotifyPropertyChanging("Contrassegno");
                    mContrassegno = value;
                    RaiseNotifyPropertyChanged("Contrassegno");
                }
            }

        }

        [DataMember]
        [Column(Name = "IdServizio")]
        public int IdServizio
        {
            get
            {
                return mIdServizio;
            }
            set
            {
                if (mIdServizio != value)
                {
                    RaiseNotifyPropertyChanging("IdServizio");
                    mIdServizio = value;
                    RaiseNotifyPropertyChanged("IdServizio");
                }
            }

        }

        /// <summary>
        /// Unlike the other members, CambioEDI is an auto-property with no Column attribute and no
        /// change notifications; its only attribute is DataMember.
        /// </summary>
        [DataMember]
        public Cambio CambioEDI { get; set; }

        #endregion Member Properties
        #region Validation
        /// <summary>
        /// Each failed rule appends a MessageItem with code -1 and the name of the property to
        /// highlight; every rule runs, so one call can report several problems instead of stopping
        /// at the first.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (NumeroRate == 0)
            {
                messageList.Add(new MessageItem("Non è possibile codificare una Condizione di pagamento senza rate", -1, "NumeroRate"));
            }

            // The row count must equal NumeroRate: with NumeroRate 3 and two rows, the mismatch
            // message is added. A NumeroRate of 0 with no rows passes this line but fails the
            // check above.
            if (NumeroRate != RighePagamento.Count())
            {
                messageList.Add(new MessageItem("Il numero di rate inserite è incongruente con il numero di rate richieste", -1, "NumeroRate"));
            }

            // Non-constant rates need explicit percentages. A single rate must use the constant
            // flag instead, and several rates must total exactly 100: 33 + 33 + 34 passes, while
            // 33 + 33 + 33 fails.
            if (!RateCostanti)
            {
                if (NumeroRate == 1)
                {
                    messageList.Add(new MessageItem("In presenza di una sola rata è necessario selezionare il flag 'Rate Costanti'", -1, "NumeroRate"));
                }
                else
                {
                    if (RighePagamento.Sum(a => a.PercentualeRata) != 100)
                    {
                        messageList.Add(new MessageItem("La somma delle percentuali deve essere uguale a 100", -1, "RateCostanti"));
                    }
                }
            }
            else
            {
                // With constant rates, any row with a nonzero percentage is rejected;
                // AzzeraPercentualeRata clears them all.
                if (RighePagamento.Where(a => a.PercentualeRata != 0).Count() != 0)
                {
                    messageList.Add(new MessageItem("In presenza del flag di 'Rate Costanti' non è possibile specificare una percentuale sulla rata.", -1, "RateCostanti"));
                }
            }

            // The automatic-closing flag and the collection account must go together: the flag
            // needs an account that is not null or whitespace, and the next rule rejects an
            // account given without the flag.
            if ((ChiusuraAutomaticaScadenze) && (string.IsNullOrWhiteSpace(ContoIncassi)))
            {
                messageList.Add(new MessageItem("In presenza del flag di 'Chiusura Automatica Scadenze' è necessario indicare il conto di incasso.", -1, "ContoIncassi"));
            }

            if (!ChiusuraAutomaticaScadenze && !string.IsNullOrWhiteSpace(ContoIncassi))
            {
                messageList.Add(new MessageItem("In mancanza del flag di 'Chiusura Automatica Scadenze' non è possibile indicare il conto di incasso.", -1, "ContoIncassi"));
            }

            if (ChiusuraAutomaticaScadenze && string.IsNullOrEmpty(ContoIncassi))
            {
                messageList.Add(new MessageItem("In presenza del flag di 'Chiusura Automatica Scadenze' è necessario indicare il conto di incasso.", -1, "ContoIncassi"));
            }

            // A nonzero collection charge needs its currency; a zero charge accepts a missing
            // currency.
            if (SpeseIncasso != 0 && string.IsNullOrEmpty(DivisaSpeseIncasso))
            {
                messageList.Add(new MessageItem("In presenza di spese di incasso è necessario specificare la divisa.", -1, "DivisaSpeseIncasso"));
            }

            if (Contrassegno && IdServizio == 0)
            {
                messageList.Add(new MessageItem("In presenza del flag 'Contrassegno' è necessario indicare un servizio.", -1, "ServizioContrassegno"));
            }

            // Row rules run only when rows exist. Each row with IdTipologiaPagamento 0 produces a
            // message built from the {0} template and the pos text that CheckValidationRules
            // passes in.
            if (RighePagamento.Count > 0)
            {
                RowValidations rval = new RowValidations();

                rval.Add(new RowValidation<RigaPagamento>
                {
                    Predicate = a => a.IdTipologiaPagamento == 0,
                    Message = (RigaPagamento row, string pos) => new MessageItem("Riga: {0} - Impostare la Tipologia Pagamento", -1, MessageType.Error, pos)
                });


                RighePagamento.CheckValidationRules(rval, messageList);
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Replaces all rows with NumeroRate new ones that satisfy the count and percentage checks
        /// in OnIsValid. Days accumulate: giorniTraLeRate 30 with three rates gives 30, 60 and 90.
        /// With RateCostanti every row gets 0; otherwise integer shares go to the rows and the
        /// remainder to the last, so three rates give 33, 33 and 34.
        /// </summary>
        public void RicalcolaRate(short giorniTraLeRate, Boolean fineMese, short idTipologiaPagamento, string descrizioneTipologiaPagamento)
        {
            short totaleGiorni = 0;
            Int32 percentualeRata;
            Int32 totalePercentuale = 0;

            // Removing from the last index down keeps the lower indices valid while the collection
            // shrinks.
            for (Int32 i = RighePagamento.Count() - 1; i >= 0; i--)
                RighePagamento.Remove(RighePagamento[i]);

            // This is integer division, so 100 / 3 is 33. A NumeroRate of 0 throws
            // DivideByZeroException here, after the rows have already been cleared.
            percentualeRata = 100 / this.NumeroRate;

            for (short i = 1; i <= this.NumeroRate; i++)
            {
                RigaPagamento riga = RighePagamento.CreateRow();
                riga.Pagamento = this.Pagamento;
                riga.NumeroRata = i;
                // Every row gets the same payment type, description and FineMese from the
                // arguments.
                riga.IdTipologiaPagamento = idTipologiaPagamento;
                riga.Descrizione = descrizioneTipologiaPagamento;
                // The total grows before it is assigned, so the first row already gets one full
                // interval rather than zero.
                totaleGiorni += giorniTraLeRate;
                riga.GiorniRata = totaleGiorni;
                if (this.RateCostanti)
                    riga.PercentualeRata = 0;
                else if (i != this.NumeroRate)
                {
                    // Each row except the last gets the truncated share and adds it to the running
                    // total; the last row takes 100 minus that total, so the sum is exactly 100.
                    riga.PercentualeRata = percentualeRata;
                    totalePercentuale += percentualeRata;
                }
                else
                    riga.PercentualeRata = 100 - totalePercentuale;

                riga.FineMese = fineMese;
                RighePagamento.Add(riga);
            }
        }

        /// <summary>
        /// Sets every row's percentage to zero, which OnIsValid requires while RateCostanti is on;
        /// NumeroRate and the row count are left unchanged.
        /// </summary>
        public void AzzeraPercentualeRata()
        {
            foreach (RigaPagamento riga in RighePagamento)
            {
                riga.PercentualeRata = 0;
            }
        }
        #endregion

        #region Additional Slaves

        /// <summary>
        /// Child instalment rows. OnIsValid and RicalcolaRate dereference this without a null
        /// check, so it must be assigned before either runs.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaPagamento> RighePagamento { get; set; }

        #endregion
    }
}
