/*
 * Holds the annual VAT settlement. It extends LiquidazioneIvaEntity with annual totals, pro-rata
 * figures and sign flags, and raises change notifications whenever a value changes. The totals are
 * filled either by RicalcolaImportiSpecializzata, which computes them from the inherited VAT
 * amounts, or by AggiornaCampi, which copies them from LiquidazioneIvaEDI.
 * SetLiquidazioneIvaAttivita then swaps the annual pro-rata for the per-activity sum when
 * activities are kept separate. Each *Visualizzato field holds the absolute value of its signed
 * counterpart, and AggiornaLabelImporti records the sign in the TipoSaldo flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class LiquidazioneIvaAnnualeEntity : LiquidazioneIvaEntity
    {
        /// <summary>
        /// Signed annual partial total: a positive value is a debit and zero or negative is a
        /// credit, as AggiornaLabelImporti classifies it.
        /// </summary>
        private decimal mTotaleParzialeAnnuale;
        private TipoSaldo mTipoSaldoAnnuale;
        /// <summary>
        /// Equals TotaleParzialeAnnuale plus ImportoRimborso plus ImportoCompensato wherever it is
        /// assigned in this class.
        /// </summary>
        private decimal mSaldoLiquidazioneAnnuale;
        private TipoSaldo mTipoSaldoLiquidazioneAnnuale;
        private decimal mTotaleCompensazioni;
        private decimal mTotaleRimborsi;
        private decimal mTotaleVersati;
        private decimal mTotaleVersamentiF24;
        private decimal mSaldoLiquidazioneAnnualeVisualizzato;
        private decimal mTotaleParzialeAnnualeVisualizzato;
        private decimal mAltriCrediti;
        private decimal mAltriCreditiVisualizzato;
        private decimal mPercProRataProvv;
        private decimal mSommaIVAProrataProvv;
        private decimal mConguaglioProRata;

        /// <summary>
        /// Every new instance is an annual settlement, with Periodo and PeriodoTabellato both fixed
        /// at 14.
        /// </summary>
        public LiquidazioneIvaAnnualeEntity()
        {
            TipoLiquidazioneIva = TipoLiquidazioneIva.Annuale;
            Periodo = 14;
            PeriodoTabellato = 14;
        }

        [DataMember]
        [Column(Name = "TotaleParzialeAnnuale")]
        public decimal TotaleParzialeAnnuale
        {
            get { return mTotaleParzialeAnnuale; }
            set { if(mTotaleParzialeAnnuale != value) { RaiseNotifyPropertyChanging(nameof(TotaleParzialeAnnuale)); mTotaleParzialeAnnuale = value; RaiseNotifyPropertyChanged(nameof(TotaleParzialeAnnuale)); } }

        }
        [DataMember]
        public TipoSaldo TipoSaldoAnnuale
        {
            get { return mTipoSaldoAnnuale; }
            set { if(mTipoSaldoAnnuale != value) { RaiseNotifyPropertyChanging(nameof(TipoSaldoAnnuale)); mTipoSaldoAnnuale = value; RaiseNotifyPropertyChanged(nameof(TipoSaldoAnnuale)); } }

        }
        [DataMember]
        [Column(Name = "SaldoLiquidazioneAnnuale")]
        public decimal SaldoLiquidazioneAnnuale
        {
            get { return mSaldoLiquidazioneAnnuale; }
            set { if(mSaldoLiquidazioneAnnuale != value) { RaiseNotifyPropertyChanging(nameof(SaldoLiquidazioneAnnuale)); mSaldoLiquidazioneAnnuale = value; RaiseNotifyPropertyChanged(nameof(SaldoLiquidazioneAnnuale)); } }

        }
        [DataMember]
        public TipoSaldo TipoSaldoLiquidazioneAnnuale
        {
            get { return mTipoSaldoLiquidazioneAnnuale; }
            set { if(mTipoSaldoLiquidazioneAnnuale != value) { RaiseNotifyPropertyChanging(nameof(TipoSaldoLiquidazioneAnnuale)); mTipoSaldoLiquidazioneAnnuale = value; RaiseNotifyPropertyChanged(nameof(TipoSaldoLiquidazioneAnnuale)); } }

        }
        [DataMember]
        [Column(Name = "TotaleCompensazioni")]
        public decimal TotaleCompensazioni
        {
            get { return mTotaleCompensazioni; }
            set { if(mTotaleCompensazioni != value) { RaiseNotifyPropertyChanging(nameof(TotaleCompensazioni)); mTotaleCompensazioni = value; RaiseNotifyPropertyChanged(nameof(TotaleCompensazioni)); } }

        }
        [DataMember]
        [Column(Name = "TotaleRimborsi")]
        public decimal TotaleRimborsi
        {
            get { return mTotaleRimborsi; }
            set { if(mTotaleRimborsi != value) { RaiseNotifyPropertyChanging(nameof(TotaleRimborsi)); mTotaleRimborsi = value; RaiseNotifyPropertyChanged(nameof(TotaleRimborsi)); } }

        }
        [DataMember]
        [Column(Name = "TotaleVersati")]
        public decimal TotaleVersati
        {
            get { return mTotaleVersati; }
            set { if(mTotaleVersati != value) { RaiseNotifyPropertyChanging(nameof(TotaleVersati)); mTotaleVersati = value; RaiseNotifyPropertyChanged(nameof(TotaleVersati)); } }

        }
        [DataMember]
        [Column(Name = "TotaleVersamentiF24")]
        public decimal TotaleVersamentiF24
        {
            get { return mTotaleVersamentiF24; }
            set { if(mTotaleVersamentiF24 != value) { RaiseNotifyPropertyChanging(nameof(TotaleVersamentiF24)); mTotaleVersamentiF24 = value; RaiseNotifyPropertyChanged(nameof(TotaleVersamentiF24)); } }

        }
        [DataMember]
        [Column(Name = "SaldoLiquidazioneAnnualeVisualizzato")]
        public decimal SaldoLiquidazioneAnnualeVisualizzato
        {
            get { return mSaldoLiquidazioneAnnualeVisualizzato; }
            set { if(mSaldoLiquidazioneAnnualeVisualizzato != value) { RaiseNotifyPropertyChanging(nameof(SaldoLiquidazioneAnnualeVisualizzato)); mSaldoLiquidazioneAnnualeVisualizzato = value; RaiseNotifyPropertyChanged(nameof(SaldoLiquidazioneAnnualeVisualizzato)); } }

        }
        [DataMember]
        [Column(Name = "TotaleParzialeAnnualeVisualizzato")]
        public decimal TotaleParzialeAnnualeVisualizzato
        {
            get { return mTotaleParzialeAnnualeVisualizzato; }
            set { if(mTotaleParzialeAnnualeVisualizzato != value) { RaiseNotifyPropertyChanging(nameof(TotaleParzialeAnnualeVisualizzato)); mTotaleParzialeAnnualeVisualizzato = value; RaiseNotifyPropertyChanged(nameof(TotaleParzialeAnnualeVisualizzato)); } }

        }
        [DataMember]
        [Column(Name = "AltriCrediti")]
        public decimal AltriCrediti
        {
            get { return mAltriCrediti; }
            set { if(mAltriCrediti != value) { RaiseNotifyPropertyChanging(nameof(AltriCrediti)); mAltriCrediti = value; RaiseNotifyPropertyChanged(nameof(AltriCrediti)); } }

        }

        [DataMember]
        [Column(Name = "AltriCreditiVisualizzato")]
        public decimal AltriCreditiVisualizzato
        {
            get { return mAltriCreditiVisualizzato; }
            set { if(mAltriCreditiVisualizzato != value) { RaiseNotifyPropertyChanging(nameof(AltriCreditiVisualizzato)); mAltriCreditiVisualizzato = value; RaiseNotifyPropertyChanged(nameof(AltriCreditiVisualizzato)); } }

        }

        [DataMember]
        public decimal PercProrataProvv
        {
            get { return mPercProRataProvv; }
            set { if(mPercProRataProvv != value) { RaiseNotifyPropertyChanging(nameof(PercProrataProvv)); mPercProRataProvv = value; RaiseNotifyPropertyChanged(nameof(PercProrataProvv)); } }

        }

        [DataMember]
        public decimal SommaIVAProrataProvv
        {
            get { return mSommaIVAProrataProvv; }
            set { if(mSommaIVAProrataProvv != value) { RaiseNotifyPropertyChanging(nameof(SommaIVAProrataProvv)); mSommaIVAProrataProvv = value; RaiseNotifyPropertyChanged(nameof(SommaIVAProrataProvv)); } }

        }

        [DataMember]
        public decimal ConguaglioProRata
        {
            get { return mConguaglioProRata; }
            set { if(mConguaglioProRata != value) { RaiseNotifyPropertyChanging(nameof(ConguaglioProRata)); mConguaglioProRata = value; RaiseNotifyPropertyChanged(nameof(ConguaglioProRata)); } }

        }

        /// <summary>
        /// Runs the base checks first, then adds a single error when the amounts for refund and
        /// compensation exceed the available credit.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // The check applies only to a credit (negative partial total), and equality is
            // allowed. With a partial total of -1000, a refund of 600 plus compensation of 500
            // gives 1100 > 1000, which is rejected; left alone, the saldo would flip to +100, a
            // debit.
            if(TotaleParzialeAnnuale < 0M && (ImportoRimborso + ImportoCompensato) > -TotaleParzialeAnnuale)
            {
                messageList.Add(new MessageItem("Non è possibile usare in compensazione o a rimborso un importo superiore al saldo", -1, MessageType.Error));
            }
        }

        public override void SetLiquidazioneIva(LiquidazioneIva liquidazioneIva)
        {
            base.SetLiquidazioneIva(liquidazioneIva);
            // Nel codice 2600 se sono in inserimento rimuovo il valore impostato dalla LiquidazioneIva
            // visto che ha senso solo nella Liquidazione
            if(!liquidazioneIva.Ricalcolato && EntityState == CardEntityState.Added)
            {
                Anno = 0;
            }
        }

        /// <summary>
        /// The order matters: the partial total must be set before the saldo, and the saldo before
        /// every field that copies it.
        /// </summary>
        protected override void RicalcolaImportiSpecializzata()
        {
            TotaleParzialeAnnuale = GetTotaleParziale();
            TotaleParzialeAnnualeVisualizzato = Math.Abs(TotaleParzialeAnnuale);
            SaldoLiquidazioneAnnuale = TotaleParzialeAnnuale + ImportoRimborso + ImportoCompensato;
            SaldoLiquidazioneAnnualeVisualizzato = Math.Abs(SaldoLiquidazioneAnnuale);
            Liquidazione = SaldoLiquidazioneAnnuale;
            // Unlike GetTotaleParziale, this uses the rounded purchase and sales VAT, omits
            // IVACorrispettivi and IVAVentilazione, and does not add the refund or the
            // compensation.
            IVALiquidazioneArrotondata = GetSaldoLiquidazioneArrotondato();
            ImportoTributo = SaldoLiquidazioneAnnuale;
            // Both interest fields are cleared, so Totale always equals the saldo here.
            Interessi = 0M;
            InteressiCalcolati = 0M;
            Totale = SaldoLiquidazioneAnnuale;
            TotaleVisualizzato = Math.Abs(Totale);
        }


        /// <summary>
        /// Fills the annual figures from LiquidazioneIvaEDI instead of recomputing them; the saldo
        /// is rebuilt from the EDI values with the same sum used in RicalcolaImportiSpecializzata.
        /// </summary>
        protected override void AggiornaCampi()
        {
            base.AggiornaCampi();
            PercProrataProvv = LiquidazioneIvaEDI.PercProrataProvv;
            SommaIVAProrataProvv = LiquidazioneIvaEDI.SommaIVAProrataProvv;
            ConguaglioProRata = LiquidazioneIvaEDI.ConguaglioProrata;
            IVACorrispettivi = LiquidazioneIvaEDI.IVACorrispettivi;
            TotaleCreditoAnnoPrecUsato = LiquidazioneIvaEDI.TotaleCreditoAnnoPrecUsato;
            TotaleParzialeAnnuale = LiquidazioneIvaEDI.TotaleParzialeAnnuale;
            TotaleParzialeAnnualeVisualizzato = Math.Abs(TotaleParzialeAnnuale);
            ImportoRimborso = LiquidazioneIvaEDI.ImportoRimborso;
            ImportoCompensato = LiquidazioneIvaEDI.ImportoCompensato;
            SaldoLiquidazioneAnnuale = LiquidazioneIvaEDI.TotaleParzialeAnnuale + LiquidazioneIvaEDI.ImportoRimborso + LiquidazioneIvaEDI.ImportoCompensato;
            SaldoLiquidazioneAnnualeVisualizzato = Math.Abs(SaldoLiquidazioneAnnuale);
            // The inherited TotaleParziale is copied separately from TotaleParzialeAnnuale, so the
            // two can differ.
            TotaleParziale = LiquidazioneIvaEDI.TotaleParziale;
            TotaleParzialeVisualizzato = Math.Abs(TotaleParziale);
            TotaleCompensazioni = LiquidazioneIvaEDI.TotaleCompensazioni;
            TotaleRimborsi = LiquidazioneIvaEDI.TotaleRimborsi;
            TotaleVersati = LiquidazioneIvaEDI.TotaleVersati;
            TotaleVersamentiF24 = LiquidazioneIvaEDI.TotaleVersamentiF24;
            CreditoAnnoPrecedente = LiquidazioneIvaEDI.CreditoAnnoPrecedente;
            AltriCrediti = LiquidazioneIvaEDI.AltriCrediti;
            AltriCreditiVisualizzato = Math.Abs(AltriCrediti);
        }

        public override void SetLiquidazioneIvaAttivita(List<LiquidazioneIvaAttivita> liquidazioneIvaAttivita)
        {
            // The annual pro-rata is read before the base call, so that this old amount can be
            // taken out of the totals below.
            decimal ivaProrataAnnuale = IVAProrata;
            base.SetLiquidazioneIvaAttivita(liquidazioneIvaAttivita);
            // Without separate activities, only the base behaviour runs and the annual figures
            // stay as they were.
            if(GestioneAttivitaSeparate)
            {
                decimal ivaProrata = RigheLiquidazioneAttivita.Sum(a => a.IVAProrata);
                // Replaces the old pro-rata with the per-activity sum: a total of -100 with an old
                // pro-rata of 100 and a new sum of 150 becomes -100 - 100 + 150 = -50.
                TotaleParzialeAnnuale = TotaleParzialeAnnuale - ivaProrataAnnuale + ivaProrata;
                // The displayed base total is shifted by the same difference instead of being
                // recomputed as an absolute value.
                TotaleParzialeVisualizzato = TotaleParzialeVisualizzato - ivaProrataAnnuale + ivaProrata;
                TotaleParzialeAnnualeVisualizzato = Math.Abs(TotaleParzialeAnnuale);
                SaldoLiquidazioneAnnuale = TotaleParzialeAnnuale + ImportoRimborso + ImportoCompensato;
                SaldoLiquidazioneAnnualeVisualizzato = Math.Abs(SaldoLiquidazioneAnnuale);
                Liquidazione = SaldoLiquidazioneAnnuale;
                ImportoTributo = SaldoLiquidazioneAnnuale;
                Totale = SaldoLiquidazioneAnnuale;
                TotaleVisualizzato = Math.Abs(Totale);
                // Runs while IVAProrata still holds the previous annual value, since IVAProrata is
                // replaced only afterwards.
                IVALiquidazioneArrotondata = GetSaldoLiquidazioneArrotondato();
                SommaIVAProrataProvv = RigheLiquidazioneAttivita.Sum(a => a.IVAProrataProv);
                IVAProrata = ivaProrata;
                ConguaglioProRata = RigheLiquidazioneAttivita.Sum(a => a.ConguaglioProRata);
            }
        }

        public override void AggiornaLabelImporti()
        {
            base.AggiornaLabelImporti();
            // A zero balance is labelled as a credit, because only values strictly above zero
            // count as a debit.
            TipoSaldoAnnuale = (TotaleParzialeAnnuale > 0 ? TipoSaldo.Debito : TipoSaldo.Credito);
            TipoSaldoLiquidazioneAnnuale = (SaldoLiquidazioneAnnuale > 0 ? TipoSaldo.Debito : TipoSaldo.Credito);
        }

        /// <summary>
        /// The pro-rata is subtracted from purchase VAT, which shrinks the deductible part. With a
        /// carry-over of 0, purchases of 500, a pro-rata of 100, sales of 300 and every other term
        /// at 0, the result is 0 - 400 + 300 = -100, a credit.
        /// </summary>
        private decimal GetTotaleParziale()
        {
            return RiportoPeriodoPrecedente - (IVAAcquisti - IVAProrata) + IVAVendite + IVACorrispettivi + IVAVentilazione - TotaleVersati + TotaleCompensazioni + TotaleRimborsi + AltriCrediti;
        }

        private decimal GetSaldoLiquidazioneArrotondato()
        {
            return RiportoPeriodoPrecedente - (IVAAcquistiArrotondata - IVAProrata) + IVAVenditeArrotondata - TotaleVersati + TotaleCompensazioni + TotaleRimborsi + AltriCrediti;
        }
    }
}
