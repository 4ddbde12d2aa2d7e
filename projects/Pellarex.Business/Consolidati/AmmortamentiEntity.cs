/*
 * Holds one fixed asset's depreciation card: asset-level fields plus a collection of period rows,
 * each carrying cost, rate, annual and period shares, accumulated funds and deferred tax amounts.
 * The public calculators take a row, derive its rate or annual share, then call the private
 * CalcolaQuote to split the annual share by the period's months and cap it at what is left to
 * depreciate. Percentages and rounding come from ParametriAziendaConsolidatiEDI, so
 * SetParametriConsolidati must supply valid parameters before any calculator that uses them runs.
 * Validation rejects rows that share the same Periodo.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Entity;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AmmortamentiEntity : AbstractCardEntity
    {
        #region Data Members

        private int mIdCespite;
        [DataMember]
        [Column(Name = "IdCespite")]
        public int IdCespite
        {
            get { return mIdCespite; }
            set
            {
                // Notifications fire only when the value actually changes, so assigning the
                // current value is silent; each property with a backing field below follows the
                // same pattern.
                if (mIdCespite != value)
                {
                    RaiseNotifyPropertyChanging("IdCespite");
                    mIdCespite = value;
                    RaiseNotifyPropertyChanged("IdCespite");
                }
            }
        }

        /// <summary>
        /// SettaVitaUtile and SettaPercentualeVitaUtile keep this value and PercVitaUtile as
        /// reciprocals of 100, and SettaAliquotaQuotaAnnuale derives a row's rate from it.
        /// </summary>
        private decimal mVitaUtile;
        [DataMember]
        [Required]
        [Column(Name = "VitaUtile")]
        public decimal VitaUtile
        {
            get { return mVitaUtile; }
            set
            {
                if (mVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("VitaUtile");
                    mVitaUtile = value;
                    RaiseNotifyPropertyChanged("VitaUtile");
                }
            }
        }

        /// <summary>
        /// Asset-level cost; InizializzaNuovaRiga falls back to it when a new row has no cost and
        /// the row before it supplies none.
        /// </summary>
        private decimal mCostoStorico;
        [DataMember]
        [Required]
        [Column(Name = "CostoStorico")]
        public decimal CostoStorico
        {
            get { return mCostoStorico; }
            set
            {
                if (mCostoStorico != value)
                {
                    RaiseNotifyPropertyChanging("CostoStorico");
                    mCostoStorico = value;
                    RaiseNotifyPropertyChanged("CostoStorico");
                }
            }
        }

        private DateTime mFineValidita;
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get { return mFineValidita; }
            set
            {
                if (mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("FineValidita");
                    mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }

        private string mCespite;
        [DataMember]
        [Required]
        [Column(Name = "Cespite")]
        public string Cespite
        {
            get { return mCespite; }
            set
            {
                if (mCespite != value)
                {
                    RaiseNotifyPropertyChanging("Cespite");
                    mCespite = value;
                    RaiseNotifyPropertyChanged("Cespite");
                }
            }
        }

        private string mContoImmobilizzi;
        [DataMember]
        [Column(Name = "CodContoImmobilizzi")]
        public string ContoImmobilizzi
        {
            get { return mContoImmobilizzi; }
            set
            {
                if (mContoImmobilizzi != value)
                {
                    RaiseNotifyPropertyChanging("ContoImmobilizzi");
                    mContoImmobilizzi = value;
                    RaiseNotifyPropertyChanged("ContoImmobilizzi");
                }
            }
        }

        private string mContoQta;
        [DataMember]
        [Column(Name = "CodContoQta")]
        public string ContoQta
        {
            get { return mContoQta; }
            set
            {
                if (mContoQta != value)
                {
                    RaiseNotifyPropertyChanging("ContoQta");
                    mContoQta = value;
                    RaiseNotifyPropertyChanged("ContoQta");
                }
            }
        }

        private decimal mPercVitaUtile;
        [DataMember]
        [Required]
        [Column(Name = "PercVitaUtile")]
        public decimal PercVitaUtile
        {
            get { return mPercVitaUtile; }
            set
            {
                if (mPercVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("PercVitaUtile");
                    mPercVitaUtile = value;
                    RaiseNotifyPropertyChanged("PercVitaUtile");
                }
            }
        }

        /// <summary>
        /// Period rows the calculators, lookups and validation read directly, so it must be
        /// assigned before any of them runs.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaAmmortamenti> RigheAmmortamenti { get; set; }

        /// <summary>
        /// Within this class only SetParametriConsolidati assigns it, and only with parameters that
        /// report IsValid.
        /// </summary>
        [DataMember]
        public ParametriAziendaConsolidati ParametriAziendaConsolidatiEDI { get; protected set; }

        #endregion Data Members

        #region IEntity Implementation

        /// <summary>
        /// Reports repeated Periodo values among the rows with the given message, then runs the
        /// rows' validation rules into the same message list; rowValidationResult collects the
        /// row-level results.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            var rowValidationResult = new RowValidations();
            RigheAmmortamenti.CheckDuplicatedValueRule("Periodo", new MessageItem("Valore Periodo duplicato"), messageList);

            RigheAmmortamenti.CheckValidationRules(rowValidationResult, messageList);
        }

        #endregion IEntity Implementation

        #region Methods

        #region Impostatori

        public void SetParametriConsolidati(ParametriAziendaConsolidati parametriAziendaConsolidati)
        {
            // An invalid parameter set is ignored, so any previously assigned parameters stay in
            // place, or none if none were set.
            if (parametriAziendaConsolidati.IsValid)
            {
                ParametriAziendaConsolidatiEDI = parametriAziendaConsolidati;
            }
        }

        #endregion Impostatori

        #region Ricercatori

        /// <summary>
        /// Finds the latest Completo row that ends strictly before the reference row ends, ordering
        /// by FinePeriodo; rows of other period types are skipped, and null comes back when none
        /// qualifies.
        /// </summary>
        public RigaAmmortamenti RighePeriodoCompletoPrecedenti(RigaAmmortamenti rigaRiferimento)
        {
            return RigheAmmortamenti.Where(c => c.TipoPeriodo == Pellarex.Enum.TipoPeriodoBilanci.Completo && c.FinePeriodo < rigaRiferimento.FinePeriodo).OrderByDescending(c => c.FinePeriodo).FirstOrDefault();
        }

        #endregion Ricercatori

        #region Calcolatori

        /// <summary>
        /// Works back from a typed annual share: caps it at what cost still allows, derives the
        /// rate as a percentage of cost, then lets the private CalcolaQuote derive the period and
        /// deferred tax shares.
        /// </summary>
        public void CalcolaQuoteDaQuotaAnnuale(RigaAmmortamenti rigaAmmortamenti, decimal costoStorico)
        {
            // Zero cost returns early because the rate below divides by it.
            if (rigaAmmortamenti.CostoStorico == 0)
            {
                return;
            }
            // The annual share may not push the depreciated total past cost: with cost 1000, fund
            // 700, deferred fund 100 and annual share 300, it is cut to 200.
            if (rigaAmmortamenti.CostoStorico < (rigaAmmortamenti.QuotaAnnuale + rigaAmmortamenti.Fondo + rigaAmmortamenti.FondoFiscaleDifferito))
            {
                rigaAmmortamenti.QuotaAnnuale = rigaAmmortamenti.CostoStorico - (rigaAmmortamenti.Fondo + rigaAmmortamenti.FondoFiscaleDifferito);
            }

            // Example: annual share 200 on cost 1000 gives rate 20, rounded with the base
            // currency's rounding.
            rigaAmmortamenti.AliquotaAmmortamento = ParametriAziendaConsolidatiEDI.ValutaBase.Arrotonda((rigaAmmortamenti.QuotaAnnuale / rigaAmmortamenti.CostoStorico) * 100);
            CalcolaQuote(rigaAmmortamenti);
        }

        /// <summary>
        /// Works forward from the row's rate: the annual share becomes that percentage of cost;
        /// when share plus both funds exceeds cost, the row cost is replaced with the supplied
        /// costoStorico and the share recomputed from it.
        /// </summary>
        public void CalcolaQuote(RigaAmmortamenti rigaAmmortamenti, decimal costoStorico)
        {
            rigaAmmortamenti.QuotaAnnuale = ParametriAziendaConsolidatiEDI.ValutaBase.CalcolaPercentuale(rigaAmmortamenti.CostoStorico, rigaAmmortamenti.AliquotaAmmortamento);
            if (rigaAmmortamenti.CostoStorico < (rigaAmmortamenti.QuotaAnnuale + rigaAmmortamenti.Fondo + rigaAmmortamenti.FondoFiscaleDifferito))
            {
                if ((rigaAmmortamenti.CostoStorico - (rigaAmmortamenti.QuotaAnnuale + rigaAmmortamenti.Fondo + rigaAmmortamenti.FondoFiscaleDifferito)) < 0)
                    rigaAmmortamenti.CostoStorico = costoStorico;
                rigaAmmortamenti.QuotaAnnuale = ParametriAziendaConsolidatiEDI.ValutaBase.CalcolaPercentuale(rigaAmmortamenti.CostoStorico, rigaAmmortamenti.AliquotaAmmortamento);
            }
            // The private overload derives QuotaPeriodo and QuotaFiscaleDifferita from the annual
            // share just set.
            CalcolaQuote(rigaAmmortamenti);
        }

        /// <summary>
        /// Carries the funds forward from the latest earlier Completo row: each becomes that row's
        /// fund plus its period share, so Fondo 1000 with QuotaPeriodo 200 gives 1200. With no such
        /// row both funds keep their current values.
        /// </summary>
        public void CalcolaOneriFiscali(RigaAmmortamenti rigaAmmortamenti)
        {
            var rigaPrecedente = RighePeriodoCompletoPrecedenti(rigaAmmortamenti);
            if (rigaPrecedente != null)
            {
                decimal fondo = rigaPrecedente.Fondo + rigaPrecedente.QuotaPeriodo;
                decimal fondoFiscale = rigaPrecedente.FondoFiscaleDifferito + rigaPrecedente.QuotaFiscaleDifferita;

                rigaAmmortamenti.Fondo = fondo;
                rigaAmmortamenti.FondoFiscaleDifferito = fondoFiscale;
            }
        }

        /// <summary>
        /// Resets the row and returns false when more than one row in the collection has its
        /// Periodo; the row itself counts when it is in the collection, so a single occurrence
        /// passes. Dates and funds are left untouched.
        /// </summary>
        public bool VerificaPeriodo(RigaAmmortamenti rigaAmmortamenti)
        {
            if (RigheAmmortamenti.Where(a => a.Periodo == rigaAmmortamenti.Periodo).Count() > 1)
            {
                rigaAmmortamenti.Periodo = null;
                rigaAmmortamenti.DescrizionePeriodo = string.Empty;
                rigaAmmortamenti.TipoPeriodo = default(Pellarex.Enum.TipoPeriodoBilanci);
                rigaAmmortamenti.CostoStorico = 0;
                rigaAmmortamenti.AliquotaAmmortamento = 0;
                rigaAmmortamenti.QuotaAnnuale = 0;

                return false;
            }

            return true;
        }

        /// <summary>
        /// The dates copied here drive the month count in CalcolaQuote and the ordering used by
        /// RighePeriodoCompletoPrecedenti.
        /// </summary>
        public void SettaPeriodo(RigaAmmortamenti rigaAmmortamenti, PeriodiBilanci periodo)
        {
            rigaAmmortamenti.DescrizionePeriodo = periodo.Descrizione;
            rigaAmmortamenti.TipoPeriodo = periodo.Tipo;
            rigaAmmortamenti.InizioPeriodo = periodo.DataInizio;
            rigaAmmortamenti.FinePeriodo = periodo.DataFine;
        }

        /// <summary>
        /// Sets the deferred tax liability as AliquotaFiscaleDifferita percent of cost; zero cost
        /// leaves the previous value. CalcolaQuote caps the deferred share against this amount.
        /// </summary>
        public void SettaQuotaPassivitaFiscaliDifferite(RigaAmmortamenti rigaAmmortamenti)
        {
            if (rigaAmmortamenti.CostoStorico != 0)
                rigaAmmortamenti.QuotaPassivitaFiscaliDifferite = ParametriAziendaConsolidatiEDI.ValutaBase.CalcolaPercentuale(rigaAmmortamenti.CostoStorico, ParametriAziendaConsolidatiEDI.AliquotaFiscaleDifferita);
        }

        public void SettaAliquotaQuotaAnnuale(RigaAmmortamenti rigaAmmortamenti)
        {
            if (VitaUtile != 0)
            {
                // VitaUtile 8 gives rate 12.5 and VitaUtile 3 gives 33.33, rounded to two decimals
                // with halves away from zero; zero life skips this, leaving the row unchanged.
                rigaAmmortamenti.AliquotaAmmortamento = (Math.Round((100 / VitaUtile), 2, MidpointRounding.AwayFromZero));
                rigaAmmortamenti.QuotaAnnuale = ParametriAziendaConsolidatiEDI.ValutaBase.CalcolaPercentuale(rigaAmmortamenti.CostoStorico, rigaAmmortamenti.AliquotaAmmortamento);
            }
        }

        /// <summary>
        /// PercVitaUtile 20 gives VitaUtile 5; a zero or negative percentage resets both values to
        /// 0.
        /// </summary>
        public void SettaVitaUtile()
        {
            if (PercVitaUtile <= 0)
            {
                PercVitaUtile = 0;
                VitaUtile = 0;
                return;
            }
            VitaUtile = (Math.Round((100 / PercVitaUtile), 2, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// VitaUtile 3 gives PercVitaUtile 33.33; zero or negative life resets both values to 0.
        /// </summary>
        public void SettaPercentualeVitaUtile()
        {
            if (VitaUtile <= 0)
            {
                VitaUtile = 0;
                PercVitaUtile = 0;
                return;
            }
            PercVitaUtile = (Math.Round((100 / VitaUtile), 2, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Only a row without cost is initialised: it takes the cost of the row just before it when
        /// that row exists and has a cost, otherwise the asset's CostoStorico, then gets rate and
        /// annual share from VitaUtile. A row at index 0, or not found (index -1), uses the asset
        /// cost.
        /// </summary>
        public void InizializzaNuovaRiga(RigaAmmortamenti rigaAmmortamenti)
        {
            if (rigaAmmortamenti.CostoStorico == 0)
            {
                var index = RigheAmmortamenti.IndexOf(rigaAmmortamenti);
                if (index > 0 && RigheAmmortamenti[index - 1] != null && RigheAmmortamenti[index - 1].CostoStorico != 0)
                {
                    rigaAmmortamenti.CostoStorico = RigheAmmortamenti[index - 1].CostoStorico;
                }
                else
                {
                    rigaAmmortamenti.CostoStorico = CostoStorico;
                }

                SettaAliquotaQuotaAnnuale(rigaAmmortamenti);
            }

            #endregion Calcolatori
        }
        /// <summary>
        /// multiplo is 12 divided by the calendar months in the period, counted across years,
        /// using integer division and never below 1. For example, January to June gives 2, so an
        /// annual share of 200 becomes 100, while 5 months gives 2 as well. The period share is
        /// capped at cost minus fund, and the deferred tax share is capped at liability minus
        /// deferred fund.
        /// </summary>
        private void CalcolaQuote(RigaAmmortamenti rigaAmmortamenti)
        {
            // A span of 12 or more months gives multiplo 1, so the period share equals the annual
            // share; a 3-month span gives 4.
            var multiplo = Math.Max(1, 12 / (((rigaAmmortamenti.FinePeriodo.Year - rigaAmmortamenti.InizioPeriodo.Year) * 12) + (rigaAmmortamenti.FinePeriodo.Month - rigaAmmortamenti.InizioPeriodo.Month) + 1));
            rigaAmmortamenti.QuotaPeriodo = ParametriAziendaConsolidatiEDI.ValutaBase.Arrotonda(rigaAmmortamenti.QuotaAnnuale / multiplo);

            // Leaves no more than cost minus fund to depreciate: cost 1000, fund 950 and period
            // share 100 give 50.
            decimal diff = rigaAmmortamenti.CostoStorico - rigaAmmortamenti.Fondo;
            if (diff < rigaAmmortamenti.QuotaPeriodo)
                rigaAmmortamenti.QuotaPeriodo = diff;

            // Computed from the already capped period share, so it shrinks whenever that share was
            // cut.
            rigaAmmortamenti.QuotaFiscaleDifferita = ParametriAziendaConsolidatiEDI.ValutaBase.CalcolaPercentuale(rigaAmmortamenti.QuotaPeriodo, ParametriAziendaConsolidatiEDI.AliquotaFiscaleDifferita);
            // The cap uses the liability set by SettaQuotaPassivitaFiscaliDifferite, limiting the
            // deferred share to what the deferred fund has not yet reached.
            diff = rigaAmmortamenti.QuotaPassivitaFiscaliDifferite - rigaAmmortamenti.FondoFiscaleDifferito;
            if (diff < rigaAmmortamenti.QuotaFiscaleDifferita)
                rigaAmmortamenti.QuotaFiscaleDifferita = diff;
        }

        #endregion Methods
    }
}
