/*
 * Defines a temp-table row for a positive outcome. It repeats the three columns of the negative
 * row (IdDocRelationInfo, RagioneSociale and TipoDocumento) and adds a document id, number, date
 * and total. Every member is a data-contract field mapped to a column of the same name. Each
 * setter raises a changing event, stores the value, then raises a changed event, and does nothing
 * when the value is equal.
 */
namespace Pellarex.Vendite
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Enum;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaEsitoPositivoFatturazioneScontrini : AbstractTempTableItem
    {

        #region Variabili interne

        private int mIdDocRelationInfo;
        /// <summary>
        /// Kept separate from mIdDocRelationInfo; the two ids map to different columns and neither
        /// is derived from the other here.
        /// </summary>
        private int mIdDocumento;
        private string mRagioneSociale;
        private string mNumeroDocumento;
        private DateTime mDataDocumento;
        private decimal mTotaleDocumento;
        private TipologiaDocumento mTipoDocumento;

        #endregion Variabili interne

        #region Proprietà

        #endregion Proprietà

        #region DataMember veri e propri (stato ed eventuali validazioni)

        [DataMember]
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get { return mIdDocRelationInfo; }
            set
            {
                if (mIdDocRelationInfo != value)
                {
                    RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    mIdDocRelationInfo = value;
                    RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdDocumento")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Limited to 80 characters, matching the negative outcome row, so rows of both kinds use
        /// the same limit for this column.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        [StringLen(80)]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Limited by StringLen to 20 characters, the same limit used on
        /// TesteDocumentoFatturazioneScontrini. String != is ordinal, so only an exact
        /// character-by-character match counts as unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        [StringLen(20)]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only and ignores Kind, so a value differing only in
        /// Kind leaves the field and events untouched.
        /// </summary>
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale, so replacing 100.0m with 100.00m is treated as no change
        /// and raises no events.
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleDocumento")]
        public decimal TotaleDocumento
        {
            get { return mTotaleDocumento; }
            set
            {
                if (mTotaleDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDocumento");
                    mTotaleDocumento = value;
                    RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        #endregion DataMember veri e propri (stato ed eventuali validazioni)
    }
}
