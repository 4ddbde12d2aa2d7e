/*
 * Holds one row derived from AbstractTempTableItem, carrying document and row ids, a phase type,
 * state and code, a description and unit, two quantities, and paired preventivo and consuntivo
 * values for labour and processing time and cost. Every property uses the same setter shape: it
 * returns early when the value is unchanged, and otherwise raises a changing notification, stores
 * the value and raises a changed notification. The Column attributes bind each property to a
 * shorter column name such as QtaDaLavorare or TempoManPrev. Serialization uses the property
 * names, because no DataMember here sets a Name.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Shares its contract namespace with the other entities here, so changing it in one class
    /// alone would place that class in a different serialized namespace from the rest.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaAvanzamentoFasi : AbstractTempTableItem
    {
        #region MEMBERS

        /// <summary>
        /// IdDocumento and IdRiga are kept as separate Int32 values; no member combines them, so
        /// code that needs the pair must read both.
        /// </summary>
        private Int32 mIdDocumento;
        private Int32 mIdRiga;
        /// <summary>
        /// TipoRiga and StatoFase accept any value of the enum's underlying integer, including one
        /// the enum does not declare, because enum assignment and comparison do no range check.
        /// </summary>
        private TipoFaseProduzione mTipoRiga;
        private StatoFaseProduzione mStatoFase;
        private string mFase;
        private string mDescrizione;
        private string mUnitaMisura;
        /// <summary>
        /// Nothing links the two quantities: QuantitaLavorata may exceed QuantitaDaLavorare or be
        /// negative and is still stored as given.
        /// </summary>
        private decimal mQuantitaDaLavorare;
        private decimal mQuantitaLavorata;
        /// <summary>
        /// The four times are Int32 and the four costs are decimal; each preventivo/consuntivo pair
        /// is two independent fields, so a difference must be computed by the caller, e.g.
        /// consuntivo 120.50 minus preventivo 100.00 gives 20.50.
        /// </summary>
        private Int32 mTempoManodoperaPreventivo;
        private Int32 mTempoManodoperaConsuntivo;
        private Int32 mTempoLavorazionePreventivo;
        private Int32 mTempoLavorazioneConsuntivo;
        private decimal mCostoManodoperaPreventivo;
        private decimal mCostoManodoperaConsuntivo;
        private decimal mCostoLavorazionePreventivo;
        private decimal mCostoLavorazioneConsuntivo;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Proprietà IdDocumento
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "IdDoc")]
        public Int32 IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                // Int32 comparison is exact; assigning the stored value again raises no
                // notification, so listeners only hear about real changes.
                if (mIdDocumento != value)
                {
                    // The changing call runs before the field is written, so an exception thrown
                    // there leaves the old value in place; one thrown by the changed call comes
                    // after the new value is already stored.
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Proprietà IdRiga
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "IdRiga")]
        public Int32 IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Proprietà TipoRiga
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "TipoRiga")]
        public TipoFaseProduzione TipoRiga
        {
            get { return mTipoRiga; }
            set
            {
                if (mTipoRiga != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// Proprietà StatoFase
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "Stato")]
        public StatoFaseProduzione StatoFase
        {
            get { return mStatoFase; }
            set
            {
                // Bound to the column Stato but serialized as StatoFase, so the two names must be
                // edited separately.
                if (mStatoFase != value)
                {
                    RaiseNotifyPropertyChanging("StatoFase");
                    mStatoFase = value;
                    RaiseNotifyPropertyChanged("StatoFase");
                }
            }
        }

        /// <summary>
        /// Proprietà Fase
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "CodFase")]
        public string Fase
        {
            get { return mFase; }
            set
            {
                // Fase binds to the column CodFase; reassigning an equal code is a no-op, while
                // switching between null and empty still counts as a change.
                if (mFase != value)
                {
                    RaiseNotifyPropertyChanging("Fase");
                    mFase = value;
                    RaiseNotifyPropertyChanged("Fase");
                }
            }
        }

        /// <summary>
        /// Proprietà Descrizione
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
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
        /// Proprietà UnitaMisura
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                // The unit string is stored as given, with no trimming or case folding, so "KG"
                // and "kg" differ and switching between them raises both notifications.
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        /// <summary>
        /// Proprietà QuantitaDaLavorare
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "QtaDaLavorare")]
        public decimal QuantitaDaLavorare
        {
            get { return mQuantitaDaLavorare; }
            set
            {
                // decimal != compares numeric value and ignores scale, so with 5.0 stored,
                // assigning 5.00 raises nothing and the stored value keeps scale one.
                if (mQuantitaDaLavorare != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDaLavorare");
                    mQuantitaDaLavorare = value;
                    RaiseNotifyPropertyChanged("QuantitaDaLavorare");
                }
            }
        }

        /// <summary>
        /// Proprietà QuantitaLavorata
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "QtaLavorata")]
        public decimal QuantitaLavorata
        {
            get { return mQuantitaLavorata; }
            set
            {
                if (mQuantitaLavorata != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaLavorata");
                    mQuantitaLavorata = value;
                    RaiseNotifyPropertyChanged("QuantitaLavorata");
                }
            }
        }

        /// <summary>
        /// Proprietà TempoManodoperaPreventivo
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "TempoManPrev")]
        public Int32 TempoManodoperaPreventivo
        {
            get { return mTempoManodoperaPreventivo; }
            set
            {
                // Bound to TempoManPrev; the setter adds no sign or range check of its own, so any
                // Int32 up to 2147483647 is stored.
                if (mTempoManodoperaPreventivo != value)
                {
                    RaiseNotifyPropertyChanging("TempoManodoperaPreventivo");
                    mTempoManodoperaPreventivo = value;
                    RaiseNotifyPropertyChanged("TempoManodoperaPreventivo");
                }
            }
        }

        /// <summary>
        /// Proprietà TempoManodoperaConsuntivo
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "TempoManCons")]
        public Int32 TempoManodoperaConsuntivo
        {
            get { return mTempoManodoperaConsuntivo; }
            set
            {
                if (mTempoManodoperaConsuntivo != value)
                {
                    RaiseNotifyPropertyChanging("TempoManodoperaConsuntivo");
                    mTempoManodoperaConsuntivo = value;
                    RaiseNotifyPropertyChanged("TempoManodoperaConsuntivo");
                }
            }
        }

        /// <summary>
        /// Proprietà TempoLavorazionePreventivo
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "TempoLavPrev")]
        public Int32 TempoLavorazionePreventivo
        {
            get { return mTempoLavorazionePreventivo; }
            set
            {
                if (mTempoLavorazionePreventivo != value)
                {
                    RaiseNotifyPropertyChanging("TempoLavorazionePreventivo");
                    mTempoLavorazionePreventivo = value;
                    RaiseNotifyPropertyChanged("TempoLavorazionePreventivo");
                }
            }
        }

        /// <summary>
        /// Proprietà TempoLavorazioneConsuntivo
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "TempoLavCons")]
        public Int32 TempoLavorazioneConsuntivo
        {
            get { return mTempoLavorazioneConsuntivo; }
            set
            {
                if (mTempoLavorazioneConsuntivo != value)
                {
                    RaiseNotifyPropertyChanging("TempoLavorazioneConsuntivo");
                    mTempoLavorazioneConsuntivo = value;
                    RaiseNotifyPropertyChanged("TempoLavorazioneConsuntivo");
                }
            }
        }

        /// <summary>
        /// Proprietà CostoManodoperaPreventivo
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "CostoManPrev")]
        public decimal CostoManodoperaPreventivo
        {
            get { return mCostoManodoperaPreventivo; }
            set
            {
                // Costs compare by value, so 0 and 0.00 count as equal, and resetting an already
                // zero cost raises nothing.
                if (mCostoManodoperaPreventivo != value)
                {
                    RaiseNotifyPropertyChanging("CostoManodoperaPreventivo");
                    mCostoManodoperaPreventivo = value;
                    RaiseNotifyPropertyChanged("CostoManodoperaPreventivo");
                }
            }
        }

        /// <summary>
        /// Proprietà CostoManodoperaConsuntivo
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "CostoManCons")]
        public decimal CostoManodoperaConsuntivo
        {
            get { return mCostoManodoperaConsuntivo; }
            set
            {
                if (mCostoManodoperaConsuntivo != value)
                {
                    RaiseNotifyPropertyChanging("CostoManodoperaConsuntivo");
                    mCostoManodoperaConsuntivo = value;
                    RaiseNotifyPropertyChanged("CostoManodoperaConsuntivo");
                }
            }
        }

        /// <summary>
        /// Proprietà CostoLavorazionePreventivo
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "CostoLavPrev")]
        public decimal CostoLavorazionePreventivo
        {
            get { return mCostoLavorazionePreventivo; }
            set
            {
                if (mCostoLavorazionePreventivo != value)
                {
                    RaiseNotifyPropertyChanging("CostoLavorazionePreventivo");
                    mCostoLavorazionePreventivo = value;
                    RaiseNotifyPropertyChanged("CostoLavorazionePreventivo");
                }
            }
        }

        /// <summary>
        /// Proprietà CostoLavorazioneConsuntivo
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "CostoLavCons")]
        public decimal CostoLavorazioneConsuntivo
        {
            get { return mCostoLavorazioneConsuntivo; }
            set
            {
                // No setter in this class reads or updates a sibling, so totals or
                // estimate-to-actual differences are never recomputed when one value changes.
                if (mCostoLavorazioneConsuntivo != value)
                {
                    RaiseNotifyPropertyChanging("CostoLavorazioneConsuntivo");
                    mCostoLavorazioneConsuntivo = value;
                    RaiseNotifyPropertyChanged("CostoLavorazioneConsuntivo");
                }
            }
        }

        #endregion
    }
}
