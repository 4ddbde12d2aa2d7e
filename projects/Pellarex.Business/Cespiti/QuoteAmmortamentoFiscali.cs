/*
 * Stores a record made of a Cespite code, an Esercizio year, a quantity, a depreciation type and a
 * set of amounts, as a serializable, updatable entity that also implements
 * IQuoteAmmortamentoFiscali and ICloneable. Most properties carry both DataMember and DE.Column,
 * whose Name often differs from the property name, such as Qta for Quantita. ValoreResiduoFiscale,
 * DatiRicalcolati and CostoStoricoVisualizzato have DataMember only. Every property except
 * CostoStoricoVisualizzato uses a guard-then-notify setter that raises Changing, assigns and
 * raises Changed only when the value differs. Clone builds a fresh instance and lets
 * DE.EntityMapper.Copy fill it from this one.
 */
using System;

using System.Runtime.Serialization;

using DE = Pellarex.EstroAF;
using Pellarex.Common;



namespace Pellarex.Cespiti
{
    /// <summary>
    /// Uses the same data contract namespace as DatiAmmortamentoCespitiEntity, so both entities
    /// serialize into one XML namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class QuoteAmmortamentoFiscali : DE.AbstractUpdatableEntity, ICloneable, IQuoteAmmortamentoFiscali
    {
        #region ATTRIBUTI

        /// <summary>
        /// The only string field, so unlike the numeric and boolean fields it starts as null rather
        /// than zero or false.
        /// </summary>
        private string mCespite;
        private short mEsercizio;
        /// <summary>
        /// Quantita is an int while Esercizio is a short; the setters keep these types and never
        /// widen or narrow a value.
        /// </summary>
        private int mQuantita;
        private decimal mQuotaAmmortamentoOrdinario;
        private decimal mPercentualeFiscale;
        private decimal mRivalutazioni;
        private decimal mSvalutazioni;
        private decimal mManutenzioneStraordinaria;
        private decimal mAmmodernamentoTrasformazione;
        private decimal mFondoDismesso;
        private decimal mValoreDismesso;
        private decimal mPlusvalenza;
        private decimal mMinusvalenza;
        private decimal mInsussistenza;
        private decimal mRicavoVendita;
        private decimal mVariazioneFondo;
        /// <summary>
        /// Typed with Enum.TipoAmmortamento, which is a different enum type from the
        /// TipoAmmortamentoFiscaleFinanziario held by DatiAmmortamentoCespitiEntity.
        /// </summary>
        private Enum.TipoAmmortamento mTipologiaAmmortamento;
        private decimal mValoreResiduoFiscale;
        private decimal mCostoStorico;
        private bool mAmmortamentoSospeso;
        private decimal mQuotaPersa;
        private decimal mCostoStoricoNonAmmortizzabile;
        /// <summary>
        /// Starts false and is written only through DatiRicalcolati, which has no Column attribute.
        /// </summary>
        private bool mDatiRicalcolati;

        #endregion //ATTRIBUTI

        #region PROPRIETA'

        /// <summary>
        /// DE.Column records the label CodCespite for this member, not the property name Cespite.
        /// </summary>
        [DataMember]
        [DE.Column(Name = "CodCespite")]
        public string Cespite
        {
            get { return mCespite; }
            set
            {
                // String != compares contents ordinally and case-sensitively. Changing only the
                // letter case therefore raises notifications, and null and an empty string count
                // as different values.
                if (mCespite != value)
                {
                    RaiseNotifyPropertyChanging("Cespite");
                    mCespite = value;
                    RaiseNotifyPropertyChanged("Cespite");
                }
            }
        }

        /// <summary>
        /// Kept as short, matching the short year parameters taken by the UtilityCespiti day-count
        /// helpers.
        /// </summary>
        [DataMember]
        [DE.Column(Name = "Esercizio")]
        public short Esercizio
        {
            get { return mEsercizio; }
            set
            {
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        /// <summary>
        /// The label Qta and the property name Quantita are independent. Renaming the property
        /// leaves the label unchanged, and changing the label does not change the serialized member
        /// name.
        /// </summary>
        [DataMember]
        [DE.Column(Name = "Qta")]
        public int Quantita
        {
            get { return mQuantita; }
            set
            {
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }

        /// <summary>
        /// Labelled QuotaAmmortamento in DE.Column, but serialized as QuotaAmmortamentoOrdinario,
        /// because DataMember without a Name uses the property name.
        /// </summary>
        [DataMember]
        [DE.Column(Name = "QuotaAmmortamento")]
        public decimal QuotaAmmortamentoOrdinario
        {
            get { return mQuotaAmmortamentoOrdinario; }
            set
            {
                if (mQuotaAmmortamentoOrdinario != value)
                {
                    RaiseNotifyPropertyChanging("QuotaAmmortamentoOrdinario");
                    mQuotaAmmortamentoOrdinario = value;
                    RaiseNotifyPropertyChanged("QuotaAmmortamentoOrdinario");
                }
            }
        }

        /// <summary>
        /// Labelled PercAmmtoEs. The setter has no range check, so any decimal, including negative
        /// or above 100, is stored as given.
        /// </summary>
        [DataMember]
        [DE.Column(Name = "PercAmmtoEs")]
        public decimal PercentualeFiscale
        {
            get { return mPercentualeFiscale; }
            set
            {
                if (mPercentualeFiscale != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeFiscale");
                    mPercentualeFiscale = value;
                    RaiseNotifyPropertyChanged("PercentualeFiscale");
                }
            }
        }

        [DataMember]
        [DE.Column(Name = "Rivalutazioni")]
        public decimal Rivalutazioni
        {
            get { return mRivalutazioni; }
            set
            {
                if (mRivalutazioni != value)
                {
                    RaiseNotifyPropertyChanging("Rivalutazioni");
                    mRivalutazioni = value;
                    RaiseNotifyPropertyChanged("Rivalutazioni");
                }
            }
        }

        [DataMember]
        [DE.Column(Name = "Svalutazioni")]
        public decimal Svalutazioni
        {
            get { return mSvalutazioni; }
            set
            {
                if (mSvalutazioni != value)
                {
                    RaiseNotifyPropertyChanging("Svalutazioni");
                    mSvalutazioni = value;
                    RaiseNotifyPropertyChanged("Svalutazioni");
                }
            }
        }

        [DataMember]
        [DE.Column(Name = "ManutenzioneStraordinaria")]
        public decimal ManutenzioneStraordinaria
        {
            get { return mManutenzioneStraordinaria; }
            set
            {
                if (mManutenzioneStraordinaria != value)
                {
                    RaiseNotifyPropertyChanging("ManutenzioneStraordinaria");
                    mManutenzioneStraordinaria = value;
                    RaiseNotifyPropertyChanged("ManutenzioneStraordinaria");
                }
            }
        }

        [DataMember]
        [DE.Column(Name = "AmmodernamentoTrasformazione")]
        public decimal AmmodernamentoTrasformazione
        {
            get { return mAmmodernamentoTrasformazione; }
            set
            {
                if (mAmmodernamentoTrasformazione != value)
                {
                    RaiseNotifyPropertyChanging("AmmodernamentoTrasformazione");
                    mAmmodernamentoTrasformazione = value;
                    RaiseNotifyPropertyChanged("AmmodernamentoTrasformazione");
                }
            }
        }

        [DataMember]
        [DE.Column(Name = "FondoDismesso")]
        public decimal FondoDismesso
        {
            get { return mFondoDismesso; }
            set
            {
                if (mFondoDismesso != value)
                {
                    RaiseNotifyPropertyChanging("FondoDismesso");
                    mFondoDismesso = value;
                    RaiseNotifyPropertyChanged("FondoDismesso");
                }
            }
        }

        [DataMember]
        [DE.Column(Name = "ValoreDismesso")]
        public decimal ValoreDismesso
        {
            get { return mValoreDismesso; }
            set
            {
                if (mValoreDismesso != value)
                {
                    RaiseNotifyPropertyChanging("ValoreDismesso");
                    mValoreDismesso = value;
                    RaiseNotifyPropertyChanged("ValoreDismesso");
                }
            }
        }

        /// <summary>
        /// Plusvalenza and Minusvalenza are independent decimals; nothing here keeps one at zero
        /// when the other is set.
        /// </summary>
        [DataMember]
        [DE.Column(Name = "Plusvalenza")]
        public decimal Plusvalenza
        {
            get { return mPlusvalenza; }
            set
            {
                if (mPlusvalenza != value)
                {
                    RaiseNotifyPropertyChanging("Plusvalenza");
                    mPlusvalenza = value;
                    RaiseNotifyPropertyChanged("Plusvalenza");
                }
            }
        }

        [DataMember]
        [DE.Column(Name = "Minusvalenza")]
        public decimal Minusvalenza
        {
            get { return mMinusvalenza; }
            set
            {
                if (mMinusvalenza != value)
                {
                    RaiseNotifyPropertyChanging("Minusvalenza");
                    mMinusvalenza = value;
                    RaiseNotifyPropertyChanged("Minusvalenza");
                }
            }
        }

        [DataMember]
        [DE.Column(Name = "Insussistenza")]
        public decimal Insussistenza
        {
            get { return mInsussistenza; }
            set
            {
                if (mInsussistenza != value)
                {
                    RaiseNotifyPropertyChanging("Insussistenza");
                    mInsussistenza = value;
                    RaiseNotifyPropertyChanged("Insussistenza");
                }
            }
        }

        [DataMember]
        [DE.Column(Name = "RicavoVendita")]
        public decimal RicavoVendita
        {
            get { return mRicavoVendita; }
            set
            {
                if (mRicavoVendita != value)
                {
                    RaiseNotifyPropertyChanging("RicavoVendita");
                    mRicavoVendita = value;
                    RaiseNotifyPropertyChanged("RicavoVendita");
                }
            }
        }

        [DataMember]
        [DE.Column(Name = "VariazioneFondo")]
        public decimal VariazioneFondo
        {
            get { return mVariazioneFondo; }
            set
            {
                if (mVariazioneFondo != value)
                {
                    RaiseNotifyPropertyChanging("VariazioneFondo");
                    mVariazioneFondo = value;
                    RaiseNotifyPropertyChanged("VariazioneFondo");
                }
            }
        }

        /// <summary>
        /// The property is named TipologiaAmmortamento but its Column label is TipoAmmortamento.
        /// Code that reads the label and code that uses the property name therefore see different
        /// strings for the same value.
        /// </summary>
        [DataMember]
        [DE.Column(Name = "TipoAmmortamento")]
        public Enum.TipoAmmortamento TipologiaAmmortamento
        {
            get { return mTipologiaAmmortamento; }
            set
            {
                if (mTipologiaAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaAmmortamento");
                    mTipologiaAmmortamento = value;
                    RaiseNotifyPropertyChanged("TipologiaAmmortamento");
                }
            }
        }

        /// <summary>
        /// Has DataMember but no Column attribute, and nothing in this class derives it from the
        /// other amounts; it holds whatever a caller assigns.
        /// </summary>
        [DataMember]
        public decimal ValoreResiduoFiscale
        {
            get { return mValoreResiduoFiscale; }
            set
            {
                if (mValoreResiduoFiscale != value)
                {
                    RaiseNotifyPropertyChanging("ValoreResiduoFiscale");
                    mValoreResiduoFiscale = value;
                    RaiseNotifyPropertyChanged("ValoreResiduoFiscale");
                }
            }
        }

        [DataMember]
        [DE.Column(Name = "CostoStorico")]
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

        /// <summary>
        /// The Column label matches the property name. Because of the change guard, assigning false
        /// to a fresh instance raises no notification.
        /// </summary>
        [DataMember]
        [DE.Column(Name = "AmmortamentoSospeso")]
        public bool AmmortamentoSospeso
        {
            get { return mAmmortamentoSospeso; }
            set
            {
                if (mAmmortamentoSospeso != value)
                {
                    RaiseNotifyPropertyChanging("AmmortamentoSospeso");
                    mAmmortamentoSospeso = value;
                    RaiseNotifyPropertyChanged("AmmortamentoSospeso");
                }
            }
        }

        /// <summary>
        /// Exposed as QuotaPersa but labelled QuotaPersaPost2003; only the label carries the
        /// suffix.
        /// </summary>
        [DataMember]
        [DE.Column(Name = "QuotaPersaPost2003")]
        public decimal QuotaPersa
        {
            get { return mQuotaPersa; }
            set
            {
                if (mQuotaPersa != value)
                {
                    RaiseNotifyPropertyChanging("QuotaPersa");
                    mQuotaPersa = value;
                    RaiseNotifyPropertyChanged("QuotaPersa");
                }
            }
        }

        /// <summary>
        /// Labelled CSNonAmmortizzabile, the same name DatiAmmortamentoCespitiEntity uses for its
        /// property, while here the property is CostoStoricoNonAmmortizzabile.
        /// </summary>
        [DataMember]
        [DE.Column(Name = "CSNonAmmortizzabile")]
        public decimal CostoStoricoNonAmmortizzabile
        {
            get { return mCostoStoricoNonAmmortizzabile; }
            set
            {
                if (mCostoStoricoNonAmmortizzabile != value)
                {
                    RaiseNotifyPropertyChanging("CostoStoricoNonAmmortizzabile");
                    mCostoStoricoNonAmmortizzabile = value;
                    RaiseNotifyPropertyChanged("CostoStoricoNonAmmortizzabile");
                }
            }
        }

        /// <summary>
        /// Serialized but with no Column attribute, like ValoreResiduoFiscale.
        /// </summary>
        [DataMember]
        public bool DatiRicalcolati
        {
            get { return mDatiRicalcolati; }
            set
            {
                if (mDatiRicalcolati != value)
                {
                    RaiseNotifyPropertyChanging("DatiRicalcolati");
                    mDatiRicalcolati = value;
                    RaiseNotifyPropertyChanged("DatiRicalcolati");
                }
            }
        }

        /// <summary>
        /// Auto-property with no explicit backing field and no change notifications, so listeners
        /// relying on those events are not told when it is set.
        /// </summary>
        [DataMember]
        public decimal CostoStoricoVisualizzato { get; set; }

        #endregion //PROPRIETA'

        #region ICloneable Members
        /// <summary>
        /// Returns object as ICloneable requires, so callers must cast the result back to
        /// QuoteAmmortamentoFiscali.
        /// </summary>
        public object Clone()
        {
            // A new instance starts with every field at its default, so any value the copy does
            // not transfer stays null, zero or false in the clone.
            QuoteAmmortamentoFiscali clone = new QuoteAmmortamentoFiscali();
            // Clone sets nothing else itself, so what the clone contains depends entirely on this
            // call.
            DE.EntityMapper.Copy(this, clone);
            return clone;
        }
        #endregion //ICloneable Members
    }
}
