/*
 * Holds the selection criteria for a proforma report on payees: registration-date and
 * document-date ranges, a document-number range, a registry id, a property code, a first-note type
 * and a VAT section code, plus a temp table of fee data. Each date range defaults through
 * DynamicDate to the first and last day of the year. Every property except the temp table raises
 * Changing and Changed around its write. None of these properties carries a DataParameter
 * attribute, and OnIsValid adds no messages, so no range order is checked here.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Percipienti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProformaPercipientiReportEntity : InvioMailBaseReportEntity
    {
        #region [ Members ]

        private DateTime mDallaDataRegistrazione;
        private DateTime mAllaDataRegistrazione;
        private DateTime mDallaDataDocumento;
        private DateTime mAllaDataDocumento;
        private string mDalNumeroDocumento;
        private string mAlNumeroDocumento;
        private int mIdAnagrafica;
        private string mProprieta;
        private TipoPrimaNota mTipoPrimaNota;
        private string mSezionaleIva;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// Lower bound of the registration range; it pairs with AllaDataRegistrazione, whose
        /// default is the last day of the year, so an untouched instance spans one whole year.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DallaDataRegistrazione
        {
            get { return mDallaDataRegistrazione; }
            set
            {
                // The write and both events are skipped when the value is unchanged; Changing is
                // raised before the field changes and Changed after.
                if (mDallaDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DallaDataRegistrazione");
                    mDallaDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DallaDataRegistrazione");
                }
            }
        }

        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime AllaDataRegistrazione
        {
            get { return mAllaDataRegistrazione; }
            set
            {
                if (mAllaDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("AllaDataRegistrazione");
                    mAllaDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("AllaDataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Document-date range, set up the same way as the registration range and independent of
        /// it.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DallaDataDocumento
        {
            get { return mDallaDataDocumento; }
            set
            {
                if (mDallaDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DallaDataDocumento");
                    mDallaDataDocumento = value;
                    RaiseNotifyPropertyChanged("DallaDataDocumento");
                }
            }
        }

        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime AllaDataDocumento
        {
            get { return mAllaDataDocumento; }
            set
            {
                if (mAllaDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("AllaDataDocumento");
                    mAllaDataDocumento = value;
                    RaiseNotifyPropertyChanged("AllaDataDocumento");
                }
            }
        }

        /// <summary>
        /// Limited to 20 characters by StringLen, as is the upper bound AlNumeroDocumento.
        /// </summary>
        [DataMember]
        [StringLen(20)]
        public string DalNumeroDocumento
        {
            get { return mDalNumeroDocumento; }
            set
            {
                // String != compares content, so assigning an equal string raises nothing. Moving
                // between null and an empty string does raise both events.
                if (mDalNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DalNumeroDocumento");
                    mDalNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("DalNumeroDocumento");
                }
            }
        }

        [DataMember]
        [StringLen(20)]
        public string AlNumeroDocumento
        {
            get { return mAlNumeroDocumento; }
            set
            {
                if (mAlNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("AlNumeroDocumento");
                    mAlNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("AlNumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Overridden with only DataMember, so unlike the other report entities here it declares no
        /// filter on COGScadenzeCh.
        /// </summary>
        [DataMember]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Proprieta and SezionaleIva are plain strings with no StringLen limit, unlike the
        /// document-number bounds.
        /// </summary>
        [DataMember]
        public string Proprieta
        {
            get { return mProprieta; }
            set
            {
                if (mProprieta != value)
                {
                    RaiseNotifyPropertyChanging("Proprieta");
                    mProprieta = value;
                    RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        [DataMember]
        public TipoPrimaNota TipoPrimaNota
        {
            get { return mTipoPrimaNota; }
            set
            {
                if (mTipoPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("TipoPrimaNota");
                    mTipoPrimaNota = value;
                    RaiseNotifyPropertyChanged("TipoPrimaNota");
                }
            }
        }

        [DataMember]
        public string SezionaleIva
        {
            get { return mSezionaleIva; }
            set
            {
                if (mSezionaleIva != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIva");
                    mSezionaleIva = value;
                    RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }

        /// <summary>
        /// Auto-property with no change notification, so setting it raises neither Changing nor
        /// Changed; it is still serialized like the others.
        /// </summary>
        [DataMember]
        public TempTable ProformaDatiParcella { get; set; }

        #endregion

        #region [ Methods ]

        /// <summary>
        /// Adds no messages of its own for any of the ranges or codes.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion

    }
}
