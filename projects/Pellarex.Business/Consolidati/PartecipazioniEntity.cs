/*
 * Models one holding of a company by a controlling company for consolidation, with dates, currency
 * codes, exchange rates and base-currency debit and credit totals, plus a list of detail rows. For
 * each row, SetRigaPartecipazioni fills an empty row from the current imbalance, converts its
 * base-currency amounts into the row currency, and recomputes the totals. The imbalance that the
 * next row will balance comes from the last SetTotali call. OnIsValid needs ValutaControllante and
 * ValutaBase set beforehand, and the conversion methods need ValutaBase.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    #region PartecipazioniCollection

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PartecipazioniEntity : AbstractCardEntity
    {
        [DataMember]
        public string ItemName { get; protected set; }

        #region register properties
        /// <summary>
        /// Every setter below follows one pattern: when the value actually changes, it raises the
        /// changing notification, stores the value, then raises the changed notification, so
        /// assigning an equal value raises nothing.
        /// </summary>
        private decimal mScostamentoVB;
        [DataMember]
        [Column(Name = "ScostamentoVB")]
        public decimal ScostamentoVB
        {
            get { return this.mScostamentoVB; }
            set { if (this.mScostamentoVB != value) { this.RaiseNotifyPropertyChanging("ScostamentoVB"); this.mScostamentoVB = value; this.RaiseNotifyPropertyChanged("ScostamentoVB"); } }

        }

        private int mIdPartecipazione;
        [DataMember]
        [Column(Name = "IdPartecipazione")]
        public int IdPartecipazione
        {
            get { return this.mIdPartecipazione; }
            set { if (this.mIdPartecipazione != value) { this.RaiseNotifyPropertyChanging("IdPartecipazione"); this.mIdPartecipazione = value; this.RaiseNotifyPropertyChanged("IdPartecipazione"); } }

        }

        private decimal mPercConsolidamento;
        [DataMember]
        [Column(Name = "PercConsolidamento")]
        public decimal PercConsolidamento
        {
            get { return 100; }
            set { if (this.mPercConsolidamento != value) { this.RaiseNotifyPropertyChanging("PercConsolidamento"); this.mPercConsolidamento = value; this.RaiseNotifyPropertyChanged("PercConsolidamento"); } }

        }

        private decimal mQuotaPN;
        [DataMember]
        [Column(Name = "QuotaPN")]
        public decimal QuotaPN
        {
            get { return this.mQuotaPN; }
            set { if (this.mQuotaPN != value) { this.RaiseNotifyPropertyChanging("QuotaPN"); this.mQuotaPN = value; this.RaiseNotifyPropertyChanged("QuotaPN"); } }

        }

        private DateTime mDataAcquisizione;
        [DataMember]
        [Required]
        [Column(Name = "DataAcquisizione")]
        public DateTime DataAcquisizione
        {
            get { return this.mDataAcquisizione; }
            set { if (this.mDataAcquisizione != value) { this.RaiseNotifyPropertyChanging("DataAcquisizione"); this.mDataAcquisizione = value; this.RaiseNotifyPropertyChanged("DataAcquisizione"); } }

        }

        private DateTime mDataConsolidamento;
        [DataMember]
        [Required]
        [Column(Name = "DataConsolidamento")]
        public DateTime DataConsolidamento
        {
            get { return this.mDataConsolidamento; }
            set { if (this.mDataConsolidamento != value) { this.RaiseNotifyPropertyChanging("DataConsolidamento"); this.mDataConsolidamento = value; this.RaiseNotifyPropertyChanged("DataConsolidamento"); } }

        }

        private DateTime mFineValidita;
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get { return this.mFineValidita; }
            set { if (this.mFineValidita != value) { this.RaiseNotifyPropertyChanging("FineValidita"); this.mFineValidita = value; this.RaiseNotifyPropertyChanged("FineValidita"); } }

        }

        private string mNomeSocieta;
        [DataMember]
        [Required]
        [Column(Name = "NomeSocieta")]
        public string NomeSocieta
        {
            get { return this.mNomeSocieta; }
            set { if (this.mNomeSocieta != value) { this.RaiseNotifyPropertyChanging("NomeSocieta"); this.mNomeSocieta = value; this.RaiseNotifyPropertyChanged("NomeSocieta"); } }

        }

        private string mAzienda;
        [DataMember]
        [Required]
        [Column(Name = "CodAzienda")]
        public string Azienda
        {
            get { return this.mAzienda; }
            set { if (this.mAzienda != value) { this.RaiseNotifyPropertyChanging("Azienda"); this.mAzienda = value; this.RaiseNotifyPropertyChanged("Azienda"); } }

        }

        /// <summary>
        /// Kept equal to Valuta.Divisa by SetValuta; assigning it directly leaves Valuta unchanged.
        /// </summary>
        private string mDivisa;
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get { return this.mDivisa; }
            set { if (this.mDivisa != value) { this.RaiseNotifyPropertyChanging("Divisa"); this.mDivisa = value; this.RaiseNotifyPropertyChanged("Divisa"); } }

        }

        private decimal mFixing;
        [DataMember]
        [Column(Name = "Fixing")]
        public decimal Fixing
        {
            get { return this.mFixing; }
            set { if (this.mFixing != value) { this.RaiseNotifyPropertyChanging("Fixing"); this.mFixing = value; this.RaiseNotifyPropertyChanged("Fixing"); } }

        }

        private string mAziendaControllante;
        [DataMember]
        [Required]
        [Column(Name = "CodAziendaControllante")]
        public string AziendaControllante
        {
            get { return this.mAziendaControllante; }
            set { if (this.mAziendaControllante != value) { this.RaiseNotifyPropertyChanging("AziendaControllante"); this.mAziendaControllante = value; this.RaiseNotifyPropertyChanged("AziendaControllante"); } }

        }

        /// <summary>
        /// Kept equal to ValutaControllante.Divisa by SetValutaControllante.
        /// </summary>
        private string mDivisaControllante;
        [DataMember]
        [Column(Name = "CodDivisaControllante")]
        public string DivisaControllante
        {
            get { return this.mDivisaControllante; }
            set { if (this.mDivisaControllante != value) { this.RaiseNotifyPropertyChanging("DivisaControllante"); this.mDivisaControllante = value; this.RaiseNotifyPropertyChanged("DivisaControllante"); } }

        }

        private decimal mFixingControllante;
        [DataMember]
        [Column(Name = "FixingControllante")]
        public decimal FixingControllante
        {
            get { return this.mFixingControllante; }
            set { if (this.mFixingControllante != value) { this.RaiseNotifyPropertyChanging("FixingControllante"); this.mFixingControllante = value; this.RaiseNotifyPropertyChanged("FixingControllante"); } }

        }

        /// <summary>
        /// Written by SetTotali as the sum of the rows' ImportoDareVB; any direct assignment is
        /// overwritten on the next recomputation.
        /// </summary>
        private decimal mTotaleDareVB;
        [DataMember]
        [Column(Name = "TotaleDareVB")]
        public decimal TotaleDareVB
        {
            get { return this.mTotaleDareVB; }
            set { if (this.mTotaleDareVB != value) { this.RaiseNotifyPropertyChanging("TotaleDareVB"); this.mTotaleDareVB = value; this.RaiseNotifyPropertyChanged("TotaleDareVB"); } }

        }

        private decimal mTotaleAvereVB;
        [DataMember]
        [Column(Name = "TotaleAvereVB")]
        public decimal TotaleAvereVB
        {
            get { return this.mTotaleAvereVB; }
            set { if (this.mTotaleAvereVB != value) { this.RaiseNotifyPropertyChanging("TotaleAvereVB"); this.mTotaleAvereVB = value; this.RaiseNotifyPropertyChanged("TotaleAvereVB"); } }

        }

        [DataMember]
        [Column(Name = "DescrizioneAzienda")]
        public string DescrizioneAzienda { get; set; }

        [DataMember]
        [Column(Name = "DescrizioneAziendaControllante")]
        public string DescrizioneAziendaControllante { get; set; }
        #endregion

        #region register slaves
        /// <summary>
        /// Detail rows summed by SetTotali and checked by OnIsValid; both dereference this
        /// collection, so it must be assigned first.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaPartecipazioni> RighePartecipazioni { get; set; }
        #endregion

        #region register foreign
        /// <summary>
        /// Public fields rather than notifying properties, so assigning them raises no change
        /// notification; the Set methods below assign them together with the matching code
        /// property.
        /// </summary>
        [DataMember]
        public Valuta Valuta;

        [DataMember]
        public Valuta ValutaControllante;

        [DataMember]
        public Valuta ValutaBase;
        #endregion

        #region events & constructors

        /// <summary>
        /// A Fixing of zero or less is rejected only when the controlling company's currency
        /// differs from the base currency. With equal currencies, any Fixing passes this check.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (ValutaControllante.Divisa != ValutaBase.Divisa && this.Fixing <= 0)
            {
                messageList.Add(new MessageItem("Il Fixing deve essere maggiore di 0", -1));
            }

            // Builds one rule per required row field (company, causale, account); each predicate
            // marks a row as invalid when that field is null or empty.
            RowValidations validator = new RowValidations();

            validator.Add(new RowValidation<RigaPartecipazioni>
            {
                Predicate = a => string.IsNullOrEmpty(a.Azienda),
                Message = (row, pos) => new MessageItem("Riga: {0} - Manca il codice azienda", -1, MessageType.Error, pos)
            });
            validator.Add(new RowValidation<RigaPartecipazioni>
            {
                Predicate = a => string.IsNullOrEmpty(a.Causale),
                Message = (row, pos) => new MessageItem("Riga: {0} - Manca la causale", -1, MessageType.Error, pos)
            });
            validator.Add(new RowValidation<RigaPartecipazioni>
            {
                Predicate = a => string.IsNullOrEmpty(a.Conto),
                Message = (row, pos) => new MessageItem("Riga: {0} - Manca il conto", -1, MessageType.Error, pos)
            });
            // The collection applies the rules to its rows and adds their messages to messageList,
            // using the row position for the placeholder.
            this.RighePartecipazioni.CheckValidationRules(validator, messageList);
        }

        #endregion

        /// <summary>
        /// Converts one row's debit amount between base currency and the row currency. With diretto
        /// true it derives ImportoDare from ImportoDareVB; with false it derives ImportoDareVB from
        /// ImportoDare.
        /// </summary>
        public void ControValutaImportoDare(RigaPartecipazioni riga, bool diretto, Valuta valutaRiga)
        {
            Cambio cambio;
            decimal cambioUtente = 1;
            // A row Fixing of zero means no rate was entered, so the rate stays 1.
            if (riga.Fixing != 0)
            {
                cambioUtente = riga.Fixing;
            }

            // A rate of exactly 1, whether defaulted or entered, skips the Cambio object and
            // copies the amount unchanged. For example, Fixing 0 with ImportoDareVB 80 and diretto
            // true gives ImportoDare 80.
            if (cambioUtente != 1)
            {
                // The rate goes from ValutaBase to the row currency and is dated with the current
                // user's application date.
                cambio = new Cambio(ValutaBase, valutaRiga, cambioUtente,
                                    UserContext.Current.DataApplicazione, false);
                if (diretto)
                    riga.ImportoDare = cambio.Controvalore(riga.ImportoDareVB);
                else
                    riga.ImportoDareVB = cambio.ControvaloreVB(riga.ImportoDare);
            }
            else
            {
                if (diretto)
                    riga.ImportoDare = riga.ImportoDareVB;
                else
                    riga.ImportoDareVB = riga.ImportoDare;
            }
        }

        /// <summary>
        /// Same conversion as ControValutaImportoDare, applied to the credit amounts ImportoAvere
        /// and ImportoAvereVB.
        /// </summary>
        public void ControValutaImportoAvere(RigaPartecipazioni riga, bool diretto, Valuta valutaRiga)
        {
            Cambio cambio;
            decimal cambioUtente = 1;
            if (riga.Fixing != 0)
            {
                cambioUtente = riga.Fixing;
            }
            if (cambioUtente != 1)
            {
                cambio = new Cambio(ValutaBase, valutaRiga, cambioUtente,
                                    UserContext.Current.DataApplicazione, false);
                if (diretto)
                    riga.ImportoAvere = cambio.Controvalore(riga.ImportoAvereVB);
                else
                    riga.ImportoAvereVB = cambio.ControvaloreVB(riga.ImportoAvere);
            }
            else
            {
                if (diretto)
                    riga.ImportoAvere = riga.ImportoAvereVB;
                else
                    riga.ImportoAvereVB = riga.ImportoAvere;
            }
        }

        /// <summary>
        /// Proposes a debit amount that balances the entity. Example: TotaleDareVB 100 and
        /// TotaleAvereVB 150 give ScostamentoVB -50, so a row with neither amount set gets
        /// ImportoDareVB 50.
        /// </summary>
        public void SettaImportoDare(RigaPartecipazioni riga)
        {
            // A row that already carries a credit amount is left as it is.
            if (riga.ImportoAvereVB != 0)
                return;

            if (riga.ImportoDareVB == 0 && this.ScostamentoVB < 0)
            {
                riga.ImportoDareVB = Math.Abs(this.ScostamentoVB);
                riga.ImportoAvereVB = 0;
            }
        }

        /// <summary>
        /// Mirror of SettaImportoDare: a positive ScostamentoVB (debits exceed credits) fills an
        /// empty row's credit side with that amount.
        /// </summary>
        public void SettaImportoAvere(RigaPartecipazioni riga)
        {
            // A row that already carries a debit amount is left as it is.
            if (riga.ImportoDareVB != 0)
                return;

            if (riga.ImportoAvereVB == 0 && this.ScostamentoVB > 0)
            {
                riga.ImportoAvereVB = Math.Abs(this.ScostamentoVB);
                riga.ImportoDareVB = 0;
            }
        }

        public void SetValuta(Valuta val)
        {
            this.Valuta = val;
            this.Divisa = val.Divisa;
        }

        public void SetValutaControllante(Valuta val)
        {
            this.ValutaControllante = val;
            this.DivisaControllante = val.Divisa;
        }

        /// <summary>
        /// Unlike the other two setters, there is no code property to update for the base currency.
        /// </summary>
        public void SetValutaBase(Valuta val)
        {
            this.ValutaBase = val;
        }

        /// <summary>
        /// Sums only the base-currency amounts. An empty row list gives both totals and
        /// ScostamentoVB as 0. ScostamentoVB is positive when debits exceed credits.
        /// </summary>
        public void SetTotali()
        {
            this.TotaleAvereVB = RighePartecipazioni.Sum(p => p.ImportoAvereVB);
            this.TotaleDareVB = RighePartecipazioni.Sum(p => p.ImportoDareVB);
            this.ScostamentoVB = this.TotaleDareVB - this.TotaleAvereVB;
        }

        /// <summary>
        /// Entry point for updating a single row.
        /// </summary>
        public void SetRigaPartecipazioni(RigaPartecipazioni rigaPartecipazioni, Valuta valutaRiga)
        {
            // The two fill steps use the ScostamentoVB left by the previous SetTotali call, so
            // they must run before the totals are recomputed. At most one of them fills the row:
            // the other then sees a non-zero amount on the opposite side and returns.
            this.SettaImportoDare(rigaPartecipazioni);
            this.SettaImportoAvere(rigaPartecipazioni);
            // Both conversions run with diretto true, so the row-currency amounts are derived from
            // the base-currency amounts just proposed.
            this.ControValutaImportoDare(rigaPartecipazioni, true, valutaRiga);
            this.ControValutaImportoAvere(rigaPartecipazioni, true, valutaRiga);
            // Recomputes the totals last, so that ScostamentoVB reflects this row for the next
            // call.
            this.SetTotali();
        }

    }
    #endregion

}
