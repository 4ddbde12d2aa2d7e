/*
 * Holds the header of a positive outcome: a relation id, the id, number, date and total of a
 * document, a RagioneSociale and a TipologiaDocumento. It repeats the three members of the
 * negative header and adds IdDocumento, NumeroDocumento, DataDocumento and TotaleDocumento, all
 * mapped to columns named after the property. Every setter raises the changing and changed
 * notifications only when the new value differs from the stored one.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.entitycontracts.example/entity")]
    public class TestaEsitoPositivoGenerazioneOrdiniFatturazionePreventivi : AbstractTempTableItem
    {
        /// <summary>
        /// Fields start at type defaults: 0 for ids, null for strings, DateTime.MinValue, 0m and
        /// TipologiaDocumento's zero value.
        /// </summary>
        private int mIdDocRelationInfo;
        private int mIdDocumento;
        private String mRagioneSociale;
        private String mNumeroDocumento;
        private DateTime mDataDocumento;
        private decimal mTotaleDocumento;
        private Pellarex.Enum.TipologiaDocumento mTipoDocumento;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "IdDocRelationInfo")]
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
        
        /// <summary>
        /// Here IdDocumento maps to a column named IdDocumento, whereas the simulation row maps its
        /// IdDocumento property to IdDoc.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "IdDocumento")]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "RagioneSociale")]
        [StringLenAttribute(80)]
        public String RagioneSociale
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
        /// Held as a string of declared length 20, so the text is stored exactly as given; the
        /// setter does not check the length.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "NumeroDocumento")]
        [StringLenAttribute(20)]
        public String NumeroDocumento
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
        /// DateTime != compares ticks only, so a new value differing just in Kind is treated as
        /// unchanged and not stored.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "DataDocumento")]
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
        /// TotaleDocumento is stored as set and not summed from any rows here; since decimal
        /// equality ignores scale, assigning 100.00m after 100m is ignored and no event fires.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TotaleDocumento")]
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
        
        /// <summary>
        /// Same enum type and column name as the negative header's TipoDocumento, compared by
        /// underlying value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoDocumento")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento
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
    }
}
