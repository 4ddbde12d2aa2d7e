/*
 * Describes one row of a temporary table holding document header data: IdAnagrafica, document
 * identifier, number, date, payment and currency codes, and total. Each property is a data
 * contract member mapped by a Column attribute, several of them to column names that differ from
 * the property (IdDoc, CodPagamento, CodDivisa, TotDocumento). Setters share one pattern: compare
 * with the backing field and, only on a difference, call RaiseNotifyPropertyChanging, assign, then
 * call RaiseNotifyPropertyChanged with the property name as a literal.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TesteDocumentoFatturazioneDifferita : AbstractTempTableItem
    {
        private int mIdAnagrafica;
        private int mIdDocumento;
        private string mNumeroDocumento;
        private DateTime mDataDocumento;
        private string mCondizionePagamento;
        private string mDivisa;
        private decimal mTotaleDocumento;

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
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
        /// The property is IdDocumento but the column is IdDoc; the notification literal follows
        /// the property name, not the column.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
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

        [DataMember]
        [StringLen(20)]
        [Column(Name = "NumeroDocumento")]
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

        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                // DateTime inequality compares ticks only, so assigning the same instant with a
                // different Kind is not treated as a change and keeps the old Kind.
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// No StringLen attribute is declared here, unlike NumeroDocumento and Divisa, so no length
        /// is stated for the CodPagamento column.
        /// </summary>
        [DataMember]
        [Column(Name = "CodPagamento")]
        public string CondizionePagamento
        {
            get { return mCondizionePagamento; }
            set
            {
                if (mCondizionePagamento != value)
                {
                    RaiseNotifyPropertyChanging("CondizionePagamento");
                    mCondizionePagamento = value;
                    RaiseNotifyPropertyChanged("CondizionePagamento");
                }
            }
        }

        /// <summary>
        /// The declared length is 4 for the CodDivisa column, and the property reads it under the
        /// name Divisa.
        /// </summary>
        [DataMember]
        [StringLen(4)]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        [DataMember]
        [Column(Name = "TotDocumento")]
        public decimal TotaleDocumento
        {
            get { return mTotaleDocumento; }
            set
            {
                // Decimal inequality compares numeric value, not scale, so replacing 1.0 with 1.00
                // raises no notification and the stored value keeps its old scale of 1.0.
                if (mTotaleDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDocumento");
                    mTotaleDocumento = value;
                    RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }
    }
}
